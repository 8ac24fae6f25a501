/*
 * These tests check the byte layout of DESfire10 commands and how it reads answers. They use a
 * scripted card that records every command string and plays back queued "data|status word" answers
 * in order. The commands are built through Open, which selects application 000000 on a software
 * crypto provider and passes the card as a plain transmit link. One test passes the card uncast
 * instead, so its commands travel as Artemis messages. The cases cover multi-byte values written
 * low byte first, continuation frames, status mapping, file settings parsing and argument checks
 * made before anything is sent.
 */
using System;
using System.Collections.Generic;
using QuaroFen.Asn1.Messaging.Artemis;
using QuaroFen.Asn1.Messaging.Artemis.Support;
using QuaroFen.Smartcard.CardEdge.DESfire;
using QuaroFen.Smartcard.Reader;
using Xunit;

namespace QuaroFen.Tests.CardEdges
{
    public class DESfireCommandTests
    {
        /// <summary>
        /// A PC/SC style transmit: records each command and answers from a script of
        /// "data|status word" entries. As a reader it carries the Artemis messages.
        /// </summary>
        private sealed class ScriptedCard : IReader
        {
            /// <summary>
            /// Answers are consumed one per command; a command beyond the script makes Dequeue
            /// throw InvalidOperationException, so an unexpected extra exchange fails the test.
            /// </summary>
            private readonly Queue<string> answers;
            public readonly List<string> Commands = new List<string>();

            public ScriptedCard(params string[] answers)
            {
                this.answers = new Queue<string>(answers);
            }

            public string Transmit(string input, out string output)
            {
                Commands.Add(input);
                // The part before '|' is the data and the part after is the status word. For
                // example, "|9100" gives empty data and status 9100, and an answer ending in '|'
                // gives an empty status. An answer without '|' would make answer[1] throw.
                string[] answer = answers.Dequeue().Split('|');
                output = answer[0];
                return answer[1];
            }

            public string Transmit(string input)
            {
                string output;
                return Transmit(input, out output);
            }

            public void Dispose() { }

            public void RebootEvent(bool commSpeedAutoDetectionRequested, bool maxSpeedActivationRequested) { }

            /// <summary>
            /// The byte-array transmits throw, so these tests pass only while DESfire10 drives the
            /// card through the string overloads.
            /// </summary>
            public ushort Transmit(byte[] apdu) { throw new NotSupportedException(); }

            public ushort Transmit(byte[] apdu, out byte[] answer) { throw new NotSupportedException(); }
        }

        private static DESfire10 Open(ScriptedCard card)
        {
            DESfireSoftCryptoProvider provider = new DESfireSoftCryptoProvider();
            provider.SelectApplication("000000");
            // Casting to ITransmit picks the plain transmit constructor; the Artemis test passes
            // the card uncast, which takes the IReader route instead.
            return new DESfire10((ITransmit)card, provider);
        }

        [Fact]
        public void CreateApplicationPacksAidKeysAndOptionalFields()
        {
            ScriptedCard card = new ScriptedCard("|9100");

            Open(card).CreateApplication("123456", 0x0F, 3, true, DESfireCryptoMethod.KEY_AES, "E110", "D2760000850101");

            // Expected layout: 90 CA 00 00 and Lc 0E, then AID 123456 low byte first as 563412,
            // then key settings 0F. Next comes A3, which is 0x80 | 0x20 | 3: the key count 3 plus
            // the flag bits set by the AES method and the true argument. Last are ISO file id
            // E110, the 7-byte DF name and a closing 00. Lc 0E = 3 + 1 + 1 + 2 + 7 = 14.
            Assert.Equal("90CA00000E5634120FA3E110D276000085010100", card.Commands[0]);
        }

        [Fact]
        public void AnErrorStatusBecomesADESfireException()
        {
            ScriptedCard card = new ScriptedCard("|91DE");

            // Status 91DE is mapped to DuplicateError and thrown as a DESfireException instead of
            // being returned.
            DESfireException ex = Assert.Throws<DESfireException>(() => Open(card).CreateApplication("123456", 0x0F, 1, false));

            Assert.Equal(DESfireStatus.DuplicateError, ex.DESfireStatus);
        }

        [Fact]
        public void CreateStandardDataFileWritesRightsAndSizeLowByteFirst()
        {
            ScriptedCard card = new ScriptedCard("|9100");

            Open(card).CreateStandardDataFile(DESfireFileId.FileIdFN01, DESfireCommunicationSettings.MAC,
                new DESfireAccessRights(0x1234), 0x20, "E105");

            // Layout after 90 CD 00 00 and Lc 09: file 01, ISO id E105 as given, communication
            // setting 01 for MAC, rights 0x1234 as 3412, size 0x20 as three bytes 200000, then 00.
            // That is 1 + 2 + 1 + 2 + 3 = 9 bytes.
            Assert.Equal("90CD00000901E10501341220000000", card.Commands[0]);
        }

        [Fact]
        public void AdditionalFramesAreFetchedAndJoined()
        {
            // Status 91AF on the first answer means more data follows, so a 90AF continuation is
            // sent and its data is appended before splitting into 2-byte ids.
            ScriptedCard card = new ScriptedCard("E101E102|91AF", "E103|9100");
            List<string> ids;

            Open(card).GetISOFileIds(out ids);

            Assert.Equal(new[] { "9061000000", "90AF000000" }, card.Commands.ToArray());
            Assert.Equal(new[] { "E101", "E102", "E103" }, ids.ToArray());
        }

        [Fact]
        public void GetDFNamesReadsOneEntryPerFrame()
        {
            // Each frame holds one entry: a 3-byte AID low byte first (563412 gives 123456, 010000
            // gives 000001), a 2-byte FID, and the remaining bytes as the name.
            ScriptedCard card = new ScriptedCard("563412E110D276|91AF", "010000E111AB|9100");
            List<DESfireDFName> names;

            Open(card).GetDFNames(out names);

            Assert.Equal(2, names.Count);
            Assert.Equal("123456", names[0].AID);
            Assert.Equal("E110", names[0].FID);
            Assert.Equal("D276", names[0].Name);
            Assert.Equal("000001", names[1].AID);
            Assert.Equal("906D000000", card.Commands[0]);
        }

        [Fact]
        public void FreeMemoryIsReadLowByteFirst()
        {
            ScriptedCard card = new ScriptedCard("A00F00|9100");

            // The three answer bytes A0 0F 00 read low byte first give 0x000FA0, which is 4000.
            Assert.Equal(0x0FA0, Open(card).FreeMemory);
        }

        [Fact]
        public void PlainReadWithoutSessionSendsTheBareCommand()
        {
            ScriptedCard card = new ScriptedCard("CAFE01|9100");
            string data;

            Open(card).ReadData(DESfireFileId.FileIdFN02, 0x10, 3, DESfireCommunicationSettings.Plain, out data);

            // Without an authenticated session the read goes out unprotected: 90 BD 00 00, Lc 07,
            // file 02, offset 0x10 as 100000, length 3 as 030000, then 00. The answer data is
            // returned unchanged.
            Assert.Equal("90BD00000702100000030000" + "00", card.Commands[0]);
            Assert.Equal("CAFE01", data);
        }

        [Fact]
        public void AnErrorAnswerToAReadOverAnArtemisReaderIsThrown()
        {
            // Payload [30] errorResponse: errorCode [0] ENUMERATED, data [1] OCTET STRING 6A 82.
            ScriptedCard card = new ScriptedCard("0A440A000000" + "BE07" + "8001"
                + MessageBuilder.GetEnumTag(ErrorCode.EnumType.AuthenticationFailed).ToString("X2") + "81026A82|");
            // The answer's status part is empty, so the failure can only come from the
            // errorResponse inside the Artemis payload, which DESfire10 turns into an
            // ArtemisMessageException.
            DESfire10 desfire = new DESfire10(card, new DESfireSoftCryptoProvider());
            string data;

            Assert.Throws<ArtemisMessageException>(() => desfire.ReadData(DESfireFileId.FileIdFN02, 0, 3, DESfireCommunicationSettings.Plain, out data));
        }

        [Theory]
        [InlineData("0300EEEE100000050000020000")]
        [InlineData("0400EEEE100000050000020000")]
        public void RecordFileSettingsReadRecordSizeAndCounts(string settings)
        {
            // Settings hex: file type 03 or 04, communication 00, rights EEEE, record size 100000
            // = 16, max records 050000 = 5, current records 020000 = 2, all low byte first.
            // FileSize stays 0 for these record file types.
            DESfireFileSettings fileSettings = new DESfireFileSettings(settings);

            Assert.Equal(16, fileSettings.RecordSize);
            Assert.Equal(5, fileSettings.MaxNumberRecords);
            Assert.Equal(2, fileSettings.CurrentNumberRecords);
            Assert.Equal(0u, fileSettings.FileSize);
        }

        [Theory]
        [InlineData(DESfireSetConfigOption.Configuration, new byte[] { 0x04 })]
        [InlineData(DESfireSetConfigOption.Configuration, new byte[] { 0x01, 0x00 })]
        [InlineData(DESfireSetConfigOption.Personalize, new byte[] { 0x00 })]
        [InlineData(DESfireSetConfigOption.UserDefineATS, new byte[] { 0x00 })]
        public void SetConfigurationRejectsBadOptionsBeforeSending(DESfireSetConfigOption option, byte[] data)
        {
            ScriptedCard card = new ScriptedCard();

            // Each bad option or data length is rejected with ArgumentException; the script is
            // empty, so any transmit would have thrown InvalidOperationException instead, and
            // Commands stays empty.
            Assert.Throws<ArgumentException>(() => Open(card).SetConfiguration(option, data));
            Assert.Empty(card.Commands);
        }
    }
}
