using System;
using System.Linq;
using System.Text;
using log4net;

namespace QuaroFen.UniversalEncoder.Stubs.SeosProgrammer
{
    public class SeosReadSOParameters
    {
        #region Properties

        /// <summary>
        /// The Application Data File OID for which the keys are targeting.
        /// </summary>
        public string ADFOid
        {
            get;
            set;
        }

        /// <summary>
        /// This OID of the encryption key which is used to encrypt the secure channel.  This key is further encrypted using the ADFKeyReadOid.
        /// </summary>
        public string ADFKey0EncOid
        {
            get;
            set;
        }

        /// <summary>
        /// This OID of the mac key which is used to mac the secure channel.  This key is further encrypted using the ADFKeyReadOid.
        /// </summary>
        public string ADFKey0MacOid
        {
            get;
            set;
        }

        /// <summary>
        /// This OID of the key which is used to encrypt the encryption and mac key.
        /// </summary>
        public string ADFReadKeyOid
        {
            get;
            set;
        }
        #endregion

        /// <summary>
        /// Pads string hex array bytes with length
        /// </summary>
        /// <param name="value">Value to be pad with length</param>
        /// <returns>Modified strings</returns>
        private static string WithLen(string value)
        {
            // One-byte length prefix counted in bytes, e.g. "A1B2" becomes "02A1B2".
            return (value.Length / 2).ToString("X2") + value;
        }

        #region Log Message
        private static readonly ILog log = LogManager.GetLogger(typeof(SeosReadSOParameters));
        /// <summary>
        /// Logs the OIDs only when debug logging is enabled.
        /// </summary>
        private void LogParameters()
        {
            if (log.IsDebugEnabled)
            {
                log.DebugFormat("ADFOid : {0}", ADFOid);
                log.DebugFormat("ADFKey0EncOid : {0}", ADFKey0EncOid);
                log.DebugFormat("ADFKey0MacOid : {0}", ADFKey0MacOid);
                log.DebugFormat("ADFReadKeyOid : {0}", ADFReadKeyOid);
            }
        }
        #endregion


        internal byte[] ToByteArray()
        {           
            #region Validate parameters
            Guard.NullOrEmptyString(ADFOid, "ADFOid");
            Guard.NullOrEmptyString(ADFKey0EncOid, "ADFKey0EncOid");
            Guard.NullOrEmptyString(ADFKey0MacOid, "ADFKey0MacOid");
            Guard.NullOrEmptyString(ADFReadKeyOid, "ADFReadKeyOid");
            
            #endregion

            LogParameters();

            StringBuilder message = new StringBuilder();
            // Command code 0x09 selects reading a security object.
            message.Append(((Byte)0x09).ToString("X2")); //Command Code

            StringBuilder statement = new StringBuilder();

            statement.Append(WithLen(ADFOid));
            statement.Append(WithLen(ADFKey0EncOid));
            statement.Append(WithLen(ADFKey0MacOid));
            statement.Append(WithLen(ADFReadKeyOid));
            // Fixed trailing bytes of the read statement; the card parses them by position, so
            // their order and count must not change.
            statement.Append("00");
            statement.Append("03");
            statement.Append("01");
            statement.Append("FF");
            statement.Append("00");
            statement.Append("00");

            // The whole statement is length-prefixed with one byte, so the four OIDs plus six
            // fixed bytes must stay under 256 bytes.
            message.Append(WithLen(statement.ToString()));
           
            return Util.HexStringToByteArray(message.ToString());
        }
    
    }
}
