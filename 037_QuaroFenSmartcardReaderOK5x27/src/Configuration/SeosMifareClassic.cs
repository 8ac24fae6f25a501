/*
 * Encodes MIFARE Classic reader settings and output formatting as fixed-layout hex strings.
 * MifareClassicConfiguration holds three flag bytes followed by three seven-byte
 * MifareClassicCustomDataConfiguration blocks, 24 bytes in all.
 * MifareClassicDataManipulationFormat holds a flag byte followed by five nine-byte
 * DataManipulationField blocks, 46 bytes in all. Each type parses by slicing the decoded bytes at
 * fixed offsets and passing each slice, re-encoded as hex, to the nested type's constructor.
 * GetEncoded concatenates the nested encodings in that same order. MifareClassicFieldsOrder takes
 * its five-value ordering from its base type.
 */
using System.Linq;
using System.Text;

namespace QuaroFen.Smartcard.Reader.OK5x27.Configuration
{
    /// <summary>
    /// Three custom-data slots let the reader also pull fixed sectors or blocks, each with its own
    /// key settings.
    /// </summary>
    public class MifareClassicConfiguration
    {
        public bool Enable { get; set; }
        public bool EnableCSN { get; set; }
        public bool EnablePAC { get; set; }
        public MifareClassicCustomDataConfiguration Custom1 { get; set; }
        public MifareClassicCustomDataConfiguration Custom2 { get; set; }
        public MifareClassicCustomDataConfiguration Custom3 { get; set; }

        /// <summary>
        /// All three Custom properties must be non-null. Each one is called directly, so assigning
        /// null after construction makes this throw.
        /// </summary>
        internal string GetEncoded()
		{
			StringBuilder encoded = new StringBuilder();
			encoded.Append(Enable ? "01" : "00");
			encoded.Append(EnableCSN ? "01" : "00");
			encoded.Append(EnablePAC ? "01" : "00");
            encoded.Append(Custom1.GetEncoded());
            encoded.Append(Custom2.GetEncoded());
            encoded.Append(Custom3.GetEncoded());
			return encoded.ToString();
		}

		/// <summary>
		/// Fills the custom slots with disabled, all-zero defaults so that encoding works straight
		/// away.
		/// </summary>
		public MifareClassicConfiguration() {
            Custom1 = new MifareClassicCustomDataConfiguration();
            Custom2 = new MifareClassicCustomDataConfiguration();
            Custom3 = new MifareClassicCustomDataConfiguration();
        }
        /// <summary>
        /// Decoded layout is bytes 0–2 for the flags, then custom blocks at bytes 3–9, 10–16 and
        /// 17–23. Input shorter than 24 bytes fails during slicing.
        /// </summary>
        public MifareClassicConfiguration(string encoded)
		{
			byte[] data = Util.HexStringToByteArray(encoded);
			Enable = data[0] != 0x00;
			EnableCSN = data[1] != 0x00;
			EnablePAC = data[2] != 0x00;
			Custom1 = new MifareClassicCustomDataConfiguration(Util.ByteArrayToHexString(data, 3, 7));
			Custom2 = new MifareClassicCustomDataConfiguration(Util.ByteArrayToHexString(data, 10, 7));
			Custom3 = new MifareClassicCustomDataConfiguration(Util.ByteArrayToHexString(data, 17, 7));
        }
	}

    /// <summary>
    /// Describes one extra data read: which stored key to authenticate with and its type, then the
    /// sector, block, byte offset and byte count to take.
    /// </summary>
    public class MifareClassicCustomDataConfiguration
    {
        public bool Enable { get; set; }
        public byte KeyNumber { get; set; }
        public MifareKeyType KeyType { get; set; }
        public byte Sector { get; set; }
        public byte BlockNumber { get; set; }
        public byte Offset { get; set; }
        public byte Length { get; set; }

        /// <summary>
        /// Writes seven bytes in constructor order. For example, KeyNumber 10 becomes "0A" and
        /// Length 16 becomes "10".
        /// </summary>
        internal string GetEncoded()
		{
			StringBuilder encoded = new StringBuilder();
			encoded.Append(Enable ? "01" : "00");
			encoded.Append(KeyNumber.ToString("X2"));
			encoded.Append(((byte)KeyType).ToString("X2"));
			encoded.Append(Sector.ToString("X2"));
			encoded.Append(BlockNumber.ToString("X2"));
			encoded.Append(Offset.ToString("X2"));
			encoded.Append(Length.ToString("X2"));
			return encoded.ToString();
		}

		public MifareClassicCustomDataConfiguration() {}
		/// <summary>
		/// Reads the bytes positionally. The KeyType cast does not check the enum range, and
		/// anything shorter than seven bytes throws.
		/// </summary>
		public MifareClassicCustomDataConfiguration(string encoded)
		{
			byte[] data = Util.HexStringToByteArray(encoded);
			Enable = data[0] != 0x00;
			KeyNumber = data[1];
			KeyType = (MifareKeyType)data[2];
			Sector = data[3];
			BlockNumber = data[4];
			Offset = data[5];
			Length = data[6];
        }
	}

    /// <summary>
    /// Adds three custom fields after CSN and PACS. Unlike the Seos format, the flag byte is named
    /// HasLeadingByte.
    /// </summary>
    public class MifareClassicDataManipulationFormat
    {
        public bool HasLeadingByte { get; set; }
        public DataManipulationField CSN { get; set; }
        public DataManipulationField PACS { get; set; }
        public DataManipulationField Custom1 { get; set; }
        public DataManipulationField Custom2 { get; set; }
        public DataManipulationField Custom3 { get; set; }

        public MifareClassicDataManipulationFormat() {
            CSN = new DataManipulationField();
            PACS = new DataManipulationField();
            Custom1 = new DataManipulationField();
            Custom2 = new DataManipulationField();
            Custom3 = new DataManipulationField();
        }

        /// <summary>
        /// Fields start at bytes 1, 10, 19, 28 and 37, each nine bytes long, so at least 46 bytes
        /// are required.
        /// </summary>
        public MifareClassicDataManipulationFormat(string encoded) {
            byte[] data = Util.HexStringToByteArray(encoded);
            HasLeadingByte = data[0] != 0x00;
            CSN = new DataManipulationField(Util.ByteArrayToHexString(data, 1, 9));
            PACS = new DataManipulationField(Util.ByteArrayToHexString(data, 10, 9));
            Custom1 = new DataManipulationField(Util.ByteArrayToHexString(data, 19, 9));
            Custom2 = new DataManipulationField(Util.ByteArrayToHexString(data, 28, 9));
            Custom3 = new DataManipulationField(Util.ByteArrayToHexString(data, 37, 9));
		}

        internal string GetEncoded()
        {
            StringBuilder encoded = new StringBuilder();
            encoded.Append(HasLeadingByte ? "01" : "00");
            encoded.Append(CSN.GetEncoded());
            encoded.Append(PACS.GetEncoded());
            encoded.Append(Custom1.GetEncoded());
            encoded.Append(Custom2.GetEncoded());
            encoded.Append(Custom3.GetEncoded());
            return encoded.ToString();
        }
    }

    /// <summary>
    /// Adds no behaviour beyond taking five order values or an encoded string and forwarding them.
    /// </summary>
    public class MifareClassicFieldsOrder : PicopassFieldsOrder
    {
        public MifareClassicFieldsOrder(FieldsOrderValue value1, FieldsOrderValue value2, FieldsOrderValue value3, FieldsOrderValue value4, FieldsOrderValue value5) : base(value1, value2, value3, value4, value5) { }
        public MifareClassicFieldsOrder(string encoded) : base(encoded) { }
    }
}
