using System;
using System.Linq;
using System.Text;
using log4net;

namespace QuaroFen.UniversalEncoder.Stubs.SeosProgrammer
{
    public class SeosWriteSOParameters
    {
        #region Properties
        /// <summary>
        /// Gets or sets the OID of the ADF file.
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
        /// Gets or sets the OID of the key that will be used to access the ADF file.
        /// </summary>
        /// <value>
        /// The OID of ADF file write key.
        /// </value>
        public string ADFWriteKeyOid
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the PAC bit settings for the SO object. 
        /// </summary>
        /// <remarks>Only 54 leftmost bits of the PAC are applicable.
        /// Bit 0 = OwnerName
        /// Bit 1 = Version
        /// Bit 2 = IsMultichanelApp
        /// Bit 3 = NumChannels
        /// Bit 4 = Type
        /// Bit 5 = OsProtection
        /// Bit 6 = IsOTPApp
        /// Bit 7 = IssuanceCounter        
        /// Bit 8 = HostMobility
        /// Bit 9 = CompanyName
        /// Bit 10 = CreateMultichannelSecureRequest
        /// Bit 11 = CreateSoUsingNonProvisionedKeyReferences
        /// Bit 12 = SupporKeyRoll
        /// Bit 13 = EnableCryptoAgility
        /// Bit 14 = AllowLongTransactions
        /// Bit 15 = AllowOTA
        /// Bit 16 = SO_Personalizatin_Requires_SecureChannel
        /// All the fields correspond to the properties exposed by ReadSOResponse and WriteSOResponse.
        /// ignored for delete command.
        /// </remarks>
        public bool[] PAC
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the SO encryption key OID.
        /// </summary>
        public string SOEncryptionKeyOID
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the OID of the Security Object to read or write on the smart card.
        /// </summary>
        public string ObjectIdentifier
        {
            get;
            set;
        }

        /// <summary>
        /// Operation behaviors in writing file.
        /// If true, indicates that operation should be overwrite the file data, otherwise append at the end of the file.
        /// </summary>
        public bool ShouldOverwrite
        {
            get;
            set;
        }

        /// <summary>
        /// Set to true to use the key rolling write command
        /// </summary>
        internal bool IsKeyRoll
        {
            get;
            set;
        }

        #endregion

        private string BuildPACData()
        {
            // Pad counts the unused bits in the last byte, e.g. 17 flags round up to 24, giving
            // pad 7 and three data bytes.
            int pad = Util.RoundUpN(8, PAC.Length) - PAC.Length;
            // The pad count byte precedes the packed flag bytes in the PAC data.
            string v = pad.ToString("X2") + Util.ByteArrayToHexString(Util.BooleanArrayToByteArray(PAC,false));
            return v;
        }

        private static String WithLen(String value)
        {
            return (value.Length/2).ToString("X2")+value;
        }
        #region Log Message
        private static readonly ILog log = LogManager.GetLogger(typeof(SeosWriteSOParameters));
        private void LogParameters()
        {
            if (log.IsDebugEnabled)
            {               
                log.DebugFormat("ADFOid : {0}", ADFOid);
                log.DebugFormat("ADFKey0EncOid : {0}", ADFKey0EncOid);
                log.DebugFormat("ADFKey0MacOid : {0}", ADFKey0MacOid);
                log.DebugFormat("ADFWriteKeyOid : {0}", ADFWriteKeyOid);                
                log.DebugFormat("SOEncryptionKeyOID : {0}", SOEncryptionKeyOID);
                log.DebugFormat("ObjectIdentifier : {0}", ObjectIdentifier);
                log.DebugFormat("ShouldOverwrite : {0}", ShouldOverwrite);
            }
        }
        #endregion
        
        internal byte[] ToByteArray()
        {            
            #region Validate parameters
            // PAC is checked only for null; an empty array yields zero pad and no flag bytes.
            Guard.NullOrEmptyString(SOEncryptionKeyOID, "SOEncryptionKeyOID");
            Guard.NullOrEmptyString(ObjectIdentifier, "ObjectIdentifier");
            Guard.NullArgument(PAC, "PAC");

            Guard.NullOrEmptyString(ADFOid, "ADFOid");
            Guard.NullOrEmptyString(ADFKey0EncOid, "ADFKey0EncOid");
            Guard.NullOrEmptyString(ADFKey0MacOid, "ADFKey0MacOid");
            Guard.NullOrEmptyString(ADFWriteKeyOid, "ADFWriteKeyOid");
            
            #endregion

            LogParameters();

            StringBuilder message = new StringBuilder();

            // Key rolling takes precedence: with IsKeyRoll set, command 0x0C is used regardless of
            // ShouldOverwrite; otherwise 0x08 overwrites and 0x07 appends.
            if (IsKeyRoll)
                message.Append(((byte)0x0C).ToString("X2")); //Command Code
            else
            {
                if (ShouldOverwrite)
                {
                    message.Append(((byte)0x08).ToString("X2")); //Command Code
                }
                else
                {
                    message.Append(((byte)0x07).ToString("X2")); //Command Code
                }
            }
            // ADF Write Key Oid
            message.Append(WithLen(ADFWriteKeyOid));           

            StringBuilder statement = new StringBuilder();
            statement.Append(WithLen(ADFOid));
            statement.Append(WithLen(ADFKey0EncOid));
            statement.Append(WithLen(ADFKey0MacOid));
            // A zero byte separates the key OIDs from the write key OID, and the fixed trailing
            // bytes end the statement; their positions must not change.
            statement.Append("00");
            statement.Append(WithLen(ADFWriteKeyOid));
            statement.Append("03");
            statement.Append("FF");
            statement.Append("02");
            statement.Append("00");
            statement.Append("00");

            message.Append(WithLen(statement.ToString())); 

            // PACData
            String pacData = this.BuildPACData();
            // Remaining fields are each length-prefixed with one byte: PAC data, then the
            // encryption key OID, then the object OID.
            message.Append((pacData.Length/2).ToString("X2"));
            message.Append(pacData);

            // SOEncryptionKeyOID
            message.Append((SOEncryptionKeyOID.Length/2).ToString("X2"));
            message.Append(SOEncryptionKeyOID);

            message.Append((ObjectIdentifier.Length/2).ToString("X2"));
            message.Append(ObjectIdentifier);

            return Util.HexStringToByteArray(message.ToString());
        }
    }
}
