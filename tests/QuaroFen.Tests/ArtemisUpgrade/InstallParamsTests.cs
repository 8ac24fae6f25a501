/*
 * Checks the hex string InstallParams builds: constructor fields in order, length-prefixed
 * strings, and a total size spread over four 16-bit parts.
 */
using QuaroFen.Smartcard.Reader.Artemis.Updater;
using Xunit;

namespace QuaroFen.Tests.ArtemisUpgrade
{
    public class InstallParamsTests
    {
        [Fact]
        public void FieldsComeInOrderWithLengthPrefixedStrings()
        {
            var parameters = new InstallParams(3, 0x04, 0x0102, "0A0B", "0C");

            parameters.AppendWithLength("DDEEFF");
            parameters.Append("99");

            Assert.Equal("03" + "04" + "0102" + "020A0B" + "010C" + "0100" + "03DDEEFF" + "99", parameters.ToString());
        }

        /// <summary>
        /// Each part holds at most 0x7FFF: 70000 gives 32767 + 32767 + 4466 (0x1172) + 0, and
        /// 200000 exceeds four parts, so all four are capped at 7FFF.
        /// </summary>
        [Theory]
        [InlineData(0x1234, "1234" + "0000" + "0000" + "0000")]
        [InlineData(70000, "7FFF" + "7FFF" + "1172" + "0000")]
        [InlineData(0x7FFF * 3 + 5, "7FFF" + "7FFF" + "7FFF" + "0005")]
        [InlineData(200000, "7FFF" + "7FFF" + "7FFF" + "7FFF")]
        public void TotalSizeIsSplitIntoFourCounterSizedParts(int totalSize, string expected)
        {
            var parameters = new InstallParams(0, 0);

            parameters.AppendTotalSize(totalSize);

            Assert.EndsWith(expected, parameters.ToString());
        }
    }
}
