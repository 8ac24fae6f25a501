using System;
using System.Text;
using log4net;

namespace QuaroFen.UniversalEncoder.Stubs.PicopassProgrammer
{
	/// <summary>
	/// Class that wraps parameters necessary for the command that writes custom data to the card media.
	/// </summary>
	public class PicopassCustomDataParameters
	{
		#region Member Variables
        /// <summary>
        /// One logger for the class; values are only written when debug logging is on.
        /// </summary>
        private static readonly ILog _logger = LogManager.GetLogger(typeof(PicopassCustomDataParameters));
		private PicopassBookIndex _book;
		private PicopassPageIndex _page;
		private int _startBlock;
		private bool _isDebit;
		private string _authenticationKeyOid;
		private string _encryptionKeyOid;
		private byte[] _data;
		private int _numberOfBlocksToRead;
        private bool _useBlockRead;
		#endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="PicopassCustomDataParameters"/> class.
        /// </summary>
        public PicopassCustomDataParameters()
        { 
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the book to write the custom data to.
        /// </summary>
        public PicopassBookIndex BookNumber
		{
			get
			{
				return _book;
			}
			set
			{
				_book = value;
			}
		}

        /// <summary>
        /// Gets or sets the page to write the custom data to.
        /// </summary>
        public PicopassPageIndex PageNumber
		{
			get
			{
				return _page;
			}
			set
			{
				_page = value;
			}
		}

        /// <summary>
        /// Gets or sets the block within the page to begin writing data.
        /// </summary>
        public int StartBlock
		{
			get
			{
				return _startBlock;
			}
			set
			{
				_startBlock = value;
			}
		}

        /// <summary>
        /// Flags whether or not the data lives in the debit or credit area of the page.
        /// </summary>
        public bool IsDebit
		{
			get
			{
				return _isDebit;
			}
			set
			{
				_isDebit = value;
			}
		}

        /// <summary>
        /// Gets or sets the OID of the key used to authenticate to the appropriate card instance 
        /// prior to performing the command.
        /// </summary>
        public string AuthenticationKeyOID
		{
			get
			{
				return _authenticationKeyOid;
			}
			set
			{
				_authenticationKeyOid = value;
			}
		}

        /// <summary>
        /// Gets or sets the OID of the key that is used to encrypt the data portion of the
        /// custom command.
        /// </summary>
        public string EncryptionKeyOID
		{
			get
			{
				return _encryptionKeyOid;
			}
			set
			{
				_encryptionKeyOid = value;
			}
		}

        /// <summary>
        /// Gets or sets the data to write to the media.
        /// </summary>
        public byte[] Data
		{
			get
			{
				return _data;
			}
			set
			{
				_data = value;
			}
		}

        /// <summary>
        /// Gets or sets the number of blocks to read from a media page when performing a read operation.
        /// </summary>
        public int NumberOfBlocksToRead
		{
			get
			{
				return _numberOfBlocksToRead;
			}
			set
			{
				_numberOfBlocksToRead = value;
			}
		}

		/// <summary>
		/// Set internally to choose between the block read command and the write command that
		/// BuildCommand produces.
		/// </summary>
		internal bool UseBlockRead
		{
			get
			{
				return _useBlockRead;
			}
			set
			{
				_useBlockRead = value;
			}
		}
        #endregion

        #region Public methods
        /// <summary>
        /// Logs the property values held in this instance of the class.
        /// </summary>
        private void DebugLogValues()
        {
            if (_logger.IsDebugEnabled)
            {
                _logger.DebugFormat("AuthenticationKeyOID: {0}", AuthenticationKeyOID);
                _logger.DebugFormat("IsReadCommand: {0}", UseBlockRead);
                _logger.DebugFormat("IsDebit: {0}", IsDebit);
                _logger.DebugFormat("BookNumber: {0}", BookNumber);
                _logger.DebugFormat("PageNumber: {0}", PageNumber);
                _logger.DebugFormat("StartBlock: {0}", StartBlock.ToString("x"));
                _logger.DebugFormat("NumberOfBlocksToRead: {0}", NumberOfBlocksToRead.ToString("x"));
                _logger.DebugFormat("EncryptionKeyOID: {0}", EncryptionKeyOID);
            }
        }
		#endregion

		#region Framework Methods
		/// <summary>
		/// Returns a byte[] of the data that needs to be sent to the card when this command is performed.
		/// </summary>
		/// <returns></returns>
		internal byte[] BuildCommand() {

			StringBuilder commandBuilder = new StringBuilder();
            // The authentication key OID is required for both reads and writes, so it is checked
            // before any byte is built.
            Guard.NullOrEmptyString(AuthenticationKeyOID, "AuthenticationKeyOID");
			// Byte 00 - 10 for reads, 0B for writes.
			if (UseBlockRead)
				commandBuilder.Append(((byte)0x10).ToString("x2"));
			else
				commandBuilder.Append(((byte)0x0B).ToString("x2"));

            // Values are logged only after the OID check passes, so a missing OID throws before
            // anything is logged.
            DebugLogValues();

			// Byte 01 - 0 = Credit, 1 = Debit
			commandBuilder.Append(this.IsDebit ? "01" : "00");
			// Byte 02- Book number of where the custom data should be written to.  
			// NOTE: At this time you can only write custom data to Book 0.  Data written to other books will
			// function but will not be visible when viewing the card using the Moxy Config Utility.
			commandBuilder.Append(((byte)this.BookNumber).ToString("x2"));
			// Byte 03 - Page number of where the custom data should be written to.  
			commandBuilder.Append(((byte)this.PageNumber).ToString("x2"));
			// Byte 04 - Starting block of where the data should be written.  Note - the data will write
			// from the Starting block until the end og the page, or you run out of data.  This by design.
			commandBuilder.Append(this.StartBlock.ToString("x2"));
			// Byte 05 - Length of the Authentication Key OID
			commandBuilder.Append((this.AuthenticationKeyOID.Length / 2).ToString("x2"));
			// Bytes 06 - (n - 1)(n = Length of the Authentication Key OID)
			commandBuilder.Append(this.AuthenticationKeyOID);
			// A write carries the encryption key field and then the data; a read carries the block
			// count and then the encryption key field.
			if (!UseBlockRead)
			{
				// Data is only required for writes; a read never touches it.
				Guard.NullArgument(this.Data, "Data");
				// Byte n - Length of Encryption Key OID.  If no encryption then == 0 and data follows
				if (!string.IsNullOrEmpty(this.EncryptionKeyOID))
				{
					// OIDs are held as hex text, so the length sent is half the character count: a
					// 16-character OID is sent as length 8.
					commandBuilder.Append((this.EncryptionKeyOID.Length / 2).ToString("x2"));
					// Bytes (n + 1) - (n + n) (n = Length of the Encryption Key OID)
					commandBuilder.Append(this.EncryptionKeyOID);
				}
				else
				{
					// A zero length tells the card that no encryption key OID follows and the data
					// comes next.
					commandBuilder.Append("00");
				}
				// Bytes (n + n + 1) - EOF  Data to be written.  Note - the data will write
				// from the Starting block until the end og the page, or you run out of data.  This by design.
				commandBuilder.Append(Util.ByteArrayToHexString(this.Data));
			}
			else
			{
                // A read with zero blocks is refused before building, so the block count must be
                // set from the page size first.
                Guard.Against<ArgumentException>(NumberOfBlocksToRead == 0, "Please call PicopassUtility.Utils.GetPageSize(Book, Page) and properly set NumberOfBlocksToRead");
				commandBuilder.Append(this.NumberOfBlocksToRead.ToString("x2"));
				// Reads send the encryption key field after the block count, with zero standing
				// for no key.
				if (!string.IsNullOrEmpty(this.EncryptionKeyOID))
				{
					commandBuilder.Append((this.EncryptionKeyOID.Length / 2).ToString("x2"));
					commandBuilder.Append(this.EncryptionKeyOID);
				}
				else
				{
					commandBuilder.Append("00");
				}
			}

			// The command is assembled as hex text and only converted to bytes at the end, so
			// every appended part must be hex characters.
			return Util.HexStringToByteArray(commandBuilder.ToString());
		}
		#endregion
	}
}
