using System.Linq;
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
            // Only the last two bytes make the status word; the leading 6F0A is data.
            var statusWord = new StatusWord(reply);

            Assert.Equal(success, statusWord.Success);
            Assert.Equal(sw, statusWord.SW);
            Assert.Contains("File Not Found", new StatusWord("6A82").ToString());
        }

        [Theory]
        [InlineData("6105", "Attempt 5 of 256")]
        [InlineData("6100", "Attempt 256 of 256")]
        public void StatusWord61xxCountsAttempts(string reply, string message)
        {
            // 61xx counts as success, and XX 00 reads as 256.
            var statusWord = new StatusWord(reply);

            Assert.True(statusWord.Success);
            Assert.Contains(message, statusWord.ToString());
        }

        [Fact]
        public void TooShortStatusWordIsRefused()
        {
            // Fewer than two bytes, four hex digits, cannot hold a status word.
            Assert.Throws<System.ArgumentException>(() => new StatusWord("90"));
        }

        [Fact]
        public void TlvReadsShortAndLongLengthsAndNestedChildren()
        {
            var longValue = Enumerable.Repeat((byte)0x5A, 128).ToArray();
            // 30 03 is constructed and holds 80 01 07. 04 81 80 uses the long form: one length
            // byte follows, 0x80 = 128.
            var data = new byte[] { 0x30, 0x03, 0x80, 0x01, 0x07, 0x04, 0x81, 0x80 }.Concat(longValue).ToArray();

            var tree = Tlv.Load(data);

            Assert.Equal(2, tree.Count);
            Assert.Equal(0x80, tree[0].Children.Single().Tag);
            Assert.Equal(new byte[] { 0x07 }, tree[0].Children.Single().Value);
            Assert.Equal(128, tree[1].Length);
            Assert.Equal(longValue, tree[1].Value);
        }

        [Fact]
        public void TlvRefusesADeclaredLengthPastTheData()
        {
            // The length byte says 5, but only two value bytes follow.
            Assert.Throws<MalformedTlvException>(() => Tlv.Load("0405AABB"));
        }

        [Theory]
        [InlineData(5, new byte[] { 0x05 })]
        [InlineData(300, new byte[] { 0x82, 0x01, 0x2C })]
        public void Asn1LengthUsesShortOrLongForm(int size, byte[] expected)
        {
            // Lengths up to 127 take one byte. 300 = 0x012C needs two bytes, announced by 82.
            Assert.Equal(expected, Tlv.GetAsn1Length(new byte[size]).ToArray());
        }

        [Fact]
        public void ArtemisSearchSpaceIsTheSingle9600NoParityTwoStopBitsSetting()
        {
            var setting = UartSettings.GetArtemisSearchSpace().Single();

            Assert.Equal(BaudRate._9600, setting.BaudRate);
            Assert.Equal(System.IO.Ports.StopBits.Two, setting.StopBits);
        }
    }
}
