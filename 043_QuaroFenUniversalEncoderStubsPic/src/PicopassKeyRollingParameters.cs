using System;
using System.Text;
using log4net;

namespace QuaroFen.UniversalEncoder.Stubs.PicopassProgrammer
{
	/// <summary>
	/// Class that wraps the parameters that are used to complete Key Rolling.
	/// </summary>
	public class PicopassKeyRollingParameters
	{
		#region Member Variables
		/// <summary>
		/// One logger for the class; values are only written when debug logging is on.
		/// </summary>
		private static readonly ILog _logger = LogManager.GetLogger(typeof(PicopassKeyRollingParameters));
		private string _currentMediaAuthenitcationKeyOID;
		private string _newMediaAuthenicationKeyOID;
		private string _currentEncryptionKeyOID;
		private string _newEncryptionKeyOID;
		private string _soEncryptionKeyOID;
		private string _objectIdentifier;
		private bool[] _appBitmap;
		private bool[] _selectionBitmap;
		private PicopassCardCredentialType _credentialType;
		private PicopassLegacyEncryptionType _encryptionType;
		private string _legacyAppName;
		private PicopassLegacyAppDirectory _legacyAppDirectory;
		#endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="PicopassKeyRollingParameters"/> class.
        /// </summary>
        public PicopassKeyRollingParameters()
        {
			// TripleDES is the encryption type sent at the end of the command when no legacy app
			// directory is set.
			EncryptionType = PicopassLegacyEncryptionType.TripleDES;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the authentication key currently programmed as the ELBETO media authentication key.
        /// </summary>
        public string CurrentMediaAuthenitcationKeyOID
		{
			get
			{
				return _currentMediaAuthenitcationKeyOID;
			}
			set
			{
				_currentMediaAuthenitcationKeyOID = value;
			}
		}

        /// <summary>
        /// Gets or sets the authentication key that should be programmed as the ELBETO media authentication key.
        /// </summary>
        public string NewMediaAuthenicationKeyOID
		{
			get
			{
				return _newMediaAuthenicationKeyOID;
			}
			set
			{
				_newMediaAuthenicationKeyOID = value;
			}
		}

        /// <summary>
        /// Gets or sets the encryption key currently programmed as the legacy ELBETO application directory encryption key.
        /// </summary>
        public string CurrentEncryptionKeyOID
		{
			get
			{
				return _currentEncryptionKeyOID;
			}
			set
			{
				_currentEncryptionKeyOID = value;
			}
		}

        /// <summary>
        /// Gets or sets the encryption key that should be programmed as the legacy ELBETO application directory encryption key.
        /// </summary>
        public string NewEncryptionKeyOID
		{
			get
			{
				return _newEncryptionKeyOID;
			}
			set
			{
				_newEncryptionKeyOID = value;
			}
		}

        /// <summary>
        /// Gets or sets the encryption key that should be programmed as the ELBETO secure object encryption key.
        /// </summary>
        public string SOEncryptionKeyOID
		{
			get
			{
				return _soEncryptionKeyOID;
			}
			set
			{
				_soEncryptionKeyOID = value;
			}
		}

        /// <summary>
        /// Gets or sets the object identifier that should be programmed as the Object Identifier that applications use
        /// to locate the secure object to which credentials will be stored.
        /// </summary>
        public string ObjectIdentifier
		{
			get
			{
				return _objectIdentifier;
			}
			set
			{
				_objectIdentifier = value;
			}
		}

		internal bool[] AppBitmap
		{
			get
			{
				return _appBitmap;
			}
			set
			{
				_appBitmap = value;
			}
		}

		internal bool[] SelectionBitmap
		{
			get
			{
				return _selectionBitmap;
			}
			set
			{
				_selectionBitmap = value;
			}
		}

		internal PicopassCardCredentialType CredentialType
		{
			get
			{
				return _credentialType;
			}
			set
			{
				_credentialType = value;
			}
		}

		internal PicopassLegacyEncryptionType EncryptionType
		{
			get
			{
				return _encryptionType;
			}
			set
			{
				_encryptionType = value;
			}
		}

		internal string LegacyAppName
		{
			get
			{
				return _legacyAppName;
			}
			set
			{
				_legacyAppName = value;
			}
		}

		internal PicopassLegacyAppDirectory LegacyAppDirectory
		{
			get
			{
				return _legacyAppDirectory;
			}
			set
			{
				_legacyAppDirectory = value;
			}
		}
        #endregion

        #region Public methods
        /// <summary>
        /// Builds the 18-byte default credential field from AppBitmap as hex text.
        /// </summary>
        private string GetDefaultCredentialText()
        {
            // Creates a 18 byte array.
           	byte[] defaultCred = new byte[18];
            
            // Prefix the bitmap with a set bit.
			bool[] tempDefaultCredentialArray = new bool[AppBitmap.Length + 1];
			System.Array.Copy(this.AppBitmap, 0,
				tempDefaultCredentialArray, 1, this.AppBitmap.Length);
			// A leading set bit is put before the app bitmap: a 4-entry bitmap becomes 5 bits with
			// bit 0 set.
			tempDefaultCredentialArray[0] = true;

			// Right-align the packed bits in the 18 byte array.
			byte[] tempObjectByteArray = Util.BooleanArrayToByteArray(tempDefaultCredentialArray);
			// The packed bytes are placed at the end of the 18-byte array, leaving the leading
			// bytes zero.
			System.Array.Copy(tempObjectByteArray, 0, defaultCred, defaultCred.Length - tempObjectByteArray.Length,
				tempObjectByteArray.Length);
            return Util.ByteArrayToHexString(defaultCred);
        }

        /// <summary>
        /// Returns the pad count followed by the packed selection bitmap as hex text.
        /// </summary>
        private string GetChangingCredentialText()
        {
            // Padd the left of bit array with 0s.
            int numToPad = (Util.RoundUpN(8, this.SelectionBitmap.Length) - this.SelectionBitmap.Length);

            // Convert boolean array to byte array.
            string credReply = numToPad.ToString("x2") + Util.ByteArrayToHexString(
                Util.BooleanArrayToByteArray(this.SelectionBitmap, false));
            return credReply; ;
        }

        /// <summary>
        /// Logs the property values held in this instance of the class.
        /// </summary>
        private void DebugLogValues()
        {
            if (_logger.IsDebugEnabled)
            {
                _logger.DebugFormat("CurrentKeyOID: {0}", CurrentMediaAuthenitcationKeyOID);
                _logger.DebugFormat("NewKeyOID: {0}", NewMediaAuthenicationKeyOID);
                _logger.DebugFormat("currentEncryptionKeyOID: {0}", CurrentEncryptionKeyOID);
                _logger.DebugFormat("NewEncryptionKeyOID: {0}", NewEncryptionKeyOID);
                _logger.DebugFormat("SOEncryptionKeyOID: {0}", SOEncryptionKeyOID);
                _logger.DebugFormat("ObjectIdentifier: {0}", ObjectIdentifier);
            }
        }
        #endregion

        #region Framework Methods
        /// <summary>
        /// Returns a byte[] of the data that needs to be sent to the card when this command is performed.
        /// </summary>
        internal byte[] BuildKeyRollingBytes()
        {
            // Both authentication OIDs are required; the encryption and secure object OIDs may be
            // empty and are then sent as zero length.
            Guard.NullOrEmptyString(CurrentMediaAuthenitcationKeyOID, "Parameter CurrentMediaAuthenitcationKeyOID");
            Guard.NullOrEmptyString(NewMediaAuthenicationKeyOID, "Parameter NewMediaAuthenicationKeyOID");
            DebugLogValues();

            StringBuilder commandBuilder = new StringBuilder();

            // Byte 00 - Only 16 for key roll.
            commandBuilder.Append(((byte)0x16).ToString("x2"));

            // Byte 01 - Credential Type - Possible values below when this command is performed:
            //			 Moxy =							01
            //			 Legacy ELBETO App with no SO =	02
            //			 Legacy ELBETO App with SO	=		03
            commandBuilder.Append(((byte)this.CredentialType).ToString("x2"));

            // Byte 02 - Length of the current authentication key oid for this card in this format.
            commandBuilder.Append((this.CurrentMediaAuthenitcationKeyOID.Length / 2).ToString("x2"));

            // Byte 03 - n(where n = Length of the current authentication key oid)
            commandBuilder.Append(this.CurrentMediaAuthenitcationKeyOID);

            // Byte n - Length of the new authentication key oid for this card in this format.
            commandBuilder.Append((this.NewMediaAuthenicationKeyOID.Length / 2).ToString("x2"));

            // Byte n + 1 - n(where n = Length of the new authentication key oid)
            commandBuilder.Append(this.NewMediaAuthenicationKeyOID);

            // The encryption key field carries a key only for the two legacy app credential types;
            // all others send zero.
            if (this.CredentialType == PicopassCardCredentialType.LegacyELBETOApp ||
                    this.CredentialType == PicopassCardCredentialType.LegacyELBETOAppAndSO)
            {
                // Only required to send these if there is a legacy App created.
                //
                // Byte n + n + 1 - Length of the new encryption key oid for this card in this format.  Send zero 
                // if there is no SO to be created or the SO is created with no encryption key.
                if (string.IsNullOrEmpty(NewEncryptionKeyOID))
                {
                    // If the legacy app directory is encrypted, send the current encryption key.
                    if (this.LegacyAppDirectory != null &&
                            this.LegacyAppDirectory.EncryptionType != PicopassLegacyEncryptionType.NONE)
                    {
                        // With no new encryption key, an encrypted legacy directory keeps its
                        // current key, which is sent in its place.
                        commandBuilder.Append((this.CurrentEncryptionKeyOID.Length / 2).ToString("x2"));

                        // Byte n + n + 1 - n + n + (n - 1) (where n = Length of the new encryption key oid)
                        commandBuilder.Append(this.CurrentEncryptionKeyOID);
                    }
                    else
                    {
                        commandBuilder.Append("00");
                    }
                }
                else
                {
                    commandBuilder.Append((this.NewEncryptionKeyOID.Length / 2).ToString("x2"));

                    // Byte n + n + 1 - n + n + (n - 1) (where n = Length of the new encryption key oid)
                    commandBuilder.Append(this.NewEncryptionKeyOID);
                }

            }
            else
            {
                // Byte n + n  - Length of the current encryption key oid(0000 if no legacy app directory)
                commandBuilder.Append("00");
            }

            // Only required if there is a secure object instance on the card.
            //
            // Byte n + n + 1 + 1 - Length of the secure object encryption key oid for this card in this format.  
            // Send zero if there is no SO to be created or the SO is created with no encryption key.
            if (string.IsNullOrEmpty(this.SOEncryptionKeyOID))
            {
                commandBuilder.Append("00");
            }
            else
            {
                // Byte n + n + 1 + 1 - (+) n + n + 1 + 1 + (n - 1) (where n = Length of the secure object encryption key oid)
                commandBuilder.Append((this.SOEncryptionKeyOID.Length / 2).ToString("x2"));
                commandBuilder.Append(this.SOEncryptionKeyOID);
            }

            // Only required if there is a secure object instance on the card.
            // Byte n + n + 1 + 1 - Length of the secure object OID for this card in this format.  Send zero 
            // if there is no SO to create the SO.
            if (string.IsNullOrEmpty(this.ObjectIdentifier))
            {
                commandBuilder.Append("00");
            }
            else
            {
                // Byte n + n + 1 + 1 - (+) n + n + 1 + (n - 1) (where n = Length of the secure object OID)
                commandBuilder.Append((this.ObjectIdentifier.Length / 2).ToString("x2"));
                commandBuilder.Append(this.ObjectIdentifier);
            }

            // A missing app bitmap is sent as a zero-length default credential field.
            if (this.AppBitmap != null)
            {
                // Byte n - 1 - Length of the default credential flag 
                // field for this card in this format.  Send zero if no SO.
                string defaultCredential = GetDefaultCredentialText();
                // Byte n - 1 - (+) n - 1 + 1 + (n + 1) (where n = Length of the 
                // default credential flag field and the field of length 1)
                commandBuilder.Append(((defaultCredential.Length) / 2).ToString("x2"));
                commandBuilder.Append(defaultCredential);
            }
            else
            {
                commandBuilder.Append("00");
            }

            // Length of the legacy application name followed by the name.  Send zero if there is no name.
            if (string.IsNullOrEmpty(this.LegacyAppName))
            {
                commandBuilder.Append("00");
            }
            else
            {
                // Length is taken from the converted name, not from LegacyAppName itself.
                string legacyAppName = this.LegacyAppName.StringPICOPasetoHex();
                commandBuilder.Append(((legacyAppName.Length) / 2).ToString("x2"));
                commandBuilder.Append(legacyAppName);
            }

            // A missing selection bitmap is sent as a zero-length changing credential field.
            if (this.SelectionBitmap != null)
            {
                // Byte n + n + 1 - Length of the changing credential flag field 
                // for this card in this format.  Send zero if no SO.
                string changingCredential = GetChangingCredentialText();

                // Byte n + n + 1 - (+) n + n + 1 + 1 + (n + 1) (where n = Length of the 
                // changing credential flag field and the field of length 1)
                commandBuilder.Append(((changingCredential.Length) / 2).ToString("x2"));
                commandBuilder.Append(changingCredential);
            }
            else
            {
                commandBuilder.Append("00");
            }


            // The encryption type read from the card's legacy directory takes precedence over the
            // EncryptionType property.
            if (this.LegacyAppDirectory != null)
            {
                // Adaptive provisioning can send the encryption type back
                commandBuilder.Append(((byte)this.LegacyAppDirectory.EncryptionType).ToString("x2"));
            }
            else
            {
                // End by sending the encryption type to the reader.
                commandBuilder.Append(((byte)this.EncryptionType).ToString("x2"));
            }


            // The command is assembled as hex text and converted to bytes only at the end.
            return Util.HexStringToByteArray(commandBuilder.ToString());
        }
        #endregion

	}
}
