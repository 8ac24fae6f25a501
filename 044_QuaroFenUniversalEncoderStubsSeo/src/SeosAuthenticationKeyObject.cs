using System;
using System.Collections.Generic;
using System.Linq;

using QuaroFen.Smartcard.CardEdge.SEos;
using QuaroFen.Smartcard.CardEdge.Artemis;

namespace QuaroFen.UniversalEncoder.Stubs.SeosProgrammer
{
    public class SeosAuthenticationKeyObject
    {
        /// <summary>
        /// Get or set KeyId
        /// </summary>
        public SEosKeyID KeyId
        {
            get;
            set;
        }

        /// <summary>
        /// Get or set KeyFlags
        /// </summary>
        public SEosKeyFlags Flags
        {
            get;
            set;
        }

        /// <summary>
        /// Get or set Authentication Key Value (OID)
        /// </summary>
        public string AuthenticationKeyOid
        { 
            get;
            set;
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
        /// Constructor of SeosAuthenticationKeyObject
        /// </summary>
        public SeosAuthenticationKeyObject()
        {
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
        /// Return the encoded DO string of this object
        /// </summary>
        internal string ToEncodedString()
        {
            // A privacy-flagged key is refused here because privacy keys are encoded by the
            // privacy key object instead.
            if ((Flags & SEosKeyFlags.PrivacyKey) == SEosKeyFlags.PrivacyKey)
                throw new ArgumentException("Contains the incorrect flag (PrivacyKey) for authentication key");

            List<Byte> contents = new List<Byte>();
            // The leading format byte is always present, so contents is never empty.
            contents.Add(0);        // Reserved for format 

            // Encrypted keys carry two extra zero bytes for the key id, which also grow the length
            // field and the buffer.
            if ((Flags & SEosKeyFlags.IsEncrypted) == SEosKeyFlags.IsEncrypted)
            {
                contents.Add(0);     // PRK id set to zero (endianness)
                contents.Add(0);
            }

            // Authentication Key Object
            // 1, //  Length of key object walue + length of pre-encryption pad + key object value
            int keyValueBlockLenth = 0;

            switch (CipherAlgoId)
            {
                case SEosAlgoID.ALGO_AES128:
                {
                    // 48 bytes = 16-byte input, 16 bytes pad + 16 bytes block size
                    keyValueBlockLenth = 48;

                    break;
                }
                case SEosAlgoID.ALGO_TDEA2:
                {
                    // 40 bytes = 16-byte input, 16 pad + 8 bytes block size
                    keyValueBlockLenth = 40;

                    break;
                }
                case SEosAlgoID.ALGO_TDEA3:
                {
                    // 56 bytes = 24-byte input, 24 pad + 8 bytes block size
                    keyValueBlockLenth = 56;

                    break;
                }
                default:
                    throw new NotSupportedException();
            }

            // Buffer is 3 header bytes (tag, tag, length) plus flags-onward length: block + 1 +
            // contents; e.g. AES unencrypted gives 48+1+1+3 = 53.
            byte[] buffer = new byte[keyValueBlockLenth + 1 + contents.Count + 3];

            buffer[0] = 0xDF;
            buffer[1] = (byte)(0x70 + KeyId);
            // Additional 1 for "Length of preencryption pad" after length of key object value
            buffer[2] = (byte)(keyValueBlockLenth + 1 + contents.Count);
            buffer[3] = (byte)Flags;
            
            // Copy additional contents with Key Flags
            int index = 4;
            foreach (byte content in contents)
            {
                buffer[index++] = content;
            }

            // Copy key OID with its length
            byte[] value = Util.HexStringToByteArray(WithLen(AuthenticationKeyOid));
            // The OID with its length byte is copied after the extra contents; the remaining block
            // bytes stay zero, and an OID longer than the space left throws.
            Array.Copy(value, 0, buffer, index, value.Length);
            
            return Util.ByteArrayToHexString(buffer);
        }

    }
}
