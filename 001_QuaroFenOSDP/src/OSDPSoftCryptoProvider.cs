using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
namespace QuaroFen.OSDP
{
    /// <summary>
    /// This class is responsible for providing an efficient implmentation of the ISCP (OSDP1.3[35.232.11])
    /// </summary>
    public class OSDPSoftCryptoProvider : IOSDPCryptoProvider
    {
        /// <summary>
        /// SCBK_DEFAULT is used instead of SCBK whenever UsingDefaultKey is set. SCBK stays null on
        /// that path.
        /// </summary>
        byte[] SCBK_DEFAULT;
        byte[] SCBK;
        byte[] PanelChallenge;
        byte[] ReaderUID;
        /// <summary>
        /// These are the session keys, derived from the active base key and the panel challenge by
        /// GenerateSessionVectors. They are null until then.
        /// </summary>
        byte[] SCBK_DATA;
        byte[] SCBK_ENC;
        byte[] SCBK_MAC;
        /// <summary>
        /// INIT_VECTOR is the current RMAC and CMAC_VECTOR the current CMAC. Both are null until
        /// SetInitialMAC.
        /// </summary>
        byte[] INIT_VECTOR;
        byte[] CMAC_VECTOR;
        /// <summary>
        /// The rollback stacks exist only after SetInitialMAC and hold at most five earlier values
        /// each.
        /// </summary>
        FixedStack<byte[]> rmac_stack;
        FixedStack<byte[]> cmac_stack;
        /// <summary>
        /// Captures which of the two pairs of key pairs are being used for this session
        /// </summary>
        bool UsingDefaultKey;
        /// <summary>
        /// ISCP 5.232.11.1: The default SCB bit key
        /// </summary>
        public static byte[] DEFAULT_SCB = {0x30,0x31,0x32,
                                  0x33,0x34,0x35,0x36,
                                  0x37,0x38,0x39,0x3A,
                                  0x3B,0x3C,0x3D,0x3E,0x3F};
        /// <summary>
        /// The RMAC value
        /// </summary>
        public byte[] RMAC
        {
            get
            {
                // Returns the live array, not a copy, so writing into it alters the RMAC chain.
                return INIT_VECTOR;
            }
        }
        /// <summary>
        /// The CMAC value
        /// </summary>
        public byte[] CMAC
        {
            get
            {
                return CMAC_VECTOR;
            }
        }
        /// <summary>
        /// No-Verify constructor to simplify the use of protected comm
        /// </summary>
        public OSDPSoftCryptoProvider()
        {
            UsingDefaultKey = true;
            SCBK_DEFAULT = DEFAULT_SCB;
        }
        /// <summary>
        /// provide the master key and the device's UID
        /// </summary>
        /// <param name="masterKey">16 byte master scb-type-scbk key used to derive the SCBK using the device uid</param>
        /// <param name="uid">unique uid in little endi an format</param>
        public OSDPSoftCryptoProvider(byte[] masterKey, byte[] uid)
        {
            UsingDefaultKey = false;
            SCBK_DEFAULT = DEFAULT_SCB;
            SetNewMasterKey(masterKey, uid);
        }
        /// <summary>
        /// Provide a SCBK key directly, no need to provide master key and verify
        /// </summary>
        /// <param name="scb"></param>
        public OSDPSoftCryptoProvider(byte[] scb)
        {
            // Keys are compared by content, so a caller's own copy of the default key also selects
            // the default-key path.
            if (Util.ByteArrayToHexString(scb) == Util.ByteArrayToHexString(DEFAULT_SCB))
            {
                UsingDefaultKey = true;
                SCBK_DEFAULT = DEFAULT_SCB;
                return;
            }
            else
                SCBK = scb;
            UsingDefaultKey = false;
            SCBK_DEFAULT = DEFAULT_SCB;
        }
        private void SetNewMasterKey(byte[] key, byte[] uid)
        {
            // ReaderUID is always 8 bytes. A shorter uid is zero-filled at the end, and a longer
            // one makes Array.Copy throw.
            ReaderUID = new byte[8];
            Array.Copy(uid, 0, ReaderUID, 0, uid.Length);
            // The plaintext block is the uid followed by its bitwise complement. For example, a
            // uid byte of 0x12 gives 0xED in the second half.
            byte[] ninv = new byte[8];
            for (int i = 0; i < 8; i++)
                ninv[i] = (byte)~ReaderUID[i];
            byte[] plainText = new byte[16];
            Array.Copy(ReaderUID, 0, plainText, 0, 8);
            Array.Copy(ninv, 0, plainText, 8, 8);
            // ECB with no padding and a zero IV reduces this to one raw AES block encryption under
            // the master key.
            Rijndael aes = Rijndael.Create();
            aes.Padding = PaddingMode.None;
            aes.Mode = CipherMode.ECB;
            SCBK = aes.CreateEncryptor(key, new byte[16]).TransformFinalBlock(plainText, 0, 16);
        }
        /// <summary>
        /// Needs PanelChallenge, so GeneratePanelChallenge must run first. Each block is 0x01, a
        /// selector byte, the first six challenge bytes, then eight zeros. Selector 0x01 gives
        /// SCBK_DATA, 0x02 gives SCBK_ENC and 0x82 gives SCBK_MAC.
        /// </summary>
        private void GenerateSessionVectors()
        {
            Rijndael aes = Rijndael.Create();
            aes.Padding = PaddingMode.None;
            aes.Mode = CipherMode.ECB;
            byte[] plainText = new byte[16];
            plainText[0] = 0x01;
            Array.Copy(PanelChallenge, 0, plainText, 2, 6);
            byte[] key = SCBK;
            if (UsingDefaultKey)
                key = SCBK_DEFAULT;
            plainText[1] = 0x01;
            SCBK_DATA = aes.CreateEncryptor(key, new byte[16]).TransformFinalBlock(plainText, 0, 16);
            plainText[1] = 0x02;
            SCBK_ENC = aes.CreateEncryptor(key, new byte[16]).TransformFinalBlock(plainText, 0, 16);
            plainText[1] = 0x82;
            SCBK_MAC = aes.CreateEncryptor(key, new byte[16]).TransformFinalBlock(plainText, 0, 16);
        }
        /// <summary>
        /// There is no padding, so plainText must be a whole number of 16-byte blocks.
        /// </summary>
        private byte[] GenerateVector(byte[] plainText)
        {
            Rijndael aes = Rijndael.Create();
            aes.Padding = PaddingMode.None;
            aes.Mode = CipherMode.ECB;
            return aes.CreateEncryptor(SCBK_MAC, new byte[16]).TransformFinalBlock(plainText, 0, plainText.Length);
        }
        /// <summary>
        /// Generates an OSDP compatible random challenge
        /// </summary>
        /// <returns>byte arr of length 8</returns>
        public byte[] GeneratePanelChallenge()
        {
            // A fresh challenge replaces the old one, so calling this again before
            // GeneratePanelCryptogram changes every session key.
            PanelChallenge = new byte[8];
            RNGCryptoServiceProvider cp = new RNGCryptoServiceProvider();
            cp.GetBytes(PanelChallenge);
            return PanelChallenge;
        }
        /// <summary>
        /// Validates the reader's client cryptogram (i.e. is the reader part of the club?).
        /// and returns a panel cryptogram
        /// </summary>
        /// <param name="readerUID">reader's uid (little endian)</param>
        /// <param name="readerChallenge">reader's challenge</param>
        /// <param name="readerCryptogram">reader's cryptogram</param>
        /// <returns>a byte arr containing the panel's cryptogram</returns>
        public byte[] GeneratePanelCryptogram(byte[] readerUID, byte[] readerChallenge, byte[] readerCryptogram)
        {
            GenerateSessionVectors();
            byte[] result;
            // Both challenges must fit into 16 bytes. 8 + 8 fills it, longer input throws, and
            // shorter input leaves trailing zeros.
            byte[] input = new byte[16];
            Array.Copy(readerChallenge, 0, input, 0, readerChallenge.Length);
            Array.Copy(PanelChallenge, 0, input, readerChallenge.Length, PanelChallenge.Length);
            // The returned panel cryptogram encrypts reader challenge then panel challenge. The
            // expected reader cryptogram encrypts them the other way round, so swapping the order
            // breaks the handshake.
            result = GenerateVector(input);
            Array.Copy(PanelChallenge, 0, input, 0, PanelChallenge.Length);
            Array.Copy(readerChallenge, 0, input, PanelChallenge.Length, readerChallenge.Length);
            byte[] verify = GenerateVector(input);
            // On mismatch nothing is returned, but the session keys already hold the values
            // derived from this challenge.
            if (Util.ByteArrayToHexString(verify) != Util.ByteArrayToHexString(readerCryptogram))
            {
                throw new OSDPSecurityException("Invalid Cryptogram from Reader");
            }
            return result;
        }
        /// <summary>
        /// All blocks but the last are CBC-chained under SCBK_DATA starting from iv. The last
        /// ciphertext block then becomes the IV for the final block under SCBK_ENC. A 48-byte input
        /// runs bytes 0–31 through the first stage and bytes 32–47 through the second. Length must
        /// be a multiple of 16.
        /// </summary>
        private byte[] CBCMAC(byte[] iv, byte[] input, int offset, int length)
        {
            byte[] mic;
            Rijndael aes = Rijndael.Create();
            aes.Padding = PaddingMode.None;
            aes.Mode = CipherMode.CBC;
            if (length > 16)
            {
                byte[] temp = aes.CreateEncryptor(SCBK_DATA, iv).TransformFinalBlock(input, offset, length - 16);
                mic = new byte[16];
                if (temp.Length > 0)
                    Array.Copy(temp, temp.Length - 16, mic, 0, 16);
            }
            else
            {
                // With a single block the first stage is skipped, and iv chains straight into the
                // final block.
                mic = iv;
            }
            return aes.CreateEncryptor(SCBK_ENC, mic).TransformFinalBlock(input, offset + length - 16, 16);
        }
        private byte[] ComputeMACInternal(byte[] input, int offset, int length)
        {
            // The old value is cloned so it can be pushed. It is pushed only when the new MAC
            // differs, which keeps repeated values off the stack.
            byte[] temp_CMAC = (byte[])CMAC_VECTOR.Clone();
            // The command MAC chains from the last accepted reply MAC. Input is not padded here.
            CMAC_VECTOR = CBCMAC(INIT_VECTOR, input, offset, length);
            if (!Util.Compare(temp_CMAC, CMAC))
                cmac_stack.Push(temp_CMAC);
            return CMAC_VECTOR;
        }
        /// <summary>
        /// reverts the CMAC value back to the previous value
        /// </summary>
        public void RollBackCMac()
        {
            CMAC_VECTOR = cmac_stack.Pop();
        }
        /// <summary>
        /// reverts the RMAC value back to the previous value
        /// </summary>
        public void RollBackRMac()
        {
            INIT_VECTOR = rmac_stack.Pop();
        }
        /// <summary>
        /// computes the message MAC for the provided byte array, also returns the
        /// value of MAC which can then be verified. 
        /// </summary>
        /// <param name="input">input with no MAC value</param>
        /// <returns>CMAC vector</returns>
        public byte[] ComputeMAC(byte[] input)
        {
            return ComputeMAC(input, 0, input.Length);
        }
        /// <summary>
        /// computes the message MAC for the provided byte array, also returns the
        /// value of MAC which can then be verified. 
        /// </summary>
        /// <param name="input">input with no MAC value</param>
        /// <param name="offset">index of input array to start using</param>
        /// <param name="length">number of bytes to use</param>
        /// <returns>CMAC vector</returns>
        public byte[] ComputeMAC(byte[] input, int offset, int length)
        {
            return ComputeMACInternal(input, offset, length);
        }
        private static byte[] PadIfNeeded(byte[] input, int offset, int length)
        {
            // The size is taken from length + 1 so the 0x80 marker always fits after the data,
            // even when length is already a multiple of 16. The rest stays zero.
            byte[] padded = new byte[Util.RoundUpN(16, length + 1)];
            Array.Copy(input, offset, padded, 0, length);
            padded[length] = 0x80;
            return padded;
        }
        /// <summary>
        /// Checks the integrity of an OSDP message based on the provided CMAC and
        /// overwrites the RMAC with the response's MAC value
        /// </summary>
        /// <param name="input">response from the reader(wihout MAC value)</param>
        /// <returns>are the cmac values equal</returns>
        public bool VerifyMAC(byte[] input)
        {
            // The last four bytes are the received MAC and are left out before padding. The chain
            // starts from the current CMAC.
            byte[] input1 = PadIfNeeded(input, 0, input.Length - 4);
            byte[] cinit = CMAC_VECTOR;
            byte[] cmac = CBCMAC(cinit, input1, 0, input1.Length);
            // Only four bytes of MAC travel with the reply, so only the first four bytes of the
            // 16-byte result are compared.
            bool success = Util.Compare(cmac, 0, input, input.Length - 4, 4);
            if (success)
            {
                // The full 16-byte value becomes the new RMAC, and only on success. A failed check
                // leaves both chains unchanged.
                if (!Util.Compare(cmac, INIT_VECTOR))
                    rmac_stack.Push(INIT_VECTOR);
                INIT_VECTOR = cmac;
            }
            return success;
        }
        /// <summary>
        /// Encrypts data with the session MAC key, using the inverted current RMAC value
        /// as the initialization vector
        /// </summary>
        /// <param name="input">byte array to encrypt</param>
        /// <returns>encrypted output</returns>
        public byte[] Encrypt(byte[] input)
        {
            Rijndael aes = Rijndael.Create();
            aes.Padding = PaddingMode.None;
            aes.Mode = CipherMode.CBC;
            // Copied before inverting because RMAC returns the live chain value. The loop assumes
            // a 16-byte MAC. There is no padding, so input must already be block-aligned.
            byte[] invRMac = RMAC;
            byte[] invRMacNeg = new byte[invRMac.Length];
            Array.Copy(invRMac, invRMacNeg, invRMac.Length);
            for (int i = 0; i < 16; i++)
                invRMacNeg[i] = (byte)~invRMacNeg[i];
            ICryptoTransform encryptor = aes.CreateEncryptor(SCBK_MAC, invRMacNeg);
            return encryptor.TransformFinalBlock(input, 0, input.Length);
        }
        /// <summary>
        /// Decrypts the given part of the data with the session MAC key, using the inverted
        /// current CMAC value as the initialization vector
        /// </summary>
        /// <param name="input">byte array to decrypt</param>
        /// <param name="offset">index of input array to start using</param>
        /// <param name="length">number of bytes to use</param>
        /// <returns>decrypted output</returns>
        public byte[] Decrypt(byte[] input, int offset, int length)
        {
            byte[] result = new byte[length];
            Array.Copy(input, offset, result, 0, length);
            return Decrypt(result);
        }
        /// <summary>
        /// Decrypts data with the session MAC key, using the inverted current CMAC value
        /// as the initialization vector, and removes the padding
        /// </summary>
        /// <param name="input">byte array to decrypt</param>
        /// <returns>decrypted output</returns>
        public byte[] Decrypt(byte[] input)
        {
            Rijndael aes = Rijndael.Create();
            aes.Padding = PaddingMode.None;
            aes.Mode = CipherMode.CBC;
            // Same as Encrypt, except the IV is the complement of the current CMAC.
            byte[] invCMac = CMAC;
            byte[] invCMacNeg = new byte[invCMac.Length];
            Array.Copy(invCMac, invCMacNeg, invCMac.Length);
            for (int i = 0; i < 16; i++)
                invCMacNeg[i] = (byte)~invCMacNeg[i];
            ICryptoTransform decryptor = aes.CreateDecryptor(SCBK_MAC, invCMacNeg);
            byte[] result = decryptor.TransformFinalBlock(input, 0, input.Length);
            // Trailing zeros are skipped, and the last non-zero byte must be the 0x80 marker,
            // which is dropped along with them. For example, 41 42 80 00 00 yields 41 42.
            int p = result.Length - 1;
            while (result[p] == 0) p--;
            if (result[p] != 0x80)
            {
                throw new OSDPSecurityException("invalid encrypted data");
            }
            byte[] result1 = new byte[p];
            Array.Copy(result, 0, result1, 0, p);
            return result1;
        }
        /// <summary>
        /// Set the initial MAC value for both the RMAC and CMAC values during
        /// establishment of secure communications channel
        /// </summary>
        /// <param name="mac">new mac value</param>
        public void SetInitialMAC(byte[] mac)
        {
            // Both chains start from the same value and are cloned so they do not alias the
            // caller's array. History resets, and the initial value is pushed so a first rollback
            // can return to it.
            INIT_VECTOR = (byte[])mac.Clone();
            CMAC_VECTOR = (byte[])mac.Clone();
            rmac_stack = new FixedStack<byte[]>(5);
            cmac_stack = new FixedStack<byte[]>(5);
            rmac_stack.Push(mac);
            cmac_stack.Push(mac);
        }
    }
}
