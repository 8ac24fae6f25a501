/*
 * Tests the DESFire software crypto provider by playing the card side with BouncyCastle
 * primitives. Each authentication test enciphers a card random, hands it to GetCryptogram, and
 * deciphers the host's reply to recover the host random and check the rotated card random. It then
 * answers with the host random rotated, after which AuthenticatePICC must set a session key built
 * from pieces of both randoms. Later tests start from an authenticated or hand-set session and
 * check ciphered send and receive with CRC32, MAC checking, the change-key cryptogram, and CMAC
 * and CRC check values. Every provider gets its key as Key00 under Aid and selects that
 * application before any crypto call.
 */
using System;
using System.Text;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Macs;
using Org.BouncyCastle.Crypto.Modes;
using Org.BouncyCastle.Crypto.Parameters;
using QuaroFen.Smartcard.CardEdge.DESfire;
using Xunit;

namespace QuaroFen.Tests.CardEdges
{
    public class DESfireCryptoTests
    {
        /// <summary>
        /// Application id under which ProviderWithKey stores each test key and which it then
        /// selects.
        /// </summary>
        private const string Aid = "010203";

        private static byte[] Hex(string hex) { return Util.HexStringToByteArray(hex); }

        /// <summary>
        /// Runs raw CBC one block at a time with no padding, so data must be a whole number of
        /// blocks (8 bytes for DES-EDE, 16 for AES), or ProcessBlock fails on the short tail; a
        /// fresh engine is passed on each call.
        /// </summary>
        private static byte[] Cbc(IBlockCipher engine, bool encrypt, byte[] key, byte[] iv, byte[] data)
        {
            CbcBlockCipher cbc = new CbcBlockCipher(engine);
            cbc.Init(encrypt, new ParametersWithIV(new KeyParameter(key), iv));
            byte[] output = new byte[data.Length];
            // Steps by the engine's block size, so the same helper serves both the 8-byte and the
            // 16-byte ciphers.
            for (int i = 0; i < data.Length; i += cbc.GetBlockSize())
                cbc.ProcessBlock(data, i, output, i);
            return output;
        }

        private static byte[] Slice(byte[] data, int offset, int length)
        {
            byte[] part = new byte[length];
            Array.Copy(data, offset, part, 0, length);
            return part;
        }

        /// <summary>
        /// Moves the first byte to the end, e.g. 01 02 03 becomes 02 03 01; it needs at least one
        /// byte, because Array.Copy rejects the length of -1 an empty array would give.
        /// </summary>
        private static byte[] RotateLeft(byte[] data)
        {
            byte[] rotated = new byte[data.Length];
            Array.Copy(data, 1, rotated, 0, data.Length - 1);
            rotated[data.Length - 1] = data[0];
            return rotated;
        }

        /// <summary>
        /// The key is added before SelectApplication, so the selected application already has Key00
        /// when a test starts.
        /// </summary>
        private static DESfireSoftCryptoProvider ProviderWithKey(byte[] key)
        {
            DESfireSoftCryptoProvider provider = new DESfireSoftCryptoProvider();
            provider.CryptoContext.AddKey(Aid, DESfireKeyId.Key00, key);
            provider.SelectApplication(Aid);
            return provider;
        }

        /// <summary>
        /// Shared AES key and 16-byte card random used by the AES tests and by AesCardAnswer.
        /// </summary>
        private static readonly byte[] AesKey = Hex("00CF3BA3E3CC6CC2887CA4115725F521");
        private static readonly byte[] CardRandom = Hex("13C5DB8A5930439FC3DEF9A4C675360F");

        /// <summary>
        /// Runs the AES authentication against a card played here; returns the card's answer
        /// and, through out, the random the provider chose.
        /// </summary>
        private static byte[] AesCardAnswer(DESfireSoftCryptoProvider provider, out byte[] hostRandom)
        {
            // Card side, first step: the card random enciphered under the key with a zero IV, as
            // the card would send it.
            byte[] encCardRandom = Cbc(new AesEngine(), true, AesKey, new byte[16], CardRandom);
            byte[] cryptogram = Hex(provider.GetCryptogram(DESfireKeyId.Key00, encCardRandom, DESfireAuthenticationMode.AuthenticateAES));

            // The host's reply is chained on from the card's last ciphertext block, so that block
            // (the whole one-block encCardRandom) is the IV.
            byte[] plain = Cbc(new AesEngine(), false, AesKey, encCardRandom, cryptogram);
            // The second half must be the card random rotated left, which shows the provider
            // really deciphered it.
            Assert.Equal(RotateLeft(CardRandom), Slice(plain, 16, 16));
            hostRandom = Slice(plain, 0, 16);
            // The card's answer is the host random rotated left, chained on from the last block of
            // the 32-byte host cryptogram (bytes 16 to 31).
            return Cbc(new AesEngine(), true, AesKey, Slice(cryptogram, 16, 16), RotateLeft(hostRandom));
        }

        [Fact]
        public void AesAuthenticationDerivesTheSessionKey()
        {
            DESfireSoftCryptoProvider provider = ProviderWithKey(AesKey);
            byte[] hostRandom;
            byte[] answer = AesCardAnswer(provider, out hostRandom);

            provider.AuthenticatePICC(DESfireKeyId.Key00, answer, DESfireAuthenticationMode.AuthenticateAES);

            // Expected AES session key: host bytes 0–3, card bytes 0–3, host bytes 12–15, card
            // bytes 12–15; with this CardRandom, key bytes 4–7 are 13 C5 DB 8A and bytes 12–15 are
            // C6 75 36 0F.
            byte[] expected = new byte[16];
            Array.Copy(hostRandom, 0, expected, 0, 4);
            Array.Copy(CardRandom, 0, expected, 4, 4);
            Array.Copy(hostRandom, 12, expected, 8, 4);
            Array.Copy(CardRandom, 12, expected, 12, 4);
            Assert.Equal(expected, provider.CryptoContext.SessionKey);
            Assert.Equal(DESfireAuthenticationMode.AuthenticateAES, provider.AuthenticationMode);
        }

        [Fact]
        public void AWrongCardAnswerFailsTheAuthenticationAndKeepsNoSession()
        {
            DESfireSoftCryptoProvider provider = ProviderWithKey(AesKey);
            byte[] hostRandom;
            byte[] answer = AesCardAnswer(provider, out hostRandom);
            // Flipping the low bit of the first byte spoils the rotated host random the card would
            // have returned.
            answer[0] ^= 0x01;

            // A failed check must throw and also leave no half-open session: the mode stays None
            // and no session key is kept.
            Assert.Throws<DESfireException>(() => provider.AuthenticatePICC(DESfireKeyId.Key00, answer, DESfireAuthenticationMode.AuthenticateAES));
            Assert.Equal(DESfireAuthenticationMode.None, provider.AuthenticationMode);
            Assert.Null(provider.CryptoContext.SessionKey);
        }

        [Fact]
        public void Iso3K3DesAuthenticationDerivesA24ByteSessionKey()
        {
            // A 24-byte key, so DesEdeEngine runs three-key 3DES.
            byte[] key = Hex("00112233445566778899AABBCCDDEEFF0123456789ABCDEF");
            DESfireSoftCryptoProvider provider = ProviderWithKey(key);

            // The 16-byte card random is two 8-byte DES blocks here, chained from a zero IV.
            byte[] encCardRandom = Cbc(new DesEdeEngine(), true, key, new byte[8], CardRandom);
            byte[] cryptogram = Hex(provider.GetCryptogram(DESfireKeyId.Key00, encCardRandom, DESfireAuthenticationMode.AuthenticateISO_3K3DES));
            // The host chains from the card's last ciphertext block, which is bytes 8 to 15.
            byte[] plain = Cbc(new DesEdeEngine(), false, key, Slice(encCardRandom, 8, 8), cryptogram);
            Assert.Equal(RotateLeft(CardRandom), Slice(plain, 16, 16));
            byte[] hostRandom = Slice(plain, 0, 16);
            // The 32-byte host cryptogram ends in its fourth 8-byte block (offset 24), which seeds
            // the answer's chaining.
            byte[] answer = Cbc(new DesEdeEngine(), true, key, Slice(cryptogram, 24, 8), RotateLeft(hostRandom));

            provider.AuthenticatePICC(DESfireKeyId.Key00, answer, DESfireAuthenticationMode.AuthenticateISO_3K3DES);

            // For i = 0, 1, 2 the key takes four bytes of each random starting at 6·i; e.g. i = 1
            // puts host bytes 6–9 at 8–11 and card bytes 6–9 at 12–15.
            byte[] expected = new byte[24];
            for (int i = 0; i < 3; i++)
            {
                Array.Copy(hostRandom, i * 6, expected, i * 8, 4);
                Array.Copy(CardRandom, i * 6, expected, i * 8 + 4, 4);
            }
            Assert.Equal(expected, provider.CryptoContext.SessionKey);
        }

        [Fact]
        public void NativeAuthenticationUsesTheDecipherOnlyChaining()
        {
            // A 16-byte key gives two-key 3DES; the native mode uses 8-byte randoms.
            byte[] key = Hex("00112233445566778899AABBCCDDEEFF");
            byte[] cardRandom = Hex("0123456789ABCDEF");
            DESfireSoftCryptoProvider provider = ProviderWithKey(key);
            DesEdeEngine des = new DesEdeEngine();

            // The card enciphers; the host answers with deciphered, send-mode chained blocks.
            byte[] encCardRandom = Cbc(new DesEdeEngine(), true, key, new byte[8], cardRandom);
            byte[] cryptogram = Hex(provider.GetCryptogram(DESfireKeyId.Key00, encCardRandom, DESfireAuthenticationMode.Authenticate));
            // The host deciphers to build its blocks, so the card recovers them with the forward
            // cipher; the first block has no chaining and gives the host random directly.
            des.Init(true, new KeyParameter(key));
            byte[] hostRandom = new byte[8], second = new byte[8];
            des.ProcessBlock(cryptogram, 0, hostRandom, 0);
            // The host deciphered (rotated card random XOR first cryptogram block), so the forward
            // cipher of block two, XORed with block one, gives the rotated card random back.
            des.ProcessBlock(cryptogram, 8, second, 0);
            Assert.Equal(RotateLeft(cardRandom), Util.XOR(second, Slice(cryptogram, 0, 8)));
            // A single block with a zero IV, so this is a plain forward cipher of the rotated host
            // random.
            byte[] answer = Cbc(new DesEdeEngine(), true, key, new byte[8], RotateLeft(hostRandom));

            provider.AuthenticatePICC(DESfireKeyId.Key00, answer, DESfireAuthenticationMode.Authenticate);

            // Native session key: host bytes 0–3, card bytes 0–3, host bytes 4–7, card bytes 4–7,
            // compared as hex strings.
            Assert.Equal(Util.ByteArrayToHexString(hostRandom, 0, 4) + Util.ByteArrayToHexString(cardRandom, 0, 4) +
                         Util.ByteArrayToHexString(hostRandom, 4, 4) + Util.ByteArrayToHexString(cardRandom, 4, 4),
                         Util.ByteArrayToHexString(provider.CryptoContext.SessionKey));
            Assert.Equal(DESfireAuthenticationMode.Authenticate, provider.AuthenticationMode);
        }

        [Fact]
        public void ReceivedCipheredDataIsCheckedWithItsCrc32()
        {
            // An AES session is opened first, because DecryptReceivedData works under the session
            // key.
            DESfireSoftCryptoProvider provider = ProviderWithKey(AesKey);
            byte[] hostRandom;
            provider.AuthenticatePICC(DESfireKeyId.Key00, AesCardAnswer(provider, out hostRandom), DESfireAuthenticationMode.AuthenticateAES);
            byte[] sessionKey = provider.CryptoContext.SessionKey;

            // Card answer: data, CRC32 over data and the status byte 00 (low byte first), zero padding.
            byte[] plain = new byte[16];
            Array.Copy(Hex("112233"), plain, 3);
            uint crc = DESfireCryptoUtils.CRC32(Hex("11223300"));
            // BitConverter writes in machine byte order, which the low-byte-first layout assumes.
            Array.Copy(BitConverter.GetBytes(crc), 0, plain, 3, 4);
            // The card side uses a zero IV, so this passes only if the provider's receive IV at
            // this point is also zero.
            byte[] cipher = Cbc(new AesEngine(), true, sessionKey, new byte[16], plain);

            // The 3 is the data length, which tells the provider where the CRC starts.
            Assert.Equal("112233", provider.DecryptReceivedData(Util.ByteArrayToHexString(cipher), 3));

            // Corrupts the first CRC byte.
            plain[3] ^= 0xFF;
            // A second, freshly authenticated provider reads the bad cryptogram from the same
            // starting state the good one was read from.
            DESfireSoftCryptoProvider second = ProviderWithKey(AesKey);
            second.AuthenticatePICC(DESfireKeyId.Key00, AesCardAnswer(second, out hostRandom), DESfireAuthenticationMode.AuthenticateAES);
            byte[] badCipher = Cbc(new AesEngine(), true, second.CryptoContext.SessionKey, new byte[16], plain);
            Assert.Throws<DESfireException>(() => second.DecryptReceivedData(Util.ByteArrayToHexString(badCipher), 3));
        }

        [Fact]
        public void SentDataCarriesTheCrc32OfHeaderAndData()
        {
            DESfireSoftCryptoProvider provider = ProviderWithKey(AesKey);
            byte[] hostRandom;
            provider.AuthenticatePICC(DESfireKeyId.Key00, AesCardAnswer(provider, out hostRandom), DESfireAuthenticationMode.AuthenticateAES);
            byte[] sessionKey = provider.CryptoContext.SessionKey;

            // "3D01" is the command header; the CRC covers it as well as the data.
            string sent = provider.EncryptDataToSend("AABBCC", "3D01");

            // One block comes back: 3 data bytes, the CRC32 of header then data at bytes 3–6, and
            // 9 zero padding bytes.
            byte[] plain = Cbc(new AesEngine(), false, sessionKey, new byte[16], Hex(sent));
            Assert.Equal(16, plain.Length);
            Assert.Equal("AABBCC", Util.ByteArrayToHexString(plain, 0, 3));
            Assert.Equal(DESfireCryptoUtils.CRC32(Hex("3D01AABBCC")), BitConverter.ToUInt32(plain, 3));
            Assert.Equal(new byte[9], Slice(plain, 7, 9));
        }

        [Fact]
        public void AMacedAnswerIsCheckedOverItsDataAndTheStatusByte()
        {
            DESfireSoftCryptoProvider provider = ProviderWithKey(AesKey);
            // The session is set by hand with a zero IV, so no authentication run is needed.
            provider.CryptoContext.SessionKey = Hex("F0E1D2C3B4A5968778695A4B3C2D1E0F");
            provider.CryptoContext.IV = new byte[16];
            provider.CryptoContext.AuthenticationMode = DESfireAuthenticationMode.AuthenticateAES;

            // The card sends the first eight bytes of the CMAC over its data and the status byte 00.
            CMac cmac = new CMac(new AesEngine());
            cmac.Init(new KeyParameter(provider.CryptoContext.SessionKey));
            byte[] macInput = Hex("AABBCC00");
            cmac.BlockUpdate(macInput, 0, macInput.Length);
            byte[] mac = new byte[16];
            cmac.DoFinal(mac, 0);

            // VerifyMac must strip the 8 MAC bytes and return only the data.
            Assert.Equal("AABBCC", provider.VerifyMac("AABBCC" + Util.ByteArrayToHexString(mac, 0, 8)));
        }

        [Fact]
        public void ALegacyChangeOfAnotherKeyFillsThreeWholeBlocks()
        {
            // A legacy session authenticated with Key00 changes Key01, another key, so the
            // cryptogram carries the old key XOR the new one.
            byte[] sessionKey = Hex("00112233445566778899AABBCCDDEEFF");
            byte[] newKey = Hex("101112131415161718191A1B1C1D1E1F");
            DESfireSoftCryptoProvider provider = ProviderWithKey(new byte[16]);
            // Key01's old value is all zero, so old XOR new equals the new key itself.
            provider.CryptoContext.AddKey(Aid, DESfireKeyId.Key01, new byte[16]);
            provider.CryptoContext.SessionKey = sessionKey;
            provider.CryptoContext.AuthenticationMode = DESfireAuthenticationMode.Authenticate;
            provider.CryptoContext.AuthenticatedKeyId = DESfireKeyId.Key00;

            string cryptogram = provider.GetChangeKeyCryptogram(DESfireKeyId.Key01, newKey);

            // The card undoes the send-mode chaining with the forward cipher and finds old key XOR
            // new key, its CRC16, the new key's CRC16 (low bytes first) and four zero bytes.
            byte[] sent = Hex(cryptogram);
            byte[] plain = new byte[sent.Length];
            DesEdeEngine des = new DesEdeEngine();
            // Forward cipher on each block, then XOR with the previous sent block (not the
            // previous plain one), undoing the send-mode chaining.
            des.Init(true, new KeyParameter(sessionKey));
            for (int i = 0; i < sent.Length; i += 8)
            {
                des.ProcessBlock(sent, i, plain, i);
                if (i > 0)
                    Array.Copy(Util.XOR(Slice(plain, i, 8), Slice(sent, i - 8, 8)), 0, plain, i, 8);
            }
            // 16 key bytes, two CRC16s and four zero bytes fill exactly three 8-byte blocks.
            Assert.Equal(24, plain.Length);
            Assert.Equal(newKey, Slice(plain, 0, 16));
            // The CRC16 of the new key sits at bytes 18–19, after the CRC16 of the XOR at 16–17.
            Assert.Equal(DESfireCryptoUtils.CRC16(newKey), BitConverter.ToUInt16(plain, 18));
            Assert.Equal(new byte[4], Slice(plain, 20, 4));
        }

        [Theory]
        // NIST SP 800-38B, AES-128 examples 1 and 2
        [InlineData("", "BB1D6929E95937287FA37D129B756746")]
        [InlineData("6BC1BEE22E409F96E93D7E117393172A", "07D75A6789BAC8DB90C40FEB57836C8E")]
        public void CMacMatchesTheNistVectors(string message, string mac)
        {
            byte[] key = Hex("2B7E151628AED2A6ABF7158809CF4F3C");

            // A zero 16-byte IV with AES mode; the empty-message row also covers input with no
            // whole block.
            byte[] result = DESfireCryptoUtils.CMac(key, new byte[16], Hex(message), DESfireAuthenticationMode.AuthenticateAES);

            Assert.Equal(mac, Util.ByteArrayToHexString(result));
        }

        [Fact]
        public void ChecksumsMatchTheCatalogueCheckValues()
        {
            // The usual check string for CRC catalogue values.
            byte[] check = Encoding.ASCII.GetBytes("123456789");

            Assert.Equal(0xBF05, DESfireCryptoUtils.CRC16(check)); // CRC-16/ISO-IEC-14443-3-A
            Assert.Equal(0x340BC6D9u, DESfireCryptoUtils.CRC32(check)); // CRC-32/JAMCRC
        }
    }
}
