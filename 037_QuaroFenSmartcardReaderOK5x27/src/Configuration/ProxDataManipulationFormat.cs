/*
 * Converts a Prox data-manipulation setting between a hex string and an object with a leading-byte
 * flag, a PACS field and two custom DataManipulationField slots. The string constructor reads the
 * flag and three 9-byte windows from the decoded bytes. GetEncoded writes them back in the same
 * order. Unlike the string it builds, it returns a byte array.
 */
using System.Text;
using QuaroFen;

namespace QuaroFen.Smartcard.Reader.OK5x27.Configuration
{
    public class ProxDataManipulationFormat
    {
        private bool hasLeadingByte;
        private DataManipulationField pacs;
        private DataManipulationField custom1;
        private DataManipulationField custom2;

        public bool HasLeadingByte { get { return hasLeadingByte; } set { hasLeadingByte = value; } }
        public DataManipulationField PACS { get { return pacs; } set { pacs = value; } }
        public DataManipulationField Custom1 { get { return custom1; } set { custom1 = value; } }
        public DataManipulationField Custom2 { get { return custom2; } set { custom2 = value; } }

        public ProxDataManipulationFormat()
        {
            PACS = new DataManipulationField();
            Custom1 = new DataManipulationField();
            Custom2 = new DataManipulationField();
        }

        /// <summary>
        /// Byte 0 is the flag. PACS starts at offset 1, Custom1 at 10 and Custom2 at 19, and each
        /// is 9 bytes long. A full setting therefore spans 28 bytes, or 56 hex characters.
        /// </summary>
        public ProxDataManipulationFormat(string encoded)
        {
            byte[] b = QuaroFen.Util.HexStringToByteArray(encoded);

            // A nonzero byte such as 0x02 reads as true and is written back as 01.
            HasLeadingByte = (b[0] != 0) ? true : false;
            PACS = new DataManipulationField(Util.ByteArrayToHexString(b, 1, 0x09));
            Custom1 = new DataManipulationField(Util.ByteArrayToHexString(b, 0x0a, 0x09));
            Custom2 = new DataManipulationField(Util.ByteArrayToHexString(b, 0x13, 0x09));
        }

        /// <summary>
        /// Builds hex text from each field's string encoding and then decodes the whole text once
        /// into bytes. A null field assigned through a setter throws a NullReferenceException here.
        /// </summary>
        internal byte[] GetEncoded()
        {
            StringBuilder rawConfig = new StringBuilder();

            // Leading byte
            rawConfig.Append(HasLeadingByte ? "01" : "00");

            // PACS
            rawConfig.Append(PACS.GetEncoded());

            // Custom1
            rawConfig.Append(Custom1.GetEncoded());

            // Custom2
            rawConfig.Append(Custom2.GetEncoded());

            return Util.HexStringToByteArray(rawConfig.ToString());
        }
    }
}
