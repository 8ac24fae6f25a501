using System;
using System.Collections.Generic;
using System.Text;
using QuaroFen.Smartcard.GlobalPlatform;
using QuaroFen.Smartcard.CardEdge.Artemis.Interpreter;

namespace QuaroFen.Smartcard.Reader.Artemis.Updater
{
    ///<summary>
    /// Contains the information need to Read/Write on the SLE88 App Updater SE Applet.
    ///</summary>
    [Serializable]
    public class SLE88AppUpdaterSettings
    {
        /// <summary>
        /// The defined % Version as used in the INT Catalog.
        /// </summary>
        public String Version { get; set; }

        /// <summary>
        /// Details of the Smartcard Applet.
        /// </summary>
        public Applet Applet { get; set; }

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
        /// Collection of Assemblies.
        /// </summary>
        public List<AssemblyInfo> Assemblies { get; set; }

        /// <summary>
        /// Unique ID of the firmware to load in the SAM.
        /// </summary>
        public String SAMFirmwareId { get; set; }

        /// <summary>
        /// Only Version is written out; the assembly list, SAM firmware id and Elite key
        /// identifiers are left out.
        /// </summary>
        public override string ToString()
        {
            StringBuilder ret = new StringBuilder();
            ret.AppendLine("AppUpdater Info: ");
            ret.AppendLine(String.Format("FirmwareVersion : {0}", Version));
            return ret.ToString();
        }
    }
}
