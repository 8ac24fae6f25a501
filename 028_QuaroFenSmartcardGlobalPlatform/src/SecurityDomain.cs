namespace QuaroFen.Smartcard.GlobalPlatform
{
	/// <summary>
	/// Holds the AID and the base keys a secure channel uses when option bit 0x01 is set.
	/// </summary>
	public class SecurityDomain
	{
		#region Public Constructors

		public SecurityDomain () : this(DEFAULT_OPEN_SECURITYDOMAIN_AID)
		{
		}

		/// <summary>
		/// Sets only AID and master key; KeyEnc, KeyMac and KeyDek stay null until assigned.
		/// </summary>
		public SecurityDomain (byte[] aid, byte[] masterKey)
		{
			this.aid = aid;
			this.masterKey = masterKey;
		}

		/// <summary>
		/// Shares the static default arrays, so changing their contents through a property changes
		/// every instance using them.
		/// </summary>
		public SecurityDomain (byte[] aid) : this(aid, DEFAULT_KENC, DEFAULT_KMAC, DEFAULT_KDEK)
		{
		}

		public SecurityDomain (byte[] aid, byte[] kEnc, byte[] kMac, byte[] kDek)
		{
			this.aid = aid;
			this.kEnc = kEnc;
			this.kMac = kMac;
			this.kDek = kDek;
		}

		#endregion

		#region Default Values

		/// <summary>
		/// All three default keys hold the same bytes as the channel's factory keys.
		/// </summary>
		public static readonly byte[] DEFAULT_KENC = { 0x00, 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08, 0x09, 0x0A,
			0x0B, 0x0C, 0x0D, 0x0E, 0x0F };

		public static readonly byte[] DEFAULT_KMAC = { 0x00, 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08, 0x09, 0x0A,
			0x0B, 0x0C, 0x0D, 0x0E, 0x0F };

		public static readonly byte[] DEFAULT_KDEK = { 0x00, 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08, 0x09, 0x0A,
			0x0B, 0x0C, 0x0D, 0x0E, 0x0F };

		/// <summary>
		/// smaller AID
		/// </summary>
		public static readonly byte[] DEFAULT_OPEN_AID = { 0xA0, 0x00, 0x00, 0x00, 0x03, 0x00, 0x00 };

		/// <summary>
		/// AID with additional 0x00 at the end
		/// </summary>
		public static readonly byte[] DEFAULT_OPEN_SECURITYDOMAIN_AID = { 0xA0, 0x00, 0x00, 0x00, 0x03, 0x00, 0x00, 0x00 };

		#endregion

		#region Private Instance Fields

		/// <summary>
		/// Mac Key.
		/// </summary>
		private byte[] kMac;

		/// <summary>
		/// Encryption Key.
		/// </summary>
		private byte[] kEnc;

		/// <summary>
		/// Data Key.
		/// </summary>
		private byte[] kDek;

		/// <summary>
		/// Security Domain AID
		/// </summary>
		private byte[] aid;

		/// <summary>
		/// Master Key KMC
		/// </summary>
		private byte[] masterKey;

		/// <summary>
		/// The key set version.
		/// </summary>
		private byte kSetVersion;

		/// <summary>
		/// The key set identifier.
		/// </summary>
		private byte kIndex = 0x01;

		#endregion

		#region Public Instance Properties

		/// <summary>
		/// Gets or sets the key mac.
		/// </summary>
		/// <value>The key mac.</value>
		public byte[] KeyMac {
			get { return kMac; }
			set { kMac = value; }
		}

		/// <summary>
		/// Gets or sets the key enc.
		/// </summary>
		/// <value>The key enc.</value>
		public byte[] KeyEnc {
			get { return kEnc; }
			set { kEnc = value; }
		}

		/// <summary>
		/// Gets or sets the key dek.
		/// </summary>
		/// <value>The key dek.</value>
		public byte[] KeyDek {
			get { return kDek; }
			set { kDek = value; }
		}

		/// <summary>
		/// Gets the master key.
		/// </summary>
		/// <value>The master key.</value>
		public byte[] MasterKey { get { return masterKey; } }

		/// <summary>
		/// Gets or sets the key set version.
		/// </summary>
		/// <value>The key set version.</value>
		public byte KeySetVersion {
			get { return kSetVersion; }
			set { kSetVersion = value; }
		}

		/// <summary>
		/// Gets or sets the key set identifier.
		/// </summary>
		/// <value>The key set identifier.</value>
		public byte KeyIndex {
			get { return kIndex; }
			set { kIndex = value; }
		}

		/// <summary>
		/// Gets the Security Domain AID.
		/// </summary>
		/// <value>The Security Domain AID.</value>
		public byte[] Aid { get { return aid; } }

		#endregion
	}
}
