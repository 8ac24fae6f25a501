#region Using Directives

using System;
using System.Text;
using System.Security.Cryptography;

using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Modes;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Paddings;
using Org.BouncyCastle.Crypto.Parameters;


#endregion

namespace QuaroFen.Smartcard.CardEdge.DESfire
{
    /// <summary>
    /// Software implementation for authentication mechanism.
    /// It is not recommended to use this in production code,
    /// as the encryption keys will be in plain text and therefore
    /// seriously compromise code security.
    /// </summary>
    public class DESfireSoftCryptoProvider : IDESfireCryptoProvider, IDisposable
    {
        private DESfireCryptoContext cryptoContext;
        /// <summary>
        /// rndA holds the card's decrypted random, and rndB holds the random made here. Each verify
        /// step compares the card's answer against rndB, and each session key interleaves bytes of
        /// both, so the two fields must survive from GetCryptogram until AuthenticatePICC.
        /// </summary>
        private string rndB;
        private string rndA;
        private bool disposed;
        /// <summary>
        /// Constructor without key used for pure MAC support
        /// </summary>
        public DESfireSoftCryptoProvider()
        {
            // The context starts without a session. Keys are looked up per selected application
            // and key id through GetKey.
            cryptoContext = new DESfireCryptoContext();
        }
        /// <summary>
        /// This property returns the authentication mode
        /// </summary>
        public DESfireAuthenticationMode AuthenticationMode
        {
            get
            {
                // This is None after SelectApplication until an authentication completes.
                return cryptoContext.AuthenticationMode;
            }
        }
        #region Authentication methods
        private string GetCryptogramWithDESAuthentication(DESfireKeyId authId, byte[] randomB)
        {

            byte[] authKey = cryptoContext.GetKey(cryptoContext.SelectedAID, authId);
            byte[] initVector = new byte[8];
            // The card challenge goes through CBCSend with a fresh zero IV, and the reply below
            // starts from zero again. Legacy mode never reads or writes cryptoContext.IV here.
            byte[] encryptedRndB = DESfireCryptoUtils.CBCSend(authKey, initVector, randomB);

            rndA = Util.ByteArrayToHexString(encryptedRndB);

            RandomNumberGenerator rng = RandomNumberGenerator.Create();
            byte[] rndByteA = new byte[8];
            rng.GetBytes(rndByteA);

            // Dropping the first two hex digits and appending them rotates the value left by one
            // byte: "0102030405060708" becomes "0203040506070801".
            string rotRndA = rndA.Remove(0, 2) + rndA.Substring(0, 2);

            rndB = Util.ByteArrayToHexString(rndByteA);
            // The plaintext is the local random followed by the rotated card random, so 16 bytes
            // in legacy DES mode.
            string concat = rndB + rotRndA;
            initVector = new byte[8];
            string encrRotatedRndARndB = Util.ByteArrayToHexString(DESfireCryptoUtils.CBCSend(authKey, initVector, Util.HexStringToByteArray(concat)));
            return encrRotatedRndARndB;
        }
        private string GetCryptogramWithAESAuthentication(DESfireKeyId authId, byte[] randomB)
        {
            byte[] authKey = cryptoContext.GetKey(cryptoContext.SelectedAID, authId);
            CbcBlockCipher blockCipher = new CbcBlockCipher(new AesFastEngine());

            // Step 2:
            // 1er send: Decipher the encrypted RndB from the card using Zero IV.
            blockCipher.Init(false, new KeyParameter(authKey));
            byte[] arrayEncrRndBCard = randomB;
            // Decrypt RndB from card
            byte[] arrayRndBCard = new byte[16];
            // Only one 16-byte block is decrypted. The cipher was initialised without an IV, so it
            // starts from an all-zero IV.
            blockCipher.ProcessBlock(arrayEncrRndBCard, 0, arrayRndBCard, 0);
            // RndBCard
            string RndBCard = Util.ByteArrayToHexString(arrayRndBCard);
            rndA = RndBCard;
            // Step 3:
            // 1er: Rotate RndB one Byte to the Left. This, left-rotated RndB is named RndB'
            string RndBPrime = RndBCard.Remove(0, 2) + RndBCard.Substring(0, 2);
            // Step 4:
            // 1er: Generate Random number
            RandomNumberGenerator rng = RandomNumberGenerator.Create();
            byte[] RndABytes = new byte[16];
            rng.GetBytes(RndABytes);
            rndB = Util.ByteArrayToHexString(RndABytes);

            // Step 5 and 6:
            // 2nd: Cipher encryption of RndA+RndB'. The encrypted RndB from the card is used as IV
            blockCipher = new CbcBlockCipher(new AesEngine());
            // Encryption continues the CBC chain from the card's encrypted challenge, which serves
            // as the IV, rather than from zero.
            blockCipher.Init(true, new ParametersWithIV(new KeyParameter(authKey), arrayEncrRndBCard));
            byte[] cipheredMessage = new byte[32];
            byte[] dataToCipher = Util.HexStringToByteArray(rndB + RndBPrime);
            // Two AES blocks: the 16-byte local random, then the 16-byte rotated card random.
            for (int i = 0; i < 32; i += 16)
            {
                blockCipher.ProcessBlock(dataToCipher, i, cipheredMessage, i);
            }
            // Save IV
            cryptoContext.IV = new byte[16];
            // The last ciphertext block becomes the IV that AESVerifyCryptogram decrypts the
            // card's reply with. Nothing may change cryptoContext.IV between GetCryptogram and
            // AuthenticatePICC.
            Array.Copy(cipheredMessage, 16, cryptoContext.IV, 0, 16);
            return Util.ByteArrayToHexString(cipheredMessage);
        }
        /// <summary>
        /// Keys longer than 8 bytes (16 or 24) select triple DES. Anything else, including null,
        /// selects single DES.
        /// </summary>
        private static IBlockCipher CreateDesEngine(byte[] key)
        {
            if (key != null && key.Length > 8)
            {
                return new DesEdeEngine();
            }
            return new DesEngine();
        }
        private string GetCryptogramWithISO3KDESAuthentication(DESfireKeyId authId, byte[] randomB, DESfireAuthenticationMode authMode)
        {
            byte[] authKey = cryptoContext.GetKey(cryptoContext.SelectedAID, authId);

            // Phase 1
            // Decipher incoming data (randomB) and send back to verify key authentication
            CbcBlockCipher desCipherCBC = new CbcBlockCipher(CreateDesEngine(authKey));
            desCipherCBC.Init(false, new KeyParameter(authKey));
            byte[] decryptResultArray = randomB;
            byte[] decryptedDataRndB = new byte[randomB.Length];
            // The card challenge must be a multiple of 8 bytes, otherwise ProcessBlock runs past
            // the input and throws. The 2K mode gives 8 bytes and the 3K mode 16.
            for (int k = 0; (k < randomB.Length); k += 8)
            {
                desCipherCBC.ProcessBlock(decryptResultArray, k, decryptedDataRndB, k);
            }
            rndA = Util.ByteArrayToHexString(decryptedDataRndB);

            // Phase 2
            // Generate a random number RndB
            RandomNumberGenerator rng = RandomNumberGenerator.Create();
            int bytes_to_generate = 8;
            // The local random matches the card's challenge length: 16 bytes for 3K3DES, 8
            // otherwise.
            if (authMode == DESfireAuthenticationMode.AuthenticateISO_3K3DES)
            {
                bytes_to_generate = 16;
            }
            byte[] rndBytesA = new byte[bytes_to_generate];
            rng.GetBytes(rndBytesA);
            rndB = Util.ByteArrayToHexString(rndBytesA);

            string rotRndA = rndA.Remove(0, 2) + rndA.Substring(0, 2);
            byte[] concat = Util.HexStringToByteArray(rndB + rotRndA);
            byte[] encrRotatedRndARndB = new byte[concat.Length];
            byte[] initVector = new byte[8];
            // The IV for the reply is the last 8 bytes of the card's encrypted challenge, which
            // continues the chain the card started.
            Array.Copy(randomB, randomB.Length - 8, initVector, 0, 8);
            desCipherCBC = new CbcBlockCipher(CreateDesEngine(authKey));
            desCipherCBC.Init(true, new ParametersWithIV(new KeyParameter(authKey), initVector));

            for (int i = 0; i < encrRotatedRndARndB.Length; i += 8)
            {
                desCipherCBC.ProcessBlock(concat, i, encrRotatedRndARndB, i);
            }
            cryptoContext.IV = new byte[8];
            // The last ciphertext block is kept as the IV that DESVerifyCryptogram decrypts the
            // card's answer with.
            Array.Copy(encrRotatedRndARndB, encrRotatedRndARndB.Length - 8, cryptoContext.IV, 0, 8);

            return Util.ByteArrayToHexString(encrRotatedRndARndB);
        }

        /// <summary>
        /// Generates the authentication cryptogram
        /// </summary>
        /// <param name="authId"><see cref="DESfireKeyId"/> used in the previous authentication step</param>
        /// <param name="randomB">Random number B freshly received from the card</param>
        /// <param name="authMode">Authentication mode used to authenticated with key <paramref name="authId"/></param>
        /// <returns>Returns encrypted rotated random number B</returns>
        public string GetCryptogram(DESfireKeyId authId, byte[] randomB, DESfireAuthenticationMode authMode)
        {

            // The 2K and 3K modes share one routine, and authMode sets the local random length.
            // Unlisted modes throw.
            switch (authMode)
            {
                case DESfireAuthenticationMode.Authenticate:
                    return GetCryptogramWithDESAuthentication(authId, randomB);
                case DESfireAuthenticationMode.AuthenticateAES:
                    return GetCryptogramWithAESAuthentication(authId, randomB);
                case DESfireAuthenticationMode.AuthenticateISO_2K3DES:
                    return GetCryptogramWithISO3KDESAuthentication(authId, randomB, authMode);
                case DESfireAuthenticationMode.AuthenticateISO_3K3DES:
                    return GetCryptogramWithISO3KDESAuthentication(authId, randomB, authMode);
                default:
                    throw (new ArgumentException(("Authentication mode not supported. Authentication with EV1 or higher is recomended"), ("DESfire Plugin")));
            }


        }

        private void VerifyCryptogram(DESfireKeyId authId, byte[] encrRotatedRandomA)
        {
            byte[] authKey = cryptoContext.GetKey(cryptoContext.SelectedAID, authId);

            byte[] encrRotRndA = encrRotatedRandomA;
            byte[] initVector = new byte[8];

            byte[] encrRndA = DESfireCryptoUtils.CBCSend(authKey, initVector, encrRotRndA);

            string recRndA = Util.ByteArrayToHexString(encrRndA);
            // This rotates one byte to the right, moving the last byte (hex digits 14-15) to the
            // front. It undoes the card's left rotation: "0203040506070801" becomes
            // "0102030405060708". It assumes an 8-byte answer.
            string rotRecRndA = recRndA.Substring(14, 2) + recRndA.Substring(0, 14);

            // The exception is thrown before any context field changes, so a failed attempt leaves
            // the previous session key and mode in place.
            if (!rotRecRndA.Equals(rndB))
            {
                throw new DESfireException("Authentication failure");
            }

            string sk;

            if (DESfireCryptoUtils.IsKeyTripleDES(authKey))
            {
                // The 16-byte session key is local bytes 0-3, card bytes 0-3, local bytes 4-7,
                // card bytes 4-7. Hex offsets are twice the byte offsets, so Substring(0, 8) is 4
                // bytes.
                sk = rndB.Substring(0, 8) + rndA.Substring(0, 8) + rndB.Substring(8) + rndA.Substring(8);
            }
            else
            {
                // The 8-byte key path repeats the same 8 bytes twice. Two equal triple-DES halves
                // act as single DES.
                sk = rndB.Substring(0, 8) + rndA.Substring(0, 8) + rndB.Substring(0, 8) + rndA.Substring(0, 8);
            }

            cryptoContext.AuthenticatedKeyId = authId;
            // Mode, key id and session key are set only after the check passed. Later MAC and
            // encryption calls branch on this mode.
            cryptoContext.AuthenticationMode = DESfireAuthenticationMode.Authenticate;
            cryptoContext.SessionKey = Util.HexStringToByteArray(sk);
        }

        /// <summary>
        /// Verifies the cryptogram for AES authentication
        /// </summary>
        /// <param name="authId"><see cref="DESfireKeyId"/> used in the previous authentication step</param>
        /// <param name="encrRotatedRandomA">Encrypted rotated random number A received from the card</param>
        public void AESVerifyCryptogram(DESfireKeyId authId, byte[] encrRotatedRandomA)
        {
            byte[] authKey = cryptoContext.GetKey(cryptoContext.SelectedAID, authId);
            // Step 7/8:
            CbcBlockCipher blockCipher = new CbcBlockCipher(new AesFastEngine());
            // This must use the IV saved by GetCryptogramWithAESAuthentication. Any cryptogram,
            // MAC or encryption call in between would advance it and make the check fail.
            blockCipher.Init(false, new ParametersWithIV(new KeyParameter(authKey), cryptoContext.IV));
            // Decipher incoming data RndA'
            byte[] decryptResultArray = encrRotatedRandomA;
            byte[] decryptedDataRndA = new byte[16];
            blockCipher.ProcessBlock(decryptResultArray, 0, decryptedDataRndA, 0);

            string RndA = Util.ByteArrayToHexString(decryptedDataRndA);

            // Rotate left RndA to verify card identity
            // Step 9/10: 
            string rotatedDecryptData = RndA.Substring(30, 2) + RndA.Substring(0, 30);
            // Step 11:
            if (!rotatedDecryptData.Equals(rndB))
            {
                throw new DESfireException("Authentication failure");
            }
            // The AES session key is bytes 0-3 of the local random, 0-3 of the card random, 12-15
            // of the local random and 12-15 of the card random. Substring(24) of a 32-digit hex
            // string is the last 4 bytes.
            string sk = rndB.Substring(0, 8) + rndA.Substring(0, 8) + rndB.Substring(24) + rndA.Substring(24);
            // Reset IV
            cryptoContext.IV = new byte[16];
            // Save SessionKey
            cryptoContext.SessionKey = Util.HexStringToByteArray(sk);
            // Save current Authentication Mode
            cryptoContext.AuthenticationMode = DESfireAuthenticationMode.AuthenticateAES;
            cryptoContext.AuthenticatedKeyId = authId;
        }

        /// <summary>
        /// Verifies the cryptogram for DES authentication.
        /// </summary>
        /// <param name="authId"><see cref="DESfireKeyId"/> used in the previous authentication step</param>
        /// <param name="encrRotatedRandomA">Encrypted rotated random number A received from the card</param>
        /// <param name="authMode">Authentication mode used to authenticated with key <paramref name="authId"/></param>
        public void DESVerifyCryptogram(DESfireKeyId authId, byte[] encrRotatedRandomA, DESfireAuthenticationMode authMode)
        {
            byte[] authKey = cryptoContext.GetKey(cryptoContext.SelectedAID, authId);
            byte[] encrRotRndA = encrRotatedRandomA;
            CbcBlockCipher desCipherCBC = new CbcBlockCipher(CreateDesEngine(authKey));
            desCipherCBC.Init(false, new ParametersWithIV(new KeyParameter(authKey), cryptoContext.IV));
            byte[] encrRndA = new byte[encrRotatedRandomA.Length];
            for (int i = 0; i < encrRndA.Length; i += 8)
            {
                desCipherCBC.ProcessBlock(encrRotRndA, i, encrRndA, i);
            }
            string recRndA = Util.ByteArrayToHexString(encrRndA);
            // The rotation point depends on the answer length: 16 bytes (3K3DES) rotates at hex
            // digit 30, and 8 bytes at digit 14.
            int d = encrRndA.Length == 16 ? 30 : 14;
            string rotRecRndA = recRndA.Substring(d, 2) + recRndA.Substring(0, d);

            if (!rotRecRndA.Equals(rndB))
            {
                throw new DESfireException("Authentication failure");
            }

            string sk = string.Empty;
            if (authMode == DESfireAuthenticationMode.AuthenticateISO_2K3DES)
            {
                if (!DESfireCryptoUtils.IsKeyTripleDES(authKey))
                {
                    // With a single-DES key both 8-byte halves are equal, so a triple-DES engine
                    // keyed with them gives the same result as single DES.
                    sk = rndB.Substring(0, 8) + rndA.Substring(0, 8) + rndB.Substring(0, 8) + rndA.Substring(0, 8);
                }
                else
                {
                    // For a triple-DES key the result is bytes 0-3 of each random, then bytes 4-7
                    // of each, giving 16 bytes.
                    sk = rndB.Substring(0, 8) + rndA.Substring(0, 8) + rndB.Substring(8) + rndA.Substring(8);
                }
            }
            else if (authMode == DESfireAuthenticationMode.AuthenticateISO_3K3DES)
            {
                // The 24-byte session key takes bytes 0-3, 6-9 and 12-15 of the local random, each
                // followed by the same range of the card random. Substring(12, 8) on the hex
                // string starts at byte 6.
                sk = rndB.Substring(0, 8) + rndA.Substring(0, 8) + rndB.Substring(12, 8) + rndA.Substring(12, 8) + rndB.Substring(24, 8) + rndA.Substring(24, 8);
            }
            else
            {
                sk = rndB.Substring(0, 8) + rndA.Substring(0, 8) + rndB.Substring(24) + rndA.Substring(24);
            }

            // The 3DES session IV restarts at 8 zero bytes. Later calls copy IV.Length bytes into
            // it, so its size fixes the block size used.
            cryptoContext.IV = new byte[8];
            cryptoContext.SessionKey = Util.HexStringToByteArray(sk);
            cryptoContext.AuthenticationMode = authMode;
            cryptoContext.AuthenticatedKeyId = authId;
        }

        /// <summary>
        /// Authenticates the card through verifying a cryptogram received at the end of a card authentication attempt.
        /// </summary>
        /// <param name="authId"><see cref="DESfireKeyId"/> used in the previous authentication step</param>
        /// <param name="encrRotatedRandomA">Encrypted roated random number A received from the card</param>
        /// <param name="authMode">Authentication mode used to authenticated with key <paramref name="authId"/></param>
        public void AuthenticatePICC(DESfireKeyId authId, byte[] encrRotatedRandomA, DESfireAuthenticationMode authMode)
        {
            switch (authMode)
            {
                case DESfireAuthenticationMode.Authenticate:
                    VerifyCryptogram(authId, encrRotatedRandomA);
                    break;
                case DESfireAuthenticationMode.AuthenticateAES:
                    AESVerifyCryptogram(authId, encrRotatedRandomA);
                    break;
                case DESfireAuthenticationMode.AuthenticateISO_2K3DES:
                case DESfireAuthenticationMode.AuthenticateISO_3K3DES:
                    DESVerifyCryptogram(authId, encrRotatedRandomA, authMode);
                    break;
            }
        }
        #endregion

        #region Secured session methods
        /// <summary>
        /// Prepares the session encryption
        /// </summary>
        /// <param name="aid">Application ID to use for encryption/decryption for this session</param>
        public void SelectApplication(string aid)
        {
            // Selecting an application drops the session key and mode, so MACs and encryption need
            // a new authentication. The IV is not reset here.
            cryptoContext.SelectedAID = aid;
            cryptoContext.AuthenticationMode = DESfireAuthenticationMode.None;
            cryptoContext.SessionKey = null;
        }
        /// <summary>
        /// Generates the cryptogram necessary for changing a specific key
        /// </summary>
        /// <param name="keyId">DESfireKeyId to change. <seealso cref="DESfireKeyId"/></param>
        /// <param name="newKey">The new key value in plain</param>
        /// <returns>The crytptogram to be sent to the card</returns>
        public string GetChangeKeyCryptogram(DESfireKeyId keyId, byte[] newKey)
        {
            // keyBytes is the key currently stored for keyId. When changing a different key from
            // the authenticated one it is XORed with the new key.
            byte[] keyBytes = cryptoContext.GetKey(cryptoContext.SelectedAID, keyId);
            string command = string.Empty;
            if (cryptoContext.AuthenticationMode == DESfireAuthenticationMode.Authenticate)
            {
                if (keyId != cryptoContext.AuthenticatedKeyId)
                {
                    // Legacy layout for another key: old XOR new, CRC16 of the XOR, CRC16 of the
                    // new key, then four zero bytes. A 16-byte key gives 16+2+2+4 = 24 bytes, three
                    // DES blocks.
                    byte[] temp = Util.XOR(keyBytes, newKey);
                    ushort crc16 = Util.Swap2(DESfireCryptoUtils.CRC16(temp));
                    command = Util.ByteArrayToHexString(temp);
                    // The Swap2 result is written high byte first.
                    command += string.Format("{0:X2}", (byte)((crc16 & 0xFF00) >> 8));
                    command += string.Format("{0:X2}", (byte)((crc16 & 0x00FF)));
                    crc16 = Util.Swap2(DESfireCryptoUtils.CRC16(newKey));
                    command += string.Format("{0:X2}", (byte)((crc16 & 0xFF00) >> 8));
                    command += string.Format("{0:X2}", (byte)((crc16 & 0x00FF)));
                    command += "00000000";
                    // Legacy cryptograms always start from a zero IV, so cryptoContext.IV is left
                    // untouched.
                    command = Util.ByteArrayToHexString(DESfireCryptoUtils.CBCSend(cryptoContext.SessionKey, new byte[8], Util.HexStringToByteArray(command)));
                }
                else
                {
                    // Legacy layout for the authenticated key itself: new key and its CRC16,
                    // padded to a multiple of 8. Every padding byte added is 0x80.
                    ushort crc16 = Util.Swap2(DESfireCryptoUtils.CRC16(newKey));
                    command = Util.ByteArrayToHexString(newKey);
                    command += string.Format("{0:X2}", (byte)((crc16 & 0xFF00) >> 8));
                    command += string.Format("{0:X2}", (byte)((crc16 & 0x00FF)));
                    // Padding example: a 16-byte key plus CRC is 18 bytes, and (8 - 18 % 8) % 8 =
                    // 6 padding bytes, giving 24.
                    int padding = ((8 - ((command.Length / 2) % 8)) % 8);
                    string data = command;
                    for (int i = 0; i < padding; i++)
                    {
                        data += "80";
                    }
                    command = Util.ByteArrayToHexString(DESfireCryptoUtils.CBCSend(cryptoContext.SessionKey, new byte[8], Util.HexStringToByteArray(data)));
                }
            }
            else
            {
                if (keyId != cryptoContext.AuthenticatedKeyId)
                {
                    byte[] temp = Util.XOR(keyBytes, newKey);
                    if (cryptoContext.AuthenticationMode == DESfireAuthenticationMode.AuthenticateAES)
                    {
                        // In AES mode one 0x00 byte is appended to the XOR result. It is included
                        // in both the CRC and the sent data.
                        byte[] temp0 = new byte[temp.Length + 1];
                        Array.Copy(temp, temp0, temp.Length);
                        temp0[temp0.Length - 1] = 0x00;
                        temp = temp0;
                    }
                    byte[] newKeyPlusIDForCRC = new byte[temp.Length + 2];
                    // The bytes 0xC4 and the key id are fed only to the CRC32. They are not placed
                    // in the command.
                    newKeyPlusIDForCRC[0] = 0xC4;
                    newKeyPlusIDForCRC[1] = (byte)keyId;
                    Array.Copy(temp, 0, newKeyPlusIDForCRC, 2, temp.Length);
                    uint crc32 = Util.Swap4(DESfireCryptoUtils.CRC32(newKeyPlusIDForCRC));
                    command = Util.ByteArrayToHexString(temp);
                    command += string.Format("{0:X2}", (byte)((crc32 & 0xFF000000) >> 24));
                    command += string.Format("{0:X2}", (byte)((crc32 & 0x00FF0000) >> 16));
                    command += string.Format("{0:X2}", (byte)((crc32 & 0x0000FF00) >> 8));
                    command += string.Format("{0:X2}", (byte)((crc32 & 0x000000FF)));
                    // The second CRC32 covers the plain new key alone, without the leading bytes.
                    crc32 = Util.Swap4(DESfireCryptoUtils.CRC32(newKey));
                    command += string.Format("{0:X2}", (byte)((crc32 & 0xFF000000) >> 24));
                    command += string.Format("{0:X2}", (byte)((crc32 & 0x00FF0000) >> 16));
                    command += string.Format("{0:X2}", (byte)((crc32 & 0x0000FF00) >> 8));
                    command += string.Format("{0:X2}", (byte)((crc32 & 0x000000FF)));
                    string data = command;
                    if (cryptoContext.AuthenticationMode == DESfireAuthenticationMode.AuthenticateAES)
                    {
                        data += "00000000000000000000000000"; // padding
                    }
                    IBlockCipher cipher = null;
                    int length = 8;
                    switch (cryptoContext.AuthenticationMode)
                    {
                        case DESfireAuthenticationMode.AuthenticateAES:
                            cipher = new AesFastEngine();
                            length = 16;
                            break;
                        case DESfireAuthenticationMode.AuthenticateISO_3K3DES:
                        case DESfireAuthenticationMode.AuthenticateISO_2K3DES:
                            cipher = new DesEdeEngine();
                            break;
                    }
                    CbcBlockCipher blockCipher = new CbcBlockCipher(cipher);
                    blockCipher.Init(true, new ParametersWithIV(new KeyParameter(cryptoContext.SessionKey), cryptoContext.IV));
                    byte[] arrayData = Util.HexStringToByteArray(data);
                    byte[] arrayEncData = new byte[arrayData.Length];
                    int pos = 0;
                    while (pos < arrayEncData.Length)
                    {
                        blockCipher.ProcessBlock(arrayData, pos, arrayEncData, pos);
                        pos += length;
                    }
                    Array.Copy(arrayEncData, arrayEncData.Length - length, cryptoContext.IV, 0, length);
                    command = Util.ByteArrayToHexString(arrayEncData);
                }
                else
                {
                    if (cryptoContext.AuthenticationMode == DESfireAuthenticationMode.AuthenticateAES)
                    {
                        // Adding 0x00 to the newKey to comply to CRC check
                        byte[] temp0 = new byte[newKey.Length + 1];
                        Array.Copy(newKey, temp0, newKey.Length);
                        temp0[temp0.Length - 1] = 0x00;
                        newKey = temp0;
                    }
                    byte[] newKeyPlusID = new byte[newKey.Length + 2];
                    newKeyPlusID[0] = 0xC4;
                    newKeyPlusID[1] = (byte)keyId;
                    Array.Copy(newKey, 0, newKeyPlusID, 2, newKey.Length);
                    uint crc32 = Util.Swap4(DESfireCryptoUtils.CRC32(newKeyPlusID));
                    command = Util.ByteArrayToHexString(newKey);
                    command += string.Format("{0:X2}", (byte)((crc32 & 0xFF000000) >> 24));
                    command += string.Format("{0:X2}", (byte)((crc32 & 0x00FF0000) >> 16));
                    command += string.Format("{0:X2}", (byte)((crc32 & 0x0000FF00) >> 8));
                    command += string.Format("{0:X2}", (byte)((crc32 & 0x000000FF)));
                    string data = command;
                    if (cryptoContext.AuthenticationMode == DESfireAuthenticationMode.AuthenticateAES)
                    {
                        data += "0000000000000000000000000000"; // padding
                    }
                    else //padding
                    {
                        // For 3DES the new key and CRC32 are padded with 0x80 bytes to a multiple
                        // of 8: a 16-byte key plus 4 CRC bytes is 20, plus 4 padding bytes gives
                        // 24.
                        int padding = ((8 - ((command.Length / 2) % 8)) % 8);
                        for (int i = 0; i < padding; i++)
                        {
                            data += "80";
                        }
                    }
                    IBlockCipher cipher = null;
                    int length = 8;
                    switch (cryptoContext.AuthenticationMode)
                    {
                        case DESfireAuthenticationMode.AuthenticateAES:
                            cipher = new AesFastEngine();
                            length = 16;
                            break;
                        case DESfireAuthenticationMode.AuthenticateISO_3K3DES:
                        case DESfireAuthenticationMode.AuthenticateISO_2K3DES:
                            cipher = new DesEdeEngine();
                            break;
                    }
                    CbcBlockCipher blockCipher = new CbcBlockCipher(cipher);
                    blockCipher.Init(true, new ParametersWithIV(new KeyParameter(cryptoContext.SessionKey), cryptoContext.IV));
                    byte[] arrayData = Util.HexStringToByteArray(data);
                    byte[] arrayEncData = new byte[arrayData.Length];
                    int pos = 0;
                    while (pos < arrayEncData.Length)
                    {
                        blockCipher.ProcessBlock(arrayData, pos, arrayEncData, pos);
                        pos += length;
                    }
                    Array.Copy(arrayEncData, arrayEncData.Length - length, cryptoContext.IV, 0, length);
                    command = Util.ByteArrayToHexString(arrayEncData);
                }
            }
            return command;
        }
        /// <summary>
        /// Generates the cryptogram for changing a key's settings
        /// </summary>
        /// <param name="keySettings">New key settings</param>
        /// <returns>The crytptogram to be sent to the card</returns>
        public string GetChangeKeySettingsCryptogram(DESfireKeySettings keySettings)
        {
            string command;
            if (cryptoContext.AuthenticationMode == DESfireAuthenticationMode.Authenticate)
            {
                // The legacy key settings block is the settings byte and its CRC16, padded with
                // 0x80 bytes to 8 bytes.
                command = string.Format("{0:X2}", (byte)keySettings.EncodedValue);
                ushort crc16 = Util.Swap2(DESfireCryptoUtils.CRC16(Util.HexStringToByteArray(command)));
                command += string.Format("{0:X2}", (byte)((crc16 & 0xFF00) >> 8));
                command += string.Format("{0:X2}", (byte)((crc16 & 0x00FF)));
                int padding = ((8 - ((command.Length / 2) % 8)) % 8);
                string data = command;
                for (int i = 0; i < padding; i++)
                {
                    data += "80";
                }
                byte[] initVector = new byte[8];
                command = Util.ByteArrayToHexString(DESfireCryptoUtils.CBCSend(cryptoContext.SessionKey, initVector, Util.HexStringToByteArray(data)));
            }
            else
            {

                byte[] data = new byte[2];
                // The CRC32 covers 0x54 and the settings byte, but only the settings byte and the
                // CRC are placed in the command.
                data[0] = 0x54;
                data[1] = (byte)keySettings.EncodedValue;
                uint crc32 = Util.Swap4(DESfireCryptoUtils.CRC32(data));
                command = string.Format("{0:X2}", (byte)keySettings.EncodedValue);
                command += string.Format("{0:X2}", (byte)((crc32 & 0xFF000000) >> 24));
                command += string.Format("{0:X2}", (byte)((crc32 & 0x00FF0000) >> 16));
                command += string.Format("{0:X2}", (byte)((crc32 & 0x0000FF00) >> 8));
                command += string.Format("{0:X2}", (byte)((crc32 & 0x000000FF)));
                IBlockCipher cipher = null;
                int length = 8;
                switch (cryptoContext.AuthenticationMode)
                {
                    case DESfireAuthenticationMode.AuthenticateAES:
                        cipher = new AesFastEngine();
                        length = 16;
                        command += "00000000000000000000000000"; // padding
                        break;
                    case DESfireAuthenticationMode.AuthenticateISO_3K3DES:
                    case DESfireAuthenticationMode.AuthenticateISO_2K3DES:
                        cipher = new DesEdeEngine();
                        command += "000000"; // padding
                        break;
                }
                CbcBlockCipher blockCipher = new CbcBlockCipher(cipher);
                // The IV is chained from the session and written back below, as for the other
                // post-authentication cryptograms.
                blockCipher.Init(true, new ParametersWithIV(new KeyParameter(cryptoContext.SessionKey), cryptoContext.IV));
                byte[] arrayData = Util.HexStringToByteArray(command);
                byte[] arrayEncData = new byte[arrayData.Length];
                int pos = 0;
                while (pos < arrayEncData.Length)
                {
                    blockCipher.ProcessBlock(arrayData, pos, arrayEncData, pos);
                    pos += length;
                }
                Array.Copy(arrayEncData, arrayEncData.Length - length, cryptoContext.IV, 0, length);
                command = Util.ByteArrayToHexString(arrayEncData);
            }
            return command;
        }
       
        /// <summary>
        /// Checks the integrity of an incoming block by performing a CBC MAC and checking with the provided block MAC.
        /// </summary>
        /// <param name="data">Data block including MAC as returned from the card.</param>
        /// <returns>Data block without the MAC</returns>
        public string VerifyCBCMac(string data)
        {
            // The last 4 bytes (8 hex digits) are the MAC. Input shorter than 8 hex digits makes
            // Substring throw.
            string receivedMac = data.Substring(data.Length - 8);
            data = data.Substring(0, data.Length - 8);
            // The zero padding is used only to compute the MAC. The returned data has no padding.
            int padding = ((8 - (data.Length / 2) % 8) % 8);

            string interData = data;
            for (int i = 0; i < padding; i++)
            {
                interData += "00";
            }

            byte[] sessionKey = cryptoContext.SessionKey;
            byte[] cardInitVector = new byte[8];
            // The CBC-MAC starts from a zero IV and does not touch cryptoContext.IV.
            string generatedMac = Util.ByteArrayToHexString(DESfireCryptoUtils.CBCMac(sessionKey, cardInitVector, Util.HexStringToByteArray(interData)));

            if (!generatedMac.Equals(receivedMac))
            {
                throw new DESfireException(DESfireStatus.ErrorAuthenticated);
            }

            return data;
        }
        /// <summary>
        /// Checks the integrity of an incoming block by performing a CMac and checking with the provided block MAC.
        /// </summary>
        /// <param name="data">Data block including MAC as returned from the card.</param>
        /// <returns>Data block without the MAC</returns>
        public string VerifyCMac(string data)
        {
            // The last 8 bytes (16 hex digits) are the received MAC.
            string receivedMac = data.Substring(data.Length - 16);
            data = data.Substring(0, data.Length - 16);

            // Generate CMAC
            string svData = data + "00";
            byte[] arrayCMAC = DESfireCryptoUtils.CMac(cryptoContext.SessionKey, cryptoContext.IV, Util.HexStringToByteArray(svData), cryptoContext.AuthenticationMode);
            // The IV advances before the comparison, so a failed check still moves it on. It
            // copies IV.Length bytes: 16 for AES and 8 for 3DES.
            Array.Copy(arrayCMAC, 0, cryptoContext.IV, 0, cryptoContext.IV.Length);
            string generatedMac = Util.ByteArrayToHexString(arrayCMAC);
            // Only the first 8 bytes of the CMAC are compared.
            generatedMac = generatedMac.Substring(0, 16);
            if (!generatedMac.Equals(receivedMac))
            {
                throw new DESfireException(DESfireStatus.ErrorAuthenticated);
            }

            return data;
        }
        /// <summary>
        /// Generic method to decide what kind of MAC integrity check to perform on an incoming block depending on the current authentication mode.
        /// </summary>
        /// <param name="data">Block to check</param>
        /// <returns>Returns the block without the MAC</returns>
        public string VerifyMac(string data)
        {
            // Legacy mode checks a 4-byte CBC-MAC; the other modes check an 8-byte CMAC prefix.
            // Without authentication it throws.
            switch (cryptoContext.AuthenticationMode)
            {
                case DESfireAuthenticationMode.Authenticate:
                    return VerifyCBCMac(data);
                case DESfireAuthenticationMode.AuthenticateISO_2K3DES:
                case DESfireAuthenticationMode.AuthenticateISO_3K3DES:
                case DESfireAuthenticationMode.AuthenticateAES:
                    return VerifyCMac(data);
                default:
                    throw new DESfireException("Invalid authentication mode for Mac");
            }
        }
        /// <summary>
        /// Generic method to decide what kind of MAC integrity result to generate depending on the current authentication mode.
        /// </summary>
        /// <param name="data">Block for which to compute MAC</param>
        /// <returns>Block computed MAC</returns>
        public string ComputeMac(string data)
        {
            switch (cryptoContext.AuthenticationMode)
            {
                case DESfireAuthenticationMode.Authenticate:
                    return ComputeCBCMac(data);
                case DESfireAuthenticationMode.AuthenticateISO_2K3DES:
                case DESfireAuthenticationMode.AuthenticateISO_3K3DES:
                case DESfireAuthenticationMode.AuthenticateAES:
                    return ComputeCMac(data);
                default:
                    throw new DESfireException("Invalid authentication mode for Mac");
            }
        }
        /// <summary>
        /// Decrypt a data block depending on the current authentication mode
        /// </summary>
        /// <param name="data">Data block to decrypt in <see cref="System.String"/> form</param>
        /// <param name="length">length of the block to decrypt</param>
        /// <returns>Decrypted block</returns>
        public string DecryptReceivedData(string data, int length)
        {
            byte[] sessionKey = cryptoContext.SessionKey;
            byte[] initVector = new byte[8];
            byte[] decryptResultArray = null;
            if (cryptoContext.AuthenticationMode == DESfireAuthenticationMode.Authenticate)
            {
                // Legacy decryption uses CBCReceive with a zero IV and leaves cryptoContext.IV
                // unchanged.
                decryptResultArray = DESfireCryptoUtils.CBCReceive(sessionKey, initVector, Util.HexStringToByteArray(data));
            }
            else
            {
                IBlockCipher cipher = null;
                int blockLength = 8;
                switch (cryptoContext.AuthenticationMode)
                {
                    case DESfireAuthenticationMode.AuthenticateAES:
                        cipher = new AesFastEngine();
                        blockLength = 16;
                        break;
                    case DESfireAuthenticationMode.AuthenticateISO_3K3DES:
                    case DESfireAuthenticationMode.AuthenticateISO_2K3DES:
                        cipher = new DesEdeEngine();
                        break;
                }
                CbcBlockCipher blockCipher = new CbcBlockCipher(cipher);
                blockCipher.Init(false, new ParametersWithIV(new KeyParameter(cryptoContext.SessionKey), cryptoContext.IV));
                byte[] inputData = Util.HexStringToByteArray(data);
                decryptResultArray = new byte[inputData.Length];
                int pos = 0;
                while (pos < decryptResultArray.Length)
                {
                    blockCipher.ProcessBlock(inputData, pos, decryptResultArray, pos);
                    pos += blockLength;
                }
                // The next IV is the last ciphertext block of the input, not of the output, as CBC
                // chaining needs. The input must be a whole number of blocks.
                Array.Copy(inputData, inputData.Length - blockLength, cryptoContext.IV, 0, blockLength);
            }
            data = Util.ByteArrayToHexString(decryptResultArray);

            int newLength = 0;
            // When length is 0 the data end is found from the padding. Trailing zeros are skipped,
            // the last non-zero byte must be 0x80, and the 2 bytes (legacy mode) or 4 bytes
            // (other modes) before it are taken as CRC.
            // Legacy example: AA BB C1 C2 80 00 00 00 gives index 4, length 2, data AA BB.
            if (length == 0) // length not known
            {
                newLength = decryptResultArray.Length - 1;

                // A decrypted block of only zeros drives the index below zero and throws
                // IndexOutOfRangeException.
                for (; decryptResultArray[newLength] == 0; newLength--) ;

                // check for 0x80 padding
                if (decryptResultArray[newLength] != 0x80)
                    throw new DESfireException(DESfireStatus.ErrorAuthenticated);

                newLength -= (cryptoContext.AuthenticationMode == DESfireAuthenticationMode.Authenticate) ? 2 : 4; // skip CRC
            }
            else
            {
                // With a given length, the CRC must sit directly after that many bytes of data.
                newLength = length;
            }

            byte[] data0 = new byte[newLength];
            Array.Copy(decryptResultArray, data0, newLength);

            if (cryptoContext.AuthenticationMode == DESfireAuthenticationMode.Authenticate) //ThreeDES
            {
                ushort crc16 = DESfireCryptoUtils.CRC16(data0);
                // The card's CRC16 is read from the 2 bytes after the data and passed through
                // Swap2 before comparing.
                ushort cardcrc16 = Util.Swap2(ushort.Parse(Util.ByteArrayToHexString(decryptResultArray, newLength, 2), System.Globalization.NumberStyles.HexNumber));
                if (crc16 != cardcrc16)
                {
                    throw new DESfireException(DESfireStatus.ErrorAuthenticated, "DecryptReceivedData1.CRC16Error.Data:", data0.ToHex(), ",Computed:", crc16.ToString("X2"), ",Actual:", cardcrc16.ToString("X2"));
                }
            }
            else
            {
                // The CRC32 is computed over the data plus one appended 0x00 byte.
                uint crc32 = DESfireCryptoUtils.CRC32(Util.HexStringToByteArray(Util.ByteArrayToHexString(data0) + "00"));
                uint cardcrc32 = Util.Swap4(uint.Parse(Util.ByteArrayToHexString(decryptResultArray, newLength, 4), System.Globalization.NumberStyles.HexNumber));
                if (crc32 != cardcrc32)
                {
                    throw new DESfireException(DESfireStatus.ErrorAuthenticated);
                }
            }
            return Util.ByteArrayToHexString(data0, 0, newLength);
        }
        /// <summary>
        /// Compute a CBCMAC.This is used for data blocks computed with old hardware that was only
        /// capable of DES Memory Authentication
        /// </summary>
        /// <param name="data">Block of data for which to generate MAC</param>
        /// <returns>Computed MAC</returns>
        public string ComputeCBCMac(string data)
        {
            int dataLength = data.Length / 2;
            // Zero padding to a multiple of 8: 5 bytes get 3 zero bytes. A zero IV is used and
            // cryptoContext.IV stays unchanged.
            int dataPadLength = (8 - (dataLength % 8)) % 8;

            string interData = data;
            for (int i = 0; i < dataPadLength; i++)
            {
                interData += "00";
            }

            byte[] cardInitVector = new byte[8];
            string generatedMac = Util.ByteArrayToHexString(DESfireCryptoUtils.CBCMac(cryptoContext.SessionKey, cardInitVector, Util.HexStringToByteArray(interData)));

            return generatedMac;
        }
        /// <summary>
        /// Encrypt a data block before sending it to the card.
        /// </summary>
        /// <param name="data">Data block to send to the card</param>
        /// <param name="header">DESFire APDU header as in <see cref="DESfireConstants"/></param>
        /// <returns>Block encrypted and ready to send to card</returns>
        public string EncryptDataToSend(string data, string header)
        {
            string originalData = data;

            // The header is fed only to the CRC32. Only the data and CRC are encrypted and
            // returned.
            uint crc32 = Util.Swap4(DESfireCryptoUtils.CRC32(Util.HexStringToByteArray(header + data)));
            data = originalData + crc32.ToString("X8");

            int dataLength = data.Length / 2;

            IBlockCipher cipher = null;
            int length = 8;
            switch (cryptoContext.AuthenticationMode)
            {
                case DESfireAuthenticationMode.AuthenticateAES:
                    cipher = new AesFastEngine();
                    length = 16;
                    break;
                case DESfireAuthenticationMode.AuthenticateISO_3K3DES:
                case DESfireAuthenticationMode.AuthenticateISO_2K3DES:
                    cipher = new DesEdeEngine();
                    break;
            }

            // Add padding to the buffer
            int padding = ((length - (dataLength % length)) % length);
            string interData = data;
            for (int i = 0; i < padding; i++)
            {
                interData += "00";
            }

            CbcBlockCipher blockCipher = new CbcBlockCipher(cipher);
            blockCipher.Init(true, new ParametersWithIV(new KeyParameter(cryptoContext.SessionKey), cryptoContext.IV));
            byte[] arrayData = Util.HexStringToByteArray(interData);
            byte[] arrayEncData = new byte[arrayData.Length];

            int pos = 0;
            while (pos < arrayEncData.Length)
            {
                blockCipher.ProcessBlock(arrayData, pos, arrayEncData, pos);
                pos += length;
            }
            // The last ciphertext block becomes the next session IV.
            Array.Copy(arrayEncData, arrayEncData.Length - length, cryptoContext.IV, 0, length);

            return Util.ByteArrayToHexString(arrayEncData);
        }
        /// <summary>
        /// Encrypt a block of data to send to the card without a header. Only used in Authenticate native mode
        /// </summary>
        /// <param name="data">Data block to encrypt</param>
        /// <returns>Data block encrypted</returns>
        public string EncryptDataToSend(string data)
        {
            // extend with CRC 
            ushort crc16 = Util.Swap2(DESfireCryptoUtils.CRC16(Util.HexStringToByteArray(data)));
            data += string.Format("{0:X2}", (byte)((crc16 & 0xFF00) >> 8));
            data += string.Format("{0:X2}", (byte)((crc16 & 0x00FF)));

            int dataLength = data.Length / 2;
            int padding = ((8 - (dataLength % 8)) % 8);

            string interData = data;
            for (int i = 0; i < padding; i++)
            {
                interData += "00";
            }

            byte[] cardInitVector = new byte[8];

            data = Util.ByteArrayToHexString(DESfireCryptoUtils.CBCSend(cryptoContext.SessionKey, cardInitVector, Util.HexStringToByteArray(interData)));
            return data;
        }
        /// <summary>
        /// Computes a CMAC for a data block. The first bytes of the computed CMAC become the new IV
        /// </summary>
        /// <param name="data">Block of data for which to compute the MAC</param>
        /// <returns>Computed MAC</returns>
        public string ComputeCMac(string data)
        {
            // The full CMAC is returned, while the IV takes its first IV.Length bytes. VerifyCMac
            // compares only 8 bytes.
            byte[] arrayCMAC = DESfireCryptoUtils.CMac(cryptoContext.SessionKey, cryptoContext.IV, Util.HexStringToByteArray(data), cryptoContext.AuthenticationMode);
            Array.Copy(arrayCMAC, 0, cryptoContext.IV, 0, cryptoContext.IV.Length);
            return Util.ByteArrayToHexString(arrayCMAC);
        }


        #endregion

        #region IDESfireCryptoProvider Members


        /// <summary>
        /// This returns the live context, not a copy, so changes by the caller affect this
        /// provider's keys, IV and session.
        /// </summary>
        public DESfireCryptoContext CryptoContext
        {
            get
            {
                return cryptoContext;
            }
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            if (!disposed)
            {
                disposed = true;
            }
        }

        #endregion
    }
}
