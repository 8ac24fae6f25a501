/*
 * These tests drive SEosSoftCryptoProvider through mutual authentication and secure messaging, and
 * the test code plays the card's side. The card side uses BouncyCastle AES-CBC, an 8-byte AES-CMAC
 * and the library's own key diversification. SelectedProvider stores privacy and authentication
 * keys for one ADF and feeds a select answer. Authenticate decrypts the host cryptogram to recover
 * the host random and key part, then builds the card's reply from them. SessionKeys and CardAnswer
 * rebuild the session keys and a MAC-protected card answer. The calls must come in the order
 * select, GetCryptogram, VerifyCryptogram, Wrap, UnWrap, because the answer's MAC counter assumes
 * exactly one wrapped command.
 */
using System;
using System.Security.Cryptography;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Macs;
using Org.BouncyCastle.Crypto.Modes;
using Org.BouncyCastle.Crypto.Parameters;
using QuaroFen.Smartcard.CardEdge.SEos;
using Xunit;

namespace QuaroFen.Tests.CardEdges
{
    public class SEosSoftCryptoProviderTests
    {
        private const string AdfOid = "2B0601040181E43801010201180101";
        private const string Diversifier = "0011223344556677";
        private const string AuthKey = "407269C2C00616003BC165B759A6D2B7";
        private const string RndICC = "0102030405060708";
        private const string KeyICC = "F0E0D0C0B0A09080706050403020100F";

        private static byte[] Hex(string hex) { return Util.HexStringToByteArray(hex); }
        private static string Str(byte[] data) { return Util.ByteArrayToHexString(data); }

        /// <summary>
        /// CBC with a key but no IV parameter runs from a zero IV, and without padding the input
        /// length must be a multiple of 16 bytes or DoFinal throws.
        /// </summary>
        private static byte[] Aes(bool encrypt, string key, byte[] data)
        {
            BufferedBlockCipher cipher = new BufferedBlockCipher(new CbcBlockCipher(new AesEngine()));
            cipher.Init(encrypt, new KeyParameter(Hex(key)));
            byte[] output = new byte[cipher.GetOutputSize(data.Length)];
            int length = cipher.ProcessBytes(data, 0, data.Length, output, 0);
            cipher.DoFinal(output, length);
            return output;
        }

        private static string Mac8(string key, byte[] data)
        {
            // A 64-bit CMAC output size yields the 8-byte tag used in every cryptogram and answer
            // here.
            CMac cmac = new CMac(new AesEngine(), 64);
            cmac.Init(new KeyParameter(Hex(key)));
            cmac.BlockUpdate(data, 0, data.Length);
            byte[] mac = new byte[8];
            cmac.DoFinal(mac, 0);
            return Str(mac);
        }

        private static string DiversifiedKey(bool forEnc)
        {
            // forEnc picks the encryption key (true) or the MAC key (false) derived from the same
            // authentication key, diversifier and ADF.
            return SEosCryptoUtils.DiversifyKey(AuthKey, Diversifier, AdfOid, SEosAlgoID.AES_128_CBC, SEosAlgoID.SHA256, SEosKeyID.Key01, forEnc);
        }

        private static SEosSoftCryptoProvider SelectedProvider()
        {
            SEosSoftKeyStore store = new SEosSoftKeyStore();
            SEosSoftPrivacyKeyObject privacy = new SEosSoftPrivacyKeyObject();
            privacy.KeyId = SEosKeyID.Key00;
            privacy.PrivacyEncKeyValue = "000102030405060708090A0B0C0D0E0F";
            privacy.PrivacyMacKeyValue = "101112131415161718191A1B1C1D1E1F";
            store.AddPrivacyKeyObject(AdfOid, privacy);
            SEosSoftAuthenticationKeyObject auth = new SEosSoftAuthenticationKeyObject();
            auth.KeyId = SEosKeyID.Key01;
            auth.AuthenticationKeyValue = AuthKey;
            store.AddAuthenticationKeyObject(AdfOid, auth);

            SEosSoftCryptoProvider provider = new SEosSoftCryptoProvider(store);
            // Select answer without privacy: A9, AES-128 and SHA-256, an empty 86 object and the diversifier.
            provider.ProcessSelectWithPrivacyResponse(SEosKeyID.Key00, AdfOid, "A9" + "00" + "09" + "07" + "8600" + "CF08" + Diversifier);
            return provider;
        }

        /// <summary>
        /// Mutual authentication against a card played here; gives back the host's random and key part.
        /// </summary>
        private static string Authenticate(SEosSoftCryptoProvider provider, bool spoilMac, out string rndIFD, out string keyIFD)
        {
            string encKey = DiversifiedKey(true), macKey = DiversifiedKey(false);

            // The host cryptogram is 32 bytes of ciphertext (64 hex digits) followed by an 8-byte
            // MAC (16 hex digits) computed over that ciphertext.
            string hostCryptogram = provider.GetCryptogram(SEosKeyID.Key01, RndICC);
            byte[] enc = Hex(hostCryptogram.Substring(0, 64));
            Assert.Equal(Mac8(macKey, enc), hostCryptogram.Substring(64));
            // Plaintext layout: host random (8 bytes), the echoed card random (8 bytes), then the
            // host key part (16 bytes).
            string plain = Str(Aes(false, encKey, enc));
            Assert.Equal(RndICC, plain.Substring(16, 16));
            rndIFD = plain.Substring(0, 16);
            keyIFD = plain.Substring(32);

            // The card's reply mirrors that layout with the randoms swapped: card random, host
            // random, card key part.
            byte[] cardEnc = Aes(true, encKey, Hex(RndICC + rndIFD + KeyICC));
            string cardMac = Mac8(macKey, cardEnc);
            // Replacing the first MAC byte with 00 makes VerifyCryptogram see a MAC that does not
            // match.
            if (spoilMac) cardMac = "00" + cardMac.Substring(2);
            return Str(cardEnc) + cardMac;
        }

        /// <summary>
        /// Session keys: SHA-256 over counter 1, both key halves, the algorithm pair and both randoms.
        /// </summary>
        private static string SessionKeys(string keyIFD, string rndIFD)
        {
            // The first four bytes are overwritten with counter 1 by SetUInt32. Only the first 8
            // bytes of each key part go in. The 32-byte hash splits into the encryption key (hex 0
            // to 32) and the MAC key (hex 32 to 64).
            byte[] input = Hex("00000000" + keyIFD.Substring(0, 16) + KeyICC.Substring(0, 16) + "0909" + RndICC + rndIFD);
            Util.SetUInt32(input, 0, 1);
            return Str(SHA256.Create().ComputeHash(input));
        }

        /// <summary>
        /// The card's secured answer: the objects, then their MAC over the command's counter and the padded objects.
        /// </summary>
        private static string CardAnswer(string sessionKeys, string rndIFD, string objects)
        {
            byte[] counter = Hex(RndICC + rndIFD);
            // Adds one to RndICC||rndIFD treated as a big-endian 16-byte number: a byte that wraps
            // to 00 carries into the one before it, so ...01FF becomes ...0200. The result is the
            // counter for the single command wrapped before this answer.
            for (int i = counter.Length - 1; ++counter[i] == 0 && i > 0; i--) { }
            // Padding is 80 followed by zeros up to a 16-byte boundary (32 hex digits); for
            // example, the 4 bytes 99029000 grow to 16.
            string padded = objects + "80";
            while (padded.Length % 32 != 0) padded += "00";
            // The MAC object 8E08 is appended outside the MAC'd data, keyed with the second half
            // of the session keys.
            return objects + "8E08" + Mac8(sessionKeys.Substring(32, 32), Hex(Str(counter) + padded));
        }

        [Fact]
        public void MutualAuthenticationOpensTheSession()
        {
            SEosSoftCryptoProvider provider = SelectedProvider();
            string rndIFD, keyIFD;
            string cardCryptogram = Authenticate(provider, false, out rndIFD, out keyIFD);

            provider.VerifyCryptogram(cardCryptogram);

            Assert.True(provider.IsSessionEstablished);
        }

        [Fact]
        public void AWrongCardMacKeepsTheSessionClosed()
        {
            SEosSoftCryptoProvider provider = SelectedProvider();
            string rndIFD, keyIFD;
            string cardCryptogram = Authenticate(provider, true, out rndIFD, out keyIFD);

            Assert.Throws<SEosException>(() => provider.VerifyCryptogram(cardCryptogram));
            // A failed card MAC must throw and also leave the session unestablished.
            Assert.False(provider.IsSessionEstablished);
        }

        [Fact]
        public void WrappedDataIsCipheredWithTheSessionEncryptionKey()
        {
            SEosSoftCryptoProvider provider = SelectedProvider();
            string rndIFD, keyIFD;
            provider.VerifyCryptogram(Authenticate(provider, false, out rndIFD, out keyIFD));

            string sessionKeys = SessionKeys(keyIFD, rndIFD);
            string encKey = sessionKeys.Substring(0, 32);

            string header = "00CB3FFF";
            // The header is passed by reference because Wrap rewrites it as well as producing the
            // protected body.
            string wrapped = provider.Wrap(ref header, "5C025F10");

            byte tag;
            int length;
            string rest;
            // The first object (tag 85) is the ciphertext; the rest must start with the empty 97
            // object and the 8-byte MAC object.
            string cipher = ASN1Util.GetNextObject(wrapped, out tag, out length, out rest);
            Assert.Equal(0x85, tag);
            // The 4 command bytes plus 80 and 11 zero bytes (22 hex digits) fill exactly one
            // 16-byte block.
            Assert.Equal("5C025F10" + "80" + new string('0', 22), Str(Aes(false, encKey, Hex(cipher))));
            Assert.StartsWith("97008E08", rest);

            // The card's answer: ciphered data, status word, MAC.
            string answer = CardAnswer(sessionKeys, rndIFD, ASN1Util.Build("87", Str(Aes(true, encKey, Hex("AABB80" + new string('0', 26))))) + "99029000");
            string clear;
            // UnWrap checks the MAC, returns the status word from the 99 object and outputs the
            // deciphered data without its padding.
            Assert.Equal("9000", provider.UnWrap(answer, out clear));
            Assert.Equal("AABB", clear);
        }

        [Theory]
        [InlineData(7)]  // in the status word
        [InlineData(12)] // in the MAC
        public void UnWrapRefusesAnAnswerThatItsMacDoesNotCover(int changedDigit)
        {
            SEosSoftCryptoProvider provider = SelectedProvider();
            string rndIFD, keyIFD;
            provider.VerifyCryptogram(Authenticate(provider, false, out rndIFD, out keyIFD));
            string header = "00CB3FFF";
            provider.Wrap(ref header, "5C025F10");

            string answer = CardAnswer(SessionKeys(keyIFD, rndIFD), rndIFD, "99029000");
            // The chosen hex digit is toggled between 0 and 1, or set to 0 if it is anything else,
            // so the answer always differs from the MAC'd one in exactly one digit.
            answer = answer.Remove(changedDigit, 1).Insert(changedDigit, answer[changedDigit] == '0' ? "1" : "0");
            string clear;

            Assert.Throws<SEosException>(() => provider.UnWrap(answer, out clear));
        }

        [Fact]
        public void WrapMarksTheFourByteHeaderAsSecured()
        {
            SEosSoftCryptoProvider provider = SelectedProvider();
            string rndIFD, keyIFD;
            provider.VerifyCryptogram(Authenticate(provider, false, out rndIFD, out keyIFD));

            string header = "00CB3FFF";
            provider.Wrap(ref header, "5C025F10");

            // The class byte goes from 00 to 0C to mark the command as secured, and the comparison
            // is case-sensitive, so Wrap is expected to return the header in lowercase hex.
            Assert.Equal("0ccb3fff", header);
        }
    }
}
