/*
 * Holds the output-formatting rules for the four DESFire data fields: CSN and three custom fields.
 * Each is a 9-byte DataManipulationField, so the full hex string is 36 bytes. GetEncoded
 * concatenates the fields in the same order the string constructor slices them, and that shared
 * order is what lets the two round-trip.
 */
using System.Text;

namespace QuaroFen.Smartcard.Reader.OK5x27.Configuration
{
    public class DESFireDataManipulationFormat
    {
        private DataManipulationField csn;
        public DataManipulationField CSN
        {
            get { return csn; }
            set { csn = value; }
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
        /// Creates every field so that GetEncoded never meets a null field.
        /// </summary>
        public DESFireDataManipulationFormat()
        {
            this.CSN = new DataManipulationField();
            this.Custom1 = new DataManipulationField();
            this.Custom2 = new DataManipulationField();
            this.Custom3 = new DataManipulationField();
        }

        /// <summary>
        /// Slices 9-byte pieces at 0x00, 0x09, 0x12 (18) and 0x1B (27), ending at byte 36. A buffer
        /// shorter than that fails partway through.
        /// </summary>
        public DESFireDataManipulationFormat(string encoded)
        {
            byte[] encodedBuffer = Util.HexStringToByteArray(encoded);

            this.CSN = new DataManipulationField(Util.ByteArrayToHexString(encodedBuffer, 0x00, 0x09));
            this.Custom1 = new DataManipulationField(Util.ByteArrayToHexString(encodedBuffer, 0x09, 0x09));
            this.Custom2 = new DataManipulationField(Util.ByteArrayToHexString(encodedBuffer, 0x12, 0x09));
            this.Custom3 = new DataManipulationField(Util.ByteArrayToHexString(encodedBuffer, 0x1B, 0x09));
        }

        /// <summary>
        /// The field order must match the constructor's offsets: CSN first, then Custom1 to
        /// Custom3.
        /// </summary>
        internal string GetEncoded()
        {
            StringBuilder builder = new StringBuilder();

            builder.Append(this.CSN.GetEncoded());
            builder.Append(this.Custom1.GetEncoded());
            builder.Append(this.Custom2.GetEncoded());
            builder.Append(this.Custom3.GetEncoded());

            return builder.ToString();
        }
    }
}
