/*
 * Holds the settings for rolling SNMP keys: the applet, a mode naming the source and target key
 * sets, key OIDs, and the current and new ICE numbers. SNMPKeyRollMode covers every ordered pair
 * of the Standard, Elite and Custom sets, giving six modes.
 */
using System;
using QuaroFen.Smartcard.GlobalPlatform;
using QuaroFen.Smartcard.PCSC;
using QuaroFen.Smartcard;

namespace QuaroFen.Smartcard.Reader.Artemis.Updater
{
    public enum SNMPKeyRollMode { StandardToElite, EliteToStandard, StandardToCustom, CustomToStandard, EliteToCustom, CustomToElite }

    [Serializable]
    public class SLE88KeyRollerUpdaterSettings
    {
        public Applet Applet { get; set; }
        public SNMPKeyRollMode PrepMode { get; set; }
        public String MasterAuthKeyOID { get; set; }
        public String MasterPrivKeyOID { get; set; }
        public String JCOPTransportKeyOID { get; set; }
        public String CurrentICENumber { get; set; }
        public String NewICENumber { get; set; }
    }
}
