/*
 * Holds the output-formatting rule for the single FeliCa CSN field and converts it to and from one
 * 9-byte DataManipulationField record.
 */
using System.Text;

namespace QuaroFen.Smartcard.Reader.OK5x27.Configuration
{
    public class FeliCaDataManipulationFormat
    {
        private DataManipulationField csn;
        public DataManipulationField CSN
        {
            get { return csn; }
            set { csn = value; }
        }

        public FeliCaDataManipulationFormat()
        {
            this.CSN = new DataManipulationField();
        }

        public FeliCaDataManipulationFormat(string encoded)
        {
            byte[] encodedBuffer = Util.HexStringToByteArray(encoded);

            // Only the first 9 bytes are passed on. Any further input is ignored.
            this.CSN = new DataManipulationField(Util.ByteArrayToHexString(encodedBuffer, 0x00, 0x09));
        }

        internal string GetEncoded()
        {
            StringBuilder builder = new StringBuilder();

            builder.Append(this.CSN.GetEncoded());

            return builder.ToString();
        }
    }
}
