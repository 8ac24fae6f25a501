/*
 * Describes how the CSN and PACS values read from a card are reshaped, as one flag byte followed
 * by two fixed nine-byte DataManipulationField blocks. The string constructor slices the decoded
 * bytes at fixed offsets, and GetEncoded writes them back in the same order.
 * ISO14443ADataManipulationFormat shares this layout.
 */
using System.Linq;
using System.Text;

namespace QuaroFen.Smartcard.Reader.OK5x27.Configuration
{
    public class SeosDataManipulationFormat
    {
        public bool HasPCASLeadingByte { get; set; }
        public DataManipulationField CSN { get; set; }
        public DataManipulationField PACS { get; set; }

        /// <summary>
        /// Creates both fields so that GetEncoded can call them without a null check.
        /// </summary>
        public SeosDataManipulationFormat() {
            CSN = new DataManipulationField();
            PACS = new DataManipulationField();
        }

        /// <summary>
        /// Expects at least 19 bytes: byte 0 is the flag, bytes 1–9 hold CSN and bytes 10–18 hold
        /// PACS. Shorter input fails when the fields are sliced.
        /// </summary>
        public SeosDataManipulationFormat(string encoded) {
            byte[] data = Util.HexStringToByteArray(encoded);
            HasPCASLeadingByte = data[0] != 0x00;
            CSN = new DataManipulationField(Util.ByteArrayToHexString(data, 1, 9));
            PACS = new DataManipulationField(Util.ByteArrayToHexString(data, 10, 9));
        }

        /// <summary>
        /// Round-trips with the string constructor only if each field encodes to exactly nine
        /// bytes, because the parser uses fixed offsets.
        /// </summary>
        internal string GetEncoded()
		{
            StringBuilder encoded = new StringBuilder();
            encoded.Append(HasPCASLeadingByte ? "01" : "00");
            encoded.Append(CSN.GetEncoded());
            encoded.Append(PACS.GetEncoded());
            return encoded.ToString();
		}
    }

    public class ISO14443ADataManipulationFormat : SeosDataManipulationFormat
    {
        public ISO14443ADataManipulationFormat() : base() { }
        public ISO14443ADataManipulationFormat(string encoded) : base(encoded) { }
    }
}
