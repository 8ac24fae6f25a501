/*
 * Runs the host side of a card secure-messaging session in software, using keys looked up in a
 * SEosSoftKeyStore. The calls must come in order. ProcessSelectWithPrivacyResponse fixes the ADF
 * OID, the diversifier and the algorithms. GetCryptogram then builds the host challenge and keeps
 * both randoms and the host key part. VerifyCryptogram checks the card answer, derives the session
 * encryption and MAC keys and seeds the SessionKey counter, after which Wrap and UnWrap (and
 * PreparSecureAMR, which ends in Wrap) encrypt, MAC and check messages while advancing that shared
 * counter.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Security.Cryptography;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Macs;
using Org.BouncyCastle.Crypto.Modes;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Security;

namespace QuaroFen.Smartcard.CardEdge.SEos
{
    public partial class SEosSoftCryptoProvider : ISEosCryptoProvider
    {
        private static readonly log4net.ILog _log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Authentication key object chosen in GetCryptogram; VerifyCryptogram reads it again, so
        /// it stays null until GetCryptogram has run.
        /// </summary>
        SEosSoftAuthenticationKeyObject _keyObj;
        /// <summary>
        /// ADF OID fixed by ProcessSelectWithPrivacyResponse and used for every later key lookup
        /// and diversification in the handshake.
        /// </summary>
        private string _oidIntendedToSelect = null;

        /// <summary>
        /// Diversifier corresponding to SESSION_ID
        /// </summary>
        string _diversifier = null;

        /// <summary>
        /// Algorithms read from the select response: _encAlgo picks the cipher, the block size and
        /// the counter length, while _macAlgo picks the hash used for session key derivation.
        /// </summary>
        SEosAlgoID _encAlgo;
        SEosAlgoID _macAlgo;
        SEosSoftKeyStore _keyStore;
        /// <summary>
        /// Session ciphers built by SetStaticCryptogramParameters with a zero IV and no padding
        /// mode; AddPadding2 and RemovePadding handle the padding instead.
        /// </summary>
        ICryptoTransform _encryptor;
        ICryptoTransform _decryptor;
        /// <summary>
        /// CMAC keyed with the derived session MAC key, shared by Wrap and UnWrap.
        /// </summary>
        CMac _macer;
        /// <summary>
        /// Hex counter seeded in VerifyCryptogram from the two randoms, advanced by
        /// IncrementLastByte and placed first in every MAC input; while it is null or empty no
        /// session exists.
        /// </summary>
        string _sessionKey;
        string _rndICC;
        string _rndIFD;
        /// <summary>
        /// Set by GetCryptogram to the 16 random host key bytes; VerifyCryptogram feeds its first 8
        /// bytes into the key derivation.
        /// </summary>
        string _hostCryptogram;
        /// <summary>
        /// Fallback ADF OID used by ProcessSelectWithPrivacyResponse when the caller passes none.
        /// </summary>
        string _gdfOid;

        public SEosSoftCryptoProvider(SEosSoftKeyStore keyStore)
        {
            _keyStore = keyStore;
        }

        internal string SessionKey
        {
            get
            {
                return _sessionKey;
            }
            set
            {
                _sessionKey = value;
            }
        }

        internal string RndIFD
        {
            get
            {
                return _rndIFD;
            }
            set
            {
                _rndIFD = value;
            }
        }

        internal string RndICC
        {
            get
            {
                return _rndICC;
            }
            set
            {
                _rndICC = value;
            }
        }

        internal string HostCryptogram
        {
            get
            {
                return _hostCryptogram;
            }
            set
            {
                _hostCryptogram = value;
            }
        }

        public string GDFOid
        {
            get
            {
                return _gdfOid;
            }
            set
            {
                _gdfOid = value;
            }
        }

        #region ISEosCrypto
        /// <summary>
        /// Chooses the ADF OID, loads its privacy keys for referenceQualifier and lets
        /// SEosCryptoUtils read the diversifier and algorithms from the select response. It returns
        /// the OID actually used, so a caller that passed an empty value learns the GDFOid
        /// fallback. Fields are written only after every lookup succeeds, so a failing call leaves
        /// the previous selection in place.
        /// </summary>
        public string ProcessSelectWithPrivacyResponse(SEosKeyID referenceQualifier, string oidIntendedToSelect, string selectADFResponse)
        {
            if (String.IsNullOrEmpty(oidIntendedToSelect))
            {
                oidIntendedToSelect = GDFOid;
            }

            if (String.IsNullOrEmpty(oidIntendedToSelect))
            {
                throw new ArgumentNullException("Unknown ADF Oid");
            }

            SEosSoftPrivacyKeyObject privacyKeyObj = _keyStore.GetPrivacyKeyObject(oidIntendedToSelect, referenceQualifier);
            if (privacyKeyObj == null)
            {
                throw new ArgumentException("Unable to retreive privacy key object corresponding to :" + oidIntendedToSelect);
            }

            SEosAlgoID encAlgo, macAlgo;

            _diversifier = SEosCryptoUtils.GetDiversifierAndAlgorithms(
                selectADFResponse,
                privacyKeyObj.PrivacyEncKeyValue,
                privacyKeyObj.PrivacyMacKeyValue,
                out encAlgo,
                out macAlgo);

            _encAlgo = encAlgo;
            _macAlgo = macAlgo;
            _oidIntendedToSelect = oidIntendedToSelect;

            return _oidIntendedToSelect;
        }

        /// <summary>
        /// Installs the derived session keys: authObjKey becomes the CBC encryption key and
        /// cryptoKey the CMAC key, with the CMAC running on the same cipher family as encryption.
        /// </summary>
        private void SetStaticCryptogramParameters(string authObjKey, string cryptoKey)
        {
            IBlockCipher engine = GetEngine();

            switch (_encAlgo)
            {
                // Every branch uses a zero IV the size of the cipher block, 8 bytes for 3DES and
                // 16 for AES.
                case SEosAlgoID.TWO_KEY_3DES_CBC_MODE:
                    System.Security.Cryptography.TripleDES des = System.Security.Cryptography.TripleDES.Create();
                    des.Padding = System.Security.Cryptography.PaddingMode.None;
                    des.Mode = System.Security.Cryptography.CipherMode.CBC;
                    des.KeySize = 128;

                    _encryptor = des.CreateEncryptor(Util.HexStringToByteArray(authObjKey),
                        new byte[8]);
                    _decryptor = des.CreateDecryptor(Util.HexStringToByteArray(authObjKey),
                        new byte[8]);
                    break;
                case SEosAlgoID.THREE_KEY_3DES_CBC_MODE:
                    System.Security.Cryptography.TripleDES tdes = System.Security.Cryptography.TripleDES.Create();
                    tdes.Padding = System.Security.Cryptography.PaddingMode.None;
                    tdes.Mode = System.Security.Cryptography.CipherMode.CBC;
                    tdes.KeySize = 192;

                    _encryptor = tdes.CreateEncryptor(Util.HexStringToByteArray(authObjKey),
                        new byte[8]);
                    _decryptor = tdes.CreateDecryptor(Util.HexStringToByteArray(authObjKey),
                        new byte[8]);
                    break;
                case SEosAlgoID.AES_128_CBC:
                    Rijndael rijndael = Rijndael.Create();
                    rijndael.Padding = PaddingMode.None;
                    rijndael.Mode = CipherMode.CBC;

                    _encryptor = rijndael.CreateEncryptor(Util.HexStringToByteArray(authObjKey),
                        new byte[16]);
                    _decryptor = rijndael.CreateDecryptor(Util.HexStringToByteArray(authObjKey),
                        new byte[16]);
                    break;
                default:
                    _log.ErrorFormat("{0} : Encryption algorithm {1}", Associations.ErrorKeyAlgorithmNotSupported, _encAlgo);
                    throw new NotSupportedException();
            }

            // A CMac with no size argument yields a full block, which
            // GenerateMacFromHexEncodedString later cuts to 8 bytes.
            _macer = new CMac(engine);
            KeyParameter keyParameter = new KeyParameter(Util.HexStringToByteArray(cryptoKey));
            _macer.Init(keyParameter);
        }

        /// <summary>
        /// Returns a new BouncyCastle engine for _encAlgo. Its block size (8 bytes for DesEde, 16
        /// for AES) drives all padding in the class. Both 3DES variants share DesEdeEngine, since
        /// the key length selects two- or three-key mode.
        /// </summary>
        private IBlockCipher GetEngine()
        {
            IBlockCipher engine;
            switch (_encAlgo)
            {
                case SEosAlgoID.TWO_KEY_3DES_CBC_MODE:
                    engine = new DesEdeEngine();
                    break;
                case SEosAlgoID.THREE_KEY_3DES_CBC_MODE:
                    engine = new DesEdeEngine();
                    break;
                case SEosAlgoID.AES_128_CBC:
                    engine = new AesEngine();
                    break;
                default:
                    _log.ErrorFormat("{0} : Encryption algorithm {1}",
                          Associations.ErrorKeyAlgorithmNotSupported, _encAlgo);
                    throw new NotSupportedException();
            }
            return engine;
        }

        /// <summary>
        /// The hash chosen here does not produce MACs; VerifyCryptogram uses it as a counter-mode
        /// derivation function for the session keys.
        /// </summary>
        private HashAlgorithm GetHasher()
        {
            switch (_macAlgo)
            {
                case SEosAlgoID.SHA1:
                    return SHA1.Create();
                case SEosAlgoID.SHA256:
                    return SHA256.Create();
                default:
                    _log.ErrorFormat("{0} : Mac algorithm {1}",
                         Associations.ErrorKeyAlgorithmNotSupported, _macAlgo);
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Pads the hex message to the engine block size, encrypts it in one call and wraps it in
        /// an ENCRYPTED_DATA object. For example, 20 bytes under AES grow to 32 bytes of
        /// ciphertext.
        /// </summary>
        private string AddPaddingAndEncrypt(string message)
        {
            message = AddPadding2(message, GetEngine().GetBlockSize());
            string cipherText = Util.ByteArrayToHexString(
                _encryptor.TransformFinalBlock(Util.HexStringToByteArray(message), 0, message.Length / 2));
            return ASN1Util.Build(Identifier.ENCRYPTED_DATA, cipherText);
        }

        /// <summary>
        /// Undoes the encryption for a bare ciphertext value; the input must be a whole number of
        /// blocks, because the decryptor has no padding mode.
        /// </summary>
        private string DecryptAndRemovePadding(string message)
        {
            string clearText = Util.ByteArrayToHexString(
                _decryptor.TransformFinalBlock(Util.HexStringToByteArray(message), 0, message.Length / 2));
            return RemovePadding(clearText);
        }

        /// <summary>
        /// Feeds the hex-decoded message through the session CMAC and keeps the first 16 hex
        /// digits, an 8-byte MAC whatever the block size.
        /// </summary>
        private string GenerateMacFromHexEncodedString(string message)
        {
            byte[] messageBuffer = Util.HexStringToByteArray(message);
            _macer.BlockUpdate(messageBuffer, 0, messageBuffer.Length);
            byte[] macBuffer = MacUtilities.DoFinal(_macer);
            return Util.ByteArrayToHexString(macBuffer).Substring(0, 16);
        }

        /// <summary>
        /// Appends the padding marker, then filler, until the byte count (hex length / 2) is a
        /// multiple of outputLength. The marker is always added, so an 8-byte input with
        /// outputLength 8 grows to 16 bytes. Wrap and UnWrap rebuild MAC input with exactly this
        /// padding.
        /// </summary>
        private string AddPadding2(string message, int outputLength)
        {
            message += PRIVACY_PADDING_BYTE;

            // Message length should be multiple of encryptor OutputBlockSize
            while (((message.Length / 2) % outputLength) != 0)
                message += DEFAULT_MSG_PADDING;

            return message;
        }

        private string RemovePadding(string message)
        {
            //Last occurance of 0x80 indicates padding start. All characters from
            //0x80 are removed from the message 
            return message.Remove(message.LastIndexOf(PRIVACY_PADDING_BYTE));
        }

        /// <summary>
        /// Adds one to SessionKey as a big-endian counter of 8 bytes for 3DES or 16 for AES,
        /// carrying into higher bytes; for example ...00FF becomes ...0100.
        /// </summary>
        private void IncrementLastByte()
        {
            byte[] tmpBuffer = Util.HexStringToByteArray(SessionKey);
            int index = 0;
            byte value;
            switch (_encAlgo)
            {
                case SEosAlgoID.TWO_KEY_3DES_CBC_MODE:
                case SEosAlgoID.THREE_KEY_3DES_CBC_MODE:
                    index = 8;
                    break;
                case SEosAlgoID.AES_128_CBC:
                    index = 16;
                    break;
                default:
                    _log.ErrorFormat("{0} : Encryption algorithm {1}",
                                    Associations.ErrorKeyAlgorithmNotSupported, _encAlgo);
                    throw new NotSupportedException();
            }

            // index starts at the counter length that VerifyCryptogram gave SessionKey. The loop
            // stops at the first byte that did not wrap to zero or at byte 0, so an all-FF counter
            // wraps to all zeros.
            do
            {
                value = ++tmpBuffer[--index];

            } while ((value == 0) && (index > 0));

            SessionKey = Util.ByteArrayToHexString(tmpBuffer);
        }

        /// <summary>
        /// Fills length bytes from the system cryptographic random generator and returns them as
        /// 2*length hex digits.
        /// </summary>
        private static string GetRandom(int length)
        {
            // Create a random number generator.
            RandomNumberGenerator rnd = RandomNumberGenerator.Create();

            //Create an array of specified length
            byte[] randomNumber = new byte[length];

            //Fill the array with a random value.
            rnd.GetBytes(randomNumber);

            return Util.ByteArrayToHexString(randomNumber);
        }

        /// <summary>
        /// Builds the host authentication message. The 8-byte host random, the card random rndICC
        /// and a 16-byte host key part are CBC-encrypted under the diversified encryption key, and
        /// an 8-byte CMAC under the diversified MAC key follows them.
        /// ProcessSelectWithPrivacyResponse must have run first to supply the OID, the diversifier
        /// and the algorithms.
        /// </summary>
        public string GetCryptogram(SEosKeyID referenceQualifier, string rndICC)
        {
            IBlockCipher engine = GetEngine();

            _keyObj = _keyStore.GetAuthenticationKeyObject(_oidIntendedToSelect, referenceQualifier);

            // The final argument selects the key variant: true gives the key used for encryption
            // below, false the one used for the CMAC.
            string encKey = SEosCryptoUtils.DiversifyKey(_keyObj.AuthenticationKeyValue, _diversifier,
                _oidIntendedToSelect, _encAlgo, _macAlgo, referenceQualifier, true);
            string macKey = SEosCryptoUtils.DiversifyKey(_keyObj.AuthenticationKeyValue, _diversifier,
                _oidIntendedToSelect, _encAlgo, _macAlgo, referenceQualifier, false);

            string rndIFD = GetRandom(8);
            string keyIFD = GetRandom(16);
            // With an 8-byte rndICC the message is 8+8+16 = 32 bytes, a whole number of blocks for
            // both ciphers; the buffered cipher adds no padding, so other lengths would fail in
            // DoFinal.
            string message = rndIFD + rndICC + keyIFD;

            //Defines a buffered block cipher with 
            //the specified engine in CBC mode.
            BufferedBlockCipher cipherMode = new BufferedBlockCipher(new CbcBlockCipher(engine));
            cipherMode.Init(true, new KeyParameter(Util.HexStringToByteArray(encKey)));
            byte[] encBuffer = new byte[cipherMode.GetOutputSize(message.Length / 2)];
            int tmpLen = cipherMode.ProcessBytes(Util.HexStringToByteArray(message), encBuffer, 0);
            cipherMode.DoFinal(encBuffer, tmpLen);
            // The same engine instance serves the CMAC, and CMac.Init rekeys it with the MAC key,
            // so encryption has to finish first.
            CMac cmac = new CMac(engine, 64);
            cmac.Init(new KeyParameter(Util.HexStringToByteArray(macKey)));
            cmac.BlockUpdate(encBuffer, 0, encBuffer.Length);
            byte[] hashBuffer = new byte[8];
            cmac.DoFinal(hashBuffer, 0);

            // Kept for VerifyCryptogram, which checks the card echo against RndICC + RndIFD and
            // derives keys from them.
            RndICC = rndICC;
            RndIFD = rndIFD;
            HostCryptogram = keyIFD;

            // Result is the ciphertext hex followed by the 16 hex digits of the MAC.
            return Util.ByteArrayToHexString(encBuffer) + Util.ByteArrayToHexString(hashBuffer);
        }

        /// <summary>
        /// Checks the card answer and opens the session. The last 8 bytes are a CMAC over the rest,
        /// the rest decrypts to RndICC, RndIFD and the card's key material, and both sides' key
        /// parts feed a hash-based derivation of the session keys. A wrong MAC or echo throws
        /// SEosException before any session state changes.
        /// </summary>
        public void VerifyCryptogram(string cardCryptogram)
        {
            IBlockCipher engine = GetEngine();
            HashAlgorithm hasher = GetHasher();

            string encKey = SEosCryptoUtils.DiversifyKey(_keyObj.AuthenticationKeyValue, _diversifier,
                _oidIntendedToSelect, _encAlgo, _macAlgo, _keyObj.KeyId, true);
            string macKey = SEosCryptoUtils.DiversifyKey(_keyObj.AuthenticationKeyValue, _diversifier,
                _oidIntendedToSelect, _encAlgo, _macAlgo, _keyObj.KeyId, false);

            // Splits off the last 16 hex digits, matching the 8-byte MAC that GetCryptogram
            // appends on the host side.
            byte[] encBuff = Util.HexStringToByteArray(cardCryptogram.Substring(0, cardCryptogram.Length - 16));
            byte[] hashBuff = Util.HexStringToByteArray(cardCryptogram.Substring(cardCryptogram.Length - 16));

            CMac cmac = new CMac(engine, 64);
            cmac.Init(new KeyParameter(Util.HexStringToByteArray(macKey)));

            cmac.BlockUpdate(encBuff, 0, encBuff.Length);
            byte[] computedHashBuff = new byte[8];
            cmac.DoFinal(computedHashBuff, 0);

            // The MAC is checked before decrypting, so an answer with a wrong MAC is rejected
            // without being decrypted.
            if (!Util.Compare(hashBuff, 0, computedHashBuff, 0, 8))
                throw new SEosException(Associations.ErrorProtocolDataDoesNotMatch);

            //Defines a buffered block cipher with 
            //the specified engine in CBC mode.
            BufferedBlockCipher cipherMode = new BufferedBlockCipher(new CbcBlockCipher(engine));
            cipherMode.Init(false, new KeyParameter(Util.HexStringToByteArray(encKey)));
            byte[] decBuffer = new byte[cipherMode.GetOutputSize(encBuff.Length)];
            int tmpLen = cipherMode.ProcessBytes(encBuff, decBuffer, 0);
            cipherMode.DoFinal(decBuffer, tmpLen);

            string decryptedData = Util.ByteArrayToHexString(decBuffer);

            // The card must echo its own random first and the host random second, the reverse of
            // the order in GetCryptogram's message.
            if (!decryptedData.StartsWith(RndICC + RndIFD))
                throw new SEosException(Associations.ErrorRndIFDNotMatched);

            string receivedData = decryptedData.Substring((RndICC + RndIFD).Length);

            int increment = 8;

            // Takes the first 8 bytes of the host key part and the first 8 bytes of the card data
            // that follows the two randoms.
            string firstHashValue = HostCryptogram.Substring(0, increment * 2);
            string receivedHashValue = receivedData.Substring(0, increment * 2);

            string appendedReceivedRndIFD = (firstHashValue + receivedHashValue);

            // Derivation input is a 4-byte counter slot, the two key halves, the encryption
            // algorithm byte twice, then RndICC and RndIFD.
            string getHash = HASH_COUNTER_PLACEHOLDER + appendedReceivedRndIFD +
                    ((byte)_encAlgo).ToString("x2") + ((byte)_encAlgo).ToString("x2") + RndICC + RndIFD;

            byte[] inputBuffer = Util.HexStringToByteArray(getHash);
            int iv = 1;
            int hashedBytes = 0;
            int randomLength = 8;
            int outputLen = 16;
            // 4 counter bytes + 16 key bytes + 2 algorithm bytes + 16 random bytes = 38 bytes
            // hashed per round.
            int hashInputLength = 4 + 2 * increment + 2 + 2 * randomLength;
            string combinedHashValue = String.Empty;

            //Concatenation of output data Hash(sc||i||input data)|| Hash(sc||i + 1||input data)..........  
            while (hashedBytes < (outputLen * 2))
            {
                // The counter starts at 1 and is rewritten into the first 4 bytes before each
                // round.
                Util.SetUInt32(inputBuffer, 0, (uint)iv++);
                string hashValue = Util.ByteArrayToHexString(hasher.ComputeHash(inputBuffer, 0, hashInputLength));
                combinedHashValue += hashValue;
                // hashedBytes counts bytes, so rounds continue until 32 bytes exist: SHA-1 takes
                // two rounds (40 bytes), SHA-256 one (32 bytes).
                hashedBytes += (hasher.HashSize / 8);
            }

            //Updated Session Key MAC and encryption key 
            string encMasterKey = combinedHashValue.Substring(0, outputLen * 2);
            // The first 16 derived bytes become the encryption key and the next 16 the MAC key;
            // any surplus from SHA-1 is dropped.
            string macMasterKey = combinedHashValue.Substring((outputLen * 2), (outputLen * 2));

            int iBlockSize = 0;

            switch (_encAlgo)
            {
                case SEosAlgoID.TWO_KEY_3DES_CBC_MODE:
                case SEosAlgoID.THREE_KEY_3DES_CBC_MODE:
                    // Half the cipher block size in bytes: 4 for 3DES, 8 for AES.
                    iBlockSize = 4;
                    break;
                case SEosAlgoID.AES_128_CBC:
                    iBlockSize = 8;
                    break;
                default:
                    _log.ErrorFormat("{0} : Encryption algorithm {1}", Associations.ErrorKeyAlgorithmNotSupported, _encAlgo);
                    throw new NotSupportedException();
            }

            // The counter seed is the first half-block of RndICC followed by the first half-block
            // of RndIFD. That gives 8 bytes for 3DES and 16 for AES, the lengths IncrementLastByte
            // expects, and it makes IsSessionEstablished true.
            SessionKey = RndICC.Substring(0, iBlockSize * 2) +
                RndIFD.Substring(0, iBlockSize * 2);

            // Session ciphers and the CMAC are installed last; Wrap and UnWrap depend on them.
            this.SetStaticCryptogramParameters(encMasterKey, macMasterKey);
        }

        /// <summary>
        /// Picks, by cipher family, the constant appended to every key object in PreparSecureAMR;
        /// any other algorithm throws.
        /// </summary>
        private string GenerateCryptogramHeader()
        {
            switch (_encAlgo)
            {
                case SEosAlgoID.AES_128_CBC:
                    return SESSION_ID_CCI_AES_128;
                case SEosAlgoID.TWO_KEY_3DES_CBC_MODE:
                case SEosAlgoID.THREE_KEY_3DES_CBC_MODE:
                    return SESSION_ID_CCI_3DES_128_OR_192;
            }
            throw new NotSupportedException();
        }

        /// <summary>
        /// Builds an authenticate command body as a chain of TLV objects and passes it through
        /// Wrap, so a session must already be open. Privacy key values go out as stored, while
        /// authentication keys are diversified with the given diversifier and ADFOid.
        /// userDataObjects are appended unchanged, so they must already be encoded TLVs.
        /// </summary>
        public string PreparSecureAMR(
            string ADFOid,
            string diversifier,
            bool isNistSP800_108,
            string getDataAccessList,
            string putDataAccessList,
            List<QuaroFen.Asn1.Messaging.Artemis.SEosPrivacyKeyObject> privacykeyObjects,
            List<QuaroFen.Asn1.Messaging.Artemis.SEosAuthenticationKeyObject> authenticationkeyObjects,
            string ADFMetaData,
            ref string securedHeader,
            params string[] userDataObjects)
        {
            string dataToSend = String.Empty;

            dataToSend += ASN1Util.Build(Identifier.ADF_OID, ADFOid);

            dataToSend += ASN1Util.Build(Identifier.SESSION_ID, diversifier);

            if (isNistSP800_108)
            {
                // The object's presence alone carries the flag; it has no value.
                dataToSend += ASN1Util.Build(Identifier.USE_NIST_SP800_108, null);
            }

            if (String.IsNullOrEmpty(getDataAccessList) == false)
            {
                dataToSend += ASN1Util.Build(Identifier.GET_DATA_ACCESS_LIST, getDataAccessList);
            }

            if (String.IsNullOrEmpty(putDataAccessList) == false)
            {
                dataToSend += ASN1Util.Build(Identifier.PUT_DATA_ACCESS_LIST, putDataAccessList);
            }

            string cryptogramHeader = GenerateCryptogramHeader();

            foreach (QuaroFen.Asn1.Messaging.Artemis.SEosPrivacyKeyObject keyObject in privacykeyObjects)
            {
                SEosSoftPrivacyKeyObject inputPrivacyKeyObject = _keyStore.GetPrivacyKeyObject(ADFOid, (SEosKeyID)(Byte)keyObject.KeyId);
                // The tag is the object identifier plus 0x70 + key id in hex; key id 2 gives "72".
                string identifier = Identifier.ADF_PRIVACY_KEY_OBJECT + (0x70 + (byte)inputPrivacyKeyObject.KeyId).ToString("x2");
                string dataObject = keyObject.Flags.ToString("x2") + inputPrivacyKeyObject.PrivacyEncKeyValue +
                        inputPrivacyKeyObject.PrivacyMacKeyValue + cryptogramHeader;
                dataToSend += ASN1Util.Build(identifier, dataObject);
            }

            foreach (QuaroFen.Asn1.Messaging.Artemis.SEosAuthenticationKeyObject keyObject in authenticationkeyObjects)
            {
                SEosSoftAuthenticationKeyObject inputAuthenticationKeyObject = _keyStore.GetAuthenticationKeyObject(ADFOid, (SEosKeyID)(Byte)keyObject.KeyId);
                string identifier = Identifier.ADF_AUTHENTICATION_KEY_OBJECT + (0x70 + (byte)inputAuthenticationKeyObject.KeyId).ToString("x2");
                // Value layout is the flag byte, a filler byte and an optional extra byte, then
                // the diversified encryption and MAC keys and the cryptogram header.
                string dataObject = keyObject.Flags.ToString("x2");
                dataObject += DEFAULT_MSG_PADDING;
                if ((keyObject.Flags & (long)SEosKeyFlags.UsePseudoRandomNumbers) == (long)SEosKeyFlags.UsePseudoRandomNumbers)
                {
                    dataObject += "00"; //From the specs specified byte in the domain parameters of domain to perform the key derivation.
                }
                string encryptKeyValue = SEosCryptoUtils.DiversifyKey(
                    inputAuthenticationKeyObject.AuthenticationKeyValue,
                    diversifier,
                    ADFOid,
                    _encAlgo,
                    _macAlgo,
                    inputAuthenticationKeyObject.KeyId,
                    true);

                string macKeyValue = SEosCryptoUtils.DiversifyKey(
                    inputAuthenticationKeyObject.AuthenticationKeyValue,
                    diversifier,
                    ADFOid,
                    _encAlgo,
                    _macAlgo,
                    inputAuthenticationKeyObject.KeyId,
                    false);
                dataObject += encryptKeyValue + macKeyValue + cryptogramHeader;
                dataToSend += ASN1Util.Build(identifier, dataObject);
            }

            if (String.IsNullOrEmpty(ADFMetaData) == false)
            {
                dataToSend += ASN1Util.Build(Identifier.ADF_METADATA, ADFMetaData);
            }

            if (userDataObjects != null)
            {
                foreach (string userDataObject in userDataObjects)
                {
                    dataToSend += userDataObject;
                }
            }

            // UseMaxDERLength is a static switch on ASN1Util. It is raised only for this outer
            // object and lowered right after, so other builds keep the default length form.
            ASN1Util.UseMaxDERLength = true;
            dataToSend = ASN1Util.Build(Identifier.SECOS_AUTHENTICATE_COMMAND, dataToSend);
            ASN1Util.UseMaxDERLength = false;
            // Wrap updates securedHeader in place for the caller.
            return Wrap(ref securedHeader, dataToSend);
        }

        /// <summary>
        /// Gets the encrypted data to be sent to card.
        /// 
        /// Encryted data contains, data objects to be secured and secure 
        /// header appended at the end followed with truncated MAC value.
        /// </summary>
        /// <param name="header">CLA || INS || P1 || P2 </param>
        /// <param name="clearPayload">Plain data objects to be secured.</param>
        /// <returns>Encrypted data</returns>
        public string Wrap(ref string header, string clearPayload)
        {
            //Increment last byte
            IncrementLastByte();
            // The counter advances before anything else, so each command is MACed with a new
            // value. The OR sets bits 0x0C in the first header byte: 80A50000 becomes 8ca50000,
            // written back as lowercase hex.
            header = (UInt64.Parse(header, System.Globalization.NumberStyles.HexNumber) | 0xC000000).ToString("x8");

            //Cipher the clear data in CBC mode
            string cipherText = String.Empty;
            // An empty payload yields no ENCRYPTED_DATA object, only the trailing tag and the MAC
            // object.
            if (clearPayload.Length > 0)
            {
                cipherText = AddPaddingAndEncrypt(clearPayload);
            }

            int blockLength;
            blockLength = GetEngine().GetBlockSize();

            // MAC input is the counter, the padded header, and the padded ciphertext with
            // ENCRYPTION_TAG, each part padded to the block size separately.
            string encryptionInput = this.SessionKey + AddPadding2(header, blockLength) + AddPadding2(cipherText + ENCRYPTION_TAG, blockLength);
            string hash = GenerateMacFromHexEncodedString(encryptionInput);
            string macString = ASN1Util.Build(Identifier.CRYPTOGRAM_MAC, hash);

            // The header is not part of the returned body; the caller sends the updated header
            // itself.
            return cipherText + ENCRYPTION_TAG + macString;
        }

        /// <summary>
        ///Function decrypts the data sent by card and returns the plain data.
        /// </summary>
        /// <param name="encryptedAdpu">Encrypted data.</param>
        /// <param name="clearData">Clear data</param>
        /// <returns>Unencrypted APDU Status word</returns>
        public string UnWrap(string encryptedAdpu, out string clearData)
        {
            byte dataTag;
            int dataBytesRead;
            string dataBytes = String.Empty;

            clearData = String.Empty;
            // Reads the first TLV, returning its value and tag; dataBytes holds the remainder for
            // the next read.
            string lastAPDUBytes = ASN1Util.GetNextObject(encryptedAdpu, out dataTag, out dataBytesRead, out dataBytes);

            switch (dataTag)
            {
                case 0x85:
                case 0x87:
                    //decrypt the data
                    lastAPDUBytes = DecryptAndRemovePadding(lastAPDUBytes);
                    clearData = lastAPDUBytes;
                    lastAPDUBytes = ASN1Util.GetNextObject(dataBytes, out dataTag, out dataBytesRead, out dataBytes);
                    break;
                case 0x99:
                    break;
                default:
                    throw new SEosException(Associations.ErrorSecurityStatusNotSatisfied + encryptedAdpu);
            }

            // Whether or not data came first, the next object must have tag 0x99, and its value is
            // what UnWrap returns.
            if (dataTag != 0x99)
                throw new SEosException(Associations.ErrorSecurityStatusNotSatisfied + encryptedAdpu);

            //The answer ends with the 8-byte MAC object over, as in Wrap, the counter and the padded objects before it
            int macStart = Math.Max(0, encryptedAdpu.Length - 20);
            // The last 20 hex digits (tag, length and 8 MAC bytes) form the MAC object. The
            // counter is not advanced first, so the answer is checked with the same value the
            // preceding Wrap used.
            string macInput = this.SessionKey + AddPadding2(encryptedAdpu.Substring(0, macStart), GetEngine().GetBlockSize());
            // Compares hex text, ignoring case, against a MAC object built from the recomputed
            // MAC.
            if (!encryptedAdpu.Substring(macStart).Equals(ASN1Util.Build(Identifier.CRYPTOGRAM_MAC, GenerateMacFromHexEncodedString(macInput)), StringComparison.OrdinalIgnoreCase))
                throw new SEosException(Associations.ErrorSecurityStatusNotSatisfied + encryptedAdpu);

            // When the bytes after the 0x99 object start with TWO_BYTE_PADDING_4F81, the counter
            // advances one extra step.
            if (dataBytes.StartsWith(TWO_BYTE_PADDING_4F81))
                IncrementLastByte();

            return lastAPDUBytes;
        }

        public bool IsSessionEstablished
        {
            get
            {
                // True once VerifyCryptogram has seeded SessionKey.
                return String.IsNullOrEmpty(this.SessionKey) ? false : true;
            }
        }
        #endregion
    }
}
