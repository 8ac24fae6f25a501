/*
 * Tests ComponentFirmwareUpdateInstaller.InstallLPC against a scripted card. Card records each
 * command APDU as hex and answers it with a status word from a delegate, KeyVault returns key
 * values derived from the requested oid, and the Installer subclass sets the GlobalPlatformManager
 * the installer sends through. The tests select the commands starting with A0DA and check their
 * order and data, and that a refused command ends the install with the matching UpdaterStatus.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaroFen.Smartcard.GlobalPlatform;
using QuaroFen.Smartcard.Reader.Artemis.Updater;
using Xunit;

namespace QuaroFen.Tests.ArtemisUpgrade
{
    public class ComponentFirmwareUpdateInstallerTests
    {
        /// <summary>
        /// A card that records each command APDU (hex) and answers it with the given status word.
        /// </summary>
        private class Card : ITransmit
        {
            private readonly Func<string, string> answer;
            public readonly List<string> Commands = new List<string>();

            public Card(Func<string, string> answer)
            {
                this.answer = answer;
            }

            public string Transmit(string input, out string output)
            {
                Commands.Add(input);
                // No response data is returned; the installer only sees the status word from
                // answer.
                output = string.Empty;
                return answer(input);
            }

            public string Transmit(string input)
            {
                string output;
                return Transmit(input, out output);
            }

            public void Dispose()
            {
            }
        }

        private class KeyVault : IUpdaterCryptoProvider
        {
            public string KeyOid { get; set; }

            public UpdaterKeyValue GetOidValue(string oid)
            {
                // KeyOid is never set in these tests and concatenating null adds nothing, so the
                // value is the requested oid itself.
                return new UpdaterKeyValue { Value = oid + KeyOid, UnencryptedLen = 16 };
            }
        }

        /// <summary>
        /// Reaches the installer through its manager, as a caller that already holds an open session does.
        /// </summary>
        private class Installer : ComponentFirmwareUpdateInstaller
        {
            public Installer(GlobalPlatformManager gp)
            {
                GPManager = gp;
            }
        }

        /// <summary>
        /// Expected APDU: A0 DA, P1 as two hex digits, P2 00, then the data length in bytes, half
        /// the hex length, as one byte, then the data.
        /// </summary>
        private static string PutData(byte p1, string data) =>
            "A0DA" + p1.ToString("X2") + "00" + (data.Length / 2).ToString("X2") + data;

        private static LpcFirmwareUpdaterSettings Settings(string longRecord)
        {
            return new LpcFirmwareUpdaterSettings
            {
                CardId = 1,
                Version = "0102",
                Records = new List<List<string>> { new List<string> { "EE" }, new List<string> { longRecord, null, "BBBB" } },
                JCOPTransportKeyOID = "AA",
                MasterAuthKeyOID = "0A",
                MasterPrivKeyOID = "0B",
            };
        }

        [Fact]
        public void LpcImageIsAnnouncedThenSentInPutDataChunksWithSizesAndKeys()
        {
            // 300 bytes, 600 hex digits: more than one put data command's one-byte length can
            // carry.
            string longRecord = string.Concat(Enumerable.Repeat("AB", 300));
            var card = new Card(apdu => "9000");
            var installer = new Installer(new GlobalPlatformManager(card, new SecurityDomain()));

            installer.InstallLPC(new KeyVault(), Settings(longRecord), AIDs.SideCarUpdater);

            var putData = card.Commands.Where(c => c.StartsWith("A0DA")).ToList();
            // The first put data command is sent with no data.
            Assert.Equal("A0DA1800", putData[0]);
            // Card id first; total size of the non-null records, then two bytes per record of offsets.
            Assert.StartsWith("A0DA1900", putData[1]);
            // Characters 10 and 11 are the first data byte, after eight hex digits of header and
            // two of length; it holds CardId 1.
            Assert.Equal("01", putData[1].Substring(10, 2));
            // 0x012E is 302, the sizes of the 300-byte and 2-byte records added; the null record
            // adds nothing.
            Assert.EndsWith("012E000000000000" + "0004", putData[1]);
            // The 600 hex digits are cut at 510, 255 bytes, leaving 45 bytes in a second chunk;
            // 0x012C in the image offset is 300, the first record's size.
            Assert.Equal(new[]
            {
                PutData(Firmware.INS_STORE_IMAGE_DATA, longRecord.Substring(0, 510)),
                PutData(Firmware.INS_STORE_IMAGE_DATA, longRecord.Substring(510)),
                PutData(Firmware.INS_STORE_IMAGE_DATA, "BBBB"),
                PutData(Firmware.INS_SET_IMAGE_OFFSET, "012C0002"),
                PutData(Firmware.INS_SET_DIVERSIFIER, BaseInstaller.DIVERSIFIER_NONE),
                PutData(Firmware.INS_SET_MASTER_AUTH_KEY, "10" + "0AAA"),
                PutData(Firmware.INS_SET_MASTER_PRIV_KEY, "10" + "0BAA"),
            }, putData.Skip(2));
        }

        [Theory]
        [InlineData("A0DA1800", UpdaterStatus.FailedToPurge)]
        [InlineData("A0DA0100", UpdaterStatus.Expected9000)]
        public void RefusedPutDataStopsTheInstall(string refused, UpdaterStatus expected)
        {
            // Only commands starting with the refused prefix get 6985; all others succeed, so the
            // install runs until it sends that command.
            var card = new Card(apdu => apdu.StartsWith(refused) ? "6985" : "9000");
            var installer = new Installer(new GlobalPlatformManager(card, new SecurityDomain()));

            var ex = Assert.Throws<UpdaterException>(() => installer.InstallLPC(new KeyVault(), Settings("ABAB"), AIDs.SideCarUpdater));

            Assert.Equal(expected, ex.Status);
            // The refused command is the last one sent, so nothing is sent after a failure.
            Assert.StartsWith(refused, card.Commands.Last());
        }
    }
}
