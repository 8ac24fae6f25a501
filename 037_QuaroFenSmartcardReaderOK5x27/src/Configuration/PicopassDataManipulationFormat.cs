/*
 * Converts a Picopass data-manipulation setting between a hex string and an object with a
 * leading-byte flag and five DataManipulationField slots (CSN, PACS and three custom). The string
 * constructor cuts fixed 9-byte windows out of the decoded bytes and passes each one to its field.
 * GetEncoded rebuilds the string in the same order, with the flag first. Both directions must keep
 * this order so that a decoded setting encodes back to the same layout.
 */
using System.Text;
using QuaroFen;

namespace QuaroFen.Smartcard.Reader.OK5x27.Configuration
{
    public class PicopassDataManipulationFormat
    {
        private bool hasLeadingByte;
        private DataManipulationField csn;
        private DataManipulationField pacs;
        private DataManipulationField custom1;
        private DataManipulationField custom2;
        private DataManipulationField custom3;

        public bool HasLeadingByte { get { return hasLeadingByte; } set { hasLeadingByte = value; } }
        public DataManipulationField CSN { get { return csn; } set { csn = value; } }
        public DataManipulationField PACS { get { return pacs; } set { pacs = value; } }
        public DataManipulationField Custom1 { get { return custom1; } set { custom1 = value; } }
        public DataManipulationField Custom2 { get { return custom2; } set { custom2 = value; } }
        public DataManipulationField Custom3 { get { return custom3; } set { custom3 = value; } }

        /// <summary>
        /// Creates empty fields and leaves HasLeadingByte at its default of false, so GetEncoded
        /// can run before anything is set.
        /// </summary>
        public PicopassDataManipulationFormat()
        {
            CSN = new DataManipulationField();
            PACS = new DataManipulationField();
            Custom1 = new DataManipulationField();
            Custom2 = new DataManipulationField();
            Custom3 = new DataManipulationField();
        }

        /// <summary>
        /// Byte 0 is the flag. CSN starts at offset 1, PACS at 10, Custom1 at 19, Custom2 at 28 and
        /// Custom3 at 37, and each is 9 bytes long. The slices reach byte 45, so a full setting is
        /// 46 bytes, or 92 hex characters.
        /// </summary>
        public PicopassDataManipulationFormat(string encoded)
        {
            byte[] b = Util.HexStringToByteArray(encoded);

            // Any nonzero value counts as set. For example, 0x02 reads as true, but GetEncoded
            // writes it back as 01.
            HasLeadingByte = (b[0] != 0) ? true : false;
            CSN = new DataManipulationField(Util.ByteArrayToHexString(b, 1, 0x09));
            PACS = new DataManipulationField(Util.ByteArrayToHexString(b, 0x0a, 0x09));
            Custom1 = new DataManipulationField(Util.ByteArrayToHexString(b, 0x13, 0x09));
            Custom2 = new DataManipulationField(Util.ByteArrayToHexString(b, 0x1c, 0x09));
            Custom3 = new DataManipulationField(Util.ByteArrayToHexString(b, 0x25, 0x09));
        }

        /// <summary>
        /// Appends the parts in the order the string constructor reads them. If a setter has
        /// assigned null to a field, calling GetEncoded on it here throws a NullReferenceException.
        /// </summary>
        internal string GetEncoded()
        {
            StringBuilder rawConfig = new StringBuilder();

            // Leading byte
            rawConfig.Append(HasLeadingByte ? "01" : "00");

            // CSN
            rawConfig.Append(CSN.GetEncoded());

            // PACS
            rawConfig.Append(PACS.GetEncoded());

            // Custom1
            rawConfig.Append(Custom1.GetEncoded());

            // Custom2
            rawConfig.Append(Custom2.GetEncoded());

            // Custom3
            rawConfig.Append(Custom3.GetEncoded());

            return rawConfig.ToString();
        }
    }
}
