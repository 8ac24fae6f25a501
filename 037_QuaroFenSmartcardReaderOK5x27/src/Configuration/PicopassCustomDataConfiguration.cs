/*
 * Describes one custom data read for Picopass and encodes it as eight bytes in a fixed order: the
 * enable flag, key number, key type, book, page, block, offset and length. GetEncoded writes each
 * field as two uppercase hex digits, and the string constructor parses the fields back in the same
 * order.
 */
using System.Linq;
using System.Text;

namespace QuaroFen.Smartcard.Reader.OK5x27.Configuration
{
	public class PicopassCustomDataConfiguration
	{
		private bool enable;
		private byte keyNumber;
		private PicopassKeyType keyType;
		private byte bookNumber;
		private byte pageNumber;
		private byte blockNumber;
		private byte offset;
		private byte length;

		public bool Enable { get { return this.enable; } set { this.enable = value; } }
		public byte KeyNumber { get { return this.keyNumber; } set { this.keyNumber = value; } }
		public PicopassKeyType KeyType { get { return this.keyType; } set { this.keyType = value; } }
		public byte BookNumber { get { return this.bookNumber; } set { this.bookNumber = value; } }
		public byte PageNumber { get { return this.pageNumber; } set { this.pageNumber = value; } }
		public byte BlockNumber { get { return this.blockNumber; } set { this.blockNumber = value; } }
		public byte Offset { get { return this.offset; } set { this.offset = value; } }
		public byte Length { get { return this.length; } set { this.length = value; } }

		internal string GetEncoded()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append(this.Enable ? "01" : "00");
			sb.Append(this.KeyNumber.ToString("X2"));
			// The enum is cast to byte, so key type values must fit in one byte to survive
			// encoding.
			sb.Append(((byte)this.KeyType).ToString("X2"));
			sb.Append(this.BookNumber.ToString("X2"));
			sb.Append(this.PageNumber.ToString("X2"));
			sb.Append(this.BlockNumber.ToString("X2"));
			sb.Append(this.Offset.ToString("X2"));
			sb.Append(this.Length.ToString("X2"));
			return sb.ToString();
		}

		public PicopassCustomDataConfiguration() { }

		public PicopassCustomDataConfiguration(string encoded)
		{
			// The decoded array must hold at least 8 bytes; any bytes after the eighth are
			// ignored.
			byte[] b = Util.HexStringToByteArray(encoded);
			// Any nonzero byte means enabled, while encoding always writes "01".
			this.Enable = (b[0] != 0x00);
			this.KeyNumber = b[1];
			// The byte is cast without checking that it names a defined key type.
			this.KeyType = (PicopassKeyType)b[2];
			this.BookNumber = b[3];
			this.PageNumber = b[4];
			this.BlockNumber = b[5];
			this.Offset = b[6];
			this.Length = b[7];
		}
	}
}
