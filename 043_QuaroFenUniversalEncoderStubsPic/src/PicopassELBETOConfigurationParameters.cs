using System;
using System.Collections.Generic;
using System.Text;
using log4net;

namespace QuaroFen.UniversalEncoder.Stubs.PicopassProgrammer
{
	/// <summary>
	/// Class that wraps the parameters necessary for the command that configures a Picopass card instance.
	/// </summary>
	public class PicopassELBETOConfigurationParameters
	{
		#region Member Variables
        /// <summary>
        /// One logger for the class; values are only written when debug logging is on.
        /// </summary>
        private static readonly ILog _logger = LogManager.GetLogger(typeof(PicopassELBETOConfigurationParameters));
		private PicopassConfiguration _configuration;
		private string _defaultTransportDebitKeyOid;
		private string _defaultTransportCreditKeyOid;
		/// <summary>
		/// Keyed by page; every page the chosen configuration walks through must be present, or the
		/// lookup throws.
		/// </summary>
		private Dictionary<PicopassPageIndex, PicopassKeyPairInfo> _book0KeyPairs;
		private PicopassKeyPairInfo _book1Page0KeyPair;
		#endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="PicopassELBETOConfigurationParameters"/> class.
        /// </summary>
        public PicopassELBETOConfigurationParameters()
        { 
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the configuration that the card should be configured.
        /// </summary>
        public PicopassConfiguration Configuration
		{
			get
			{
				return _configuration;
			}
			set
			{
				_configuration = value;
			}
		}

        /// <summary>
        /// Gets or sets the default transport debit key OID.
        /// </summary>
        public string DefaultTransportDebitKeyOID
		{
			get
			{
				return _defaultTransportDebitKeyOid;
			}
			set
			{
				_defaultTransportDebitKeyOid = value;
			}
		}

        /// <summary>
        /// Gets or sets the default transport credit key OID.
        /// </summary>
        public string DefaultTransportCreditKeyOID
		{
			get
			{
				return _defaultTransportCreditKeyOid;
			}
			set
			{
				_defaultTransportCreditKeyOid = value;
			}
		}

        /// <summary>
        /// Gets or sets the collection of tranport keys that define the keys used to
        /// authenticate each page from page 0 to n within a book.  Since Picopass
        /// hardware supports two keys per page, the values define the kd and kc
        /// keys used to authenticate to each page.
        /// This collection applies to all configurations with the 'full book number of
        /// page' naming pattern.
        /// </summary>
        public Dictionary<PicopassPageIndex, PicopassKeyPairInfo> Book0KeyPairs
		{
			get
			{
				return _book0KeyPairs;
			}
			set
			{
				_book0KeyPairs = value;
			}
		}

        /// <summary>
        /// Gets or sets the tranport keys that define the keys used to authenticate Book 1 page 0, 
        /// when book 1 exists in the configuration.  This applies to all configurations with the
        /// 16K_BY_2 and SOnly naming patterns.
        /// </summary>
        public PicopassKeyPairInfo Book1Page0KeyPair
		{
			get
			{
				return _book1Page0KeyPair;
			}
			set
			{
				_book1Page0KeyPair = value;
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
                _logger.DebugFormat("Configuration: {0}", Configuration);
                _logger.DebugFormat("DefaultTransportCreditKeyOID: {0}", DefaultTransportCreditKeyOID);
                _logger.DebugFormat("DefaultTransportDebitKeyOID: {0}", DefaultTransportDebitKeyOID);
            }
        }
        #endregion

        #region Framework methods
		/// <summary>
		/// Returns a byte[] of the data that needs to be sent to the card when this command is performed.
		/// </summary>
		/// <returns></returns>
		internal byte[] BuildConfigurationBytes()
		{
            // All three inputs are checked before any byte is built, so a missing one throws
            // without a partial command.
            Guard.NullArgument(Book0KeyPairs, "Book 0 page key pairs");
            Guard.NullOrEmptyString(DefaultTransportCreditKeyOID, "Default transport credit key oid.");
            Guard.NullOrEmptyString(DefaultTransportDebitKeyOID, "Default transport debit key oid.");

            DebugLogValues();

            // These dual 16-by-16 and 16-by-2 layouts are refused outright, so only the other
            // configurations reach the builder.
            if (Configuration == PicopassConfiguration.Config_X_Layout_16K_BY_16_AND_16K_BY_16 ||
                    Configuration == PicopassConfiguration.Config_X_Layout_16K_BY_16_AND_16K_BY_2 ||
                        Configuration == PicopassConfiguration.Config_X_Layout_16K_BY_2_AND_16K_BY_16 ||
                            Configuration == PicopassConfiguration.Config_X_Layout_16K_BY_16_AND_16K_BY_16_SOOnly ||
                                Configuration == PicopassConfiguration.Config_X_Layout_16K_BY_16_AND_16K_BY_2_SOOnly ||
                                    Configuration == PicopassConfiguration.Config_X_Layout_16K_BY_2_AND_16K_BY_16_SOOnly)
            {
                throw new ArgumentException("This configuration has not been implemented.  Please reach out to the QuaroFen Professional Services  team for support.");
            }

			StringBuilder sb = new StringBuilder();
			
			// Byte 00 - Only 0A for this command.
			sb.Append(((byte)0x0A).ToString("x2"));

			// Byte 01 - Configuration type.  Refer to the PicopassConfiguration enumeration for all possible
            // configuration options.
			sb.Append(((byte)this._configuration).ToString("x2"));
			
			// Byte 02 - Length of the default transport debit key oid.
			sb.Append((DefaultTransportDebitKeyOID.Length / 2).ToString("x2"));
            
			// Bytes 03 - n-1 (where n = Length of the default transport debit key oid
			sb.Append(DefaultTransportDebitKeyOID);
			
			// Byte n - Length of the default transport credit key oid.
			sb.Append((DefaultTransportCreditKeyOID.Length / 2).ToString("x2"));
			
			// Bytes n + 1 - n + n-1 (where n = Length of the default transport credit key oid
			sb.Append(DefaultTransportCreditKeyOID);

			// Each time the next blocks of data will repeat, from the last page down to page 0 of book 0:
			// Byte n/n+1 - Length of kd OID for the current page
			// Byte n/n+1 + 1 - n/n+1 + n-1 (where n/n+1 = Length of the kd OID)
			// Byte n/n+1 + n/n+1 - Length of kc OID for the current page
			// Byte n/n+1 + n/n+1 + 1 - n/n+1 + n/n+1 + n-1  (where n/n+1 = Length of the kc OID)

			int currentPage;

            // 8 pages in book 0 for these configurations, otherwise only page 0.
            if (Configuration == PicopassConfiguration.Config_2_Layout_16K_BY_16 || 
                    Configuration == PicopassConfiguration.Config_4_Layout_16K_BY_16_AND_16K_BY_1 ||
                        Configuration == PicopassConfiguration.Config_2_Layout_16K_BY_16_SOOnly ||
                            Configuration == PicopassConfiguration.Config_4_Layout_16K_BY_16_AND_16K_BY_1_SOOnly)
            {
                // These layouts have 8 pages in book 0, so key pairs for pages 0 to 7 are sent;
                // all other layouts send only page 0.
                currentPage = 8;
            }
            else
            {
                currentPage = 1;
            }

            // Iterate through the page key pairs.
            while (currentPage > 0)
            {
                // Pages are taken from the highest down, so with 8 pages the pairs go out for page
                // 7 first and page 0 last.
                PicopassKeyPairInfo pageKeyPair = Book0KeyPairs[(PicopassPageIndex)(currentPage - 1)];

                if (_logger.IsDebugEnabled)
                {
                    _logger.DebugFormat("Page: {0} kd OID: {1} kc OID: {2}", (PicopassPageIndex)(currentPage - 1), pageKeyPair.KdOID, pageKeyPair.KcOID);
                }

                // Go down one.
                currentPage--;

                // Byte 05 - Length of the kd key oid.
				sb.Append((pageKeyPair.KdOID.Length / 2).ToString("x2"));
				
                // Bytes 05 - (n-1) (where n = Length of the kd key oid)
                sb.Append(pageKeyPair.KdOID);
				
                // Byte n - Length of the kc key oid.
                sb.Append((pageKeyPair.KcOID.Length / 2).ToString("x2"));
				
                // Bytes 05 - (3n-1) (where n = Length of the kc key oid)
                sb.Append(pageKeyPair.KcOID);
            }

			// After book 0, configurations that have book 1 append the kd OID of book 1 page 0:
			// Byte n - Length of kd OID for book 1 page 0.
			// Byte n + 1 - n + n-1 (where n = Length of the kd OID for book 1 page 0)
            if (Configuration == PicopassConfiguration.Config_3_Layout_16K_BY_2_AND_16K_BY_1 ||
                    Configuration == PicopassConfiguration.Config_4_Layout_16K_BY_16_AND_16K_BY_1 ||
                        Configuration == PicopassConfiguration.Config_3_Layout_16K_BY_2_AND_16K_BY_1_SOOnly ||
                            Configuration == PicopassConfiguration.Config_4_Layout_16K_BY_16_AND_16K_BY_1_SOOnly)
            {
                // Book 1 page 0 is only needed for the layouts that have book 1, so it is checked
                // only here.
                Guard.NullArgument(Book1Page0KeyPair, "Book 1 Page 0 key pair");

                // Byte (PicopassGenericPage.Page0 + 1) - Length of the kd key oid.
				sb.Append((Book1Page0KeyPair.KdOID.Length / 2).ToString("x2"));
				
                // Bytes (PicopassGenericPage.Page0 + 2) - ((PicopassGenericPage.Page0 + 2) + (n - 1)) (where n = Length of the kd key oid)
                sb.Append(Book1Page0KeyPair.KdOID);
                
                if (_logger.IsDebugEnabled)
                {
                    _logger.DebugFormat("Page 1 Page 0 Key Pair: {0}", Book1Page0KeyPair.KdOID);
                }
            }
			
            // The command is assembled as hex text and converted to bytes only at the end.
            return Util.HexStringToByteArray(sb.ToString());
		}
        #endregion
	}
}
