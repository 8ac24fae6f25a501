/*
 * Holds the FeliCa on/off settings, Enable and EnableCSN, and converts them to and from a 2-byte
 * hex string. Each flag is written as 01 or 00.
 */
using System.Text;

namespace QuaroFen.Smartcard.Reader.OK5x27.Configuration
{
    public class FeliCaConfiguration
    {
        private bool enable;
        public bool Enable
        {
            get { return enable; }
            set { enable = value; }
        }

        private bool enableCSN;
        public bool EnableCSN
        {
            get { return enableCSN; }
            set { enableCSN = value; }
        }

        internal string GetEncoded()
        {
            StringBuilder builder = new StringBuilder();

            builder.Append(this.Enable == true ? "01" : "00");
            builder.Append(this.EnableCSN == true ? "01" : "00");

            return builder.ToString();
        }

        public FeliCaConfiguration()
        {
        }

        /// <summary>
        /// Input needs at least 2 bytes. Any non-zero byte reads as true, so a stored 02 re-encodes
        /// as 01.
        /// </summary>
        public FeliCaConfiguration(string encoded)
        {
            byte[] encodedBuffer = Util.HexStringToByteArray(encoded);

            this.Enable = encodedBuffer[0] == 0x00 ? false : true;
            this.EnableCSN = encodedBuffer[1] == 0x00 ? false : true;
        }
    }
}
