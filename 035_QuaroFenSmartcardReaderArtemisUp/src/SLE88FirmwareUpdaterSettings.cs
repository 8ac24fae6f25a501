/*
 * Holds the settings for a firmware update: the version, the applet, records as lists of strings,
 * card identifiers, several key OIDs including SNMP ones, the firmware file path and an AID.
 * HwType lists three hardware revisions, each with display text in a Description attribute. The
 * settings class is serializable and only formats its version and card id for display.
 */
using System;
using System.Collections.Generic;
using System.Text;
using QuaroFen.Smartcard.GlobalPlatform;
using QuaroFen.Smartcard.PCSC;
using QuaroFen.Smartcard;

namespace QuaroFen.Smartcard.Reader.Artemis.Updater
{
    public enum HwType { 
        [System.ComponentModel.Description("Rev-D")]RevD, 
        [System.ComponentModel.Description("Rev-E")]RevE, 
        [System.ComponentModel.Description("Rev-E (OEM)")]RevEOem 
    }

    [Serializable]
    public class SLE88FirmwareUpdaterSettings
    {
        public String Version { get; set; }
        public Applet Applet { get; set; }
        /// <summary>
        /// Each record is itself a list of strings; nothing here fixes how many entries an inner
        /// list holds.
        /// </summary>
        public List<List<String>> Records { get; set; }
        public Int32 CardId { get; set; }
        public Boolean ForElite { get; set; }

        public String ICENumber { get; set; }
        public String MasterAuthKeyOID { get; set; } 
        
        public String MasterPrivKeyOID { get; set; }
        public String SnmpMasterAuthKeyOID { get; set; }
        public String SnmpMasterPrivKeyOID { get; set; }
        public String JCOPTransportKeyOID { get; set; }
        public String FirmwareFilePath { get; set; }

        public Int32 J3A040 { get; set; }
        public Int32 J3A080 { get; set; }
        public Int32 J3A128 { get; set; }

        public QuaroFen.Smartcard.AID AID { get; set; }

        /// <summary>
        /// Only Version and CardId are reported, each on its own line after the heading. With a
        /// null Version that line ends right after the colon and space.
        /// </summary>
        public override String ToString()
        {
            StringBuilder fwInfo = new StringBuilder();
            fwInfo.AppendLine("Firmware Info: ");
            fwInfo.AppendLine(String.Format("FirmwareVersion : {0}", Version));
            fwInfo.AppendLine(String.Format("CardId : {0}", CardId));
            return fwInfo.ToString();
        }
    }
}
