using System;
using System.Text;

using log4net;

namespace QuaroFen.UniversalEncoder.Stubs.LegacyConfigCardProgrammer
{
    /// <summary>
    /// Legacy configuration card key change parameters
    /// </summary>
    public class LegacyConfigCardKeyChangeParameters
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(LegacyConfigCardKeyChangeParameters));

        /// <summary>
        /// OID of key to be used to read credit directory
        /// </summary>
        public String CurrentCardDebitKeyOid
        {
            get;
            set;
        }
        /// <summary>
        /// OID of key currently installed in the reader
        /// </summary>
        public String CurrentReaderDebitKeyOid
        {
            get;
            set;
        }
        /// <summary>
        /// OID of key to be installed in reader
        /// </summary>
        public String NewReaderDebitKeyOid
        {
            get;
            set;
        }

        internal void LogParameters()
        {
            // The check skips the three format calls when debug logging is off.
            if (log.IsDebugEnabled)
            {
                log.DebugFormat("LegacyConfigCardKeyChangeParameters.CurrentCardDebitKeyOid = {0}", CurrentCardDebitKeyOid);
                log.DebugFormat("LegacyConfigCardKeyChangeParameters.CurrentReaderDebitKeyOid = {0}", CurrentReaderDebitKeyOid);
                log.DebugFormat("LegacyConfigCardKeyChangeParameters.NewReaderDebitKeyOid = {0}", NewReaderDebitKeyOid);
            }
        }
        internal byte[] BuildPayload()
        {
            // All three OIDs are checked before logging or encoding, so an incomplete set never
            // produces a partial command.
            Guard.NullOrEmptyString(CurrentCardDebitKeyOid, ExceptionMessages.m_LegacyConfigCardKeyChangeParameters_CurrentCardDebitKeyOid);
            Guard.NullOrEmptyString(CurrentReaderDebitKeyOid, ExceptionMessages.m_LegacyConfigCardKeyChangeParameters_CurrentReaderDebitKeyOid);
            Guard.NullOrEmptyString(NewReaderDebitKeyOid, ExceptionMessages.m_LegacyConfigCardKeyChangeParameters_NewReaderDebitKeyOid);
            LogParameters();
            //Construct the hex sting for the KEY CHANGE command for external interface
            StringBuilder sb = new StringBuilder();
            // Command byte 3 selects key change; the reader treats 1 as authenticate and 2 as
            // configure, so this must stay 3.
            sb.Append(((byte)3).ToString("X2"));
            // Each OID is a hex string, so its byte length is half its character count, written as
            // one hex byte. Example: "0A1B2C" gives 03. An odd-length OID loses a character from
            // the count, and one of 256 or more bytes no longer fits in two digits.
            sb.Append((CurrentCardDebitKeyOid.Length/2).ToString("X2"));
            sb.Append(CurrentCardDebitKeyOid);
            sb.Append((CurrentReaderDebitKeyOid.Length/2).ToString("X2"));
            sb.Append(CurrentReaderDebitKeyOid);
            sb.Append((NewReaderDebitKeyOid.Length/2).ToString("X2"));
            sb.Append(NewReaderDebitKeyOid);
            return Util.HexStringToByteArray(sb.ToString());
        }
    }
}
