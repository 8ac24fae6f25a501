/*
 * Describes Ultralight output formatting as four consecutive nine-byte DataManipulationField
 * blocks for CSN and three custom values. Unlike the other formats, it has no leading flag byte.
 * The string constructor slices the decoded bytes at fixed offsets, and GetEncoded concatenates
 * the fields in the same order. MifarePlusDataManipulationFormat reuses this layout unchanged.
 */
using System.Linq;
using System.Text;

namespace QuaroFen.Smartcard.Reader.OK5x27.Configuration
{
    public class UltralightDataMinpulationFormat
    {
        public DataManipulationField CSN { get; set; }
        public DataManipulationField Custom1 { get; set; }
        public DataManipulationField Custom2 { get; set; }
        public DataManipulationField Custom3 { get; set; }

        /// <summary>
        /// Creates every field up front so that GetEncoded can call them.
        /// </summary>
        public UltralightDataMinpulationFormat() {
            CSN = new DataManipulationField();
            Custom1 = new DataManipulationField();
            Custom2 = new DataManipulationField();
            Custom3 = new DataManipulationField();
        }

        /// <summary>
        /// Fields start at bytes 0, 9, 18 and 27, so the decoded input must be at least 36 bytes
        /// long.
        /// </summary>
        public UltralightDataMinpulationFormat(string encoded) {
            byte[] data = Util.HexStringToByteArray(encoded);
            CSN = new DataManipulationField(Util.ByteArrayToHexString(data, 0, 9));
            Custom1 = new DataManipulationField(Util.ByteArrayToHexString(data, 9, 9));
            Custom2 = new DataManipulationField(Util.ByteArrayToHexString(data, 18, 9));
            Custom3 = new DataManipulationField(Util.ByteArrayToHexString(data, 27, 9));
        }

        /// <summary>
        /// Returns a string that parses back correctly only if each field's encoding is exactly
        /// nine bytes.
        /// </summary>
        internal string GetEncoded()
        {
            StringBuilder encoded = new StringBuilder();
            encoded.Append(CSN.GetEncoded());
            encoded.Append(Custom1.GetEncoded());
            encoded.Append(Custom2.GetEncoded());
            encoded.Append(Custom3.GetEncoded());
            return encoded.ToString();
        }
    }

    public class MifarePlusDataManipulationFormat : UltralightDataMinpulationFormat
    {
        public MifarePlusDataManipulationFormat() : base() { }
        public MifarePlusDataManipulationFormat(string encoded) : base(encoded) { }
    }
}
