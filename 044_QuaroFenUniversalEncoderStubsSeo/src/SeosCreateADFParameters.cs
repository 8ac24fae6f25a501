using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using log4net;
using QuaroFen.Smartcard.CardEdge.SEos;

namespace QuaroFen.UniversalEncoder.Stubs.SeosProgrammer
{
    public class SeosCreateADFParameters
    {
        /// <summary>
        /// Initializes a new instance of the SeosCreateADFParameters class.
        /// </summary>
        public SeosCreateADFParameters()
        {
            // Default global file OID; it is private, so every instance of this class targets this
            // one file.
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
        /// The OID string.  Only hex characters are allowed as value of the string.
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
        /// The key identifier value.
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
        /// The OID string.  Only hex characters are allowed as value of the string.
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
        /// The OID string.  Only hex characters are allowed as value of the string.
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
        /// The key identifier value.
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
        /// The OID string.  Only hex characters are allowed as value of the string.
        /// </value>
        public string ADFOid
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the privacy keys that will protect the ADF encryption and mac keys.
        /// </summary>
        /// <value>
        /// The privacy keys.
        /// </value>
        public List<SeosPrivacyKeyObject> PrivacyKeyObjects
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the authentication keys that can be used to grant access. 
        /// </summary>
        /// <value>
        /// The authentication keys.
        /// </value>
        public List<SeosAuthenticationKeyObject> AuthenticationKeyObjects
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the ADF File Access Control List for "Get" operation on ADF files.
        /// </summary>
        /// <value>
        /// List of access control to apply on the ADF files for "Get" operation.
        /// </value>        
        public List<SeosACLEntry> GetDataAccessList
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the ADF File Access Control List for "Put" operation on ADF files.
        /// </summary>
        /// <value>
        /// List of access control to apply on the ADF files for "Put" operation.
        /// </value>        
        public List<SeosACLEntry> PutDataAccessList
        {
            get;
            set;
        }
        #endregion

        private static String WithLen(String value)
        {
            // Length prefix is the byte count, half the hex digit count, in one byte; e.g.
            // "0A0B0C" becomes "030A0B0C". An odd-length string is truncated in the count.
            return (value.Length/2).ToString("X2")+value;
        }

        internal byte[] ToByteArray()
        {
            #region Validate parameters
            // All OIDs must be non-empty because each is length-prefixed and a missing one would
            // shift every following field.
            Guard.NullOrEmptyString(GDFOid, "GDFOid");
            Guard.NullOrEmptyString(GDFAuthKeyOid, "GDFAuthKeyOid");
            Guard.NullOrEmptyString(GDFPrivEncKeyOid, "GDFPrivEncKeyOid");
            Guard.NullOrEmptyString(GDFPrivMacKeyOid, "GDFPrivMacKeyOid");
            
            Guard.NullOrEmptyString(ADFOid, "ADFOid");
            #endregion

            LogParameters();

            StringBuilder message = new StringBuilder();
            // Command code 0x11 selects ADF creation; the rest of the message is read positionally
            // after it.
            message.Append(((byte)0x11).ToString("X2")); //Command Code
            // GDF Oid
            message.Append((GDFOid.Length / 2).ToString("X2"));
            message.Append(GDFOid);

            // GDF Privilege Keys
            StringBuilder statement = new StringBuilder();
            // The bytes between and after the three key OIDs are fixed fields of the privilege
            // statement; the auth key id and privacy key id sit at fixed positions around the "FF"
            // separator.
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
            
            // The whole statement is prefixed with its byte length, so it must stay under 256
            // bytes.
            message.Append(WithLen(statement.ToString()));

            // ADF Oid
            message.Append((ADFOid.Length / 2).ToString("X2"));
            message.Append(ADFOid);

            // ADF Optional Parameters      
            StringBuilder contents = new StringBuilder();

            // Get and Put lists are each emitted only when non-empty, tagged FF6E and FF6F
            // respectively, Get before Put.
            if (GetDataAccessList != null
                && GetDataAccessList.Count > 0)
            {
                contents.Append("FF6E");
                StringBuilder accesses = new StringBuilder();

                foreach (SeosACLEntry entry in GetDataAccessList)
                    accesses.Append(entry.ToEncodedString());

                contents.Append(WithLen(accesses.ToString()));
            }

            if (PutDataAccessList != null 
                && PutDataAccessList.Count > 0)
            {
                contents.Append("FF6F");
                StringBuilder accesses = new StringBuilder();

                foreach (SeosACLEntry entry in PutDataAccessList)
                    accesses.Append(entry.ToEncodedString());

                contents.Append(WithLen(accesses.ToString()));
            }

            if (PrivacyKeyObjects != null
                && PrivacyKeyObjects.Count > 0)
            {
                // Key objects are appended without any count, so the card relies on each object's
                // own tag and length to separate them.
                foreach (SeosPrivacyKeyObject key in PrivacyKeyObjects)
                    contents.Append(key.ToEncodedString());
            }

            if (AuthenticationKeyObjects != null
                && AuthenticationKeyObjects.Count > 0)
            {
                foreach (SeosAuthenticationKeyObject key in AuthenticationKeyObjects)
                    contents.Append(key.ToEncodedString());
            }

            // With no optional contents a single zero byte is written; otherwise the length uses
            // two bytes (X4), e.g. 300 bytes gives "012C".
            if (contents.Length == 0)
            {
                message.Append("00");
            }
            else
            {
                string value = contents.ToString();
                message.Append((value.Length / 2).ToString("X4"));
                message.Append(value);
            }
            
            Console.WriteLine("Build ADF Parameters : {0}", message.ToString());
            
            // The hex string must have even length and only hex digits for this conversion to
            // produce the intended bytes.
            return Util.HexStringToByteArray(message.ToString());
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
                if (PrivacyKeyObjects != null)
                    foreach (SeosPrivacyKeyObject key in PrivacyKeyObjects)
                        log.DebugFormat("PrivacyKeyObject : {0}", key);
                if (AuthenticationKeyObjects != null)
                    foreach (SeosAuthenticationKeyObject key in AuthenticationKeyObjects)
                        log.DebugFormat("SeosAuthenticationKeyObject : {0}", key);                                
            }
        }
        #endregion
    }
}
