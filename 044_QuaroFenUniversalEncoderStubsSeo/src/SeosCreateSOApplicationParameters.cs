using System;
using System.Linq;
using System.Text;
using log4net;
using QuaroFen.Smartcard.CardEdge.SEos;

namespace QuaroFen.UniversalEncoder.Stubs.SeosProgrammer
{
    public class SeosCreateSOApplicationParameters
    {
        /// <summary>
        /// Initializes a new instance of the SeosCreateSOApplicationParameters class.
        /// </summary>
        public SeosCreateSOApplicationParameters()
        {
            // Same default global file OID and key ids as the ADF creation parameters; the OID
            // cannot be changed from outside.
            GDFOid = "2B0601040181E4380101020118010102";
            GDFPrivKeyId = SEosKeyID.KEY_0;
            GDFAuthKeyId = SEosKeyID.KEY_2;            
        }

        #region Properties
        /// <summary>
        /// Specifies the object identifier of the GDF file that will hold the keys protecting the ADF file.
        /// </summary>
        /// <value>
        /// The OID string.  Only hex characters are allowed as value of the string.
        /// </value>
        private string GDFOid
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the OID of the key that can be used to read and write SO files under the GDF.
        /// </summary>
        /// <value>
        /// The object identifier value.
        /// </value>
        public string GDFAuthKeyOid
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the ID of the key used for mutual authentication.
        /// </summary>
        /// <value>
        /// The GDF authentication key identifier.
        /// </value>
        public SEosKeyID GDFAuthKeyId
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the OID of the DES encryption key that will allow read and write of the GDF file.
        /// </summary>
        /// <value>
        /// The OID of GDF write key.
        /// </value>
        public string GDFPrivEncKeyOid
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the OID of the DES mac key that will allow read and write of the GDF file.
        /// </summary>
        /// <value>
        /// The OID of GDF write key.
        /// </value>
        public string GDFPrivMacKeyOid
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the ID of the key used to create secure channel for privacy transaction.
        /// </summary>
        /// <value>
        /// The identifier of GDF write key.
        /// </value>
        public SEosKeyID GDFPrivKeyId
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the OID of the ADF file to be created.
        /// </summary>
        /// <value>
        /// The OID of ADF file.
        /// </value>
        public string ADFOid
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the OID of the DES encryption key key stored inside the ADF that will allow access to the data within an ADF.
        /// </summary>
        /// <value>
        /// The OID of ADF file write and read key.
        /// </value>
        public string ADFKey0EncOid
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the OID of the DES mac key stored inside the ADF that will allow access to the data within an ADF.
        /// </summary>
        /// <value>
        /// The OID of ADF file write and read key.
        /// </value>
        public string ADFKey0MacOid
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the OID of the key that is used to authenticate to ADF is Key 1.
        /// </summary>
        /// <value>
        /// The OID of ADF file authentication key.
        /// </value>
        public string ADFKey1Oid
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the OID of the key that is associated with the ADF outside the ADF and only authorized technology partners hold this keys.
        /// </summary>
        /// <value>
        /// The OID of ADF file privacy key.
        /// </value>
        public string ADFKey2Oid
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the OID of the key that is associated with the ADF outside the ADF and only authorized technology partners hold this keys.
        /// </summary>
        public string ADFKey3Oid
        {
            get;
            set;
        }

        /// <summary>
        /// Built anew on every encode; holds the data object appended at the end of the message.
        /// </summary>
        private String ADFFF41DO
        {
            get;
            set;
        }
        #endregion

        private static String WithLen(String value)
        {
            return (value.Length/2).ToString("X2")+value;
        }
        #region Log Message
        private static readonly ILog log = LogManager.GetLogger(typeof(SeosCreateSOApplicationParameters));
        private void LogParameters()
        {
            if (log.IsDebugEnabled)
            {
                log.DebugFormat("GDFOid : {0}", GDFOid);
                log.DebugFormat("GDFAuthKeyOid : {0}", GDFAuthKeyOid);
                log.DebugFormat("GDFPrivEncKeyOid : {0}", GDFPrivEncKeyOid);
                log.DebugFormat("GDFPrivMacKeyOid : {0}", GDFPrivMacKeyOid);
                log.DebugFormat("GDFPrivKeyId : {0}", GDFPrivKeyId);
                log.DebugFormat("GDFAuthKeyId : {0}", GDFAuthKeyId);
                log.DebugFormat("ADFOid : {0}", ADFOid);
                log.DebugFormat("ADFKey0EncOid : {0}", ADFKey0EncOid);
                log.DebugFormat("ADFKey0MacOid : {0}", ADFKey0MacOid);
                log.DebugFormat("ADFKey1Oid : {0}", ADFKey1Oid);
                log.DebugFormat("ADFKey2Oid : {0}", ADFKey2Oid);
                log.DebugFormat("ADFKey3Oid : {0}", ADFKey3Oid);                
            }
        }
        #endregion

        internal byte[] ToByteArray()
        {            
            #region Validate parameters
            Guard.NullOrEmptyString(GDFOid, "GDFOid");
            Guard.NullOrEmptyString(GDFAuthKeyOid, "GDFAuthKeyOid");
            Guard.NullOrEmptyString(GDFPrivEncKeyOid, "GDFPrivEncKeyOid");
            Guard.NullOrEmptyString(GDFPrivMacKeyOid, "GDFPrivMacKeyOid");

            Guard.NullOrEmptyString(ADFOid, "ADFOid");
            Guard.NullOrEmptyString(ADFKey0EncOid, "ADFKey0EncOid");
            Guard.NullOrEmptyString(ADFKey0MacOid, "ADFKey0MacOid");
            Guard.NullOrEmptyString(ADFKey1Oid, "ADFKey1Oid");
            Guard.NullOrEmptyString(ADFKey2Oid, "ADFKey2Oid");
            Guard.NullOrEmptyString(ADFKey3Oid, "ADFKey3Oid");
            #endregion

            LogParameters();
            
            // Sub-fields are tag then length then value; 84 holds 8 bytes of current UTC ticks as
            // 16 hex digits, so each encode produces different bytes.
            ADFFF41DO = "80" + WithLen(ADFOid)
                        + "810100820083008408" + DateTime.UtcNow.Ticks.ToString("X16")
                        + "8500" + "8600" + "87" + WithLen(Util.AsciiStringToHexString("QuaroFen"))
                        + "8800" + "8900" + "8A00";

            StringBuilder message = new StringBuilder();
            // Command code 0x0A selects creating the security object application.
            message.Append(((byte)0x0A).ToString("X2")); //Command Code
            
            // GDF Oid
            message.Append((GDFOid.Length/2).ToString("X2"));
            message.Append(GDFOid);           

            //GDF Privilege Keys
            StringBuilder statement = new StringBuilder();
            statement.Append("00");
            statement.Append(WithLen(GDFPrivEncKeyOid));
            statement.Append(WithLen(GDFPrivMacKeyOid));
            statement.Append(WithLen(GDFAuthKeyOid));
            statement.Append("00");
            statement.Append("03");
            statement.Append(((byte)GDFAuthKeyId).ToString("X2"));
            statement.Append("FF");
            statement.Append(((byte)GDFPrivKeyId).ToString("X2"));
            statement.Append("00");
            // Statement layout matches the ADF creation command: flag, three length-prefixed OIDs,
            // fixed bytes with the key ids.
            message.Append(WithLen(statement.ToString())); 
            
            // ADF Oid
            message.Append((ADFOid.Length/2).ToString("X2"));
            message.Append(ADFOid);

            // ADF Encryption Key Oid
            message.Append((ADFKey0EncOid.Length/2).ToString("X2"));
            message.Append(ADFKey0EncOid);

            // ADF Mac Key Oid
            message.Append((ADFKey0MacOid.Length/2).ToString("X2"));
            message.Append(ADFKey0MacOid);

            // ADF Authentication Key
            message.Append((ADFKey1Oid.Length/2).ToString("X2"));
            message.Append(ADFKey1Oid);

            // ADF Privacy Key
            message.Append((ADFKey2Oid.Length/2).ToString("X2"));
            message.Append(ADFKey2Oid);
            
            // ADF Privacy Key
            message.Append((ADFKey3Oid.Length/2).ToString("X2"));
            message.Append(ADFKey3Oid);           

            // The trailing data object's length is one byte, so the ADF OID and its fixed fields
            // must stay under 256 bytes.
            message.Append((ADFFF41DO.Length / 2).ToString("X2"));
            message.Append(ADFFF41DO); 

            return Util.HexStringToByteArray(message.ToString());
        }
    }
}
