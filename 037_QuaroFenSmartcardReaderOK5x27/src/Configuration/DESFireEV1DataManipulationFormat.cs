/*
 * Holds the EV1 output-formatting rules: one leading flag byte and five 9-byte
 * DataManipulationField entries for CSN, PACS and three custom fields, for 46 bytes in total.
 * GetEncoded writes the flag and the fields in the same order the string constructor reads them,
 * so the two round-trip.
 */
using System.Text;

namespace QuaroFen.Smartcard.Reader.OK5x27.Configuration
{
    public class DESFireEV1DataManipulationFormat
    {
        /// <summary>
        /// Encoded as byte 0, ahead of all the field entries.
        /// </summary>
        private bool hasLeadingByte;
        public bool HasLeadingByte
        {
            get { return hasLeadingByte; }
            set { hasLeadingByte = value; }
        }

        private DataManipulationField csn;
        public DataManipulationField CSN
        {
            get { return csn; }
            set { csn = value; }
        }

        private DataManipulationField pacs;
        public DataManipulationField PACS
        {
            get { return pacs; }
            set { pacs = value; }
        }

        private DataManipulationField custom1;
        public DataManipulationField Custom1
        {
            get { return custom1; }
            set { custom1 = value; }
        }

        private DataManipulationField custom2;
        public DataManipulationField Custom2
        {
            get { return custom2; }
            set { custom2 = value; }
        }

        private DataManipulationField custom3;
        public DataManipulationField Custom3
        {
            get { return custom3; }
            set { custom3 = value; }
        }

        /// <summary>
        /// Creates every field so GetEncoded never meets a null field. HasLeadingByte defaults to
        /// false.
        /// </summary>
        public DESFireEV1DataManipulationFormat()
        {
            this.CSN = new DataManipulationField();
            this.PACS = new DataManipulationField();
            this.Custom1 = new DataManipulationField();
            this.Custom2 = new DataManipulationField();
            this.Custom3 = new DataManipulationField();
        }

        /// <summary>
        /// Fields start at 0x01, 0x0A (10), 0x13 (19), 0x1C (28) and 0x25 (37), each 9 bytes long,
        /// so the input needs 46 bytes.
        /// </summary>
        public DESFireEV1DataManipulationFormat(string encoded)
        {
            byte[] encodedBuffer = Util.HexStringToByteArray(encoded);

            // Any non-zero byte reads as true. Re-encoding writes 01.
            this.HasLeadingByte = encodedBuffer[0] == 0x00 ? false : true;
            this.CSN = new DataManipulationField(Util.ByteArrayToHexString(encodedBuffer, 0x01, 0x09));
            this.PACS = new DataManipulationField(Util.ByteArrayToHexString(encodedBuffer, 0x0A, 0x09));
            this.Custom1 = new DataManipulationField(Util.ByteArrayToHexString(encodedBuffer, 0x13, 0x09));
            this.Custom2 = new DataManipulationField(Util.ByteArrayToHexString(encodedBuffer, 0x1C, 0x09));
            this.Custom3 = new DataManipulationField(Util.ByteArrayToHexString(encodedBuffer, 0x25, 0x09));
        }

        /// <summary>
        /// Output is 1 + 5 × 9 = 46 bytes. The order must match the constructor's offsets.
        /// </summary>
        internal string GetEncoded()
        {
            StringBuilder builder = new StringBuilder();

            builder.Append(this.HasLeadingByte == true ? "01" : "00");
            builder.Append(this.CSN.GetEncoded());
            builder.Append(this.PACS.GetEncoded());
            builder.Append(this.Custom1.GetEncoded());
            builder.Append(this.Custom2.GetEncoded());
            builder.Append(this.Custom3.GetEncoded());

            return builder.ToString();
        }
    }
}
