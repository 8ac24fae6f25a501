using System;
using System.Collections.Generic;
using System.Management;
using System.Xml.Serialization;
using QuaroFen.Smartcard.GlobalPlatform;

namespace QuaroFen.Smartcard.Reader.Artemis.Updater
{
    ///<summary>
    /// Information regarding the peripheral firmware update.
    ///</summary>
    [Serializable]
    public class PeripheralFirmwareUpdateSettings
    {
        ///<summary>
        /// The Version of the Peripheral Firmware.
        ///</summary>
        public String Version { get; set; }

        ///<summary>
        /// The Interface Id of the JavaCard to load the firmware to.
        ///</summary>
        public Applet Applet { get; set; }

        ///<summary>
        /// The catalog records of the peripheral firmware
        ///</summary>
        public List<String> CatalogRecords { get; set; }

        ///<summary>
        /// The Binary records of the Peripheral Firmware
        ///</summary>
        public List<String> BinaryRecords { get; set; }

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
    }
}
