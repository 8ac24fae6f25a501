/*
 * Checks the CCID layer against a one-slot reader stub that parses each hex message and answers
 * with a reply built by hand. Replies follow the CCID 10-byte header: type, little-endian length,
 * slot, the request's sequence number, then status, error and one last byte. The tests cover
 * SamConnector's power-on, parameter and transfer sequence with its status-word split,
 * CCID.SetParametersT1 reading the protocol from the reply header, and a failed transfer that
 * raises a CCIDException.
 */
using System;
using System.Collections.Generic;
using QuaroFen.Smartcard.Reader.OK5x27;
using Xunit;

namespace QuaroFen.Tests.SmartcardReaderOK5x27
{
    public class CcidTests
    {
        [Fact]
        public void SamConnectorPowersTheSamAndSplitsTheStatusWord()
        {
            // Answer "6F0A9000" is 4 bytes, so the XfrBlock reply's length field is 04000000; the
            // connector keeps the last two bytes, 9000, as the status word and returns 6F0A as
            // data.
            var reader = new OneSlotCcidReader { Answer = "6F0A9000" };
            var sam = new SamConnector(reader);
            string data;

            string sw = sam.Transmit("00A4040000", out data);

            Assert.Equal("9000", sw);
            Assert.Equal("6F0A", data);
            // PowerOn, SetParameters (T=1 with the SAM's timing), then XfrBlock with the next sequence number.
            Assert.Equal("62" + "00000000" + "00" + "00" + "000000", reader.Sent[0]);
            // The length 07000000 counts the seven bytes 96 10 00 55 00 FE 00, and the byte after
            // sequence 01 is the protocol number, 01 for T=1.
            Assert.Equal("61" + "07000000" + "00" + "01" + "01" + "0000" + "96100055" + "00FE00", reader.Sent[1]);
            Assert.Equal("6F" + "05000000" + "00" + "02" + "000000" + "00A4040000", reader.Sent[2]);
        }

        [Fact]
        public void SetParametersT1ReadsTheProtocolFromTheReplyHeader()
        {
            var ccid = new CCID(new OneSlotCcidReader());
            var t1 = new CCID.T1Parameters { FIndexDIndex = 0x96, Tcckst1 = 0x10, WaitingInts = 0x55, IFSC = 0xFE };

            // The stub echoes the request's protocol byte into the reply's last header byte and
            // echoes the parameter bytes as data, so this reads back what was sent.
            CCID.GetParametersReply reply = ccid.SetParametersT1(0, t1);

            Assert.Equal(CCID.ProtocolNum.T1, reply.ProtocolNumber);
            Assert.Equal("96100055" + "00FE00", Util.ByteArrayToHexString(reply.ProtocolData));
        }

        [Fact]
        public void FailedCommandStatusRaisesTheCcidError()
        {
            var reader = new OneSlotCcidReader();
            var sam = new SamConnector(reader);
            // Mute is set after the connector is built and affects only XfrBlock, so power-on and
            // parameter setting still succeed and only the transfer fails.
            reader.Mute = true;

            var e = Assert.Throws<CCIDException>(() => sam.Transmit("00B0000000"));
            Assert.Contains("ICC_MUTE", e.Message);
        }

        /// <summary>
        /// A CCID reader with one slot holding a SAM: answers each message with the reply of its
        /// kind and the sequence number it was sent.
        /// </summary>
        private class OneSlotCcidReader : IRawTransmit
        {
            public readonly List<string> Sent = new List<string>();
            public string Answer = "9000";
            public bool Mute;

            public string Transmit(string input)
            {
                Sent.Add(input);
                byte[] command = Util.HexStringToByteArray(input);
                // Byte 6 of every CCID message is the sequence number, and the reply must carry it
                // back.
                byte seq = command[6];
                switch (command[0])
                {
                    case 0x62:
                        // The PowerOn answer is a DataBlock reply (0x80) whose data is a fixed
                        // ATR.
                        return Reply(0x80, seq, 0x00, 0x00, 0x00, "3BF81300008131FE454A434F5076323431B7");
                    case 0x63:
                        // A power-off gets a SlotStatus reply (0x81) with status 0x01.
                        return Reply(0x81, seq, 0x01, 0x00, 0x00, "");
                    case 0x61:
                        // The Parameters reply (0x82) copies the request's protocol byte (index 7)
                        // and its data after the 10-byte header (20 hex characters).
                        return Reply(0x82, seq, 0x00, 0x00, command[7], input.Substring(20));
                    case 0x6F:
                        // When muted, status 0x40 marks the command as failed and error 0xFE is
                        // the ICC_MUTE code the test looks for in the message.
                        return Mute ? Reply(0x80, seq, 0x40, 0xFE, 0x00, "") : Reply(0x80, seq, 0x00, 0x00, 0x00, Answer);
                    default:
                        throw new NotSupportedException();
                }
            }

            private static string Reply(byte type, byte seq, byte status, byte error, byte chain, string data)
            {
                // Two hex characters make one byte; BitConverter gives the length's bytes in the
                // host's order, little-endian on the usual platforms, as CCID expects.
                byte[] length = BitConverter.GetBytes(data.Length / 2);
                return type.ToString("X2") + Util.ByteArrayToHexString(length) + "00" + seq.ToString("X2")
                    + status.ToString("X2") + error.ToString("X2") + chain.ToString("X2") + data;
            }
        }
    }
}
