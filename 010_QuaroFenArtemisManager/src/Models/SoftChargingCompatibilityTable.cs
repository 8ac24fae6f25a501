/*
 * Holds soft charging compatibility rows in a singleton that is created when first requested. The
 * same class acts as the container, through its two lists, and as the row type, through
 * FirmwareVersion, License, SoftChargingVersion, Digest and PayloadTLV. GetInstance creates the
 * instance and fills both lists once, and callers then read the rows through one getter for the
 * main table and one for the NoLF table. Unqualified profile names resolve through the statically
 * imported Constants classes.
 */
using System;
using System.Collections.Generic;
using static QuaroFen.ArtemisManager.Constants;
using static QuaroFen.ArtemisManager.Constants.SignoSoftChargingLicenseProfileName;
using static QuaroFen.ArtemisManager.Constants.SignoExpressCredentialProfile;
namespace QuaroFen.ArtemisManager.Models
{
    public class SoftChargingCompatibilityTable
    {        

		/// <summary>
		/// The single shared instance, created on the first GetInstance call and never reset by
		/// this class.
		/// </summary>
		private static SoftChargingCompatibilityTable _Instance;
        /// <summary>
        /// Row fields: each entry pairs a firmware version and a license profile name with a soft
        /// charging version and a digest string.
        /// </summary>
        public Version FirmwareVersion { get; set; }
        public string License { get; set; }
        /// <summary>
        /// FirmwareVersion uses four components and SoftChargingVersion three, which affects
        /// equality: new Version(1,0,0) does not equal new Version(1,0,0,0), because the missing
        /// revision is -1.
        /// </summary>
        public Version SoftChargingVersion { get; set; }

        public string Digest { get; set; }

        public string PayloadTLV { get; set; }
        /// <summary>
        /// Container lists, filled only on the singleton; each row object also gets its own pair of
        /// lists, which stay empty.
        /// </summary>
        public List<SoftChargingCompatibilityTable> SoftChargingCompatibilityTables = new List<SoftChargingCompatibilityTable>();
        public List<SoftChargingCompatibilityTable> SoftChargingCompatibilityTablesforNoLF = new List<SoftChargingCompatibilityTable>();

        /// <summary>
        /// The null check builds the tables only once, so later calls return the same populated
        /// instance without adding the rows a second time.
        /// </summary>
        public static SoftChargingCompatibilityTable GetInstance()
        {
            if (_Instance == null)
            {
                _Instance = new SoftChargingCompatibilityTable();
                _Instance.BuildSoftCargingTables();
            }

            return _Instance;
        }
        /// <summary>
        /// Private, so outside code reaches the tables only through GetInstance, while rows are
        /// still created here with object initializers.
        /// </summary>
        private SoftChargingCompatibilityTable()
        {
        }

        /// <summary>
        /// Appends 15 rows to the main list and 4 to the NoLF list, in table order; running it
        /// twice on one instance would add every row again.
        /// </summary>
        private void BuildSoftCargingTables()
        {
            SoftChargingCompatibilityTables.Add( new SoftChargingCompatibilityTable() {FirmwareVersion = new Version(10,0,0,31), License= SEOS_Profile , SoftChargingVersion=new Version(1,0,0), Digest = "DD91284629382773719BCB4FACA7994C9F5AB2B6" });
            SoftChargingCompatibilityTables.Add( new SoftChargingCompatibilityTable() {FirmwareVersion = new Version(10,0,0,31), License= Smart_Profile , SoftChargingVersion=new Version(1,0,0), Digest = "29746F554CE2BF81E4BD0FA51AAC855EC0ECA9C0" });
            SoftChargingCompatibilityTables.Add( new SoftChargingCompatibilityTable() {FirmwareVersion = new Version(10,0,0,31), License= Standard_Profile , SoftChargingVersion=new Version(1,0,0), Digest = "EF6CE6DE42CD8F0DCD8A5789BE7EACB0BF06D4F6" });
            SoftChargingCompatibilityTables.Add( new SoftChargingCompatibilityTable() {FirmwareVersion = new Version(10,0,0,31), License= Custom_Profile , SoftChargingVersion=new Version(1,0,0), Digest = "33B8574864655E9E8991207091870515C3BF24A6" });
            SoftChargingCompatibilityTables.Add( new SoftChargingCompatibilityTable() {FirmwareVersion = new Version(10,0,0,31), License= Full_Profile , SoftChargingVersion=new Version(1,0,0), Digest = "9F036244A80F69614D5B9284437322BC0C43228E" });

            SoftChargingCompatibilityTables.Add( new SoftChargingCompatibilityTable() { FirmwareVersion = new Version(10,0,0,32), License = Transparent_Profile, SoftChargingVersion = new Version(1,0,0), Digest = "F944DCD635F9801F7AC90A407FBC479964DEC024" });
            SoftChargingCompatibilityTables.Add( new SoftChargingCompatibilityTable() { FirmwareVersion = new Version(10,0,0,32), License = SEOS_Profile, SoftChargingVersion = new Version(1,0,0), Digest = "DD91284629382773719BCB4FACA7994C9F5AB2B6" });
            SoftChargingCompatibilityTables.Add( new SoftChargingCompatibilityTable() { FirmwareVersion = new Version(10,0,0,32), License = Smart_Profile, SoftChargingVersion = new Version(1,0,0), Digest = "29746F554CE2BF81E4BD0FA51AAC855EC0ECA9C0" });
            SoftChargingCompatibilityTables.Add( new SoftChargingCompatibilityTable() { FirmwareVersion = new Version(10,0,0,32), License = Standard_Profile, SoftChargingVersion = new Version(1,1,0), Digest = "C737650067745F5B8715AC15499465BEAA384256" });
            SoftChargingCompatibilityTables.Add( new SoftChargingCompatibilityTable() { FirmwareVersion = new Version(10,0,0,32), License = Custom_Profile, SoftChargingVersion = new Version(1,1,0), Digest = "66DBE7BA96C4BB64A6D980E6EE881D11CDF27FF2" });
            SoftChargingCompatibilityTables.Add( new SoftChargingCompatibilityTable() { FirmwareVersion = new Version(10,0,0,32), License = Full_Profile, SoftChargingVersion = new Version(1,1,0), Digest = "A64E2055CAAC78B31E777A8DE98A1FA9D609F23B" });
            SoftChargingCompatibilityTables.Add( new SoftChargingCompatibilityTable() { FirmwareVersion = new Version(10,0,2,2), License = Seos_Only_Profile, SoftChargingVersion = new Version(1,0,0), Digest = "59D7AA24BC47B6E36951B2158A27585D41C6169D" });
            SoftChargingCompatibilityTables.Add( new SoftChargingCompatibilityTable() { FirmwareVersion = new Version(10,0,2,2), License = Seos_Ble_Profile, SoftChargingVersion = new Version(1,0,0), Digest = "DD91284629382773719BCB4FACA7994C9F5AB2B6" });
            SoftChargingCompatibilityTables.Add( new SoftChargingCompatibilityTable() { FirmwareVersion = new Version(10,0,2,2), License = Seos_Csn_Profile, SoftChargingVersion = new Version(1,0,0), Digest = "995815DBA15F4A0800649393CBF06A2C5D1831FB" });
            SoftChargingCompatibilityTables.Add( new SoftChargingCompatibilityTable() { FirmwareVersion = new Version(10,0,2,2), License = Seos_Csn_Ble_Profile, SoftChargingVersion = new Version(1,0,0), Digest = "6C954E51B8B345E9E4C591A7623804AB2C92C744" });
            SoftChargingCompatibilityTablesforNoLF.Add( new SoftChargingCompatibilityTable() { FirmwareVersion = new Version(10,0,3,0), License = Constants.SignoNoLFSoftChargingLicenseProfileName.Priority_SEOS_Profile, SoftChargingVersion = new Version(1,0,0), Digest = "DD91284629382773719BCB4FACA7994C9F5AB2B6"});
            SoftChargingCompatibilityTablesforNoLF.Add( new SoftChargingCompatibilityTable() { FirmwareVersion = new Version(10,0,3,0), License = Constants.SignoNoLFSoftChargingLicenseProfileName.Priority_Smart_Profile, SoftChargingVersion = new Version(1,0,0), Digest = "29746F554CE2BF81E4BD0FA51AAC855EC0ECA9C0"});
            SoftChargingCompatibilityTablesforNoLF.Add( new SoftChargingCompatibilityTable() { FirmwareVersion = new Version(10,0,3,0), License =Constants.SignoNoLFSoftChargingLicenseProfileName.Priority_Standard_Profile , SoftChargingVersion = new Version(1,0,0), Digest = "C737650067745F5B8715AC15499465BEAA384256"});
            SoftChargingCompatibilityTablesforNoLF.Add( new SoftChargingCompatibilityTable() { FirmwareVersion = new Version(10,0,3,0), License = Constants.SignoNoLFSoftChargingLicenseProfileName.Priority_Custom_Profile, SoftChargingVersion = new Version(1,0,0), Digest = "66DBE7BA96C4BB64A6D980E6EE881D11CDF27FF2"});
        }

        /// <summary>
        /// Returns the stored list itself rather than a copy, so any change a caller makes is seen
        /// by every later caller of the singleton.
        /// </summary>
        public List<SoftChargingCompatibilityTable> GetSoftChargingCompatibilityTableItems()
        { 
            return SoftChargingCompatibilityTables;
        }

        /// <summary>
        /// Returns the NoLF list the same way; called on a row object instead of the singleton,
        /// both getters return empty lists.
        /// </summary>
        public List<SoftChargingCompatibilityTable> GetSoftChargingTableForNoLF()
        {
            return SoftChargingCompatibilityTablesforNoLF;
        }
    }
}
