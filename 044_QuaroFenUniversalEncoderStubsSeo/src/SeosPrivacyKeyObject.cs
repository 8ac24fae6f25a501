using System;

using QuaroFen.Smartcard.CardEdge.SEos;


namespace QuaroFen.UniversalEncoder.Stubs.SeosProgrammer
{
    public class SeosPrivacyKeyObject
    {
        /// <summary>
        /// Size of an AES key
        /// </summary>
        private const int AesKeySize = 16;

        /// <summary>
        /// Size of a DES key
        /// </summary>
        private const int TDesKeySize = 16;

        /// <summary>
        /// Size of a Three-Key Triple DES key
        /// </summary>
        private const int ThreeTDesKeySize = 24;

        /// <summary>
        /// Size of an AES Block
        /// </summary>
        private const int AesBlockSize = 16;

        /// <summary>
        /// Size of a Triple DES Block
        /// </summary>
        private const int TDesBlockSize = 8;

        /// <summary>
        /// Initializes a new instance of the SeosPrivacyKeyObject class.
        /// </summary>
        public SeosPrivacyKeyObject()
        {
        }

        /// <summary>
        /// Gets or sets the key identifier.
        /// </summary>
        /// <value>
        /// The identifier of the ket.
        /// </value>
        public SEosKeyID KeyId
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the key flags.
        /// </summary>
        /// <value>
        /// The flags defining the key usages.
        /// </value>
        public SEosKeyFlags Flags
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the encryption key OID.
        /// </summary>
        /// <value>
        /// The OID of the encryption key.
        /// </value>
        public string EncryptionKeyOid
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the mac key OID.
        /// </summary>
        /// <value>
        /// The OID of the mac key.
        /// </value>
        public string MacKeyOid
        {
            get;
            set;
        }

        /// <summary>
        /// Pads string hex array bytes with length
        /// </summary>
        /// <param name="value">Value to be pad with length</param>
        /// <returns>Modified strings</returns>
        private static string WithLen(string value)
        {
            return (value.Length / 2).ToString("X2") + value;
        }

        /// <summary>
        /// Get or sets Cipher Algorithm to use with the encapsulated key objects.
        /// </summary>
        internal SEosAlgoID CipherAlgoId
        {
            get;
            set;
        }

        /// <summary>
        /// Return the encoded DO string of this object
        /// </summary>
        internal string ToEncodedString()
        {            
              // Calculate total size of key value block: padded key value + block size
            
              int keyValueBlockLength = 0;

              switch (CipherAlgoId)
              {
                case SEosAlgoID.ALGO_AES128:
                  {
                    // Key value block length: doubled key size plus one cipher block, e.g. AES
                    // gives 16*2+16 = 48, two-key TDEA 16*2+8 = 40, three-key TDEA 24*2+8 = 56.
                    keyValueBlockLength = AesKeySize * 2 + AesBlockSize;
                    break;
                  }
                case SEosAlgoID.ALGO_TDEA2:
                  {
                      keyValueBlockLength = TDesKeySize * 2 + TDesBlockSize;
                    break;
                  }
                case SEosAlgoID.ALGO_TDEA3:
                  {
                      keyValueBlockLength = ThreeTDesKeySize * 2 + TDesBlockSize;
                    break;
                  }
                default:
                      // Any algorithm other than the three listed is rejected before anything is
                      // encoded.
                      throw new NotSupportedException();                
              }

            // Privacy Key Object
            // Set length to include key value block + key flags
            int tlvLength = keyValueBlockLength + 1;

            // The privacy flag is always forced on and stays set on this object after encoding.
            Flags = Flags | SEosKeyFlags.PrivacyKey;

            // Buffer space after the 4-byte header is the key value block size, or the combined
            // length-prefixed OIDs if those are larger; unused bytes stay zero.
            int encKeyOidLen = CalculateBufferSize(CipherAlgoId, EncryptionKeyOid, MacKeyOid);

            byte[] buffer = new byte[4 + encKeyOidLen];
            buffer[0] = 0xDF;
            // The tag's second byte carries the key id added to 0x70, so each key id gives a
            // distinct tag.
            buffer[1] = (byte)(0x70 + KeyId);
            // The length is cast to one byte, which holds for the block sizes above (at most 57).
            buffer[2] = (byte)(tlvLength);
            buffer[3] = (byte)Flags;

            // Encryption Key Oid
            byte[] encOid = Util.HexStringToByteArray(WithLen(EncryptionKeyOid));
            byte[] macOid = Util.HexStringToByteArray(WithLen(MacKeyOid));

            // Encryption OID, then MAC OID, each with its own one-byte length prefix, start right
            // after the flags byte.
            Array.Copy(encOid, 0, buffer, 4, encOid.Length);
            // Mac Key
            Array.Copy(macOid, 0, buffer, 4 + encOid.Length, macOid.Length);

            return Util.ByteArrayToHexString(buffer);
        }

        /// <summary>
        /// Calculate buffer size of the privacy key encoding
        /// </summary>
        /// <param name="algoID">Cipher Suite</param>
        /// <param name="encryptionKeyOid">Encryption Key Oid</param>
        /// <param name="macKeyOid">Mac Key Oid</param>
        /// <returns>Total buffer size needed for the privacy key encoding</returns>
        public static int CalculateBufferSize(SEosAlgoID algoID, string encryptionKeyOid, string macKeyOid)
        {
            int size = 0;

            // Sizes here count the length prefix byte plus the OID bytes; e.g. an 8-byte OID takes
            // 9.
            int encBlockSize = WithLen(encryptionKeyOid).Length/2;
            int macBlockSize = WithLen(macKeyOid).Length/2;

            switch (algoID)
            {
                case SEosAlgoID.ALGO_AES128:
                    {
                        // size for 32 bytes key value block (16 input, 16 pad)
                        size += AesKeySize*2;
                        // size for data block
                        size += AesBlockSize;
                        break;
                    }
                case SEosAlgoID.ALGO_TDEA2:
                    {
                        // size for 32 bytes key value block (16 input, 16 pad)
                        size += TDesKeySize*2;
                        // size for data block
                        size += TDesBlockSize;
                        break;
                    }
                case SEosAlgoID.ALGO_TDEA3:
                    {
                        // size for 48 bytes key value block (24 input, 24 pad)
                        size += ThreeTDesKeySize*2;
                        // size for data block
                        size += TDesBlockSize;
                        break;
                    }
            }

            // If the two OIDs together exceed the key value block, size grows to exactly their
            // total so both copies fit.
            int dataSize = encBlockSize + macBlockSize;
            if ((size - dataSize) < 0)
            {
                size += dataSize - size;
            }

            return size;

        }
    }
}
