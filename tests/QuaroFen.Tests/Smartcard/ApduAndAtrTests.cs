/*
 * Checks how ATR parses answers to reset and how CommandAPDU writes commands. ATR takes hex or
 * bytes and returns its interface bytes and historical bytes as hex. It reports Valid false, with
 * empty parts, when the check byte, the length or the first byte is wrong. CommandAPDU picks the
 * ISO 7816-4 case from whether data is given and whether Ne is nonzero. It switches to extended
 * length fields when Ne or the data length passes the short-form limits.
 */
using QuaroFen.Smartcard;
using Xunit;

namespace QuaroFen.Tests.Smartcard
{
    public class ApduAndAtrTests
    {
        [Fact]
        public void AtrSplitsInterfaceAndHistoricalBytesAndChecksTck()
        {
            // JCOP: TA1 TB1 TC1 TD1 (T=1), then TA3 TB3 announced by TD2, eight historical bytes, TCK.
            var atr = new ATR("3BF81300008131FE454A434F5076323431B7");

            Assert.True(atr.Valid);
            // T0 = F8 announces TA1 to TD1 and eight historical bytes. TD1 = 81 announces TD2, and
            // TD2 = 31 announces TA3 and TB3. That gives seven interface bytes: 13 00 00 81 31 FE
            // 45.
            Assert.Equal("1300008131FE45", atr.InterfaceBytes);
            Assert.Equal("4A434F5076323431", atr.HistoricalBytes);
            Assert.Equal("13", atr.TA1);
            Assert.Equal("FE", atr.TA3);
            // The TD bytes name T=1, so a TCK follows the historical bytes. The XOR of T0 through
            // the last historical byte is B7, so XOR-ing through TCK gives zero.
            Assert.True(atr.HasTck);
            Assert.Equal("3BF81300008131FE454A434F5076323431B7", atr.ToString());
        }

        [Fact]
        public void AtrOfT0OnlyHasNoTck()
        {
            // T0 = 02 means no interface bytes and two historical bytes. Only T=0 is implied, so
            // there is no TCK.
            var atr = new ATR(new byte[] { 0x3B, 0x02, 0x14, 0x50 });

            Assert.True(atr.Valid);
            Assert.False(atr.HasTck);
            Assert.Equal(string.Empty, atr.InterfaceBytes);
            Assert.Equal("1450", atr.HistoricalBytes);
        }

        [Theory]
        [InlineData("3BF81300008131FE454A434F5076323431B8")] // wrong TCK
        [InlineData("3BF81300008131FE454A434F50763234")]     // cut short
        [InlineData("3A021450")]                             // no valid TS
        [InlineData("")]
        public void BrokenAtrIsInvalidWithEmptyParts(string hex)
        {
            // B8 breaks the XOR check. The cut string lacks its last historical byte and its TCK.
            // 3A is neither the direct (3B) nor the inverse (3F) convention byte. The empty string
            // has no TS at all.
            var atr = new ATR(hex);

            Assert.False(atr.Valid);
            Assert.Equal(string.Empty, atr.HistoricalBytes);
            Assert.Equal(string.Empty, atr.InterfaceBytes);
        }

        [Theory]
        [InlineData(null, 0, "00A40400")]                       // case 1
        [InlineData(null, 256, "00A4040000")]                    // case 2, Le 256 is 00
        [InlineData("A000000382", 0, "00A4040005A000000382")]    // case 3
        [InlineData("A000000382", 256, "00A4040005A00000038200")] // case 4
        [InlineData(null, 65536, "00A40400000000")]              // case 2 extended
        public void CommandApduChoosesCaseAndLengthFields(string data, int ne, string expected)
        {
            // The header is 00 A4 04 00. No data and Ne 0 give the header alone. Ne 256 adds Le
            // 00. Five data bytes add Lc 05 before them. Ne 65536 needs the three-byte extended Le
            // 00 00 00.
            var apdu = new CommandAPDU(CLA.CLA_00, INS.SELECT, P1.SelectByName, P2.SelectFirstOccOrNext,
                data == null ? null : Util.HexStringToByteArray(data), ne);

            Assert.Equal(expected, apdu.ToHexString());
        }

        [Fact]
        public void CommandApduUsesExtendedLengthsForLongData()
        {
            // 300 data bytes exceed the short Lc limit of 255, so Lc becomes 00 01 2C (0x012C =
            // 300) and Le takes two bytes. The total is 4 + 3 + 300 + 2 = 309.
            var apdu = new CommandAPDU(0xA0, 0xDA, 0x02, 0x00, new byte[300], 10);
            byte[] bytes = apdu.ToBytes();

            Assert.Equal(4 + 3 + 300 + 2, bytes.Length);
            Assert.Equal("A0DA0200" + "00012C", Util.ByteArrayToHexString(bytes, 0, 7));
            // In extended form, Ne 10 is written as the two bytes 00 0A at the very end.
            Assert.Equal("000A", Util.ByteArrayToHexString(bytes, bytes.Length - 2, 2));
        }
    }
}
