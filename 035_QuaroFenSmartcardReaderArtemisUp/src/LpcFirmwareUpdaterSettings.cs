using QuaroFen.Smartcard.GlobalPlatform;
using System;
using System.Collections.Generic;
using System.Text;

namespace QuaroFen.Smartcard.Reader.Artemis.Updater
{
    ///<summary>
    /// Contains the information need to Read/Write on the LPC Firmware Updater SE Applet.
    ///</summary>
    [Serializable]
    public class LpcFirmwareUpdaterSettings
    {
        private string _version;
        private Applet applet;
        /// <summary>
        /// Each inner list is one record of strings; neither the outer nor the inner list is
        /// created here, so Records stays null until a caller assigns it.
        /// </summary>
        private List<List<string>> _records;
        /// <summary>
        /// The setter does not enforce the rule in the summary above: any value, including repeats
        /// and zero, is accepted and can be overwritten.
        /// </summary>
        private Int32 _cardId;
        private HwType _hwConfig;

        ///<summary>
        /// The defined % Version as used in the INT Catalog.
        ///</summary>
        public string Version
        {
            get { return _version; }
            set { _version = value; }
        }

        ///<summary>
        /// Details of the Smartcard Applet.
        ///</summary>
        public Applet Applet
        {
            get { return applet; }
            set { applet = value; }
        }

        ///<summary>
        /// The Identity Card Records to enter into the applet.
        ///</summary>
        public List<List<string>> Records
        {
            get { return _records; }
            set { _records = value; }
        }

        ///<summary>
        /// Card ID of this device.
        /// This ID MUST be unique within its group of cards.
        /// It can NEVER be changed once set.
        ///</summary>
        public Int32 CardId
        {
            get { return _cardId; }
            set { _cardId = value; }
        }

        ///<summary>
        /// HardWare Config that this firmware should find on a device.
        ///</summary>
        public HwType HWConfig
        {
            get { return _hwConfig; }
            set { _hwConfig = value; }
        }

        /// <summary>
        /// Indicates if the update is for an ELITE customer.
        /// </summary>
        public Boolean ForElite { get; set; }

        /// <summary>
        /// ICE number of the ELITE customer.
        /// </summary>
        public String ICENumber { get; set; }

        /// <summary>
        /// The Master Auth Key is optional, used only for ELITE customer.
        /// </summary>
        public String MasterAuthKeyOID { get; set; }

        /// <summary>
        /// The Master Private Key is optional, used only for ELITE customer.
        /// </summary>
        public String MasterPrivKeyOID { get; set; }

        /// <summary>
        /// The Transport Key is optional, used only for ELITE customer. 
        /// If empty, the standard GlobalPlatform Transport key will be used.
        /// </summary>
        public String JCOPTransportKeyOID { get; set; }

        /// <summary>
        /// Summary text covers only Version, CardId and HWConfig; applet, records, Elite fields and
        /// key identifiers are never written out. The header reads "Bootloader Info" although the
        /// class describes the firmware updater applet.
        /// </summary>
        public override string ToString()
        {
            StringBuilder ret = new StringBuilder();
            ret.AppendLine("Bootloader Info: ");
            ret.AppendLine(String.Format("FirmwareVersion : {0}", Version));
            ret.AppendLine(String.Format("CardId : {0}", CardId));
            ret.AppendLine(String.Format("HWConfig : {0}", HWConfig));
            return ret.ToString();
        }
    }
}
