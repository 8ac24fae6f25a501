/*
 * Checks how reader configuration values, held as hex strings, are decoded into properties and
 * encoded back. The UART, keypad and OSDP property classes parse a value in their constructor and
 * rebuild it with Encode, DataModelEntry parses and encodes nine bytes, and the visual template
 * encoder writes events as type-length-value triples. Further tests check which OID and value the
 * UART configurations produce for a given core board, and how one card type is removed from a
 * wildcard data-model entry.
 */
using System.Collections.Generic;
using System.Linq;
using QuaroFen.ArtemisManager;
using QuaroFen.ArtemisManager.Configuration;
using QuaroFen.ArtemisManager.Configuration.DataModel;
using QuaroFen.ArtemisManager.Models;
using QuaroFen.Asn1.Messaging.Artemis;
using Xunit;

namespace QuaroFen.Tests.ArtemisManager
{
    public class ConfigurationEncodingTests
    {
        [Fact]
        public void UartValueIsReadAsBaudRateStopBitAndParity()
        {
            // The value is four bytes of big-endian baud rate, then one byte each for stop bit and
            // parity: 0x0000E100 is 57600, 01 is one stop bit and 02 is even parity.
            var props = new UARTConfiguration.Properties("0000E1000102");

            Assert.Equal(BaudRate._57600, props.BaudRate);
            Assert.Equal(StopBit.One, props.StopBit);
            Assert.Equal(Parity.Even, props.Parity);
        }

        [Fact]
        public void UartValueIsWrittenAsBaudRateStopBitAndParity()
        {
            // null starts the properties with no value read, and the settings are then set one by
            // one.
            var props = new UARTConfiguration.Properties(null)
            {
                BaudRate = BaudRate._115200,
                Parity = Parity.Even,
                StopBit = StopBit.One,
            };

            // 115200 is 0x0001C200, followed by 01 and 02 as in the reading test.
            Assert.Equal("0001C2000102", props.Encode());
        }

        [Fact]
        public void UartValuesReadFromTheReaderAreWrittenBackUnchanged()
        {
            var readerInfo = new ReaderInfo();
            readerInfo.HardwareInfo.CoreBoardInfo = new CoreBoardInfo
            {
                BoardRev = new CoreBoardRev { Value = CoreBoardRev.EnumType.CoreBoardGalaxy }
            };

            // Both configurations, on a Galaxy board, must put the read value into their item
            // exactly as read, including its stop-bit and parity bytes 02 and 03.
            foreach (IReaderConfiguration configuration in new IReaderConfiguration[] { new UARTConfiguration(), new ExternalUARTConfiguration() })
            {
                var items = configuration.BuildReaderConfigurationItemList(readerInfo,
                    new List<OidValue> { new OidValue { OID = "030107014C", Value = "000025800203" } }, false);

                Assert.Equal("000025800203", items[0].Value);
            }
        }

        [Fact]
        public void UartItemOfAQuasarBoardTakesTheReadValueWithItsOwnOid()
        {
            var configuration = new UARTConfiguration();
            var readerInfo = new ReaderInfo();
            readerInfo.HardwareInfo.CoreBoardInfo = new CoreBoardInfo
            {
                BoardRev = new CoreBoardRev { Value = CoreBoardRev.EnumType.CoreBoardQuasar }
            };

            // On a Quasar board the value comes from OID 0301070179. The item keeps that OID and
            // the read value, and Props is filled from it: 0x2580 is 9600 baud.
            var items = configuration.BuildReaderConfigurationItemList(readerInfo,
                new List<OidValue> { new OidValue { OID = "0301070179", Value = "000025800000" } }, false);

            Assert.Equal("0301070179", items[0].OID);
            Assert.Equal("000025800000", items[0].Value);
            Assert.Equal(BaudRate._9600, configuration.Props.BaudRate);
        }

        [Fact]
        public void DataModelEntryRoundTripsItsNineBytes()
        {
            var bytes = new byte[] { 0xF1, 0xB1, 0xEF, 0x44, 0x01, 0x2C, 0x07, 0x02, 0x08 };

            // Four bytes of big-endian hivecode come first, then a two-byte delay (0x012C = 300),
            // then one byte each for operation flag, card type and LED color.
            var entry = DataModelEntry.Parse(bytes);

            Assert.Equal(0xF1B1EF44u, entry.hivecode);
            Assert.Equal(300u, entry.delay);
            Assert.Equal(7u, entry.OperationFlag);
            Assert.Equal(2u, entry.cardType);
            Assert.Equal(8u, entry.LedColor);
            // Encoded gives back the same nine bytes.
            Assert.Equal(bytes, entry.Encoded);
        }

        [Fact]
        public void DataModelEntryOfWrongLengthIsRefused()
        {
            // Eight bytes is one short of nine; the test accepts any exception type.
            Assert.ThrowsAny<System.Exception>(() => DataModelEntry.Parse(new byte[8]));
        }

        [Fact]
        public void RemovingMifarePlusFromTheUsbMifareWildcardKeepsMifare()
        {
            // An empty byte array gives a table without default entries, so only the entry added
            // next is there.
            var table = new DataModelsAndProtocolsTable(new byte[0]);
            // Card type 0 adds one entry for the whole MIFARE hivecode, which the test name treats
            // as a wildcard.
            table.AddDataModel(FrameProtocol.EnumType.USB, new DataModelEntry(Hivecode.MIFARE_CORP, cardType: 0));

            // Removing one card type from the wildcard must not remove the others: MIFARE_PLUS_S
            // goes, and plain MIFARE stays.
            table.RemoveDataModel(FrameProtocol.EnumType.USB, Hivecode.MIFARE_CORP, (uint)DataModelCardType.MIFARE_PLUS_S);

            var usb = table.Table.Single(p => p.Protocol == FrameProtocol.EnumType.USB);
            Assert.False(usb.HasDatamodel(Hivecode.MIFARE_CORP, (uint)DataModelCardType.MIFARE_PLUS_S));
            Assert.True(usb.HasDatamodel(Hivecode.MIFARE_CORP, (uint)DataModelCardType.MIFARE));
        }

        [Fact]
        public void OsdpSettingsSavedInATemplateAreReadBack()
        {
            // Saves the settings into a template item and builds a new configuration from it; the
            // encoded value must match the original hex exactly.
            var saved = new OSDPConfiguration("0A010202010102000000B4").ToConfigurationTemplateItemInfo();

            var restored = new OSDPConfiguration(saved);

            Assert.Equal("0A010202010102000000B4", restored.Props.Encode());
        }

        [Fact]
        public void VisualTemplateIsEncodedAsTypeLengthValueList()
        {
            var events = new List<VisualTemplateEvent>
            {
                new VisualTemplateEvent { Option = VisualOptionType.SetLedColor, LedColor = LedColor.Green },
                new VisualTemplateEvent { Option = VisualOptionType.SetBeeper, BeeperOn = true },
                new VisualTemplateEvent { Option = VisualOptionType.SleepMilliseconds, SleepTimeInMs = 150 },
            };

            // Each event is a type byte, a length byte and its value: 86 01 02 for green, 87 01 01
            // for beeper on, and 85 02 0096 for 150 ms (0x96).
            Assert.Equal("86010287010185020096", VisualTemplateEncoderDecoder.Encode(events));
        }

        [Fact]
        public void VisualTemplateIsDecodedSkippingUnknownTypes()
        {
            // The decoded events are blue, a 1000 ms sleep (0x03E8 after type 85 and length 03)
            // and beeper off (87 01 00).
            var events = VisualTemplateEncoderDecoder.Decode("8601041085030003E8870100");

            Assert.Equal(3, events.Count);
            Assert.Equal(LedColor.Blue, events[0].LedColor);
            Assert.Equal(VisualOptionType.SleepMilliseconds, events[1].Option);
            Assert.Equal(1000, events[1].SleepTimeInMs);
            Assert.False(events[2].BeeperOn);
        }

        [Theory]
        [InlineData(null)]
        [InlineData(0)]
        public void EmptyVisualTemplateIsWrittenAsZeroAndReadBackEmpty(int? count)
        {
            // A null list and an empty list both encode as "00", which decodes to no events.
            var encoded = VisualTemplateEncoderDecoder.Encode(count == null ? null : new List<VisualTemplateEvent>());

            Assert.Equal("00", encoded);
            Assert.Empty(VisualTemplateEncoderDecoder.Decode(encoded));
        }

        [Fact]
        public void KeypadValueRoundTripsItsTwelveBytes()
        {
            const string value = "0A14030504060201FF000102";

            // The value is twelve bytes: byte 0 is the PIN entry timeout, byte 5 the maximum PIN
            // digits and byte 8 the facility code, and Encode must give back the same value.
            var props = new KeyPadConfiguration.Properties(value);

            Assert.Equal(0x0A, props.PinEntryTimeout);
            Assert.Equal(0x06, props.PinMaxDigits);
            Assert.Equal(BacklightModes.OnByKeypress, props.KeypadBacklight);
            Assert.Equal(0xFF, props.FacilityCode);
            Assert.Equal(value, props.Encode());
        }

        [Theory]
        [InlineData("22")]
        [InlineData("2E")]
        [InlineData("16")]
        public void KeypadBehaviourByteWithSeveralFlagsRoundTrips(string behaviour)
        {
            // The last byte holds several flags at once, and each value must come back unchanged,
            // so Encode cannot keep only one flag.
            var value = "0A14030504060201FF0001" + behaviour;

            Assert.Equal(value, new KeyPadConfiguration.Properties(value).Encode());
        }

        [Fact]
        public void KeypadUnknownOperatingModeIsWrittenBackAsUnknown()
        {
            // Byte 4 here is 03, which the properties read as OperatingModes.Unknown.
            var props = new KeyPadConfiguration.Properties("0A1403050306020100030101");

            Assert.Equal(OperatingModes.Unknown, props.OperatingMode);
            // Characters 8 and 9 are byte 4, where Encode writes the byte value of the Unknown
            // member.
            Assert.Equal(((byte)OperatingModes.Unknown).ToString("X2"), props.Encode().Substring(8, 2));
        }
    }
}
