/*
 * Checks that OK5x27 configuration classes parse a reader's hex record and write one back.
 * Encoding goes through the non-public GetEncoded method by reflection. The tests therefore see
 * exactly the hex string sent to the reader and compare it with the parsed input or with a fixed
 * value.
 */
using System;
using System.Reflection;
using QuaroFen.Smartcard.Reader.OK5x27;
using QuaroFen.Smartcard.Reader.OK5x27.Configuration;
using Xunit;

namespace QuaroFen.Tests.SmartcardReaderOK5x27
{
    public class ConfigurationEncodingTests
    {
        /// <summary>
        /// The record the configuration sends to the reader.
        /// </summary>
        private static string Encode(object configuration)
        {
            // GetEncoded is a non-public instance method, hence the reflection; invoking it with
            // no arguments returns the hex record.
            MethodInfo getEncoded = configuration.GetType().GetMethod("GetEncoded", BindingFlags.Instance | BindingFlags.NonPublic);
            return (string)getEncoded.Invoke(configuration, null);
        }

        [Fact]
        public void DesfireEv1RecordReadsThreeByteNumbersAndWritesTheSameRecord()
        {
            // Slot 2 is 18 bytes; offset 000100 = 256 and length 000020 = 32 are three-byte
            // big-endian numbers.
            string slot2 = "01" + "F51CD9" + "02" + "000100" + "000020" + "01" + "02" + "01" + "00" + "03" + "02" + "01";
            // Three header bytes, then three 18-byte slots, of which only the second is set.
            string record = "01" + "00" + "01" + new string('0', 36) + slot2 + new string('0', 36);

            var configuration = new DESFireEV1Configuration(record);

            Assert.True(configuration.Enable);
            Assert.False(configuration.EnableCSN);
            Assert.True(configuration.Custom2.Enable);
            Assert.Equal("F51CD9", configuration.Custom2.AppID);
            Assert.Equal(256, configuration.Custom2.Offset);
            Assert.Equal(32, configuration.Custom2.Length);
            Assert.Equal(2, configuration.Custom2.ReaderKeyNumber);
            Assert.True(configuration.Custom2.AuthenticationRequired);
            // Encoding the parsed object must reproduce the record byte for byte.
            Assert.Equal(record, Encode(configuration));
        }

        [Fact]
        public void ManipulationFieldWritesAnyNonZeroFlagAsOne()
        {
            var field = new DataManipulationField("FF3001020005200010");

            Assert.Equal(Direction.TRAILING, field.FilterDirection);
            Assert.Equal(OutputFormat.BINARY, field.OutputFormat);
            // FF in the first byte and 05 in the fifth are both written as 01; the other bytes
            // pass through unchanged.
            Assert.Equal("013001020001200010", Encode(field));
        }

        [Fact]
        public void PivFieldsOrderIsWrittenInOrderAndRefusesRepeats()
        {
            var order = new PIVFieldsOrder(PIVFieldsOrder.FieldsOrderValue.CHUID_FIELD, PIVFieldsOrder.FieldsOrderValue.GSA75bit,
                PIVFieldsOrder.FieldsOrderValue.CSN_FIELD, PIVFieldsOrder.FieldsOrderValue.GUID);

            // One byte per field, in the order given.
            Assert.Equal("02040103", Encode(order));
            // GUID appears twice, so the constructor refuses this order.
            Assert.Throws<ArgumentException>(() => new PIVFieldsOrder(PIVFieldsOrder.FieldsOrderValue.GUID, PIVFieldsOrder.FieldsOrderValue.CSN_FIELD,
                PIVFieldsOrder.FieldsOrderValue.GUID, PIVFieldsOrder.FieldsOrderValue.GSA75bit));
        }

        [Fact]
        public void SeosFieldsOrderIsWrittenAsOneBytePerField()
        {
            var order = new SeosFieldsOrder(SeosFieldsOrder.FieldsOrderValue.CARD_PACS_FIELD, SeosFieldsOrder.FieldsOrderValue.CARD_CSN_FIELD);

            // Two fields give two bytes, in order.
            Assert.Equal("0100", Encode(order));
        }

        [Fact]
        public void PivCustomChuidRecordKeepsAllNineSlotsWhenReadBack()
        {
            var configuration = new PIVCustomCHUIDConfiguration { EnableCHUID = true };
            configuration.CustomCHUID9.Offset = 0x0A;
            configuration.CustomCHUID9.Length = 0x1A;

            // Slot 9 comes last, so getting it back proves that the record and the parser cover
            // all nine slots.
            var read = new PIVCustomCHUIDConfiguration(Encode(configuration));

            Assert.True(read.EnableCHUID);
            Assert.Equal(0x0A, read.CustomCHUID9.Offset);
            Assert.Equal(0x1A, read.CustomCHUID9.Length);
        }
    }
}
