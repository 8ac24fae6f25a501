/*
 * Encodes MIFARE Plus reader settings as a fixed-layout hex string: two flag bytes followed by
 * three six-byte custom-data blocks, 20 bytes in all. This mirrors the MIFARE Classic
 * configuration, but it has no PAC flag, and each custom block has no length byte. Parsing slices
 * the decoded bytes at fixed offsets and builds each block from its re-encoded slice. GetEncoded
 * appends the blocks in the same order.
 */
using System.Linq;
using System.Text;

namespace QuaroFen.Smartcard.Reader.OK5x27.Configuration
{
    /// <summary>
    /// GetEncoded calls each Custom block directly, so all three must be non-null. The
    /// parameterless constructor ensures this.
    /// </summary>
    public class MifarePlusConfiguration
    {
        public bool Enable { get; set; }
        public bool EnableCSN { get; set; }
        public MifarePlusCustomDataConfiguration Custom1 { get; set; }
        public MifarePlusCustomDataConfiguration Custom2 { get; set; }
        public MifarePlusCustomDataConfiguration Custom3 { get; set; }

        internal string GetEncoded()
		{
			StringBuilder encoded = new StringBuilder();
			encoded.Append(Enable ? "01" : "00");
			encoded.Append(EnableCSN ? "01" : "00");
            encoded.Append(Custom1.GetEncoded());
            encoded.Append(Custom2.GetEncoded());
            encoded.Append(Custom3.GetEncoded());
			return encoded.ToString();
		}

		public MifarePlusConfiguration() {
            Custom1 = new MifarePlusCustomDataConfiguration();
            Custom2 = new MifarePlusCustomDataConfiguration();
            Custom3 = new MifarePlusCustomDataConfiguration();
        }
        /// <summary>
        /// Custom blocks sit at bytes 2–7, 8–13 and 14–19. Input shorter than 20 bytes throws
        /// during slicing.
        /// </summary>
        public MifarePlusConfiguration(string encoded)
		{
			byte[] data = Util.HexStringToByteArray(encoded);
			Enable = data[0] != 0x00;
			EnableCSN = data[1] != 0x00;
			Custom1 = new MifarePlusCustomDataConfiguration(Util.ByteArrayToHexString(data, 2, 6));
			Custom2 = new MifarePlusCustomDataConfiguration(Util.ByteArrayToHexString(data, 8, 6));
			Custom3 = new MifarePlusCustomDataConfiguration(Util.ByteArrayToHexString(data, 14, 6));
        }
	}

    /// <summary>
    /// Selects the key number and type, sector, block and starting offset for one extra read. No
    /// length is stored.
    /// </summary>
    public class MifarePlusCustomDataConfiguration
    {
        public bool Enable { get; set; }
        public byte KeyNumber { get; set; }
        public MifareKeyType KeyType { get; set; }
        public byte Sector { get; set; }
        public byte BlockNumber { get; set; }
        public byte Offset { get; set; }

        /// <summary>
        /// Produces six bytes. Enabled with KeyNumber 1, Sector 4, BlockNumber 2 and Offset 0 gives
        /// "0101", then the key-type byte, then "040200".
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
			return encoded.ToString();
		}

		public MifarePlusCustomDataConfiguration() {}
		/// <summary>
		/// The KeyType cast accepts any byte, and at least six bytes must be present.
		/// </summary>
		public MifarePlusCustomDataConfiguration(string encoded)
		{
			byte[] data = Util.HexStringToByteArray(encoded);
			Enable = data[0] != 0x00;
			KeyNumber = data[1];
			KeyType = (MifareKeyType)data[2];
			Sector = data[3];
			BlockNumber = data[4];
			Offset = data[5];
        }
	}
}
