using System;
using System.Collections.Generic;

namespace QuaroFen.Smartcard.Reader.Artemis.Updater
{
    ///<summary>
    /// Identifies the settings needed for the PSAM Config Updater.
    ///</summary>
    [Serializable]
    public class PSAMConfigurationUpdaterSettings
    {
        /// <summary>
        /// Read elsewhere; this class only holds the flag and applies no diversification itself.
        /// </summary>
        public Boolean Diversification { get; set; }

        /// <summary>
        /// Indicates if the update is for an ELITE customer.
        /// </summary>
        public Boolean ForEliteCustomer { get; set; }

        /// <summary>
        /// ICE number of the ELITE customer.
        /// </summary>
        public String EliteReferenceNumber { get; set; }

        /// <summary>
        /// Not created here; null until a caller assigns it.
        /// </summary>
        public List<ConfigurationEntry> Records { get; set; }

        /// <summary>
        /// Only stored here; nothing in this class reads it.
        /// </summary>
        public Boolean DevMode { get; set; }

        #region Elite Properties

        /// <summary>
        /// To be used for Elite customers.
        /// </summary>
        public String ApplicationMasterAuthKeyOid { get; set; }

        /// <summary>
        /// To be used for Elite customers.
        /// </summary>
        public String ApplicationMasterPrivKeyOid { get; set; }

        /// <summary>
        /// To be used for Elite customers.
        /// </summary>
        public String SnmpLoaderMasterAuthKeyOid { get; set; }

        /// <summary>
        /// To be used for Elite customers.
        /// </summary>
        public String SnmpLoaderMasterPrivKeyOid { get; set; }

        /// <summary>
        /// The Retrieve Service URL, to be used for Elite customers.
        /// </summary>
        public String SDIRetrieveServiceUrl { get; set; }

        /// <summary>
        /// The Mib Service URL, to be used for Elite customers.
        /// </summary>
        public String SDIMibServiceUrl { get; set; }

        /// <summary>
        /// The GenerateData Service URL, to be used for Elite customers.
        /// </summary>
        public String SDIGenerateDataServiceUrl { get; set; }

        /// <summary>
        /// The Transport Key is optional, used only for ELITE customer. 
        /// If empty, the standard GlobalPlatform Transport key will be used.
        /// </summary>
        public String JCOPTransportKeyOID { get; set; }

        #endregion

        #region Lere Properties

        /// <summary>
        /// Flush PSAM content before performing update.
        /// </summary>
        public Boolean FlushPsam { get; set; }

        #endregion
    }
}
