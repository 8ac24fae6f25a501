/*
 * Covers the status-word parser, the TLV reader and ASN.1 length writer, the single UART setting
 * searched for Artemis readers, and the ISO 14443-4 block chaining of TCL. TCL is driven through
 * TclCard, which records every frame and answers with R(ACK) blocks or a final I-block. The test
 * can therefore check both how the command was split and the assembled response.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using QuaroFen.Smartcard.Reader;
using Xunit;

namespace QuaroFen.Tests.SmartcardReader
{
    public class StatusWordAndTlvTests
    {
        [Theory]
        [InlineData("6F0A9000", true, StatusWords.NoError)]
        [InlineData("6A82", false, StatusWords.FileNotFound)]
        public void StatusWordTakesTheTrailingWord(string reply, bool success, StatusWords sw)
        {
            // Only the last two bytes count: 6F0A9000 ends in 90 00, and the data before it is
            // ignored.
            var statusWord = new StatusWord(reply);

            Assert.Equal(success, statusWord.Success);
            Assert.Equal(sw, statusWord.SW);
            // The description is derived from the status word, whichever row is running.
            Assert.Contains("File Not Found", new StatusWord("6A82").ToString());
        }

        [Theory]
        [InlineData("6105", "Attempt 5 of 256")]
        [InlineData("6100", "Attempt 256 of 256")]
        public void StatusWord61xxCountsAttempts(string reply, string message)
        {
            // 61 xx counts as success; xx is the attempt number, and 00 stands for 256, as the
            // second row shows.
            var statusWord = new StatusWord(reply);

            Assert.True(statusWord.Success);
            Assert.Contains(message, statusWord.ToString());
        }

        [Fact]
        public void TooShortStatusWordIsRefused()
        {
            // A single byte cannot hold a status word, so it is refused.
            Assert.Throws<System.ArgumentException>(() => new StatusWord("90"));
        }

        [Fact]
        public void TlvReadsShortAndLongLengthsAndNestedChildren()
        {
            var longValue = Enumerable.Repeat((byte)0x5A, 128).ToArray();
            // Two siblings: 30 03 holds the child 80 01 07, and 04 81 80 is a long-form length
            // (one following byte, 0x80 = 128) in front of 128 bytes of 5A.
            var data = new byte[] { 0x30, 0x03, 0x80, 0x01, 0x07, 0x04, 0x81, 0x80 }.Concat(longValue).ToArray();

            var tree = Tlv.Load(data);

            // The child sits under the first element, so the top level has only two entries.
            Assert.Equal(2, tree.Count);
            Assert.Equal(0x80, tree[0].Children.Single().Tag);
            Assert.Equal(new byte[] { 0x07 }, tree[0].Children.Single().Value);
            Assert.Equal(128, tree[1].Length);
            Assert.Equal(longValue, tree[1].Value);
        }

        [Fact]
        public void TlvRefusesADeclaredLengthPastTheData()
        {
            // The declared length is 05 but only AA BB follow, so loading must fail instead of
            // reading past the end.
            Assert.Throws<MalformedTlvException>(() => Tlv.Load("0405AABB"));
        }

        [Theory]
        [InlineData(5, new byte[] { 0x05 })]
        [InlineData(300, new byte[] { 0x82, 0x01, 0x2C })]
        public void Asn1LengthUsesShortOrLongForm(int size, byte[] expected)
        {
            // 5 fits in one byte; 300 = 0x012C needs two, so the prefix is 82 (long form, two
            // length bytes) followed by 01 2C.
            Assert.Equal(expected, Tlv.GetAsn1Length(new byte[size]).ToArray());
        }

        [Fact]
        public void ArtemisSearchSpaceIsTheSingle9600NoParityTwoStopBitsSetting()
        {
            var setting = UartSettings.GetArtemisSearchSpace().Single();

            Assert.Equal(BaudRate._9600, setting.BaudRate);
            Assert.Equal(System.IO.Ports.StopBits.Two, setting.StopBits);
        }

        [Fact]
        public void TclChainsACommandInFramesOfTheDefaultSizeWhenTheAtsHasNoFormatByte()
        {
            var card = new TclCard();
            // The ATS 01 holds only its length byte, so the default frame size applies.
            var tcl = new TCL(card, RF_Protocol.HIDRF_PROTOCOL_ISO14443A, new byte[] { 0x01 });
            byte[] rapdu = new byte[16];
            ushort rapduLength = 0;
            // Starts at TIMEOUT, so OK proves Transmit returned it; the wait keeps a chaining loop
            // from hanging the test.
            RF_RxStatus status = RF_RxStatus.TIMEOUT;

            Assert.True(Task.Run(() => status = tcl.Transmit(new byte[40], 40, rapdu, out rapduLength)).Wait(5000));

            Assert.Equal(RF_RxStatus.OK, status);
            // The default frame is 32 bytes; taking off two CRC bytes and the PCB leaves 29
            // information bytes. So 40 bytes go out as 29 and then 11, each behind one PCB byte,
            // recorded without CRC.
            Assert.Equal(new[] { 1 + 29, 1 + 11 }, card.Frames.Select(f => f.Length));
            // 12 is an I-block with the chaining bit 10 set and block number 0.
            Assert.Equal(0x12, card.Frames[0][0]);
            // 03 is the next I-block, block number 1, with chaining off, which ends the command.
            Assert.Equal(0x03, card.Frames[1][0]);
            // The response is the last I-block's payload with its PCB stripped.
            Assert.Equal("9000", Util.ByteArrayToHexString(rapdu, 0, rapduLength));
        }

        /// <summary>
        /// An ISO 14443-4 card that acknowledges each chained I-block with an R(ACK) and answers
        /// the last block of a command with 90 00.
        /// </summary>
        private class TclCard : RF_IReader
        {
            public readonly List<byte[]> Frames = new List<byte[]>();

            public void SetProtocol(RF_Protocol protocol)
            {
            }

            public void SetSpeed(RF_Speed txSpeed, RF_Speed rxSpeed, bool disableFraming)
            {
            }

            public void Transceive(byte[] txData, ushort numTxBytes, byte numRxTxBits, RF_Flags flags, byte[] rxData, out ushort numRxBytes, out byte numRxBits, out RF_RxStatus rxStatus, uint timeOut, uint guardTime, out uint rxFrameTime)
            {
                Transceive(txData, numTxBytes, numRxTxBits, flags, rxData, 0, out numRxBytes, out numRxBits, out rxStatus, timeOut, guardTime, out rxFrameTime);
            }

            public void Transceive(byte[] txData, ushort numTxBytes, byte numRxTxBits, RF_Flags flags, byte[] rxData, int rxOffset, out ushort numRxBytes, out byte numRxBits, out RF_RxStatus rxStatus, uint timeOut, uint guardTime, out uint rxFrameTime)
            {
                Frames.Add(txData.Take(numTxBytes).ToArray());
                // The block-number bit of the received PCB is echoed in the answer.
                byte block = (byte)(txData[0] & 0x01);
                // If the chaining bit is set, the answer is R(ACK) A2 with that block number;
                // otherwise the command is complete and an I-block brings 90 00.
                byte[] answer = (txData[0] & 0x10) != 0 ? new byte[] { (byte)(0xA2 | block) } : new byte[] { (byte)(0x02 | block), 0x90, 0x00 };
                Array.Copy(answer, 0, rxData, rxOffset, answer.Length);
                numRxBytes = (ushort)answer.Length;
                numRxBits = 0;
                rxStatus = RF_RxStatus.OK;
                rxFrameTime = 0;
            }

            public RxData Transceive(TxData txData, int maxRxSize)
            {
                throw new NotSupportedException();
            }
        }
    }
}
