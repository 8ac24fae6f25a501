/*
 * Holds the version thresholds that reader firmware is compared against and answers three checks
 * from them: IsLinkLossResistantUpgradeSupportAvailable, IsR8OrLaterSAM and
 * IsSNMPLoaderKeyrollingrequired. All thresholds are two-part Major.Minor versions, set once in
 * the static constructor. The constructor also fills two tables that map a SAM firmware id to its
 * version text. IsR8OrLaterSAM uses those tables only when the SAM version falls in the range that
 * the two R8 thresholds leave undecided.
 */
using QuaroFen.ArtemisManager.Extensions;
using System;
using System.Collections.Generic;
using QuaroFen.ArtemisManager.Models;

namespace QuaroFen.ArtemisManager.Helpers
{
    /// <summary>
    /// Some Important versions
    /// </summary>
    public static class Versions
    {
        /// <summary>
        /// The core version with split features as loader binary is downloaded in 2 steps
        /// </summary>
        public static readonly Version CORE_VERSION_WITH_HF_LINKLOSS_RESISTANT_UPGRADE_SUPPORT;

        /// <summary>
        /// The sam version with split features as loader binary is downloaded in 2 steps
        /// </summary>
        public static readonly Version SAM_VERSION_WITH_HF_LINKLOSS_RESISTANT_UPGRADE_SUPPORT;

        /// <summary>
        /// The min fw version which supports for ble v0.6
        /// </summary>
        public static readonly Version MIN_FW_VERSION_NORDIC_WITH_NEW_WRITE_API;

        /// <summary>
        /// Minimum SAM Version that is definetly an R8 based SAM, maybe real Pre R8 samversions are 1.23
        /// </summary>
        public static readonly Version MIN_SAM_VERSION_R8_FOR_SURE;

        /// <summary>
        /// Minimum SAM Version that is definetly not an R8 or later based SAM, maybe real Pre R8 samversions are 1.23
        /// </summary>
        public static readonly Version MIN_SAM_VERSION_PRE_R8_FOR_SURE;

        /// <summary>
        /// The module M0 bl version where BLE Response are supported while the SmartModule is still in BootLoad Mode of the M0
        /// </summary>
        public static readonly Version MIN_SMARTMODULE_VERSION_WHICH_SUPPORTS_BLE_RESPONSE_WHILE_IN_BOOTLOAD_MODE;

        /// <summary>
        /// Nordic Loader Version which knows how to send i2c data packet bigger than 24 byte
        /// </summary>
        public static readonly Version MIN_NORDIC_RF52_VERSION_SUPPORTING_I2C_SPLIT_AND_OPTIONAL_CPUTYPE_TLV;

        /// <summary>
        /// SAM version which supports SNMP messages via Sam Loader Or Sam Admin apps
        /// </summary>
        public static readonly Version SAM_VERSION_SUPPORTING_SNMP_MESSAGES_VIA_SEOS_ADMIN_CARD_APP;

        /// <summary>
        /// SAM version which supports set commands and put requests over inspection 
        /// </summary>
        public static readonly Version MIN_SAM_VERSION_THAT_SUPPORTS_SET_COMMANDS_OVER_INSPECTION;
        
        /// <summary>
        /// SAM version with PUT and SET commands disabled from INspection
        /// </summary>
        public static readonly Version MIN_SAM_VERSION_WITH_DISABLED_SET_COMMANDS_OVER_INSPECTION;

        /// <summary>
        /// These are two-part Major.Minor values assigned in the static constructor. System.Version
        /// sets an unused Build to -1, so a two-part value compares below any three- or four-part
        /// value with the same Major and Minor; for example, 1.45 is less than 1.45.0.
        /// </summary>
        public static readonly Version MODULE_8_6_0_4;
        public static readonly Version SAM_8_6_0_4;
        public static readonly Version CORE_8_6_0_4;
        public static readonly Version NORDIC_8_6_0_4;
        public static readonly Version MODULE_8_5_0_9;
        public static readonly Version MODULE_8_4_2_1;
        public static readonly Version MODULE_8_4_2_0;
        public static readonly Version MODULE_8_4_1_0;
        public static readonly Version MODULE_8_4_0_6;
        public static readonly Version SIGNO_SP1_VERSION;
        public static readonly Version SIGNO_SP2_VERSION;
        public static readonly Version SIGNO_SP25_VERSION;
        public static readonly Version SIGNO_SP3_VERSION;
        public static readonly Version REVE_SP2_VERSION;

        public static readonly Version EAT_SAM_8_8_2_5;

        /// <summary>
        /// Each table maps an upper-cased SAM firmware id to the version text expected for it.
        /// Several ids can share one version text, as with the two ids that map to 0134.
        /// </summary>
        private static Dictionary<string, string> m_r8ReleaseDictionary;
        private static Dictionary<string, string> m_r7ReleaseDictionary;
        

        /// <summary>
        /// Runs once before the first use of any member, so every threshold and both tables are
        /// ready before the check methods run. A duplicate key passed to Add here would throw and
        /// leave the whole class unusable.
        /// </summary>
        static Versions()
        {
            CORE_VERSION_WITH_HF_LINKLOSS_RESISTANT_UPGRADE_SUPPORT = new Version(1, 99);
            SAM_VERSION_WITH_HF_LINKLOSS_RESISTANT_UPGRADE_SUPPORT = new Version(1, 113);
            MIN_FW_VERSION_NORDIC_WITH_NEW_WRITE_API = new Version(95, 0);
            MIN_SAM_VERSION_R8_FOR_SURE = new Version(1, 72);
            MIN_SAM_VERSION_PRE_R8_FOR_SURE = new Version(1, 24);
            MIN_SMARTMODULE_VERSION_WHICH_SUPPORTS_BLE_RESPONSE_WHILE_IN_BOOTLOAD_MODE = new Version(1, 21);
            MIN_NORDIC_RF52_VERSION_SUPPORTING_I2C_SPLIT_AND_OPTIONAL_CPUTYPE_TLV = new Version(10, 8);
            SAM_VERSION_SUPPORTING_SNMP_MESSAGES_VIA_SEOS_ADMIN_CARD_APP = new Version(1, 113);
            MIN_SAM_VERSION_THAT_SUPPORTS_SET_COMMANDS_OVER_INSPECTION = new Version(1, 113);
            MIN_SAM_VERSION_WITH_DISABLED_SET_COMMANDS_OVER_INSPECTION = new Version(1, 135);
            MODULE_8_6_0_4 = new Version(1, 45);
            SAM_8_6_0_4 = new Version(1, 139);
            CORE_8_6_0_4 = new Version(1, 125);
            NORDIC_8_6_0_4 = new Version(2, 22);
            MODULE_8_5_0_9 = new Version(1, 40);
            MODULE_8_4_2_1 = new Version(1, 30);
            MODULE_8_4_2_0 = new Version(1, 29);
            MODULE_8_4_1_0 = new Version(1, 28);
            MODULE_8_4_0_6 = new Version(1, 2);
            SIGNO_SP1_VERSION = new Version(5, 35);
            SIGNO_SP2_VERSION = new Version(5, 43);
            SIGNO_SP25_VERSION = new Version(5, 50);
            SIGNO_SP3_VERSION = new Version(5, 52);
            REVE_SP2_VERSION = new Version(1, 189);

            EAT_SAM_8_8_2_5 = new Version(16, 38);


            m_r8ReleaseDictionary = new Dictionary<string, string>();
            // Keys go through ToUpper so they match the upper-cased FirmwareId that IsR8OrLaterSAM
            // looks up. Keys already in capitals, as at the start of the R7 table, pass through
            // unchanged.
            m_r8ReleaseDictionary.Add("cb2236e7c910".ToUpper(), "0138");
            m_r8ReleaseDictionary.Add("24154dd69db8".ToUpper(), "0137");
            m_r8ReleaseDictionary.Add("1e2d7e87d979".ToUpper(), "0136");
            m_r8ReleaseDictionary.Add("f8d3acec8174".ToUpper(), "0135");
            m_r8ReleaseDictionary.Add("8d327f28c6da".ToUpper(), "0134");
            m_r8ReleaseDictionary.Add("97d73785089e".ToUpper(), "0134");
            m_r8ReleaseDictionary.Add("4f7559dffe2b".ToUpper(), "0132");
            m_r8ReleaseDictionary.Add("06c1f565760e".ToUpper(), "0130");
            m_r8ReleaseDictionary.Add("adca903ac193".ToUpper(), "0130");
            m_r8ReleaseDictionary.Add("70408b766b45".ToUpper(), "012F");
            m_r8ReleaseDictionary.Add("2ed822e80bac".ToUpper(), "012E");
            m_r8ReleaseDictionary.Add("25402ce6c659".ToUpper(), "012D");
            m_r8ReleaseDictionary.Add("c58eada6fdd7".ToUpper(), "012B");
            m_r8ReleaseDictionary.Add("391fb8b50886".ToUpper(), "012A");
            m_r8ReleaseDictionary.Add("b7237f8aabfe".ToUpper(), "0129");
            m_r8ReleaseDictionary.Add("b902f571d285".ToUpper(), "0125");
            m_r8ReleaseDictionary.Add("c9c11dbac95b".ToUpper(), "0123");
            m_r8ReleaseDictionary.Add("a4dc006b95df".ToUpper(), "0121");
            m_r8ReleaseDictionary.Add("de973bcd88a7".ToUpper(), "011F");

            m_r7ReleaseDictionary = new Dictionary<string, string>();
            m_r7ReleaseDictionary.Add("CC4F652E8EB8".ToUpper(), "013A");
            m_r7ReleaseDictionary.Add("E596945038D1".ToUpper(), "0139");
            m_r7ReleaseDictionary.Add("432A0BDED362".ToUpper(), "0139");
            m_r7ReleaseDictionary.Add("68A64AF1F426".ToUpper(), "0133");
            m_r7ReleaseDictionary.Add("EDC7CBD889D2".ToUpper(), "0133");
            m_r7ReleaseDictionary.Add("31BA69DA3E80".ToUpper(), "0132");

            m_r7ReleaseDictionary.Add("29d1be8d537a".ToUpper(), "012C");

            m_r7ReleaseDictionary.Add("683d052026b6".ToUpper(), "0129");
            m_r7ReleaseDictionary.Add("5db86b422e19".ToUpper(), "0128");
            m_r7ReleaseDictionary.Add("78562121073d".ToUpper(), "0127");
            m_r7ReleaseDictionary.Add("f1cc5dd92001".ToUpper(), "0126");
            m_r7ReleaseDictionary.Add("d911a370fec0".ToUpper(), "011D");
            m_r7ReleaseDictionary.Add("90123bdf4908".ToUpper(), "011D");
            m_r7ReleaseDictionary.Add("ab0fa05f3279".ToUpper(), "011C");
            m_r7ReleaseDictionary.Add("787cb7ff3c9f".ToUpper(), "011B");
            m_r7ReleaseDictionary.Add("ab876aeadbc7".ToUpper(), "0119");
            m_r7ReleaseDictionary.Add("e0b2102d5079".ToUpper(), "0119");
        }


        /// <summary>
        /// Returns true only when the resident core is at least 1.99 and the resident SAM is at
        /// least 1.113; for example, core 1.99 with SAM 1.112 gives false. A null reader, core
        /// entry or SAM entry also gives false.
        /// </summary>
        public static bool IsLinkLossResistantUpgradeSupportAvailable(ReaderInfo readerInfo)
        {
            if (readerInfo == null) return false;

            var residentCoreVersionInfo = readerInfo.FirmwareInfo.Core;
            var residentSAMVersionInfo = readerInfo.FirmwareInfo.Sam;

            if (residentCoreVersionInfo == null || residentSAMVersionInfo == null) return false;

            return (residentCoreVersionInfo.Version >= CORE_VERSION_WITH_HF_LINKLOSS_RESISTANT_UPGRADE_SUPPORT &&
                residentSAMVersionInfo.Version >= SAM_VERSION_WITH_HF_LINKLOSS_RESISTANT_UPGRADE_SUPPORT);
        }


        /// <returns>
        /// null - can not say it is an R8 or a later SAM
        /// True - It is an PostR8 SAM
        /// False - it is an PreR8 SAM
        /// </returns>
        public static Nullable<bool> IsR8OrLaterSAM(    CachedSamInfo residentSAMVersionInfo = null
                                            )
        {
            // Starts as true, so a call with no SAM info returns true rather than null.
            bool bret = true;

            if ( residentSAMVersionInfo != null)
            {
                Version ResidentSamVersion = new Version(residentSAMVersionInfo.Major, residentSAMVersionInfo.Minor);
                // FirmwareId must be set here, since ToUpper is called on it before any threshold
                // test. Upper-casing it matches the upper-cased table keys.
                string FirmwareId = residentSAMVersionInfo.FirmwareId.ToUpper();

                // Decides by version first: 1.72 or above is R8 or later, 1.24 or below is pre-R8,
                // and only 1.25 through 1.71 fall through to the firmware id tables. For instance,
                // 1.80 returns true and 1.20 returns false without touching the tables.
                if (ResidentSamVersion >= MIN_SAM_VERSION_R8_FOR_SURE )
                {
                    bret = true ;
                }
                else if (ResidentSamVersion <= MIN_SAM_VERSION_PRE_R8_FOR_SURE)
                {
                    bret = false;
                }
                else 
                {

                    bool bChecked = false;
                    // In the middle range the answer is known only when the firmware id is found
                    // in a table and its recorded version equals the resident one. bret is reset
                    // to false so that only the R8 table can turn it true.
                    bret = false;

                    // The R7 table is consulted only when the id is absent from the R8 table, so
                    // an id found in the R8 table with a different version is not looked up again.
                    if (m_r8ReleaseDictionary.ContainsKey(FirmwareId))
                    {                    
                        if (m_r8ReleaseDictionary[FirmwareId].Version() == ResidentSamVersion)
                        {
                            bret = true;
                            bChecked = true;
                        }
                    }
                    else if (m_r7ReleaseDictionary.ContainsKey(FirmwareId))
                    {
                        if (m_r7ReleaseDictionary[FirmwareId].Version() == ResidentSamVersion)
                        {
                            bret = false;
                            bChecked = true;
                        }
                    }


                    // An id found in neither table, or one whose recorded version differs, leaves
                    // bChecked false and yields null; for example, SAM 1.50 with an unknown id
                    // returns null.
                    if ( !bChecked )
                        return null ;
                    
                }
            }

            return bret;
        }

        /// <summary>
        /// Never returns null despite the nullable type. A null SAM info gives false, and only a
        /// resident SAM of exactly 5.50 or 5.52 gives true. The test is equality, not a range, so
        /// 5.51 or 5.60 gives false.
        /// </summary>
        public static Nullable<bool> IsSNMPLoaderKeyrollingrequired( CachedSamInfo residentSAMVersionInfo = null )
        {          
            bool bRet = false;

            if (residentSAMVersionInfo != null)
            {
                var version = new Version(residentSAMVersionInfo.Major, residentSAMVersionInfo.Minor);

                if(version == SIGNO_SP25_VERSION ||
                   version == SIGNO_SP3_VERSION)
                {
                    bRet = true;
                }

            }

            return bRet;
           
        }
    }
}
