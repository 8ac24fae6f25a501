/*
 * The tests build OSDP frames with the message classes and read them back with OSDPDecoder. Hex
 * and ChecksumFrame hand-build input frames that end in the one-byte checksum, so decoder cases
 * need no CRC arithmetic. The cases cover CRC and checksum trailers, byte-swapped CRC, corrupt and
 * truncated frames, and leading marks before SOM. They also cover the choice of class from the
 * address's top bit and the code, security blocks, NAK parsing, sequence numbering, and the field
 * layouts of many commands and replies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaroFen.OSDP;
using Xunit;

namespace QuaroFen.Tests.OSDP
{
    /// <summary>
    /// Plain frames built and read through the OSDP message classes and OSDPDecoder. CRC values
    /// are CRC-16/AUG-CCITT (poly 0x1021, seed 0x1D0F) as OSDP defines it.
    /// </summary>
    public class OSDPFrameTests
    {
        private static byte[] Hex(string hex)
        {
            // An odd-length string drops its last digit, and a non-hex pair makes Convert.ToByte
            // throw FormatException.
            byte[] bytes = new byte[hex.Length / 2];
            for (int i = 0; i < bytes.Length; i++)
            {
                bytes[i] = Convert.ToByte(hex.Substring(2 * i, 2), 16);
            }
            return bytes;
        }

        /// <summary>
        /// SOM, address, length, CTRL, then body, then a one-byte checksum (two's complement of
        /// the byte sum).
        /// </summary>
        internal static byte[] ChecksumFrame(byte address, byte ctrl, params byte[] body)
        {
            // Five header bytes (SOM, address, two length bytes, CTRL), the body, and one checksum
            // byte.
            byte[] frame = new byte[5 + body.Length + 1];
            frame[0] = 0x53;
            frame[1] = address;
            // The length is written low byte first and counts the whole frame, SOM and checksum
            // included; an empty body gives 6.
            frame[2] = (byte)frame.Length;
            frame[3] = (byte)(frame.Length >> 8);
            frame[4] = ctrl;
            body.CopyTo(frame, 5);
            SetChecksum(frame);
            return frame;
        }

        internal static void SetChecksum(byte[] frame)
        {
            int sum = 0;
            for (int i = 0; i < frame.Length - 1; i++)
            {
                sum += frame[i];
            }
            frame[frame.Length - 1] = (byte)(-sum);
        }

        [Fact]
        public void PollCommand_EncodesHeaderCodeAndCrc()
        {
            PollCommand poll = new PollCommand();
            poll.Address = 0x05;
            poll.SQN = 1;

            // CTRL 05 is SQN 1 with the CRC bit 04 set, and 60 is the poll code; the frame is 8
            // bytes because the CRC adds two trailer bytes.
            Assert.Equal(Hex("5305080005608DBA"), poll.GetMessage());
        }

        [Fact]
        public void PollCommand_WithoutCrc_EndsWithChecksum()
        {
            PollCommand poll = new PollCommand();
            poll.Address = 0x05;
            poll.SQN = 1;
            poll.UseCRC = false;

            Assert.Equal(Hex("53050700016040"), poll.GetMessage());
        }

        [Fact]
        public void ReversedCrc_IsSwappedAndOnlyAcceptedWhenReversed()
        {
            PollCommand poll = new PollCommand();
            poll.Address = 0x05;
            poll.SQN = 1;

            byte[] frame = poll.GetMessage(true);

            // The reversed form swaps the two CRC bytes: 8D BA becomes BA 8D.
            Assert.Equal(Hex("530508000560BA8D"), frame);
            Assert.IsType<PollCommand>(OSDPDecoder.Decode(frame, true));
            // Without the reversed flag the swapped bytes fail the CRC check, so the decoder
            // accepts each byte order only when told to expect it.
            Assert.Equal(OSDPStatus.CRCError, Assert.Throws<OSDPException>(() => OSDPDecoder.Decode(frame)).Status);
        }

        [Theory]
        [InlineData("5305080005608DBB", OSDPStatus.CRCError)]
        [InlineData("53050700016041", OSDPStatus.CheckSumError)]
        public void Decode_CorruptedTrailer_ThrowsIntegrityError(string hex, OSDPStatus expected)
        {
            // Each corrupted frame differs from a valid one only in its last byte, and the CTRL
            // CRC bit decides whether the error is reported as CRCError or CheckSumError.
            OSDPException ex = Assert.Throws<OSDPException>(() => OSDPDecoder.Decode(Hex(hex)));

            Assert.Equal(expected, ex.Status);
        }

        [Theory]
        [InlineData("5305")]
        [InlineData("530507000C0160")]
        [InlineData("5305070004")]
        public void Decode_FrameShorterThanItsHeader_ThrowsOSDPException(string hex)
        {
            // Each case is cut short differently: only two bytes; CTRL 0C asking for a CRC and a
            // security block within seven bytes; and a length of 7 with five bytes present.
            Assert.Throws<OSDPException>(() => OSDPDecoder.Decode(Hex(hex)));
        }

        [Fact]
        public void DeviceIDReport_DecodedAfterLeadingMarks()
        {
            // The two FF bytes before SOM are skipped. Address 81 marks a reply, length 0x14
            // covers the 20 bytes that follow the marks, and 45 is the report code.
            byte[] frame = Hex("FFFF" + "5381140005455C2623010211223344030405D5D9");

            DeviceIDReport report = Assert.IsType<DeviceIDReport>(OSDPDecoder.Decode(frame));

            Assert.Equal(0x81, report.Address);
            Assert.Equal(1, report.SQN);
            Assert.Equal(new byte[] { 0x5C, 0x26, 0x23 }, report.VendorCode);
            Assert.Equal(0x01, report.ModelNumber);
            // The wire bytes 11 22 33 44 come back reversed as the serial number.
            Assert.Equal(new byte[] { 0x44, 0x33, 0x22, 0x11 }, report.SerialNumber);
            Assert.Equal(new byte[] { 3, 4, 5 },
                new[] { report.FirmwareMajorVersion, report.FirmwareMinorVersion, report.FirmwareBuildNumber });
        }

        [Theory]
        [InlineData(0x81, 0x76, typeof(ClientCryptReply))]
        [InlineData(0x01, 0x76, typeof(ChallengeCommand))]
        [InlineData(0x81, 0x60, typeof(PollCommand))]
        public void Decode_PicksClassByAddressDirectionAndCode(int address, int code, Type expected)
        {
            // The same code 0x76 decodes as a reply when the address has bit 0x80 set and as a
            // command when it does not; CTRL 00 means SQN 0 with a checksum trailer.
            byte[] frame = ChecksumFrame((byte)address, 0x00, (byte)code);

            Assert.IsType(expected, OSDPDecoder.Decode(frame));
        }

        [Theory]
        [InlineData(0x01, 0x63)]
        [InlineData(0x81, 0x99)]
        public void Decode_CodeWithoutMessageClass_ThrowsNotSupported(int address, int code)
        {
            byte[] frame = ChecksumFrame((byte)address, 0x00, (byte)code);

            // An unknown code throws NotSupportedException rather than OSDPException, unlike the
            // integrity and length errors.
            Assert.Throws<NotSupportedException>(() => OSDPDecoder.Decode(frame));
        }

        [Fact]
        public void SecuredFrame_DecodedWithoutProvider_LeavesMacOutOfData()
        {
            // SCB length 2, type SCS_16, reply LSTATR with 2 data bytes, 4 MAC bytes.
            byte[] frame = ChecksumFrame(0x80, 0x08, 0x02, 0x16, 0x48, 0x01, 0x00, 0xDE, 0xAD, 0xBE, 0xEF);

            // CTRL 08 flags a security block in a checksum frame; the decoder keeps the four MAC
            // bytes out of Data even though it has no provider to check them.
            OSDPMessage message = OSDPDecoder.Decode(frame);

            Assert.True(OSDPDecoder.IsSecuredMessage(frame));
            Assert.Equal(ReplyCode.LOCAL_STATUS_REPORT, OSDPDecoder.GetReplyCode(frame));
            LocalStatusReport report = Assert.IsType<LocalStatusReport>(message);
            Assert.Equal(SecurityBlockType.SCS_16, report.ScbType);
            Assert.Equal(new byte[] { 0x01, 0x00 }, report.Data);
            // TamperStatus is read from the first data byte, 01.
            Assert.Equal(TamperStatus.Tamper, report.TamperStatus);
        }

        [Theory]
        [InlineData(new byte[] { 0x41, 0x04 }, (byte)0x00, true, 4, false)]
        [InlineData(new byte[] { 0x02, 0x16, 0x41, 0x06, 1, 2, 3, 4 }, (byte)0x08, true, 6, false)]
        [InlineData(new byte[] { 0x02, 0x18, 0x41, 0x01, 1, 2, 3, 4 }, (byte)0x08, true, 0, true)]
        [InlineData(new byte[] { 0x40 }, (byte)0x00, false, 0, false)]
        public void IsNegativeAcknowlege_ReadsErrorCodeOrFlagsEncryptedNak(byte[] body, byte ctrl, bool isNak, int errorCode, bool possibleCksum)
        {
            // Cases: a plain NAK 41 with error 04; an SCS_16 NAK with error 06; an SCS_18 NAK
            // whose body is enciphered, so the code reads 0 and the flag is set; and an ACK 40,
            // which is no NAK.
            byte[] frame = ChecksumFrame(0x80, ctrl, body);

            byte code;
            bool flag;
            Assert.Equal(isNak, OSDPDecoder.IsNegativeAcknowlege(frame, out code, out flag));
            Assert.Equal(errorCode, code);
            Assert.Equal(possibleCksum, flag);
        }

        [Theory]
        [InlineData(0, 1)]
        [InlineData(1, 2)]
        [InlineData(2, 3)]
        [InlineData(3, 1)]
        public void GetNextSqn_CyclesOneToThree(int sqn, int next)
        {
            // The sequence runs 1, 2, 3, 1; 0 only starts it, so the previous of 1 is 3, never 0.
            Assert.Equal(next, OSDPMessage.GetNextSqn((byte)sqn));
            Assert.Equal(sqn == 0 ? 3 : sqn, OSDPMessage.GetPrevSqn((byte)next));
        }

        [Fact]
        public void ChallengeCommand_CarriesScs11BlockNamingDefaultKey()
        {
            ChallengeCommand challenge = new ChallengeCommand(new byte[] { 0xA0, 0xA1, 0xA2, 0xA3, 0xA4, 0xA5, 0xA6, 0xA7 });

            // CTRL 0C is SQN 0 with CRC and a security block. The block 03 11 00 has length 3,
            // type SCS_11 and data 00. Code 76 and the 8 challenge bytes follow, for 5 + 3 + 1 + 8
            // + 2 = 0x13 bytes.
            Assert.Equal(Hex("530013000C03110076A0A1A2A3A4A5A6A7C56F"), challenge.GetMessage());
        }

        [Fact]
        public void LEDControlCommand_RecordsRoundTripWithLittleEndianTimer()
        {
            LEDCommandFormat led = new LEDCommandFormat();
            led.ReaderNumber = 0;
            led.LEDNumber = 1;
            led.TempCommandCode = TemporaryLEDCommandCode.Set;
            led.TempOnTime = 5;
            led.TempOffTime = 6;
            led.TempOnColor = LEDColor.RED;
            led.TempOffColor = LEDColor.GREEN;
            led.Timer = 300;
            led.PermCommandCode = PermLEDCommandCode.Set;
            led.PermOnTime = 7;
            led.PermOffTime = 8;
            led.PermOnColor = LEDColor.AMBER;
            led.PermOffColor = LEDColor.BLUE;
            LEDControlCommand command = new LEDControlCommand(new List<LEDCommandFormat> { led, new LEDCommandFormat() });

            LEDControlCommand decoded = Assert.IsType<LEDControlCommand>(OSDPDecoder.Decode(command.GetMessage()));

            // Two records of 14 bytes each; the empty second record still takes its full 14 bytes.
            Assert.Equal(28, decoded.Data.Length);
            // The first record carries reader 0 and LED 1, then temp code 2 with on and off times
            // 5 and 6 and colors 1 and 2. Next is timer 300 = 0x012C as 2C 01, then perm code 1
            // with times 7 and 8 and colors 3 and 4.
            Assert.Equal(new byte[] { 0x00, 0x01, 0x02, 0x05, 0x06, 0x01, 0x02, 0x2C, 0x01, 0x01, 0x07, 0x08, 0x03, 0x04 },
                decoded.Data.Take(14).ToArray());
            LEDCommandFormat first = decoded.LEDCommands[0];
            Assert.Equal(2, decoded.LEDCommands.Count);
            Assert.Equal((ushort)300, first.Timer);
            Assert.Equal(LEDColor.BLUE, first.PermOffColor);
        }

        [Fact]
        public void OutputControlCommand_SplitsTimerLowByteFirst()
        {
            OutputControlCommand command = new OutputControlCommand(2, OutputControlCode.tempOn, 300);

            // Output 2, code 5 for tempOn, then timer 300 written as 2C 01.
            Assert.Equal(new byte[] { 0x02, 0x05, 0x2C, 0x01 }, command.Data);
        }

        [Fact]
        public void TextOutputCommand_NewTextKeepsHeaderAndRewritesLength()
        {
            TextOutputCommand command = new TextOutputCommand(new byte[] { 0x41, 0x42 });
            command.ReaderNumber = 1;
            command.TextCommand = (TextCommand)3;
            command.TempTextTime = 10;

            command.Text = new byte[] { 0x58, 0x59, 0x5A };

            // Assigning Text keeps reader 1, command 3 and time 10, and it rewrites the length
            // byte from 2 to 3 before the new text.
            Assert.Equal(new byte[] { 0x01, 0x03, 0x0A, 0x00, 0x00, 0x03, 0x58, 0x59, 0x5A }, command.Data);
        }

        [Fact]
        public void TextOutputCommand_FromXml_ReadsTextAndHeader()
        {
            TextOutputCommand command = TextOutputCommand.FromXml(
                "<ASCIITextOutput><ReaderNumber>1</ReaderNumber><TextCommand>1</TextCommand><TempTextTime>0</TempTextTime>" +
                "<Row>2</Row><Column>3</Column><Text> OK </Text></ASCIITextOutput>");

            // The text " OK " is stored trimmed as 4F 4B with length 2, after row 2 and column 3.
            Assert.Equal(new byte[] { 0x01, 0x01, 0x00, 0x02, 0x03, 0x02, 0x4F, 0x4B }, command.Data);
        }

        [Fact]
        public void TextPromptCommand_LocaleKeepsStringIndexAndLength()
        {
            TextPromptCommand command = new TextPromptCommand("Hi");
            command.ReaderNumber = 1;
            command.DictionaryIndex = 2;
            command.StringIndex = 3;

            command.Locale = "en-US";

            // Setting Locale inserts its 5 ASCII bytes after the three indexes and keeps the
            // string's length byte 02 and text "Hi".
            Assert.Equal(new byte[] { 0x01, 0x02, 0x03, 0x65, 0x6E, 0x2D, 0x55, 0x53, 0x02, 0x48, 0x69 }, command.Data);
        }

        [Fact]
        public void BioMatchCommand_StoresTemplateLengthLittleEndian()
        {
            byte[] template = new byte[300];
            template[299] = 0x77;
            BioMatchCommand command = new BioMatchCommand(template);
            command.Quality = 9;

            // Quality is Data[3], and the template length 300 is Data[4..5] low byte first as 2C
            // 01, followed by the template itself.
            Assert.Equal(0x2C, command.Data[4]);
            Assert.Equal(0x01, command.Data[5]);
            Assert.Equal(9, command.Data[3]);
            Assert.Equal(template, command.Template);
        }

        [Fact]
        public void KeySetCommand_KeyAloneIsSecureChannelBaseKey()
        {
            byte[] key = { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15 };

            KeySetCommand command = new KeySetCommand(key);

            Assert.Equal(OsdpKeyType.SEC_CHAN_BASE, command.KeyType);
            // Data starts with key type 01 and key length 0x10 = 16, followed by the key bytes.
            Assert.Equal(new byte[] { 0x01, 0x10 }, command.Data.Take(2).ToArray());
            Assert.Equal(key, command.Key);
        }

        [Fact]
        public void ManufacturerSpecificCommand_PrefixesVendorCode()
        {
            ManufacturerSpecificCommand command = new ManufacturerSpecificCommand(new byte[] { 0x10, 0x20 });

            // The data is the fixed three-byte vendor code 00 06 8E followed by the command bytes,
            // and Command returns only the part after the vendor code.
            Assert.Equal(new byte[] { 0x00, 0x06, 0x8E, 0x10, 0x20 }, command.Data);
            Assert.Equal(new byte[] { 0x10, 0x20 }, command.Command);
        }

        [Fact]
        public void CommunicationCfgReport_ReadsAddressAndLittleEndianBaudRate()
        {
            byte[] frame = ChecksumFrame(0x81, 0x00, 0x54, 0x7F, 0x80, 0x25, 0x00, 0x00);

            CommunicationCfgReport report = Assert.IsType<CommunicationCfgReport>(OSDPDecoder.Decode(frame));

            Assert.Equal(0x7F, report.NewAddress);
            // The baud bytes 80 25 00 00 read low byte first give 0x2580 = 9600.
            Assert.Equal(9600u, report.BaudRate);
        }

        [Fact]
        public void DeviceCapReport_LooksUpEntriesByFunctionCode()
        {
            byte[] frame = ChecksumFrame(0x81, 0x00, 0x46,
                0x01, 0x01, 0x08,   // contact status: default, 8 inputs
                0x0A, 0x00, 0x04,   // receive buffer 0x0400
                0x09, 0x01, 0x01,   // security: AES128, default key exchange
                0x01, 0x04, 0x02);  // repeated contact status entry is not used

            DeviceCapReport report = Assert.IsType<DeviceCapReport>(OSDPDecoder.Decode(frame));

            Assert.Equal(ContactStatusCompliance.Default, report.ContactStatusCompliance);
            Assert.Equal(8, report.ContactStatusCount);
            Assert.Equal(1024, report.ReceiveBufferSize);
            Assert.Equal(CommSecurityCompliance.AES128, report.CommSecurityCompliance);
            Assert.Equal(CommSecurityKeyExchange.Default, report.CommSecurityKeyExchange);
            // No LED entry appears in the report, so its compliance falls back to None.
            Assert.Equal(LEDControlCompliance.None, report.LEDControlCompliance);
        }

        [Fact]
        public void BuzzerControlCommand_FromXml_ReadsDecimalElements()
        {
            BuzzerControlCommand command = BuzzerControlCommand.FromXml(
                "<Commands><BuzzerControlCommand><ReaderNumber>0</ReaderNumber><Tone>2</Tone>" +
                "<ON>15</ON><OFF>10</OFF><NumberOfCycles>3</NumberOfCycles></BuzzerControlCommand></Commands>");

            // The XML elements are read as decimal, so 15 and 10 become 0F and 0A, and tone 2 is
            // Tone.Default.
            Assert.Equal(new byte[] { 0x00, 0x02, 0x0F, 0x0A, 0x03 }, command.Data);
            Assert.Equal(Tone.Default, command.Tone);
        }
    }
}
