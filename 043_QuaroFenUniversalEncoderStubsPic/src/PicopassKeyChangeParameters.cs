using System.Text;
using log4net;

namespace QuaroFen.UniversalEncoder.Stubs.PicopassProgrammer
{
    /// <summary>
    /// Class holding the parameters required to change Transport to ELBETO Media keys. 
    /// </summary>
    public class PicopassKeyChangeParameters
    {

        #region Member Variables
        /// <summary>
        /// One logger for the class; values are only written when debug logging is on.
        /// </summary>
        private static readonly ILog _logger = LogManager.GetLogger(typeof(PicopassKeyChangeParameters));
        private PicopassBookIndex _book;
        private PicopassPageIndex _page;
        private bool _isDebit;
        private string _currentMediaAuthenitcationKeyOid;
        private string _newMediaAuthenicationKeyOid;
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="PicopassKeyChangeParameters"/> class.
        /// </summary>
        public PicopassKeyChangeParameters()
        {
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the book index of the Picopass media for the page on which to change the keys.
        /// </summary>
        public PicopassBookIndex Book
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
        /// Gets or sets the index of the Picopass media for the page on which to change the keys.
        /// </summary>
        public PicopassPageIndex Page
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
        /// Gets or sets a flag determining whether the debit or the credit key of the page is changed.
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
        /// Gets or sets the OID of the key currently used to authenticate to the page.
        /// </summary>
        public string CurrentMediaAuthenitcationKeyOID
        {
            get
            {
                return _currentMediaAuthenitcationKeyOid;
            }
            set
            {
                _currentMediaAuthenitcationKeyOid = value;
            }
        }

        /// <summary>
        /// Gets or sets the OID of the key that should be used to authenticate to the page.
        /// </summary>
        public string NewMediaAuthenicationKeyOID
        {
            get
            {
                return _newMediaAuthenicationKeyOid;
            }
            set
            {
                _newMediaAuthenicationKeyOid = value;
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
                _logger.DebugFormat("CurrentKeyOID: {0}", CurrentMediaAuthenitcationKeyOID);
                _logger.DebugFormat("NewKeyOID: {0}", NewMediaAuthenicationKeyOID);
                _logger.DebugFormat("IsDebit: {0}", IsDebit);
                _logger.DebugFormat("Book: {0}", Book);
                _logger.DebugFormat("Page: {0}", Page);
            }
        }

        #endregion

        #region Framework Methods
        /// <summary>
        /// Returns a byte[] of the data that needs to be sent to the card when this command is performed.
        /// </summary>
        internal byte[] BuildKeyChangeBytes()
        {
            // Both OIDs are required; each is checked before any logging or building.
            Guard.NullOrEmptyString(CurrentMediaAuthenitcationKeyOID, "Parameter CurrentMediaAuthenitcationKeyOID");
            Guard.NullOrEmptyString(NewMediaAuthenicationKeyOID, "Parameter NewMediaAuthenicationKeyOID");
            DebugLogValues();

            // The field order is fixed: command, book, page, credit or debit flag, then the
            // current key and the new key, each preceded by its length.
            StringBuilder commandBuilder = new StringBuilder();

            // Byte 00 - Only 0E for key change commands.
            commandBuilder.Append(((byte)0x0E).ToString("x2"));

            // Byte 01 - Media Book Index
            commandBuilder.Append(((byte)this.Book).ToString("x2"));

            // Byte 02 - Media Book Page
            commandBuilder.Append(((byte)this.Page).ToString("x2"));

            // Byte 03 - 0 = Credit, 1 = Debit
            commandBuilder.Append(this.IsDebit ? "01" : "00");

            // Byte 04 - Current Authentication Key Object Identifier Length
            commandBuilder.Append((this.CurrentMediaAuthenitcationKeyOID.Length / 2).ToString("x2"));

            // Byte nn - Current Authentication Key Object Identifier
            commandBuilder.Append(this.CurrentMediaAuthenitcationKeyOID);

            // Byte nn - New Authentication Key Object Identifier Length
            commandBuilder.Append((this.NewMediaAuthenicationKeyOID.Length / 2).ToString("x2"));

            // Byte nn - New Authentication Key Object Identifier
            commandBuilder.Append(this.NewMediaAuthenicationKeyOID);

            // The command is assembled as hex text and converted to bytes only at the end.
            return Util.HexStringToByteArray(commandBuilder.ToString());
        }
        #endregion Framework Methods
    }
}
