/*
 * Tests for the Picopass card edge, run against an RF front end that answers from a script and
 * records every frame sent as hex. Each test queues the answers it expects to need, calls one
 * Picopass operation, then checks the recorded frames and the result or exception. Requests carry
 * a trailing CRC16 seeded with 0xE012, which WithCrc rebuilds so expected frames can be written
 * out. Write tests also plug in a MAC server that always returns the same four bytes.
 */
using System;
using System.Collections.Generic;
using QuaroFen.Smartcard.CardEdge.Picopass;
using QuaroFen.Smartcard.Discovery;
using QuaroFen.Smartcard.Reader;
using Xunit;

namespace QuaroFen.Tests.CardEdges
{
    public class PicopassTests
    {
        /// <summary>
        /// RF front end that records each frame and answers from a script.
        /// </summary>
        private sealed class ScriptedField : RF_IReader
        {
            /// <summary>
            /// Each Transceive dequeues one scripted answer, so a test must queue one answer per
            /// exchange; with none queued, Dequeue throws InvalidOperationException.
            /// </summary>
            private readonly Queue<KeyValuePair<string, RF_RxStatus>> answers = new Queue<KeyValuePair<string, RF_RxStatus>>();
            /// <summary>
            /// Only the first numTxBytes bytes of each transmit buffer are recorded, in send order.
            /// </summary>
            public readonly List<string> Frames = new List<string>();

            /// <summary>
            /// An empty hex string gives an answer with no data bytes; the status defaults to OK.
            /// </summary>
            public void Answer(string hex, RF_RxStatus status = RF_RxStatus.OK)
            {
                answers.Enqueue(new KeyValuePair<string, RF_RxStatus>(hex, status));
            }

            /// <summary>
            /// Protocol and speed settings are accepted and ignored, so the tests check frames
            /// only.
            /// </summary>
            public void SetProtocol(RF_Protocol protocol) { }

            public void SetSpeed(RF_Speed txSpeed, RF_Speed rxSpeed, bool disableFraming) { }

            /// <summary>
            /// The other two Transceive overloads throw NotSupportedException, so these tests pass
            /// only while Picopass uses this one.
            /// </summary>
            public void Transceive(byte[] txData, ushort numTxBytes, byte numRxTxBits, RF_Flags flags, byte[] rxData,
                out ushort numRxBytes, out byte numRxBits, out RF_RxStatus rxStatus, uint timeOut, uint guardTime, out uint rxFrameTime)
            {
                Frames.Add(Util.ByteArrayToHexString(txData, 0, numTxBytes));
                KeyValuePair<string, RF_RxStatus> answer = answers.Dequeue();
                byte[] data = Util.HexStringToByteArray(answer.Key);
                // rxData must be at least as long as the scripted answer, or Array.Copy throws.
                Array.Copy(data, rxData, data.Length);
                numRxBytes = (ushort)data.Length;
                numRxBits = 0;
                rxStatus = answer.Value;
                rxFrameTime = 0;
            }

            public void Transceive(byte[] txData, ushort numTxBytes, byte numRxTxBits, RF_Flags flags, byte[] rxData, int rxOffset,
                out ushort numRxBytes, out byte numRxBits, out RF_RxStatus rxStatus, uint timeOut, uint guardTime, out uint rxFrameTime)
            {
                throw new NotSupportedException();
            }

            public RxData Transceive(TxData txData, int maxRxSize)
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// SignData ignores its input and returns the same four bytes, so a written frame's MAC is
        /// known in advance; any other call fails the test.
        /// </summary>
        private sealed class FixedMacServer : ICrypt32Server
        {
            public byte[] ComputeHostSignature(byte[] keyOid, byte[] csn, byte[] epurse) { throw new NotSupportedException(); }
            public byte[] SignData(byte[] data, int offset, int length) { return new byte[] { 0xA1, 0xB2, 0xC3, 0xD4 }; }
            public byte[] GetDiversifiedKey(byte[] keyOid, byte[] csn) { throw new NotSupportedException(); }
            public byte[] ComputeKeyChange(byte[] originalKeyOid, byte[] finalKeyOid, byte[] csn) { throw new NotSupportedException(); }
        }

        /// <summary>
        /// The CRC is appended as hex text, so WithCrc("00") gives "007333".
        /// </summary>
        private static string WithCrc(string hex)
        {
            return hex + Util.CalculateCRC16_CCITT(0xE012, hex);
        }

        /// <summary>
        /// Every test starts from this card, with its fixed serial number and the same protocol,
        /// speed and last argument.
        /// </summary>
        private static Picopass Open(ScriptedField field)
        {
            PICCInfo card = new PICCInfo();
            card.SerialNumber = "0102030405060708";
            return new Picopass(field, RF_Protocol.ISO15693, RF_Speed._26KBit, card, 32);
        }

        [Fact]
        public void ReadBlockSendsTheBlockWithItsCrcAndStripsTheAnswerCrc()
        {
            ScriptedField field = new ScriptedField();
            field.Answer(WithCrc("1122334455667788"));
            string content;

            Open(field).ReadBlock(0, out content);

            // Seed 0xE012 over { 0x00 } gives the frame bytes 73 33.
            Assert.Equal("0C007333", field.Frames[0]);
            // The two trailing CRC bytes of the answer are removed from the returned content.
            Assert.Equal("1122334455667788", content);
        }

        [Fact]
        public void ABadAnswerCrcIsRejected()
        {
            ScriptedField field = new ScriptedField();
            // The answer ends in 0000 where its CRC would be, and ReadBlock must reject it as
            // InvalidCRC.
            field.Answer("11223344556677880000");
            string content;

            PicoPassException ex = Assert.Throws<PicoPassException>(() => Open(field).ReadBlock(5, out content));

            Assert.Equal(PicoPassStatus.InvalidCRC, ex.Status);
        }

        [Fact]
        public void AnRfErrorFailsTheRead()
        {
            ScriptedField field = new ScriptedField();
            // A failing RF status with no data is reported as ReadBlockFailure, not as a CRC
            // problem.
            field.Answer("", RF_RxStatus.CRC_ERROR);
            string content;

            PicoPassException ex = Assert.Throws<PicoPassException>(() => Open(field).ReadBlock(5, out content));

            Assert.Equal(PicoPassStatus.ReadBlockFailure, ex.Status);
        }

        [Fact]
        public void SelectPacksBookAndPageIntoOneByte()
        {
            ScriptedField field = new ScriptedField();
            // The select answer carries no data.
            field.Answer("");
            Picopass picopass = Open(field);
            picopass.UnlockMappingControl();

            picopass.Select(1, 5);

            // Book 1 goes in the high nibble and page 5 in the low nibble, giving 0x15. As in the
            // read frame, the CRC covers only the bytes after the leading command byte.
            Assert.Equal("84" + WithCrc("15"), field.Frames[0]);
            // After a select, ActivePage is the same page object held in Chip.
            Assert.Same(picopass.Chip[1][5], picopass.ActivePage);
            // No answer is left in the script, so this ArgumentException must be raised before
            // anything is transmitted; otherwise Dequeue would throw instead.
            Assert.Throws<ArgumentException>(() => picopass.Select(2, 0));
        }

        [Theory]
        [InlineData("80", "00", 256, 1)] // one 16 kbit page
        [InlineData("10", "10", 32, 1)]  // one 2 kbit page
        [InlineData("10", "00", 32, 8)]  // eight 2 kbit pages
        public void ReadConfigurationLaysOutThePages(string memoryConfig, string chipConfig, int blocks, int pages)
        {
            ScriptedField field = new ScriptedField();
            // An eight-byte configuration block, with the chip configuration as byte 4 and the
            // memory configuration as byte 5.
            field.Answer(WithCrc("12FFFF00" + chipConfig + memoryConfig + "FF7F"));
            Picopass picopass = Open(field);

            picopass.ReadConfiguration();

            // The configuration comes from block 1, read with the same frame layout as ReadBlock.
            Assert.Equal("0C01" + Util.CalculateCRC16_CCITT(0xE012, "01"), field.Frames[0]);
            Assert.Equal(blocks, picopass.ActivePage.BlockCount);
            Assert.Equal(pages, picopass.ActiveBook.PageCount);
            // None of these configurations puts the active page in personalization mode.
            Assert.False(picopass.ActivePage.IsPersonalizationMode);
        }

        [Fact]
        public void WriteBlockSendsAddressDataAndMacAndChecksTheEcho()
        {
            ScriptedField field = new ScriptedField();
            field.Answer(WithCrc("0011223344556677"));
            Picopass picopass = Open(field);
            picopass.Crypt32Server = new FixedMacServer();

            picopass.WriteBlock(7, Util.HexStringToByteArray("0011223344556677"), 1);

            // The write frame is the command byte, the block, eight data bytes and the four-byte
            // MAC, with no CRC appended. The card's answer echoes the data back.
            Assert.Equal("87" + "07" + "0011223344556677" + "A1B2C3D4", field.Frames[0]);
        }

        [Fact]
        public void BlockContentAndModeRulesAreCheckedBeforeSending()
        {
            ScriptedField field = new ScriptedField();
            // No answers are queued, so any transmit would throw from Dequeue.
            Picopass picopass = Open(field);

            // Content must be eight bytes, and block 32 is refused for this card.
            Assert.Throws<ArgumentException>(() => picopass.WriteBlock(7, new byte[4]));
            Assert.Throws<ArgumentException>(() => picopass.WriteBlock(32, new byte[8]));
            // A key change in personalization form is refused with InvalidOperationException in
            // the state a freshly opened Picopass starts in.
            Assert.Throws<InvalidOperationException>(() => picopass.ChangeKeyPersonalization(new byte[8]));
            // Confirms that all three checks ran before any frame was sent.
            Assert.Empty(field.Frames);
        }
    }
}
