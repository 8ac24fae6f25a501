using System.Text;
using QuaroFen;

namespace QuaroFen.Smartcard.Reader.OK5x27.Configuration
{
    /// <summary>
    /// Ultralight configuration class which consists of:
	/// <ul>
	///		<li>Enable{get;set;} whether ultralight is enabled</li>
	///		<li>EnableCSN{get;set;} whether Card Serial Number should be read if card is ISO 14443A</li>
	///		<li>Custom1{get;set;} the ultralight configuration for custom record 1</li>
	///		<li>Custom2{get;set;} the ultralight configuration for custom record 2</li>
	///		<li>Custom3{get;set;} the ultralight configuration for custom record 3</li>
	/// </ul>
    /// </summary>
    public class UltralightConfiguration
    {
        /// <summary>
        /// Gets or sets a value indicating whether ultralight is enabled.
        /// </summary>
        /// <value>
        /// <c>true</c> if ultralight is enabled; otherwise, <c>false</c>.
        /// </value>
        public bool Enable { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether CSN should be read.
        /// </summary>
        /// <value>
        /// <c>true</c> if CSN should be read; otherwise, <c>false</c>.
        /// </value>
        public bool EnableCSN { get; set; }

        /// <summary>
        /// Gets or sets the custom record 1 configuration
        /// </summary>
        /// <value>
        /// The custom record 1 configuration.
        /// </value>
        public UltralightCustomDataConfiguration Custom1 { get; set; }

        /// <summary>
        /// Gets or sets the custom record 2 configuration
        /// </summary>
        /// <value>
        /// The custom record 2 configuration.
        /// </value>
        public UltralightCustomDataConfiguration Custom2 { get; set; }

        /// <summary>
        /// Gets or sets the custom record 3 configuration
        /// </summary>
        /// <value>
        /// The custom record 3 configuration.
        /// </value>
        public UltralightCustomDataConfiguration Custom3 { get; set; }

        /// <summary>
        /// Encodes 17 bytes as 34 uppercase hex digits: Enable, EnableCSN, then custom records 1, 2
        /// and 3 of 5 bytes each. The string constructor reads this same layout back, so both must
        /// change together.
        /// </summary>
        internal string GetEncoded()
        {
            StringBuilder s = new StringBuilder();
            // Flags are written as "01" or "00"; the reading side treats any nonzero byte as true.
            s.Append(this.Enable ? "01" : "00");
            s.Append(this.EnableCSN ? "01" : "00");
            // Throws NullReferenceException if a record was set to null after construction.
            s.Append(this.Custom1.GetEncoded());
            s.Append(this.Custom2.GetEncoded());
            s.Append(this.Custom3.GetEncoded());

            return s.ToString();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UltralightConfiguration"/> class.
        /// </summary>
        public UltralightConfiguration()
        {
            // All three records are created here so that a default instance can be encoded; each
            // one encodes as "0000000000".
            this.Custom1 = new UltralightCustomDataConfiguration();
            this.Custom2 = new UltralightCustomDataConfiguration();
            this.Custom3 = new UltralightCustomDataConfiguration();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UltralightConfiguration"/> class from encoded data.
        /// </summary>
        /// <param name="encoded">The encoded data.</param>
        public UltralightConfiguration(string encoded)
        {
            // The offsets follow GetEncoded: flags at bytes 0 and 1, then records at bytes 2, 7
            // and 12, each 5 bytes long.
            byte[] bytes = QuaroFen.Util.HexStringToByteArray(encoded);
            this.Enable = bytes[0] != 0;
            this.EnableCSN = bytes[1] != 0;
            this.Custom1 = new UltralightCustomDataConfiguration(QuaroFen.Util.ByteArrayToHexString(bytes, 2, 5));
            this.Custom2 = new UltralightCustomDataConfiguration(QuaroFen.Util.ByteArrayToHexString(bytes, 7, 5));
            this.Custom3 = new UltralightCustomDataConfiguration(QuaroFen.Util.ByteArrayToHexString(bytes, 12, 5));
        }
    }

    /// <summary>
    /// Ultralight custom record configuration class which consists of:
	/// <ul>
	///		<li>Enable{get;set;} whether the specific data record should be read</li>
	///		<li>KeyNumber{get;set;} the key number to use for device authentication</li>
	///		<li>PageNumber{get;set;} the page number where the custom record starts</li>
	///		<li>Offset{get;set;} the offset within the page where the custom record starts</li>
	///		<li>Length{get;set;} the length of the custom record in bytes</li>
	/// </ul>
    /// </summary>
    public class UltralightCustomDataConfiguration
    {
        /// <summary>
        /// Gets or sets a value indicating whether the specific record should be read.
        /// </summary>
        /// <value>
        /// <c>true</c> if the specific record should be read; otherwise, <c>false</c>.
        /// </value>
        public bool Enable { get; set; }

        /// <summary>
        /// Gets or sets the key number to use for device authentication.
        /// </summary>
        /// <value>
        /// The key number.
        /// </value>
        public byte KeyNumber { get; set; }

        /// <summary>
        /// Gets or sets the page number where the custom record starts.
        /// </summary>
        /// <value>
        /// The page number.
        /// </value>
        public byte PageNumber { get; set; }

        /// <summary>
        /// Gets or sets the offset within the page where the custom record starts.
        /// </summary>
        /// <value>
        /// The offset.
        /// </value>
        public byte Offset { get; set; }

        /// <summary>
        /// Gets or sets the length of custom record in bytes.
        /// </summary>
        /// <value>
        /// The length.
        /// </value>
        public byte Length { get; set; }

        /// <summary>
        /// Encodes 5 bytes as 10 hex digits: Enable, KeyNumber, PageNumber, Offset, Length.
        /// Example: enabled, key 1, page 4, offset 0 and length 16 give "0101040010".
        /// </summary>
        internal string GetEncoded()
        {
            StringBuilder s = new StringBuilder();

            s.Append(this.Enable ? "01" : "00");
            s.Append(this.KeyNumber.ToString("X2"));
            s.Append(this.PageNumber.ToString("X2"));
            s.Append(this.Offset.ToString("X2"));
            s.Append(this.Length.ToString("X2"));

            return s.ToString();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UltralightCustomDataConfiguration"/> class.
        /// </summary>
        public UltralightCustomDataConfiguration()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UltralightCustomDataConfiguration"/> class from encoded data.
        /// </summary>
        /// <param name="encoded">The encoded data.</param>
        public UltralightCustomDataConfiguration(string encoded)
        {
            // Expects at least 5 bytes in the order GetEncoded writes them; with fewer, the
            // indexing below throws.
            byte[] bytes = QuaroFen.Util.HexStringToByteArray(encoded);
            this.Enable = bytes[0] != 0;
            this.KeyNumber = bytes[1];
            this.PageNumber = bytes[2];
            this.Offset = bytes[3];
            this.Length = bytes[4];
        }
    }
}
