/*
 * Holds three on/off switches for a card technology and turns them into a hex string and back, one
 * byte per flag in the order Enable, EnableCSN, EnablePACS. ISO14443AConfiguration uses exactly
 * the same three-byte layout.
 */
using System.Linq;
using System.Text;

namespace QuaroFen.Smartcard.Reader.OK5x27.Configuration
{
    public class SeosConfiguration
    {
        public bool Enable { get; set; }
        public bool EnableCSN { get; set; }
        public bool EnablePACS { get; set; }

		internal string GetEncoded()
		{
			StringBuilder encoded = new StringBuilder();
			// True is written as "01" and false as "00", so all three flags set gives "010101".
			encoded.Append(Enable ? "01" : "00");
			encoded.Append(EnableCSN ? "01" : "00");
			encoded.Append(EnablePACS ? "01" : "00");
			return encoded.ToString();
		}

		public SeosConfiguration() { }
		/// <summary>
		/// Any nonzero byte reads as true, so "020001" gives Enable and EnablePACS set. Fewer than
		/// three decoded bytes throws on indexing, and bytes after the third are ignored.
		/// </summary>
		public SeosConfiguration(string encoded)
		{
			byte[] data = Util.HexStringToByteArray(encoded);
			Enable = data[0] != 0x00;
			EnableCSN = data[1] != 0x00;
			EnablePACS = data[2] != 0x00;
		}
	}

	public class ISO14443AConfiguration : SeosConfiguration
	{
		public ISO14443AConfiguration() : base() {}
		public ISO14443AConfiguration(string encoded) : base(encoded) {}
	}
}
