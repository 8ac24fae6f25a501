/*
 * Holds the settings for a configuration update: the applet, a list of configuration entries, card
 * and configuration identifiers, and OIDs naming master and transport keys. The class is
 * serializable and has no logic beyond a short text summary.
 */
using System;
using System.Collections.Generic;
using System.Text;
using QuaroFen.Smartcard.GlobalPlatform;
using QuaroFen.Smartcard.PCSC;
using QuaroFen.Smartcard;

namespace QuaroFen.Smartcard.Reader.Artemis.Updater
{
    public enum ConfigurationEntryType { KEY, DATA }

    [Serializable]
    public class SLE88ConfigurationUpdaterSettings
    {
        public Applet Applet { get; set; }
        public List<ConfigurationEntry> Records { get; set; }
        public Int32 CardId { get; set; }
        public String ConfigurationId { get; set; }
        public String ICENumber { get; set; }
        public Boolean ForElite { get; set; }
        public String MasterAuthKeyOID { get; set; }
        public String MasterPrivKeyOID { get; set; }
        public String JCOPTransportKeyOID { get; set; }

        /// <summary>
        /// The summary reports only ConfigurationId and CardId, one per line after a heading. A
        /// null ConfigurationId prints as nothing after the colon, and Records and the key OIDs are
        /// left out.
        /// </summary>
        public override String ToString() 
        {
            StringBuilder configInfo = new StringBuilder();
            configInfo.AppendLine("Configuration Info: ");
            configInfo.AppendLine(String.Format("ConfigurationId : {0}", ConfigurationId));
            configInfo.AppendLine(String.Format("CardId : {0}", CardId));
            return configInfo.ToString();
        }

       
    }
}
