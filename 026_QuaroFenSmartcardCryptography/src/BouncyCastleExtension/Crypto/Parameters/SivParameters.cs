using System.Collections;
using System.Collections.Generic;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Parameters;

namespace QuaroFen.Smartcard.Cryptography.BouncyCastleExtension.Crypto.Parameters
{
    /**
 * Key parameter for SIV.
 */
    public class SivParameters : ICipherParameters
    {
        private readonly IList headers;
        private readonly KeyParameter key;


        /**
         * Base constructor.
         * 
         * @param key
         *            The key
         * @param headers
         *            A collection of blocks that appear prior to the rest of the encoded data
         */
        public SivParameters(KeyParameter key, ICollection headers)
        {
            this.key = key;
            // The headers are copied into a new list, so later changes to the caller's collection
            // do not affect the parameters.
            this.headers = new ArrayList(headers);
        }

        /**
        * Base constructor.
        * 
        * @param key
        *            The key
        * @param headers
        *            A collection of blocks that appear prior to the rest of the encoded data
        */
        public SivParameters(KeyParameter key, IEnumerable headers)
        {
            this.key = key;
            ArrayList tmp = new ArrayList();
            foreach (object o in headers)
            {
                tmp.Add(o);
            }
            this.headers = tmp;
        }

        /**
         * Simple block constructor.
         * 
         * @param key
         *            The key
         * @param nonce
         *            A nonce that will be encoded as a block
         * @param associatedText
         *            The associated text block - the first block in the SIV calculation
         */
        public SivParameters(KeyParameter key, byte[] associatedText,
            byte[] nonce)
        {
            this.key = key;
            this.headers = new ArrayList(2);
            // A null associated text is left out, so the nonce becomes the only header; this
            // changes the S2V result compared to an empty header.
            if (associatedText != null)
            {
                this.headers.Add(associatedText);
            }
            this.headers.Add(nonce);
        }


        /**
             * Simple block constructor.
             * 
             * @param key
             *            The key
             * @param associatedText
             *            The associated text block - the first block in the SIV calculation
             */public SivParameters(KeyParameter key, byte[] associatedText)
        {
            this.key = key;
            this.headers = new ArrayList(1);
            // No null check here: a null associated text is stored and is rejected by
            // SivBlockCipher.Init as not a byte[].
            this.headers.Add(associatedText);
        }

        public SivParameters(KeyParameter key)
        {
            this.key = key;
            // With no headers, S2V uses only the CMAC of the zero block before the message.
            this.headers = new ArrayList(0);
        }

        public virtual KeyParameter Key
        {
            get { return key; }
        }

        /// <summary>
        /// The live list is returned, so a caller adding to it changes the headers used by a later
        /// Init.
        /// </summary>
        public virtual IList GetHeaders()
        {
            return headers;
        }
    }

}
