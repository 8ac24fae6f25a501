using log4net;

namespace QuaroFen.UniversalEncoder.Stubs.SeosProgrammer
{
    /// <summary>
    /// Groups the inputs for moving a security object to a new key: how to read the current one and
    /// how to create and write the new holder.
    /// </summary>
    public class SeosKeyRollingParameters
    {
        #region Properties
        /// <summary>
        /// Get or set the parameters for the existing SO ADF.
        /// </summary>
        public SeosReadSOParameters CurrentADFReadParmaeters
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the parameters for the ADF holder that will be used to store the same SO but encrypted with the new key.
        /// </summary>
        public SeosCreateSOApplicationParameters NewADFCreateApplicationParameters
        {
            get;
            set;
        }

        /// <summary>
        /// Get or set the encryption key OID that is used to encrypt the SO data.
        /// </summary>
        public string NewSOEncryptionKeyOID
        {
            get;
            set;
        }

        /// <summary>
        /// The OID of the new SO ADF holder.  This can be the same SOID as well.
        /// </summary>
        public string NewObjectIdentifier
        {
            get;
            set;
        }
        #endregion

        /// <summary>
        /// Logger is declared but not used by any shown member.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(typeof(SeosKeyRollingParameters));
    }
}
