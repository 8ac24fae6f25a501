/*
 * Holds the Picopass reading settings and converts them to and from one hex string of 27 bytes (54
 * hex characters): three flag bytes, then three 8-byte custom data blocks. GetEncoded writes the
 * flags as "01" or "00" and then appends each custom block's own encoding. The string constructor
 * reads the same layout back, so both directions must change together. The default constructor
 * creates three empty custom blocks so that GetEncoded has something to call on each.
 */
using System.Linq;
using System.Text;

namespace QuaroFen.Smartcard.Reader.OK5x27.Configuration
{
	public class PicopassConfiguration
	{
		private bool enable;
		private bool enableCSN;
		private bool enablePAC;
		private PicopassCustomDataConfiguration custom1;
		private PicopassCustomDataConfiguration custom2;
		private PicopassCustomDataConfiguration custom3;

		public bool Enable { get { return this.enable; } set { this.enable = value; } }
		public bool EnableCSN { get { return this.enableCSN; } set { this.enableCSN = value; } }
		public bool EnablePAC { get { return this.enablePAC; } set { this.enablePAC = value; } }
		public PicopassCustomDataConfiguration Custom1 { get { return this.custom1; } set { this.custom1 = value; } }
		public PicopassCustomDataConfiguration Custom2 { get { return this.custom2; } set { this.custom2 = value; } }
		public PicopassCustomDataConfiguration Custom3 { get { return this.custom3; } set { this.custom3 = value; } }

		internal string GetEncoded()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append(this.Enable ? "01" : "00");
			sb.Append(this.EnableCSN ? "01" : "00");
			sb.Append(this.EnablePAC ? "01" : "00");
			sb.Append(this.Custom1.GetEncoded());
			sb.Append(this.Custom2.GetEncoded());
			sb.Append(this.Custom3.GetEncoded());
			return sb.ToString();
		}

		public PicopassConfiguration()
		{
			this.Custom1 = new PicopassCustomDataConfiguration();
			this.Custom2 = new PicopassCustomDataConfiguration();
			this.Custom3 = new PicopassCustomDataConfiguration();
		}
		public PicopassConfiguration(string encoded)
		{
			// The decoded array must hold at least 27 bytes; extra bytes are ignored.
			byte[] b = Util.HexStringToByteArray(encoded);
			// Any nonzero byte reads as true, so an input byte of 0x02 is encoded again as "01".
			this.Enable = (b[0] != 0x00);
			this.EnableCSN = (b[1] != 0x00);
			this.EnablePAC = (b[2] != 0x00);
			// Each custom block takes the 8 bytes after the previous one: 3 to 10, 11 to 18 and 19
			// to 26.
			this.Custom1 = new PicopassCustomDataConfiguration(Util.ByteArrayToHexString(b, 3, 8));
			this.Custom2 = new PicopassCustomDataConfiguration(Util.ByteArrayToHexString(b, 11, 8));
			this.Custom3 = new PicopassCustomDataConfiguration(Util.ByteArrayToHexString(b, 19, 8));
		}
	}
}
