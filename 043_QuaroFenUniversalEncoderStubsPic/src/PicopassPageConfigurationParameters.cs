using System.Text;
using log4net;

namespace QuaroFen.UniversalEncoder.Stubs.PicopassProgrammer
{
    /// <summary>
    /// Class that wraps the parameters that are used to establish a Picopass page for secure encrypted data.
    /// </summary>
    public class PicopassPageConfigurationParameters
    {
        #region Member Variables
        /// <summary>
        /// One logger for the class; values are only written when debug logging is on.
        /// </summary>
        private static readonly ILog _logger = LogManager.GetLogger(typeof(PicopassPageConfigurationParameters));
        PicopassBookIndex _book;
        PicopassPageIndex _page;
        byte _appArea1Limit;
        bool _shouldFuse;
        string _currentAuthenticationKeyOid;
        #endregion Member Variables

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="PicopassPageConfigurationParameters"/> class.
        /// </summary>
        public PicopassPageConfigurationParameters()
        {

        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the book in which the page will be configured.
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
        /// Gets or sets the page to configure.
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
        /// Gets or sets the number of blocks the Debit application data occupies. 
        /// </summary>
        public byte AppArea1Limit
        {
            get
            {
                return _appArea1Limit;
            }
            set
            {
                _appArea1Limit = value;
            }
        }

        /// <summary>
        /// Gets or sets if the configuration block should be fused, i.e. prevent any changes to this configuration.
        /// </summary>
        public bool ShouldFuse
        {
            get
            {
                return _shouldFuse;
            }
            set
            {
                _shouldFuse = value;
            }
        }

        /// <summary>
        /// Gets or sets the OID of the key used to authenticate to the page.
        /// </summary>
        public string CurrentAuthenticationKeyOID
        {
            get
            {
                return _currentAuthenticationKeyOid;
            }
            set
            {
                _currentAuthenticationKeyOid = value;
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
                _logger.DebugFormat("CurrentAuthenticationKeyOID: {0}", CurrentAuthenticationKeyOID);
                _logger.DebugFormat("Book: {0}", Book);
                _logger.DebugFormat("Page: {0}", Page);
                _logger.DebugFormat("AppArea1Limit: {0}", AppArea1Limit.ToString("x"));
                _logger.DebugFormat("ShouldFuse: {0}", ShouldFuse);
            }
        }
        #endregion

        #region Framework Methods
        /// <summary>
        /// Returns a byte[] of the data that needs to be sent to the card when this command is performed.
        /// </summary>
        internal byte[] BuildPageConfigurationBytes()
        {
            // Only null is refused here; an empty OID passes and is sent with a length of zero.
            Guard.NullArgument(CurrentAuthenticationKeyOID, "CurrentAuthenticationKeyOID");
            DebugLogValues();

            StringBuilder commandBuilder = new StringBuilder();

            // Byte 00 - Only 11 for this command.
            commandBuilder.Append(((byte)0x11).ToString("x2"));

            // Byte 01 - Media Book Index
            commandBuilder.Append(((byte)this.Book).ToString("x2"));

            // Byte 02 - Media Book Index Page
            commandBuilder.Append(((byte)this.Page).ToString("x2"));

            // Byte 03 - Number of blocks the debit application data occupies.
            commandBuilder.Append(_appArea1Limit.ToString("x2"));

            // Byte 04 - Flag determining if the configuration block should be fused, i.e. not 
            // allowed to be configured again.
            commandBuilder.Append(_shouldFuse ? "01" : "00");

            // Byte 05 - Length of the application authentication key OID.
            commandBuilder.Append((this.CurrentAuthenticationKeyOID.Length / 2).ToString("x2"));

            // Bytes 06 - (n - 1)(n = Length of the authentication Key OID)
            commandBuilder.Append(this.CurrentAuthenticationKeyOID);

            // The command is assembled as hex text and converted to bytes only at the end.
            return Util.HexStringToByteArray(commandBuilder.ToString());
        }
        #endregion Framework Methods
    }
}
