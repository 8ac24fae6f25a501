/*
 * Stores three on/off PIV flags and converts them to and from a hex string with one byte per flag,
 * in the order Enable, CSN, CHUID. The string constructor reads the same layout that GetEncoded
 * writes.
 */
using System.Linq;
using System.Text;

namespace QuaroFen.Smartcard.Reader.OK5x27.Configuration
{
    public class PIVConfiguration
    {
        #region Members

        private bool _enable = false;
        private bool _enableCSN = false;
        private bool _enableCHUID = false;

        #endregion

        #region Accessors

        public bool Enable { set { _enable = value; } get { return _enable; } }

        public bool EnableCSN { set { _enableCSN = value; } get { return _enableCSN; } }

        public bool EnableCHUID { set { _enableCHUID = value; } get { return _enableCHUID; } }

        #endregion

        #region Public Interface

        public PIVConfiguration() { }

        /// <summary>
        /// Needs at least three decoded bytes and ignores any after the third. Any nonzero byte
        /// reads as true, so "020100" gives Enable and EnableCSN true and EnableCHUID false.
        /// </summary>
        public PIVConfiguration(string encoded)
        {
            byte[] encodedBytes = Util.HexStringToByteArray(encoded);
            Enable = encodedBytes[0] == 0x00 ? false : true;
            EnableCSN = encodedBytes[1] == 0x00 ? false : true;
            EnableCHUID = encodedBytes[2] == 0x00 ? false : true;
        }

        #endregion


        #region Internal Interface

        /// <summary>
        /// Writes each flag as exactly "01" or "00", so the result is always six characters. A
        /// decoded "020000" re-encodes as "010000".
        /// </summary>
        internal string GetEncoded()
        {
            StringBuilder encodedString = new StringBuilder();
            encodedString.Append(this.Enable ? "01" : "00");
            encodedString.Append(this.EnableCSN ? "01" : "00");
            encodedString.Append(this.EnableCHUID ? "01" : "00");

            return encodedString.ToString();
        }

        #endregion
    }
}
