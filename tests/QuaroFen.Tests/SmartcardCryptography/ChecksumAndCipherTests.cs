/*
 * Checks the byte checksum, the CRC-8 helper and two authenticated block-cipher modes built on
 * BouncyCastle's AES engine. Every cipher test goes through Run, which sets up a fresh mode, feeds
 * the whole input in one ProcessBytes call and lets DoFinal add the rest. Sealing, opening and the
 * refusal of altered input are therefore all exercised the same way.
 */
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Modes;
using Org.BouncyCastle.Crypto.Parameters;
using QuaroFen.Smartcard.Cryptography;
using QuaroFen.Smartcard.Cryptography.BouncyCastleExtension.Crypto.Modes;
using QuaroFen.Smartcard.Cryptography.BouncyCastleExtension.Crypto.Parameters;
using Xunit;

namespace QuaroFen.Tests.SmartcardCryptography
{
    public class ChecksumAndCipherTests
    {
        [Fact]
        public void CheckSumMakesTheByteSumZero()
        {
            // Only indices 1 to 3 are summed, so the leading 0xEE and the trailing 0x10 lie
            // outside the range and must not affect the result.
            byte[] record = { 0xEE, 0x01, 0x02, 0xF0, 0x10 };

            byte checksum = CheckSum.Compute(record, 1, 3);

            // 0x01 + 0x02 + 0xF0 = 0xF3, and 0xF3 + 0x0D = 0x100, whose low byte is zero, so 0x0D
            // is the one byte that closes the sum.
            Assert.Equal(0x0D, checksum);
            Assert.Equal(0, (0x01 + 0x02 + 0xF0 + checksum) & 0xFF);
        }

        [Theory]
        [InlineData(0x00, 0x00, 0x07, 0xF4)] // CRC-8
        [InlineData(0xFF, 0xFF, 0x1D, 0x4B)] // CRC-8/SAE-J1850
        public void Crc8MatchesTheCatalogueCheckValues(byte start, byte post, byte poly, byte check)
        {
            // Each row gives one CRC variant's start value, post value and polynomial, together
            // with its expected check byte over the ASCII digits 1 to 9.
            Assert.Equal(check, Crc8.Compute(start, post, poly, System.Text.Encoding.ASCII.GetBytes("123456789")));
        }

        private static byte[] Run(IAeadBlockCipher cipher, bool encrypt, ICipherParameters parameters, byte[] input)
        {
            // Init before every run resets the mode, so one parameter object can serve both
            // sealing and opening.
            cipher.Init(encrypt, parameters);
            // The 32 spare bytes keep the writes in range even if a mode emits more than
            // GetOutputSize reported.
            byte[] output = new byte[cipher.GetOutputSize(input.Length) + 32];
            int length = cipher.ProcessBytes(input, 0, input.Length, output, 0);
            // DoFinal writes after whatever ProcessBytes produced, so the two counts add up to the
            // full output, which is then trimmed to that length.
            length += cipher.DoFinal(output, length);
            byte[] result = new byte[length];
            System.Array.Copy(output, result, length);
            return result;
        }

        [Fact]
        public void SivMatchesRfc5297DeterministicExample()
        {
            var key = new KeyParameter(Util.HexStringToByteArray("FFFEFDFCFBFAF9F8F7F6F5F4F3F2F1F0F0F1F2F3F4F5F6F7F8F9FAFBFCFDFEFF"));
            var parameters = new SivParameters(key, Util.HexStringToByteArray("101112131415161718191A1B1C1D1E1F2021222324252627"));
            byte[] plaintext = Util.HexStringToByteArray("112233445566778899AABBCCDDEE");

            byte[] sealedText = Run(new SivBlockCipher(new AesEngine()), true, parameters, plaintext);

            // 60 hex digits make 30 bytes: the 16-byte synthetic IV followed by 14 bytes of
            // ciphertext, one for each plaintext byte.
            Assert.Equal("85632D07C6E8F37F950ACD320A2ECC9340C02B9690C4DC04DAEF7F6AFE5C", Util.ByteArrayToHexString(sealedText));
            Assert.Equal(plaintext, Run(new SivBlockCipher(new AesEngine()), false, parameters, sealedText));

            // Byte 20 lies past the 16-byte IV, inside the ciphertext, so decryption gives other
            // plaintext whose recomputed IV no longer matches, and opening must throw.
            sealedText[20] ^= 0x01;
            Assert.Throws<InvalidCipherTextException>(() => Run(new SivBlockCipher(new AesEngine()), false, parameters, sealedText));
        }

        [Fact]
        public void SivWritesItsOutputAtTheGivenOffset()
        {
            var key = new KeyParameter(Util.HexStringToByteArray("FFFEFDFCFBFAF9F8F7F6F5F4F3F2F1F0F0F1F2F3F4F5F6F7F8F9FAFBFCFDFEFF"));
            var cipher = new SivBlockCipher(new AesEngine());
            cipher.Init(true, new SivParameters(key, Util.HexStringToByteArray("101112131415161718191A1B1C1D1E1F2021222324252627")));
            byte[] plaintext = Util.HexStringToByteArray("112233445566778899AABBCCDDEE");
            // Four marker bytes, then 30 zero bytes: exactly enough room for the sealed output
            // starting at offset 4.
            byte[] output = Util.HexStringToByteArray("EEEEEEEE" + new string('0', 60));

            // SIV cannot emit ciphertext before it has seen all the input, so ProcessBytes writes
            // nothing here and DoFinal writes from the same offset; the ignored return value
            // relies on that.
            cipher.ProcessBytes(plaintext, 0, plaintext.Length, output, 4);
            Assert.Equal(30, cipher.DoFinal(output, 4));

            // The untouched EE prefix shows that the output starts at the given offset and not at
            // zero.
            Assert.Equal("EEEEEEEE" + "85632D07C6E8F37F950ACD320A2ECC9340C02B9690C4DC04DAEF7F6AFE5C", Util.ByteArrayToHexString(output));
        }

        [Fact]
        public void EaxPrimeOpensWhatItSealedAndRefusesAChangedTag()
        {
            var parameters = new ParametersWithIV(new KeyParameter(Util.HexStringToByteArray("000102030405060708090A0B0C0D0E0F")),
                Util.HexStringToByteArray("4A17F8A12B"));
            byte[] plaintext = Util.HexStringToByteArray("0102030405060708090A0B0C0D0E0F1011");

            byte[] sealedText = Run(new EaxPBlockCipher(new AesEngine()), true, parameters, plaintext);

            // Sealing adds 16 bytes, so the 17-byte plaintext gives 17 + 16 = 33 bytes.
            Assert.Equal(plaintext.Length + 16, sealedText.Length);
            Assert.Equal(plaintext, Run(new EaxPBlockCipher(new AesEngine()), false, parameters, sealedText));

            // Flipping one bit of the final byte must make the authentication check fail when
            // opening.
            sealedText[sealedText.Length - 1] ^= 0x01;
            Assert.Throws<InvalidCipherTextException>(() => Run(new EaxPBlockCipher(new AesEngine()), false, parameters, sealedText));
        }
    }
}
