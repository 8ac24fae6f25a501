/*
 * Holds the current and new SNMP authentication and privacy key items, plus an ICE number and
 * reader count for a key-roll card, and can write all of these values to the debug log.
 */
using QuaroFen.Smartcard.Reader.Artemis.Configuration;
using log4net;

namespace QuaroFen.UniversalEncoder.Stubs.ConfigCardProgrammer
{
    public class SNMPKeyRollerCardParameters
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(SNMPKeyRollerCardParameters));
        public SNMPAuthenticationKeyConfigurationItem CurrentSNMPAuthenticationKeyItem { get; set; }
        public SNMPPrivacyKeyConfigurationItem CurrentSNMPPrivacyKeyItem { get; set; }
        public SNMPAuthenticationKeyConfigurationItem NewSNMPAuthenticationKeyItem { get; set; }
        public SNMPPrivacyKeyConfigurationItem NewSNMPPrivacyKeyItem { get; set; }
        public string ICENumber { get; set; }
        public short NumberOfReaders { get; set; }

        internal void LogConfiguration()
        {
            // Nothing is written unless debug logging is on. When it is, all four key items must
            // be non-null, because the Oid of each one is read.
            if (_log.IsDebugEnabled)
            {
                _log.DebugFormat("Current Oid: {0}", CurrentSNMPAuthenticationKeyItem.Oid);
                _log.DebugFormat("Current Oid: {0}", CurrentSNMPPrivacyKeyItem.Oid);
                _log.DebugFormat("New Oid: {0}", NewSNMPAuthenticationKeyItem.Oid);
                _log.DebugFormat("New Oid: {0}", NewSNMPPrivacyKeyItem.Oid);
                _log.DebugFormat("Ice Number: {0}", ICENumber);
                _log.DebugFormat("Number Of Readers: {0}", NumberOfReaders);
            }
        }
    }
}
