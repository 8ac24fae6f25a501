/*
 * Checks how UpgradeManager.GetFirmwareReleaseInfo maps a reader's SAM and core firmware versions
 * to a named release. The Reader helper builds a ReaderInfo whose two version arrays vary only in
 * their major and minor bytes, and each case asserts the release name returned, or null when
 * neither version matches a known release.
 */
using QuaroFen.ArtemisManager.Models;
using QuaroFen.ArtemisManager.Portable.Helpers;
using QuaroFen.Asn1.Messaging.Artemis;
using Xunit;

namespace QuaroFen.Tests.ArtemisManagerPortable
{
    public class UpgradeManagerTests
    {
        /// <summary>
        /// Only the first two of the four version bytes are set from the arguments; the firmware id
        /// is a single zero byte for both components.
        /// </summary>
        private static ReaderInfo Reader(byte samMajor, byte samMinor, byte coreMajor, byte coreMinor)
        {
            var info = new ReaderInfo();
            info.FirmwareInfo.Sam = new ResidentSAMVersionInfo(new SamVersionInfo
            {
                Version = new byte[] { samMajor, samMinor, 0x00, 0x00 },
                FirmwareId = new byte[] { 0x00 },
            });
            info.FirmwareInfo.Core = new ResidentCoreVersionInfo(new CoreVersionInfo
            {
                Version = new byte[] { coreMajor, coreMinor, 0x00, 0x00 },
                FirmwareId = new byte[] { 0x00 },
            });
            return info;
        }

        [Theory]
        [InlineData(3, 17, 3, 17, "R9.0.0.17")]
        [InlineData(1, 155, 0, 1, "R8.7.0.4")]   // found by its SAM version
        [InlineData(0, 1, 1, 29, "R7SP1")]       // found by its core version
        [InlineData(1, 29, 0, 1, "R7SP3")]       // a SAM version two releases share: the newer one
        public void TheReleaseIsTheFirstKnownOneWithTheReadersSamOrCoreVersion(byte samMajor, byte samMinor, byte coreMajor, byte coreMinor, string release)
        {
            // ReleaseName is read straight from the result, so a null result here fails with a
            // NullReferenceException rather than an assertion message.
            Assert.Equal(release, UpgradeManager.GetFirmwareReleaseInfo(Reader(samMajor, samMinor, coreMajor, coreMinor)).ReleaseName);
        }

        [Fact]
        public void AReaderOfNoKnownReleaseHasNone()
        {
            Assert.Null(UpgradeManager.GetFirmwareReleaseInfo(Reader(0, 1, 0, 1)));
        }
    }
}
