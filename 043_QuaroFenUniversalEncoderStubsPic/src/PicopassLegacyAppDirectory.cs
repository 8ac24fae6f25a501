namespace QuaroFen.UniversalEncoder.Stubs.PicopassProgrammer
{
	/// <summary>
	/// Class that wraps parameters of a legacy application directory.
	/// </summary>
	public class PicopassLegacyAppDirectory
	{
		private PicopassLegacyEncryptionType _encryptionType;
		private bool _hasPIN;

		/// <summary>
		/// The directory array must hold at least 8 bytes, as bytes 6 and 7 are read.
		/// </summary>
		internal PicopassLegacyAppDirectory(byte[] directory)
        {
			// Byte 7 selects the encryption type; any value other than these three leaves the
			// field at the enum's default value.
			switch (directory[7])
			{
				case 0x14:
					_encryptionType = PicopassLegacyEncryptionType.NONE;
					break;
				case 0x15:
					_encryptionType = PicopassLegacyEncryptionType.DES;
					break;
				case 0x17:
					_encryptionType = PicopassLegacyEncryptionType.TripleDES;
					break;
			}

			// Byte 6 is taken relative to 0xE0; only exactly 0xE0 means no PIN, and any other
			// value, including ones that wrap below 0xE0, means a PIN is set.
			byte P1 = (byte)(directory[6] - 0xE0);
			_hasPIN = (P1 == 0) ? false : true;	
		}

        /// <summary>
        /// Returns if the legacy ELBETO app requires Triple DES, DES, or no encryption for writing credentials.
        /// </summary>
        public PicopassLegacyEncryptionType EncryptionType
        {
            get
            {
                return _encryptionType;
            }
        }

        /// <summary>
        /// Returns if PIN is enabled for this legacy ELBETO app.
        /// </summary>
        public bool HasPIN
        {
            get { return _hasPIN; }
        }
	}
}
