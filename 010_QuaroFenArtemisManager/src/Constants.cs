/*
 * Holds the fixed values the app needs to talk to readers and to find its own assets. These are
 * applet identifiers and ISO 7816 header offsets and status words for building and checking APDUs,
 * configuration object identifiers with default payloads, relative paths of firmware and assembly
 * bundles grouped by release folder, cache keys, and display strings and numeric codes. A const
 * member is a compile-time constant copied into every assembly that uses it, so a changed const
 * reaches that assembly only after it is rebuilt. A static readonly member is computed once, when
 * its nested class is first initialised. The byte arrays and the list are shared objects: their
 * fields cannot be reassigned, but their contents can be changed, and such a change is seen by
 * every caller.
 */
using System.Collections.Generic;

namespace QuaroFen.ArtemisManager
{
    /// <summary>
    /// Nested static classes group the values by concern and none of them holds instances. Where
    /// the same identifier string appears in two groups, each copy is a separate literal and has to
    /// be edited on its own.
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// The name gives the unit, so 120000 ms is 120 seconds, or two minutes. The value is an
        /// int, far below int.MaxValue, so it can be passed to APIs taking int milliseconds without
        /// overflow.
        /// </summary>
        public const int AUTO_RESET_DELAY_IN_MILLISECONDS = 120000;


        public const uint Operationflags = 7;

        /// <summary>
        /// Application identifiers used to select applets by name. Every array is ten bytes long.
        /// Each entry except STANDARD_SEOS has the same bytes at indices 0–5 and 7–9 as the others,
        /// so the byte at index 6 alone tells them apart. Editing that byte points the constant at
        /// a different applet.
        /// </summary>
        public static class AID
        {
            //D9 - Released 1.0
            public static readonly byte[] SAM_UPDATER = { 0xA0, 0x00, 0x00, 0x03, 0x82, 0x00, 0x28, 0x00, 0x01, 0x01 };

            //E01 - Released 1.0
            public static readonly byte[] BLE_CORE_UPDATER = { 0xA0, 0x00, 0x00, 0x03, 0x82, 0x00, 0x29, 0x00, 0x01, 0x01 };

            //E02 - Released 1.0
            public static readonly byte[] NFC_CORE_UPDATER = { 0xA0, 0x00, 0x00, 0x03, 0x82, 0x00, 0x21, 0x00, 0x01, 0x01 };

            //F01 - Released 1.0
            public static readonly byte[] NFC_OEM_CORE_UPDATER = { 0xA0, 0x00, 0x00, 0x03, 0x82, 0x00, 0x25, 0x00, 0x01, 0x01 };

            //E10 - Released 1.0
            public static readonly byte[] DOTNETAPP_ADMIN = { 0xA0, 0x00, 0x00, 0x03, 0x82, 0x00, 0x2B, 0x00, 0x01, 0x01 };

            //F02 - R8
            public static readonly byte[] PASSTHROUGH = { 0xA0, 0x00, 0x00, 0x03, 0x82, 0x00, 0x2C, 0x00, 0x01, 0x01 };

            //EOS - R8
            public static readonly byte[] MOBILE_SEOS_ADMIN_CARD = { 0xA0, 0x00, 0x00, 0x03, 0x82, 0x00, 0x2D, 0x00, 0x01, 0x01 };

            /// <summary>
            /// Static field initialisers run in the order they are written, so
            /// MOBILE_SEOS_ADMIN_CARD must stay declared above this line. If this line were moved
            /// above it, ToHex would be called while the array field is still null. The hex text is
            /// built once, when AID is first initialised, and later edits to the array's contents
            /// are not reflected in it.
            /// </summary>
            public static readonly string HEX_MOBILE_SEOS_ADMIN_CARD = MOBILE_SEOS_ADMIN_CARD.ToHex();

            //F07 - R9
            public static readonly byte[] OPERATION_SELECTOR = { 0xA0, 0x00, 0x00, 0x03, 0x82, 0x00, 0x2F, 0x00, 0x01, 0x01 };

            //F09 - R9
            public static readonly byte[] OPERATION_SELECTOR_POST_RESET = { 0xA0, 0x00, 0x00, 0x03, 0x82, 0x00, 0x31, 0x00, 0x01, 0x01 };

            //F09 - R8
            public static readonly byte[] LEGACY_PASSTHROUGH = { 0xA0, 0x00, 0x00, 0x03, 0x82, 0x00, 0x30, 0x00, 0x01, 0x01 };

            //EOS - Valid for R9
            public static readonly byte[] STANDARD_SEOS = { 0xA0, 0x00, 0x00, 0x04, 0x40, 0x00, 0x01, 0x01, 0x00, 0x01 };
        }

        /// <summary>
        /// Layout and codes of ISO 7816-4 command and response APDUs. The int offsets index into a
        /// command byte array, and the status words come in two forms so they can be matched
        /// against either hex text or raw bytes.
        /// </summary>
        public static class ISO7816
        {
            /// <summary>
            /// The header is CLA, INS, P1, P2 and Lc at indices 0 to 4, so data always begins at
            /// index 5. For example, with Lc = 3 the data fills indices 5, 6 and 7, and the command
            /// is 8 bytes before any trailing Le byte.
            /// </summary>
            public const int OFFSET_CLA = 0x00;
            public const int OFFSET_INS = 0x01;
            public const int OFFSET_P1 = 0x02;
            public const int OFFSET_P2 = 0x03;
            public const int OFFSET_LC = 0x04;
            public const int OFFSET_DATA = 0x05;

            /// <summary>
            /// Instruction bytes written at OFFSET_INS: SELECT, GET DATA, GET RESPONSE and PUT DATA
            /// as named in ISO 7816-4. Each value fits in a byte, so as a constant it converts to
            /// byte implicitly.
            /// </summary>
            public const int INS_SELECT_FILE = 0xA4;
            public const int INS_GET_DATA = 0xCA;
            public const int INS_GET_RESPONSE = 0xC0;
            public const int INS_PUT_DATA = 0xDA;


            /// <summary>
            /// Status words as upper-case hex text with no separator. Ordinal string equality is
            /// case-sensitive, so a response formatted as "90 00" or "9000" in lower case would not
            /// match. The text form and the byte form below do not cover the same set: 6D00, 6B00
            /// and 6381 exist only here, and 6100 exists only as bytes.
            /// </summary>
            public const string Response9000 = "9000";
            public const string Response6A82 = "6A82";
            public const string Response9200 = "9200";
            public const string Response9300 = "9300";
            public const string Response6D00 = "6D00";
            public const string Response6B00 = "6B00";
            public const string Response6986 = "6986";
            public const string Response6381 = "6381";
            public const string Response6F00 = "6F00";

            /// <summary>
            /// Raw two-byte status words to compare against the last two bytes of a response. In
            /// C#, == on arrays compares references, so matching needs an element-wise check such
            /// as SequenceEqual.
            /// </summary>
            public static readonly byte[] RESPONSE_9000 = { 0x90, 0x00 };
            public static readonly byte[] RESPONSE_6A82 = { 0x6A, 0x82 };
            public static readonly byte[] RESPONSE_6986 = { 0x69, 0x86 };
            /// <summary>
            /// The second element is written as the decimal literal 00, which is the same byte
            /// value as 0x00 in the neighbouring arrays.
            /// </summary>
            public static readonly byte[] RESPONSE_9200 = { 0x92, 00 };
            public static readonly byte[] RESPONSE_9300 = { 0x93, 00 };
            /// <summary>
            /// In ISO 7816-4 a first status byte of 0x61 means response data is still waiting to be
            /// fetched with GET RESPONSE (INS_GET_RESPONSE). A real reply carries a byte count in
            /// the second byte, so a whole-array equality test against this constant matches only
            /// the exact pair 61 00.
            /// </summary>
            public static readonly byte[] RESPONSE_6100 = { 0x61, 0x00 };
            public static readonly byte[] RESPONSE_6F00 = { 0x6F, 0x00 };
        }

        /// <summary>
        /// Three-byte key check values. The "0104" and "0100" suffixes are the same strings as
        /// OID.PICOPASS_BOOK0_PAGE0_DEBIT_KEY_REFERENCE and
        /// OID.LEGACY_PICOPASS_BOOK0_PAGE0_DEBIT_KEY_REFERENCE, and each reference has a V1 and a
        /// V2 entry.
        /// </summary>
        public static class KCV
        {
            /// <summary>
            /// This shares its name with the string OID.SEOS_VISUAL_END_REPORT. The class qualifier
            /// decides which one is meant, and the two have different types: byte[] here and string
            /// there.
            /// </summary>
            public static readonly byte[] SEOS_VISUAL_END_REPORT = { 0xC0, 0x62, 0xf9 };
            public static readonly byte[] STD_V2_KEYSET_KCV_for_0104 = { 0x37, 0x27, 0xfa };
            public static readonly byte[] STD_V1_KEYSET_KCV_for_0104 = { 0x76, 0x2a, 0xaf };
            public static readonly byte[] STD_V2_KEYSET_KCV_for_0100 = { 0xa2, 0x63, 0xd3 };
            public static readonly byte[] STD_V1_KEYSET_KCV_for_0100 = { 0x96, 0x76, 0x9e };

        }

        /// <summary>
        /// Relative paths of firmware and aggregated-assembly XML files, plus a JSON definition
        /// file, grouped by release. The folder at the front of each path is written out inside the
        /// literal and not built from FirmwareReleaseNodes. Renaming a folder therefore means
        /// editing both the node constant and every path that starts with it.
        /// </summary>
        public static class Assets
        {
            /// <summary>
            /// The _8604 set lives under "finalRelease", the same text as
            /// FirmwareReleaseNodes.REVE_FW_8604.
            /// </summary>
            public const string AGGREGATED_ASSEMBLIES_FILE_FOR_PAC_PRODUCTS_8604 = "finalRelease/AggregatedAssemblies_PAC.xml";
            public const string AGGREGATED_ASSEMBLIES_FILE_FOR_OTHER_PRODUCTS_8604 = "finalRelease/AggregatedAssemblies_Other.xml";
            public const string SAM_SNMP_FIRMWARE_FILE_8604 = "finalRelease/Bootload-ArtemisSam_for_snmploader.snmp.xml";
            public const string NORDIC_RF51_DFU_FIRMWARE_FILE_8604 = "finalRelease/nordic-dfu.xml";
            public const string NORDIC_RF52_DFU_FIRMWARE_FILE_8604 = "finalRelease/nordic-rf52-dfu.xml";
            public const string PRE_R8_SAM_SNMP_FIRMWARE_FILE_8604 = "finalRelease/ArtemisSam_for_snmploader.snmp.xml";
            public const string CORE_SERIAL_FIRMWARE_FILE_8604 = "finalRelease/ArtemisCoreProject.serial.xml";
            public const string SMARTMODULE_SERIAL_FIRMWARE_FILE_8604 = "finalRelease/ArtemisSmartModule.serial.xml";

            /// <summary>
            /// The constants with no suffix point into "finalReleaseR8921", the same text as
            /// FirmwareReleaseNodes.REVE_LATEST_RTM_FW. They are not the 8604 files, even though
            /// their leaf names match that set.
            /// </summary>
            public const string AGGREGATED_ASSEMBLIES_FILE_FOR_PAC_PRODUCTS = "finalReleaseR8921/AggregatedAssemblies_PAC.xml";
            public const string AGGREGATED_ASSEMBLIES_FILE_FOR_OTHER_PRODUCTS = "finalReleaseR8921/AggregatedAssemblies_Other.xml";
            public const string SAM_SNMP_FIRMWARE_FILE = "finalReleaseR8921/Bootload-ArtemisSam_for_snmploader.snmp.xml";
            public const string NORDIC_RF51_DFU_FIRMWARE_FILE = "finalReleaseR8921/nordic-dfu.xml";
            /// <summary>
            /// This file sits beside the plain RF51 file in the same folder, and by name it pairs
            /// with CacheKeys.NORDIC_RF51_FIRMWARE_32K_INFO.
            /// </summary>
            public const string NORDIC_RF51_DFU_FIRMWARE_FILE_32KB = "finalReleaseR8921/nordic-dfu-32k.xml";
            public const string NORDIC_RF52_DFU_FIRMWARE_FILE = "finalReleaseR8921/nordic-rf52-dfu.xml";
            public const string PRE_R8_SAM_SNMP_FIRMWARE_FILE = "finalReleaseR8921/ArtemisSam_for_snmploader.snmp.xml";
            public const string CORE_SERIAL_FIRMWARE_FILE = "finalReleaseR8921/ArtemisCoreProject.serial.xml";
            public const string SMARTMODULE_SERIAL_FIRMWARE_FILE = "finalReleaseR8921/ArtemisSmartModule.serial.xml";

            /// <summary>
            /// The _REVF set lives under "RaptorfinalRelease", the same text as
            /// FirmwareReleaseNodes.REVF_LATEST_RTM_FW.
            /// </summary>
            public const string AGGREGATED_ASSEMBLIES_FILE_FOR_PAC_PRODUCTS_REVF = "RaptorfinalRelease/Raptor_AggregatedAssemblies_PAC.xml";
            public const string AGGREGATED_ASSEMBLIES_FILE_FOR_OTHER_PRODUCTS_REVF = "RaptorfinalRelease/Raptor_AggregatedAssemblies_Other.xml";
            public const string SAM_SNMP_FIRMWARE_FILE_REVF = "RaptorfinalRelease/Raptor_Bootload-ArtemisSam_for_snmploader.snmp.xml";
            public const string PRE_R8_SAM_SNMP_FIRMWARE_FILE_REVF = "RaptorfinalRelease/ArtemisSam_for_snmploader.snmp.xml";
            public const string NORDIC_RF51_DFU_FIRMWARE_FILE_REVF = "RaptorfinalRelease/Raptor_nordic-dfu_firmware.xml";
            public const string NORDIC_RF52_DFU_BOOTLOADER_FILE_REVF = "RaptorfinalRelease/Raptor_nordic-dfu_bootloader.xml";
            public const string NORDIC_RF52_DFU_FIRMWARE_FILE_REVF = "RaptorfinalRelease/Raptor_nordic-dfu_firmware.xml";
            /// <summary>
            /// Unlike the _REVF bootloader entry above it, this name has no folder part, so
            /// whatever opens it must supply the location.
            /// </summary>
            public const string NORDIC_RF52_DFU_BOOTLOADER_FILE = "Raptor_nordic-dfu_bootloader.xml";


            /// <summary>
            /// All the _EUREKA entries are bare file names with no folder part. They are resolved
            /// against whatever base location the loading code uses.
            /// </summary>
            public const string AGGREGATED_ASSEMBLIES_FILE_FOR_PAC_PRODUCTS_REVF_EUREKA = "E-Raptor_AggregatedAssemblies_PAC.xml";
            public const string AGGREGATED_ASSEMBLIES_FILE_FOR_OTHER_PRODUCTS_REVF_EUREKA = "E-Raptor_AggregatedAssemblies_Other.xml";
            public const string PRE_R8_SAM_SNMP_FIRMWARE_FILE_REVF_EUREKA = "E-Raptor_ArtemisSam_for_snmploader.snmp.xml";
            public const string SAM_SNMP_FIRMWARE_FILE_REVF_EUREKA = "E-Raptor_Bootload-ArtemisSam_for_snmploader.snmp.xml";
            public const string NORDIC_RF51_DFU_FIRMWARE_FILE_REVF_EUREKA = "E-Raptor_nordic-dfu_firmware.xml";
            public const string NORDIC_RF52_DFU_BOOTLOADER_FILE_REVF_EUREKA = "E-Raptor_nordic-dfu_bootloader.xml";
            public const string NORDIC_RF52_DFU_FIRMWARE_FILE_REVF_EUREKA = "nordic-rf52-dfu.xml";

            /// <summary>
            /// The _STINGRAY set, together with the JSON definition file below it, lives under
            /// "ELBETOSignoReleaseR10031", the same text as
            /// FirmwareReleaseNodes.REVFSTINGRAY_LATEST_RTM_FW.
            /// </summary>
            public const string AGGREGATED_ASSEMBLIES_FILE_FOR_PAC_PRODUCTS_REVF_STINGRAY = "ELBETOSignoReleaseR10031/Stingray_ELBETO_PAC_Products_Aggregate.xml";
            public const string NORDIC_RF52_CORE_GECKO_KEYPAD_FIRMWARE_FILE_REVF_STINGRAY = "ELBETOSignoReleaseR10031/StingrayCoreGeckoKeypad_InFieldUpdate.xml";
            public const string NORDIC_RF52_CORE_GECKO_KEYPAD_FIRMWARE_FILE_REVF_STINGRAY_STEP1 = "ELBETOSignoReleaseR10031/StingrayCoreGeckoKeypad_InFieldUpdate_step1.xml";
            public const string BOOTLOAD_SAM_FIRMWARE_FILE_REVF_STINGRAY = "ELBETOSignoReleaseR10031/Stingray_Bootload-Stingray_ST33_ArtemisSam_for_snmploader.snmp.xml";
            public const string REFLASH_SAM_FIRMWARE_FILE_REVF_STINGRAY = "ELBETOSignoReleaseR10031/Stingray_ST33_ArtemisSam_for_snmploader.snmp.xml";

            // Firmware Definition Json file
            public const string FIRMWARE_DEFINITION_FILE_REVF_STINGRAY = "ELBETOSignoReleaseR10031/FirmwareDefinition.json";

            /// <summary>
            /// The _90014 entries are bare file names like the _EUREKA set. The long leaf names
            /// have to match the shipped files exactly, character for character.
            /// </summary>
            public const string SAM_SNMP_FIRMWARE_FILE_90014 = "Raptor_R9.0.0.14_Bootload-RaptorST33_ArtemisSam_for_snmploader-8ae0638ce24a-PROD-030E.snmp.xml";
            public const string PRE_R8_SAM_SNMP_FIRMWARE_FILE_90014 = "ArtemisSam_for_snmploader.snmp.xml";
            public const string NORDIC_RF51_DFU_FIRMWARE_FILE_90014 = "Raptor_R9.0.0.14_RaptorCoreProject-NRF52-8ae0638ce24a-PROD-030E.xml";
            public const string NORDIC_RF52_DFU_BOOTLOADER_FILE_90014 = "Raptor_R9.0.0.14_RaptorCoreProject_Loader-NRF52-8ae0638ce24a-PROD-030E.xml";
            public const string NORDIC_RF52_DFU_FIRMWARE_FILE_90014 = "Raptor_R9.0.0.14_RaptorCoreProject-NRF52-8ae0638ce24a-PROD-030E.xml";
            public const string AGGREGATED_ASSEMBLIES_FILE_FOR_PAC_PRODUCTS_90014 = "Raptor_R9.0.0.14_ELBETO_PAC_Products_Aggregate.xml";
            public const string AGGREGATED_ASSEMBLIES_FILE_FOR_OTHER_PRODUCTS_90014 = "Raptor_R9.0.0.14_Other_Products_Aggregate.xml";

            /// <summary>
            /// This set lives under FirmwareReleaseNodes.Zaldavel_LATEST_FW.
            /// </summary>
            public const string CORE_SERIAL_FIRMWARE_FILE_ZALDAVEL = "finalReleaseR86411/ArtemisCoreProject.serial.xml";
            /// <summary>
            /// The Zaldavel set holds four files: the core serial firmware, the SAM firmware and
            /// the two aggregated-assembly files. It has no Nordic entries.
            /// </summary>
            public const string SAM_SNMP_FIRMWARE_FILE_ZALDAVEL = "finalReleaseR86411/Bootload-ArtemisSam_for_snmploader.snmp.xml";
            public const string AGGREGATED_ASSEMBLIES_FILE_FOR_OTHER_PRODUCTS_ZALDAVEL = "finalReleaseR86411/AggregatedAssemblies_Other.xml";
            public const string AGGREGATED_ASSEMBLIES_FILE_FOR_PAC_PRODUCTS_ZALDAVEL = "finalReleaseR86411/AggregatedAssemblies_PAC.xml";

            #region Assembly Names

            #region  Common Assets

            /// <summary>
            /// Assembly handles are written all in lower case with dots. The list at
            /// EAT_STATIC_ASSEMBLIES_LIST spells assembly names in mixed case, so an ordinal string
            /// comparison between the two would not match.
            /// </summary>
            public const string MSCORLIB = "mscorlib";

            #region quarofen.artemis readers.
            /// <summary>
            /// The reader and card-edge handles extend the "quarofen.artemis" root with further
            /// dotted segments.
            /// </summary>
            public const string QUAROFEN_ARTEMIS = "quarofen.artemis";
            public const string QUAROFEN_ARTEMIS_READER = "quarofen.artemis.reader";
            public const string QUAROFEN_ARTEMIS_READER_CARD_EDGE_SEOS = "quarofen.artemis.reader.cardedge.seos";
            public const string QUAROFEN_ARTEMIS_READER_CARD_EDGE_SEOS_LIGHT = "quarofen.artemis.reader.cardedge.seoslight";
            public const string QUAROFEN_ARTEMIS_READER_CARD_EDGE_SEOS_LITE = "quarofen.artemis.reader.cardedge.seoslite";

            public const string QUAROFEN_ARTEMIS_READER_CARD_EDGE_PICOPASS = "quarofen.artemis.reader.cardedge.picopass";
            public const string QUAROFEN_ARTEMIS_READER_CARD_EDGE_DESFIRE = "quarofen.artemis.reader.cardedge.desfire";
            public const string QUAROFEN_ARTEMIS_READER_CARD_EDGE_DESFIRE_LITE = "quarofen.artemis.reader.cardedge.desfirelite";
            public const string QUAROFEN_ARTEMIS_READER_CARD_EDGE_FELICA = "quarofen.artemis.reader.cardedge.felica";
            #endregion


            #region quarofen blenode readers. 

            /// <summary>
            /// The interface and implementation handles of the same node are separate strings and
            /// differ only in their last word.
            /// </summary>
            public const string QUAROFEN_BLENODE_INTERFACE = "quarofen.blenodeinterface";
            public const string QUAROFEN_BLENODE_IMPLEMENTATION = "quarofen.blenodeimplementation";


            #endregion

            #region quarofen osdp node readers. 
            public const string QUAROFEN_OSDPNODE_IMPLEMENTATION = "quarofen.osdpnodeimplementation";

            #endregion

            #region quarofen keypadnode readers.
            public const string QUAROFEN_KEYPADNODE_IMPLEMENTATION = "quarofen.keypadnodeimplementation";
            public const string QUAROFEN_LCDNODE_IMPLEMENTATION = "quarofen.lcdnodeimplementation";
            public const string QUAROFEN_MAGSTRIPENODE_IMPLEMENTATION = "quarofen.magstripenodeimplementation";
            public const string QUAROFEN_LM3532NODE_IMPLEMENTATION = "quarofen.lm3532nodeimplementation";
            public const string QUAROFEN_SOUNDNODE_IMPLEMENTATION = "quarofen.soundnodeimplementation";
            public const string QUAROFEN_CONTACTNODE_IMPLEMENTATION = "quarofen.contactnodeimplementation";
            public const string QUAROFEN_BIONODE_IMPLEMENTATION = "quarofen.bionodeimplementation";

            #endregion

            #region quarofen lfnode readers.

            public const string QUAROFEN_LFNODE_IMPLEMENTATION = "quarofen.lfnodeimplementation";

            #endregion

            #region quarofen output node readers.
            public const string QUAROFEN_OUTPUTNODE_IMPLEMENTATION = "quarofen.outputnodeimplementation";

            #endregion

            #region quarofen oempinger node readers. 
            public const string QUAROFEN_OEMPINGER_IMPLEMENTATION = "quarofen.oempingerimplementation";

            #endregion

            #region quarofen uhfnode readers. 
            public const string QUAROFEN_UHFNODE_IMPLEMENTATION = "quarofen.uhfnodeimplementation";

            #endregion



            #region quarofen keypadnode readers.

            /// <summary>
            /// This is the interface counterpart of QUAROFEN_KEYPADNODE_IMPLEMENTATION above, kept
            /// in a separate region with the same title.
            /// </summary>
            public const string QUAROFEN_KEYPADNODE_INTERFACE = "quarofen.keypadnodeinterface";

            #endregion


            #region Debug profile

            public const string QUAROFEN_ARTEMIS_DEBUG = "quarofen.artemis.debug";

            #endregion

            #endregion


            #region AppNames of the configuration tool.

            /// <summary>
            /// App names mostly use lower case, but ELBETO_PROX_APP and DESFIRE_LYNX_APP are mixed
            /// case. Any case-sensitive lookup has to use exactly these spellings.
            /// </summary>
            public const string ICLASS_APP = "iclassapp";
            public const string CEPAS_APP = "cepasapp";
            public const string SECURE_OBJECT_APP = "secureobjectapp";
            public const string SEOS_ADMIN_APP = "seosadmincardapp";
            public const string ELBETO_PROX_APP = "ElbetoProxApp";
            public const string DESFIRE_LYNX_APP = "DESFireLynxCredentials";

            #endregion AppName of the configuration tool.



            #region Messages related to close the application once tampered. 

            /// <summary>
            /// These alert texts are English literals and not AppResources lookups, so unlike the
            /// LearnURLText strings they are not localised.
            /// </summary>
            public const string SECURITY_TITLE = "Security alert";

            public const string SECURITY_MESSAGE = "Your device has been compromised. Please contact your Administrator for further technical support.";

            public const string OK_TITLE = "OK";

            #endregion

            #endregion


            #region AppNames to switch to blackboard settings.

            /// <summary>
            /// PROX_APP and ELBETO_PROX_APP are different strings, so they name different apps for
            /// any exact-match lookup.
            /// </summary>
            public const string BLACKBOARD_APP = "blackboardapp";

            public const string PROX_APP = "proxapp";


            #endregion AppNames to switch to blackboard settings.

            #region Interface handles for the Signo Express profiles.

            //Assembly handle of the LFNode Interface
            public const string QUAROFEN_LF_NODE_INTERFACE = "quarofen.lfnodeinterface";
            #endregion

            #region One Touch profile App Shares.
            /// <summary>
            /// The field is readonly, but the List itself is not. Add, Remove or Clear called
            /// anywhere changes it for the whole process, because every caller shares this single
            /// instance. The names use mixed case, unlike the lowercase handle constants above, and
            /// include entries such as CsnOnlyApp that have no matching constant here.
            /// </summary>
            public static readonly List<string> EAT_STATIC_ASSEMBLIES_LIST = new List<string>()
            {
            "mscorlib",
            "QuaroFen.Artemis",
            "QuaroFen.Artemis.Reader",
            "QuaroFen.Artemis.Reader.CardEdge.Seos",
            "QuaroFen.BLENodeInterface",
            "SeosAdminCardApp",
            "QuaroFen.OutputNodeInterface",
            "QuaroFen.OutputNodeImplementation",
            "QuaroFen.OEMPingerInterface",
            "QuaroFen.OEMPingerImplementation",
            "QuaroFen.Artemis.Reader.CardEdge.DESFire",
            "QuaroFen.Artemis.DiversificationMethods",
            "QuaroFen.Artemis.Reader.CardEdge.DESFireAPI",
            "QuaroFen.Artemis.Reader.CardEdge.Mifare",
            "QuaroFen.Artemis.Reader.CardEdge.MifarePlus",
            "QuaroFen.Artemis.Reader.CardEdge.MifareAPI",
            "QuaroFen.Artemis.Reader.CardEdge.Picopass",
            "QuaroFen.LFNodeInterface",
            "QuaroFen.LFNodeImplementation",
            "ProxApp",
            "QuaroFen.KeypadNodeInterface",
            "iClassApp",
            "SecureObjectApp",
            "CsnOnlyApp",
            "DESFireLynxCredentials"
        };
            #endregion One Touch profile App Shares.
        }

        /// <summary>
        /// Localised link titles read from AppResources. They are static readonly and not const
        /// because a resource lookup is not a compile-time constant. Each value is fetched once,
        /// when this nested class is first initialised, and kept, so a later change to what
        /// AppResources returns does not reach these fields.
        /// </summary>
        public static class LearnURLText
        {
            public static readonly string Overview = QuaroFen.ArtemisManager.ResX.AppResources.ELBETOReaderManagerOverview;
            public static readonly string Bluetooth_and_OSDP_Upgrade_Kit_Installation_Guide = QuaroFen.ArtemisManager.ResX.AppResources.BluetoothAndOSDPUpgradeKitInstallationGuide;
            public static readonly string Reader_Configuration_and_Inspection = QuaroFen.ArtemisManager.ResX.AppResources.ReaderConfigurationAndInspection;
            public static readonly string Changing_Readers_Name = QuaroFen.ArtemisManager.ResX.AppResources.ChangingReaderName;
            public static readonly string Upgrading_Readers_Firmware = QuaroFen.ArtemisManager.ResX.AppResources.ReaderFirmwareUpdate;
            public static readonly string Full_User_Guide = QuaroFen.ArtemisManager.ResX.AppResources.FullUserGuide;
        }



        /// <summary>
        /// Localised names of six soft-charging profiles, read once like the LearnURLText strings.
        /// The member names match those of SignoSoftChargingLicenseDigestInfoR100032toR10011, which
        /// has all six. SignoSoftChargingLicenseDigestInfoR9100toR100031 has no
        /// Transparent_Profile.
        /// </summary>
        public static class SignoSoftChargingLicenseProfileName
        {
            public static readonly string Transparent_Profile = QuaroFen.ArtemisManager.ResX.AppResources.TransparentProfile;
            public static readonly string SEOS_Profile = QuaroFen.ArtemisManager.ResX.AppResources.SoftChargingSeosProfile;
            public static readonly string Smart_Profile = QuaroFen.ArtemisManager.ResX.AppResources.SmartProfile;
            public static readonly string Standard_Profile = QuaroFen.ArtemisManager.ResX.AppResources.StandardProfile;
            public static readonly string Custom_Profile = QuaroFen.ArtemisManager.ResX.AppResources.CustomProfile;
            public static readonly string Full_Profile = QuaroFen.ArtemisManager.ResX.AppResources.FullProfile;
        }
        /// <summary>
        /// The reader types offered when a template is built without a reader.
        /// </summary>
        public static class ReaderTypes
        {
            /// <summary>
            /// Unlike the localised profile names, these are fixed English literals.
            /// ICLASS_SE_MULTI_CLASS_SE is the two values above joined by " / ", so changing either
            /// of them does not update the combined entry.
            /// </summary>
            public const string ICLASS_SE = "iCLASS SE";
            public const string MULTI_CLASS_SE = "multiCLASS SE";
            public const string ICLASS_SE_MULTI_CLASS_SE = "iCLASS SE / multiCLASS SE";
            public const string SE_EXPRESS = "SE Express";
            public const string ELBETO_SIGNO = "Signo";
            public const string ELBETO_SIGNO_NO_LF = "Signo without LF";
            public const string ELBETO_SIGNO_EXPRESS = "Signo Express";
            public const string ELBETO_SIGNO_EXPRESS_TM = "Signo Express TM";
        }

        /// <summary>
        /// The soft-charging profiles offered per reader type when a template is built without a
        /// reader.
        /// </summary>
        public static class ReaderProfiles
        {
            /// <summary>
            /// The four RAPTOR_ entries line up by name with the four hex payloads in
            /// SoftChargingProfileValue and the four resource strings in
            /// SignoExpressCredentialProfile. The STINGRAY_ and Priority_ groups each offer the
            /// Seos, Smart, Standard and Custom choices.
            /// </summary>
            public const string RAPTOR_SEOS_ONLY_PROFILE = "Seos only";
            public const string RAPTOR_SEOS_MOBILE_BLE_NFC_ONLY = "Seos and mobile (BLE, NFC)";
            public const string RAPTOR_SEOS_CSN = "Seos and CSN";
            public const string RAPTOR_SEOS_MOBILE_BLE_NFC_and_CSN = "Seos, mobile (BLE, NFC) and CSN";
            public const string STINGRAY_SEOS_PROFILE = "Seos Profile";
            public const string STINGRAY_SMART_PROFILE = "Smart Profile";
            public const string STINGRAY_STANDARD_PROFILE = "Standard Profile";
            public const string STINGRAY_CUSTOM_PROFILE = "Custom Profile";
            public const string Priority_SEOS_Profile = "Priority Seos Profile";
            public const string Priority_Smart_Profile = "Priority Smart Profile";
            public const string Priority_Standard_Profile = "Priority Standard Profile";
            public const string Priority_Custom_Profile = "Priority Custom Profile";
        }

        /// <summary>
        /// The soft-charging choice of reader types that have no profile to pick.
        /// </summary>
        public const string REVE_NOT_APPLICABLE = "Not Applicable";

        /// <summary>
        /// Localised labels for the four credential profiles, read once from AppResources when this
        /// class is first initialised.
        /// </summary>
        public static class SignoExpressCredentialProfile
        {
            public static readonly string Seos_Only_Profile = QuaroFen.ArtemisManager.ResX.AppResources.SeosWithoutBLE;
            public static readonly string Seos_Ble_Profile = QuaroFen.ArtemisManager.ResX.AppResources.SeosWithBLE;
            public static readonly string Seos_Csn_Profile = QuaroFen.ArtemisManager.ResX.AppResources.SeosCSNWithoutBLE;
            public static readonly string Seos_Csn_Ble_Profile = QuaroFen.ArtemisManager.ResX.AppResources.SeosCSNWithBLE;
        }

        /// <summary>
        /// Localised names for the four Priority profiles. Their text counterparts are the
        /// Priority_ entries in ReaderProfiles.
        /// </summary>
        public static class SignoNoLFSoftChargingLicenseProfileName
        {
            public static readonly string Priority_SEOS_Profile = QuaroFen.ArtemisManager.ResX.AppResources.Priority_Seos_Profile;
            public static readonly string Priority_Smart_Profile = QuaroFen.ArtemisManager.ResX.AppResources.Priority_Smart_Profile;
            public static readonly string Priority_Standard_Profile = QuaroFen.ArtemisManager.ResX.AppResources.Priority_Standard_Profile;
            public static readonly string Priority_Custom_Profile = QuaroFen.ArtemisManager.ResX.AppResources.Priority_Custom_Profile;

        }
        public static class AssemblyLoading
        {
            /// <summary>
            /// If a payload is cut into chunks of this size, a 1300-byte assembly needs three
            /// packets: 512, 512 and 276 bytes.
            /// </summary>
            public const int LOAD_PACKET_SIZE_IN_BYTES = 512;
        }

        // These OID are copied from FW repo: SnmpOid.cs
        public static class BLE
        {
            /// <summary>
            /// These are the same hex strings as OID.PROPERTY_VERION_LIST_OID and
            /// OID.DEVICE_NAME_BLE_OID, kept as separate literals, so each copy has to be changed
            /// on its own.
            /// </summary>
            public const string DevicePropertiesVersionListOid = "030107030A1E";
            public const string DeviceNameOid = "030107030A04";
            public const string DeviceScanResponseDataOid = "030107030A03";

        }

        public static class BLEEXT
        {
            /// <summary>
            /// Two instruction byte values, held as int like the ISO7816 INS constants.
            /// </summary>
            public const int INS_E3 = 0xE3;
            public const int INS_02 = 0x02;

        }
        #region BaudRate value
        /// <summary>
        /// Baud rates are held as decimal strings, not numbers, so arithmetic or a serial-port
        /// setting needs int.Parse first. The member names start with an underscore because a C#
        /// identifier cannot begin with a digit.
        /// </summary>
        public static class BaurdRateValue
        {
            public const string _9600 = "9600";
            public const string _14400 = "14400";
            public const string _19200 = "19200";
            public const string _38400 = "38400";
            public const string _57600 = "57600";
            public const string _115200 = "115200";

        }
        #endregion

        /// <summary>
        /// Keys for cached values. Every key must be distinct, because two features sharing one key
        /// would overwrite each other's entry. The release suffix (-8604, _90010, _revF, _STINGRAY,
        /// _Zaldavel) is the only thing that separates the sets for different releases.
        /// </summary>
        public static class CacheKeys
        {
            public const string ALL_PAC_ASSEMBLY_INFO = "Assembly-PAC-Infos";
            public const string ALL_OTHER_ASSEMBLY_INFO = "Assembly-Other-Infos";
            public const string DISPATCHER_BLE_FIRMWARE_INFO = "Dispatcher-BLE-Firmware-Info";
            public const string DISPATCHER_NFC_FIRMWARE_INFO = "Dispatcher-NFC-Firmware-Info";
            public const string SMARTMODULE_FW_via_SAM_OLD_WRITE_API_INFO = "Smartmodule-via-Sam-Old-Write-Api-Firmware-Info";
            public const string SMARTMODULE_FW_via_SAM_NEW_WRITE_API_INFO = "Smartmodule-via-Sam-New-Write-Api-Firmware-Info";
            public const string SMARTMODULE_FW_via_UART_NEW_WRITE_API_INFO = "Smartmodule-via-Uart-New-Write-Api-Firmware-Info";
            public const string NORDIC_RF51_FIRMWARE_INFO = "Nordic-RF51-Firmware-Info";

            public const string NORDIC_RF51_FIRMWARE_32K_INFO = "Nordic-RF51-Firmware-32K-Info";
            public const string NORDIC_RF52_FIRMWARE_INFO = "Nordic-RF52-Firmware-Info";
            public const string NORDIC_RF52_BOOTLOADER_INFO = "Nordic-RF52-Bootloader-Info";
            public const string SAM_POST_R8_BLE_FIRMWARE_INFO = "Sam-Post-R8-BLE-Firmware-Info";
            public const string SAM_POST_R8_NFC_FIRMWARE_INFO = "Sam-Post-R8-NFC-Firmware-Info";
            public const string SAM_PRE_R8_BLE_FIRMWARE_INFO = "Sam-Pre-R8-BLE-Firmware-Info";
            public const string SAM_PRE_R8_NFC_FIRMWARE_INFO = "Sam-Pre-R8-NFC-Firmware-Info";

            // for firmware release 8604.
            public const string ALL_PAC_ASSEMBLY_INFO_8604 = "Assembly-PAC-Infos-8604";
            public const string ALL_OTHER_ASSEMBLY_INFO_8604 = "Assembly-Other-Infos-8604";
            public const string DISPATCHER_BLE_FIRMWARE_INFO_8604 = "Dispatcher-BLE-Firmware-Info-8604";
            public const string DISPATCHER_NFC_FIRMWARE_INFO_8604 = "Dispatcher-NFC-Firmware-Info-8604";
            public const string SMARTMODULE_FW_via_SAM_OLD_WRITE_API_INFO_8604 = "Smartmodule-via-Sam-Old-Write-Api-Firmware-Info-8604";
            public const string SMARTMODULE_FW_via_SAM_NEW_WRITE_API_INFO_8604 = "Smartmodule-via-Sam-New-Write-Api-Firmware-Info-8604";
            public const string SMARTMODULE_FW_via_UART_NEW_WRITE_API_INFO_8604 = "Smartmodule-via-Uart-New-Write-Api-Firmware-Info-8604";
            public const string NORDIC_RF51_FIRMWARE_INFO_8604 = "Nordic-RF51-Firmware-Info-8604";
            public const string NORDIC_RF52_FIRMWARE_INFO_8604 = "Nordic-RF52-Firmware-Info-8604";
            public const string NORDIC_RF52_BOOTLOADER_INFO_8604 = "Nordic-RF52-Bootloader-Info-8604";
            public const string SAM_POST_R8_BLE_FIRMWARE_INFO_8604 = "Sam-Post-R8-BLE-Firmware-Info-8604";
            public const string SAM_POST_R8_NFC_FIRMWARE_INFO_8604 = "Sam-Post-R8-NFC-Firmware-Info-8604";
            public const string SAM_PRE_R8_BLE_FIRMWARE_INFO_8604 = "Sam-Pre-R8-BLE-Firmware-Info-8604";
            public const string SAM_PRE_R8_NFC_FIRMWARE_INFO_8604 = "Sam-Pre-R8-NFC-Firmware-Info-8604";


            //for firmware release 90010

            public const string NORDIC_RF52_FIRMWARE_INFO_90010 = "Nordic-RF52-Firmware-Info-90010";
            public const string NORDIC_RF52_BOOTLOADER_INFO_90010 = "Nordic-RF52-Bootloader-Info-90010";
            public const string SAM_POST_R8_BLE_FIRMWARE_INFO_90010 = "Sam-Post-R8-BLE-Firmware-Info-90010";
            /// <summary>
            /// This value and SAM_POST_R8_BLE_FIRMWARE_INFO_90010 differ only in the "_" versus "-"
            /// before 90010. Normalising separators in keys would merge the two entries.
            /// </summary>
            public const string SAM_PRE_R8_BLE_FIRMWARE_INFO_90010 = "Sam-Post-R8-BLE-Firmware-Info_90010";
            public const string NORDIC_RF51_FIRMWARE_INFO_90010 = "Nordic-RF51-Firmware-Info_90010";
            /// <summary>
            /// These two keys carry the 90011 suffix even though they sit in the 90010 group. Only
            /// the exact literal text matters for lookups.
            /// </summary>
            public const string ALL_PAC_ASSEMBLY_INFO_90011 = "Assembly-PAC-Infos_90011";
            public const string ALL_OTHER_ASSEMBLY_INFO_90011 = "Assembly-Other-Infos_90011";


            // for firmware release R9 Alpha.
            public const string ALL_PAC_ASSEMBLY_INFO_REVF = "Assembly-PAC-Infos_revF";
            public const string ALL_OTHER_ASSEMBLY_INFO_REVF = "Assembly-Other-Infos_revF";
            public const string NORDIC_RF51_FIRMWARE_INFO_REVF = "Nordic-RF51-Firmware-Info_revF";
            public const string NORDIC_RF52_FIRMWARE_INFO_REVF = "Nordic-RF52-Firmware-Info_revF";
            public const string NORDIC_RF52_BOOTLOADER_INFO_REVF = "Nordic-RF52-Bootloader-Info_revF";
            public const string SAM_POST_R8_BLE_FIRMWARE_INFO_REVF = "Sam-Post-R8-BLE-Firmware-Info_revF";
            public const string SAM_POST_R8_NFC_FIRMWARE_INFO_REVF = "Sam-Post-R8-NFC-Firmware-Info_revF";
            

            //For STINGRAY
            public const string ALL_PAC_ASSEMBLY_INFO_REVF_STINGRAY = "Assembly-PAC-Infos_revF_STINGRAY";
            public const string NORDIC_RF52_CORE_ONLY_FIRMWARE_INFO_REVF_STINGRAY = "Nordic-RF52-CoreOnly-Firmware-Info_revF_STINGRAY";
            public const string NORDIC_RF52_CORE_GECKO_FIRMWARE_INFO_REVF_STINGRAY = "Nordic-RF52-CoreGecko-Firmware-Info_revF_STINGRAY";
            public const string NORDIC_RF52_CORE_GECKO_KEYPAD_FIRMWARE_INFO_REVF_STINGRAY = "Nordic-RF52-CoreGeckoKeypad-Firmware-Info_revF_STINGRAY";
            public const string NORDIC_RF52_CORE_GECKO_KEYPAD_FIRMWARE_INFO_REVF_STINGRAY_STEP1 = "Nordic-RF52-CoreGeckoKeypad-Firmware-Info_revF_STINGRAY_STEP1";
            public const string SAM_BLE_FIRMWARE_INFO_REVF_STINGRAY = "Sam-BLE-Firmware-Info_revF_STINGRAY";
            public const string SAM_NFC_FIRMWARE_INFO_REVF_STINGRAY = "Sam-NFC-Firmware-Info_revF_STINGRAY";
            // Firmware Definition Json object
            public const string FIRMWARE_DEFINITION_INFO_STRINGRAY = "firmware_definition_Info_revF_STINGRAY";

            //for Zaldavel
 
            public const string ALL_PAC_ASSEMBLY_INFO_ZALDAVEL = "Assembly-PAC-Infos_Zaldavel";
            public const string ALL_OTHER_ASSEMBLY_INFO_ZALDAVEL = "Assembly-Other-Infos_Zaldavel";
            public const string DISPATCHER_BLE_FIRMWARE_INFO_ZALDAVEL = "Dispatcher-BLE-Firmware-Info_Zaldavel";
            public const string DISPATCHER_NFC_FIRMWARE_INFO_ZALDAVEL = "Dispatcher-NFC-Firmware-Info_Zaldavel";
            public const string SAM_POST_R8_BLE_FIRMWARE_INFO_ZALDAVEL = "Sam-Post-R8-BLE-Firmware-Info_Zaldavel";
            public const string SAM_POST_R8_NFC_FIRMWARE_INFO_ZALDAVEL = "Sam-Post-R8-NFC-Firmware-Info_Zaldavel";
            public const string SMARTMODULE_FW_via_SAM_OLD_WRITE_API_INFO_ZALDAVEL = "Smartmodule-via-Sam-Old-Write-Api-Firmware-Info_Zaldavel";
            public const string SMARTMODULE_FW_via_SAM_NEW_WRITE_API_INFO_ZALDAVEL = "Smartmodule-via-Sam-New-Write-Api-Firmware-Info_Zaldavel";
            public const string SMARTMODULE_FW_via_UART_NEW_WRITE_API_INFO_ZALDAVEL = "Smartmodule-via-Uart-New-Write-Api-Firmware-Info_Zaldavel";

            /// <summary>
            /// Keys for shared, release-independent data: categories, templates, remembered
            /// credentials, and one current-release entry per release family.
            /// </summary>
            public const string CONFIG_CATEGORIES = "Configuration-Categories";

            public const string CONFIG_TEMPLATES = "Configuration-Templates";

            public const string REMEMBER_CREDENTIALS = "Remember-Credentials";

            public const string CURRENT_ASSET_RELEASE_INFO = "Current-Asset-Release-Info";

            public const string CURRENT_ASSET_RELEASE_INFO_R8604 = "Current-Asset-R8604-Release-Info";

            public const string CURRENT_ASSET_RAPTOR_RELEASE_INFO = "Current-Asset-Raptor-Release-Info";

            public const string CURRENT_ASSET_ERAPTOR_RELEASE_INFO = "Current-Asset-ERaptor-Release-Info";

            public const string CURRENT_ASSET_STINGRAY_RELEASE_INFO = "Current-Asset-Stingray-Release-Info";

            public const string CURRENT_ASSET_ZALDAVEL_RELEASE_INFO = "Current-Asset-Zaldavel-Release-Info";


            /// <summary>
            /// This is a prefix, not a full key. A complete key is formed by appending something
            /// after the dash, so keys for different items under it stay apart only if the appended
            /// parts differ.
            /// </summary>
            public const string SWITCH_TO_BOOTLOADER_MESSAGES_CACHE_PREFIX = "SwitchToBootloader-";

            public const string TAGGED_BLE_DEVICES = "Tagged-Ble-Devices";
        }

        /// <summary>
        /// Numeric card-type codes. No code 5 is defined, so a reverse lookup from the value 5
        /// finds no name here.
        /// </summary>
        public static class CardTypes
        {
            public const uint Any = 0;
            public const uint DESFire = 1;
            public const uint MIFARE = 2;
            public const uint Picopass = 3;
            public const uint Iso14443_L4 = 4;
            public const uint MIFAREPLUS = 6;
            public const uint Seos = 7;
            /// <summary>
            /// Prox is 0xFF (255), the largest value one byte can hold. Unknown is 0x100 (256), so
            /// it is the only code here that does not fit in a single byte.
            /// </summary>
            public const uint Prox = 0xFF;
            public const uint Unknown = 0x100;
        }

        public static class ConfigurationItemId
        {
            /// <summary>
            /// Identifiers for configuration items, in GUID text form. IXRAZO_DEBUG is upper case
            /// and OEM_BOARD_OPERATION_MODE mixes cases. Guid.Parse ignores case, but plain string
            /// equality does not, so string matches must use these exact spellings.
            /// </summary>
            public const string DEFAULT_LED = "d23e3d51-9ab5-4e41-87b3-a4eea83615fd";

            public const string HOLD_MODE = "0c68b710-c625-4478-8147-b62b6c83cbcc";

            public const string IXRAZO_DEBUG = "72EDEA7A-A616-4470-88C9-189AB80D8BF9";

            public const string ILLUMINATION = "e37536da-3312-4c1d-b18b-4e8c398ae1a4";

            public const string HF_SETTINGS = "5bf3a530-2533-4cbf-a7f3-3be7a7d9dc45";

            public const string OEM_BOARD_OPERATION_MODE = "79ee9583-6339-4d74-87Fd-edb1d205e36d";

            public const string ELBETO_MOB_ACCESS = "f503e1c9-f72c-4ab4-b02b-40a4c41f6bee";

            public const string KEYS = "d53ec774-aa3b-42e7-b0e3-2350bbc0af20";

            public const string MEDIA_OUTPUT = "6e87e3b7-561b-4b78-9953-211363188c9f";

            public const string CLOCK_AND_DATA = "e711e63a-478f-49f3-9f95-7c1cc0f8acd1";

            public const string OSDP = "8f3262db-0336-4dbc-8243-2a8a61b44b2f";

            public const string VISUAL_TEMPLATE_MEDIA_ACCEPTED = "0dd68fa8-57d3-4c33-a9c2-6f7c815bf210";

            public const string VISUAL_TEMPLATE_MEDIA_REFUSED = "97db89a0-08a7-4205-8ebd-19dab704a440";

            public const string VISUAL_TEMPLATE_START_REPORT = "7d4c2ab3-fe5d-47c6-b120-868307bac911";

            public const string VISUAL_TEMPLATE_END_REPORT = "c3cae33e-cab9-4213-9dfb-c3d681010aaf";

            public const string BLE_OPERATIONAL_SETTINGS_INFO = "d10f178c-bdd1-4f71-8ad0-a0daca83cde5";

            public const string CREDENTIAL_READ_AV = "86f85823-c7c0-4f47-ae27-ebe091dce1dd";

            public const string EXTERNAL_UART_SETTINGS = "c7b5315d-c941-4ef5-9e91-3af683336a64";

            public const string HOST_PROTOCOL = "01392c42-4ad8-4023-97e5-74876c31de98";

            public const string CSN_OUTPUT = "91c8fecd-a326-43ef-bb5e-ab2a85a92605";

            public const string INTELLIGENT_POWER_MANAGEMENT = "8bb5d8cc-bdaf-41c9-abcd-cb84d0f177d6";

            public const string METAL_TUNING = "98ae40fc-f33b-455c-9e00-647ad799f846";

            public const string VELOCITY_CHECKING = "0f193ce9-c7cd-41f0-8a2a-a0ee0ff54cd9";

            public const string SC_FEATUREOID = "7fa468f5-52c2-40ff-8ec8-ef941f523b7a";

            public const string ECP_TCI_VALUE = "6265867e-d781-4c11-8274-afbfadc2fe26";
            public const string ECP_MFA_MODE = "9d208d28-b709-4430-92fc-05f3b37964ee";
            public const string ECP_MODE = "4922c80b-510d-41ff-9f2b-79d46ab2bc4a";
            public const string SEOS_CARD_EDGE_KEY_SET_R8 = "efa18269-bc57-4072-8c63-d304f2504265";

            public const string KEYPAD_CONFIG = "8730b6c2-43d4-4233-b88c-fbae99fbfc61";

            public const string SIGNO_SOFT_CHARGING_PROFILE = "57db64dc-0627-4ff0-8d72-9c11ebfb0de4";

            public const string ENHANCED_KEYPAD_CONFIG = "7639ea18-aa57-11ea-bb37-0242ac130002";

            public const string ENABLE_DISABLE_PIV_SETTINGS = "b043fbbc -451b-485d-9b0f-02c811ef6eae";

            public const string DESFIRE_EV3_Configuration = "066ad690-475d-11eb-b378-0242ac130002";

            public const string DESFIRE_ProximityCheck_Configuration = "d84a70a3-6747-48af-8f83-f8daf6dfff10";

            public const string EM_PROXIMITY_OUTPUT = "4c1cee99-e02b-4d6a-84d1-244ca635f665";

            public const string CHUID_CONFIG_ID = "14ec1c74-b3d7-4790-ab56-2ecc93916cd8";


        }

        /// <summary>
        /// Folder names of the release sets. Each one is the leading segment of the matching Assets
        /// paths, for example "finalReleaseR8921" for the unsuffixed set.
        /// </summary>
        public static class FirmwareReleaseNodes
        {
            // firmware release 8604
            public const string REVE_FW_8604 = "finalRelease";

            // firmware release 8921 -Latest.
            public const string REVE_LATEST_RTM_FW = "finalReleaseR8921";

            // for firmware release R90011
            public const string REVF_LATEST_RTM_FW = "RaptorfinalRelease";

            // for firmware release R100031
            public const string REVFSTINGRAY_LATEST_RTM_FW = "ELBETOSignoReleaseR10031";


            public const string Zaldavel_LATEST_FW = "finalReleaseR86411";
        }

        /// <summary>
        /// Numeric item codes. No 0x0006 is defined, so the codes skip from 5 to 7.
        /// </summary>
        public static class ELBETOMobileAccessConfigurationitems
        {
            public const uint BLE = 0x0001;
            public const uint iCLASS = 0x0002;
            public const uint iCLASS_SR = 0x0003;
            public const uint iCLASS_SE = 0x0004;
            public const uint MIFARE_DESFire_SIO = 0x0005;
            public const uint MIFARE_DESFire_CSN = 0x0007;
            public const uint MIFARE_CLASSIC_SIO = 0x0008;
            public const uint MIFARE_CLASSIC_CSN = 0x0009;
        }

        /// <summary>
        /// Hivecodes of WhiteLabel Apps and Libraries
        /// </summary>
        public static class HiveCodes
        {
            /// <summary>
            /// These codes are held as uint because several exceed int.MaxValue (2147483647). For
            /// example, 3829917831 for the Picopass card-edge library would not fit in an int.
            /// </summary>
            public const uint CsnOnlyAppHivecode = 2270514240;
            public const uint SeosAdminCardAppHivecode = 2243138236;
            public const uint SecureObjectAppHivecode = 1283979105;

            /// <summary>
            /// //Workaround to get CPU-TPDU connection
            /// </summary>
            public const uint NativeInspectionAppHivecode = 10;

            public const uint SeosCardEdgeLibraryHivecode = 2320814002;
            public const uint SeosCardEdgeLightLibraryHivecode = 1021460734;
            public const uint SeosCardEdgeLiteLibraryHivecode = 578518809;
            public const uint DesfireCardEdgeLibraryHivecode = 2558542528;
            public const uint DesfireLiteCardEdgeLibraryHivecode = 2791723760;
            public const uint PicopassCardEdgeLibraryHivecode = 3829917831;
            public const uint MifareCardEdgeLibraryHivecode = 1796388795;

            public const uint MifarePlusCardEdgeLibraryHivecode = 2699748312;
            public const uint DesfireApiLibraryHivecode = 1684351891;
            public const uint DESFireLiteAPILibraryHivecode = 3494520855;
            public const uint MifareApiLibraryHivecode = 2808669720;

            public const uint PicopassApiLibraryHivecode = 2075381520;
            public const uint SeosApiLibraryHivecode = 1598462460;
            public const uint PcscApiLibraryHivecode = 3396547092;
            public const uint iClassApiLibraryHivecode = 1673300735;

            public const uint CepasApiLibraryHivecode = 1603164278;
            public const uint ProxApiLibraryHivecode = 2983013903;
            public const uint DorandoApiLibraryHivecode = 3480100489;
            /// <summary>
            /// Hex and decimal literals are mixed in this group. 0xC888DC80 is also above
            /// int.MaxValue, which is why the uint type matters here as well.
            /// </summary>
            public const uint AwidApiLibraryHivecode = 0xC888DC80;

            public const uint HIDproxApiLibraryHivecode = 0x7F2C3A3A;
            public const uint ELBETOMifareApiLibraryHivecode = 0xF1B1EF44;
            public const uint ChuidApiLibraryHivecode = 0x5805BAA0;
            public const uint TransactMobileCredentialHivecode = 3098945879;

            /// <summary>
            /// internal demo
            /// </summary>
            public const uint SoftchargingNativeHivecode = 0x15;
        }
        /// <summary>
        /// Document links in two parallel sets of five, with the Android entries carrying an
        /// _android suffix. The viewer prefix ends in an empty url= parameter, so a caller
        /// completes it by appending a document address. An address containing &amp; or ? would
        /// have to be escaped to stay inside that single parameter.
        /// </summary>
        public static class LearnURLValue
        {
            //Google c# lib to embbede PDFs on Webview
            public const string GooglePDFViewerURL = "http://docs.google.com/gview?embedded=true&url=";

            //IOS User guide
            public const string Overview = "https://docs.example/common/rm/userguide/ios/overview.pdf";
            public const string Changing_Readers_Configuration = "https://docs.example/common/rm/userguide/ios/reader_configuration.pdf";
            public const string Changing_Readers_Name = "https://docs.example/common/rm/userguide/ios/templates.pdf";
            public const string Upgrading_Readers_Firmware = "https://docs.example/common/rm/userguide/ios/reader_upgrade.pdf";
            public const string Full_User_Guide = "https://docs.example/common/rm/userguide/ios/complete_guide.pdf";

            //Android User guide
            public const string Overview_android = "https://docs.example/common/rm/userguide/android/overview.pdf";
            public const string Changing_Readers_Configuration_android = "https://docs.example/common/rm/userguide/android/reader_configuration.pdf";
            public const string Changing_Readers_Name_android = "https://docs.example/common/rm/userguide/android/templates.pdf";
            public const string Upgrading_Readers_Firmware_android = "https://docs.example/common/rm/userguide/android/reader_upgrade.pdf";
            public const string Full_User_Guide_android = "https://docs.example/common/rm/userguide/android/complete_guide.pdf";

        }

        /// <summary>
        /// LED colour codes run from 0 to 9 with no gaps. Default (9) and Transparent (8) are
        /// values of their own, not colours.
        /// </summary>
        public static class LedColor
        {
            public const uint Black = 0;
            public const uint Red = 1;
            public const uint Green = 2;
            public const uint Amber = 3;
            public const uint Blue = 4;
            public const uint Magenta = 5;
            public const uint Cyan = 6;
            public const uint White = 7;
            public const uint Transparent = 8;
            public const uint Default = 9;
        }

        /// <summary>
        /// Configuration object identifiers, held as hex strings. Some values appear more than once
        /// as separate literals: LED_COLOR_OID equals DEFAULT_LED_COLOR_OID_VALUE,
        /// SEOS_CARD_EDGE_KEY_SET_R8_OID equals SEOSPACS_OID_R8, and several equal entries in
        /// OSDPOID, BLE and Seos.
        /// </summary>
        public static class OID
        {
            public const string SWITCH_TO_DISPATCHER_BOOTLOADER = "0301070157";
            public const string SWITCH_TO_SNMPLOADER = "03000001";

            /// <summary>
            /// These short strings are key references, not object identifiers. The longer OSDP_SCBK
            /// entries at the end of the group are the matching OIDs.
            /// </summary>
            public const string OSDP_SCBK_DEFAULT_KEY_REF = "0501";
            public const string OSDP_SCBK_KEY_REF = "0502";

            /// <summary>
            /// These references are the same "0104" and "0100" that suffix the KCV names, which is
            /// how the check values tie to a key.
            /// </summary>
            public const string PICOPASS_BOOK0_PAGE0_DEBIT_KEY_REFERENCE = "0104";
            public const string LEGACY_PICOPASS_BOOK0_PAGE0_DEBIT_KEY_REFERENCE = "0100";

            public const string OSDP_SCBK_DEFAULT_KEY_OID = "7788995544";
            public const string OSDP_SCBK_KEY_OID = "7788995545";

            public const string HF_REGISTERS_SETTINGS_OID = "0301070305";

            public const string SEOSADMINCARDAPP_OID = "030107020E00";

            /// <summary>
            /// The same text appears as SEOS_CARD_EDGE_KEY_SET_R8_OID below and as
            /// Seos.PACS_CONFIG_OID_R8, so all three name one object and each has to be edited
            /// separately.
            /// </summary>
            public const string SEOSPACS_OID_R8 = "030107020205";

            public const string DATAMODELS_VS_PROTOCOL_TABLE_OID_R8 = "030107015F";

            public const string ICE_NUMBER_OID = "0301070138";

            public const string OEM_WHITELIST_OID = "0301070132";

            public const string MEDIA_OUTPUT_OID = "030107012A";

            /// <summary>
            /// Use this OID to read the current Bluetooth Name
            /// Firmware R8 only supports read the current BLE name OID.
            /// </summary>
            public const string DEVICE_NAME_BLE_OID = "030107030A04";

            public const string OSDP_CONFIGURATION_OID = "0301070151";
            public const string I2C_WHITELIST = "030107016D";

            public const string VISUAL_START_REPORT = "0301070134";

            public const string VISUAL_END_REPORT = "0301070135";

            public const string VISUAL_MEDIA_ACCEPTED = "030107010B";

            public const string VISUAL_MEDIA_REFUSED = "0301070126";

            public const string SEOS_VISUAL_END_REPORT = "030107020203";
            public const string SEOS_VISUAL_MEDIA_ACCEPTED = "030107020201";

            public const string CSN_OUTPUT_CONFIG = "0301070169";
            public const string INTELLIGENT_POWER_MANAGEMENT = "0301070133";

            public const string METAL_TUNING = "030107030F";
            public const string VELOCITY_CHECK = "030107012E";

            public const string DEFAULT_LED_COLOR_OID_VALUE = "030107010A";

            public const string ECPSETTINGS_ECP_TCI_VALUE = "0301070170";
            /// <summary>
            /// ECPSETTINGS_ECP_MFA_MODE and ECP_MODE_CONFIG_OID are ECPSETTINGS_ECP_TCI_VALUE with
            /// one more byte, 01 or 00, added at the end.
            /// </summary>
            public const string ECPSETTINGS_ECP_MFA_MODE = "030107017001";
            public const string SEOS_CARD_EDGE_KEY_SET_R8_OID = "030107020205";
            public const string ECP_MODE_CONFIG_OID = "030107017000";

            public const string SEOS_AIDS_ORDERED_LIST_OID = "030107020206";

            public const string KEYPAD_CONFIG_OID = "030107012F";

            public const string PIN_CONFIG_OID = "0301070159";

            public const string BLE_CENTRAL_PARAMETER_DATA_OID = "030107030A1B";

            public const string SIGNO_SOFT_CHARGING_OID = "0301070171";

            /// <summary>
            /// LED_COLOR_OID holds the same text as DEFAULT_LED_COLOR_OID_VALUE above.
            /// </summary>
            public const string LED_COLOR_OID = "030107010A";

            public const string ENHANCED_KEYPAD_CONFIG_OID = "0301070175";

            public const string PROPERTY_VERION_LIST_OID = "030107030A1E";

            public const string PRODUCT_SERIAL_NUMBER_OID = "0301070109";

            public const string DEVICE_MANAGEMENT_UUID_OID = "0301070178";

            public const string DESFIRE_EV3_OID_VALUE = "0301070140";
            public const string DESFIRE_PROXIMITYCHECK_OID_VALUE = "030107017C";
            public const string DESFIRE_SIO_FILE_SETTINGS_OID = "030107020F00";
            public const string EM_PROXIMITY_OUTPUT_FORMAT = "030107030101";

            public const string CHUID_CONFIG_OID = "0301070120";
        }
        /// <summary>
        /// Pairs of an OID and its default value for the OSDP setup. The names link each pair: an
        /// entry ending in _OID is the object and the entry ending in _VALUE is its payload.
        /// Several OIDs here equal entries in OID, for example KEYPAD_CONFIGURATION_OID and
        /// KEYPAD_CONFIG_OID.
        /// </summary>
        public static class OSDPOID
        {
            /// <summary>
            /// This Default value was taken from memory buffer - This need to make it common for Wiegand and OSDP
            /// </summary>
            public const string OPTICAL_TAMPER_CHECK_CONFIGURATION_OID = "0301070107";
            public const string OPTICAL_TAMPER_CHECK_CONFIGURATION_VALUE = "000003E805"; // 1000 Millisecond is the default value want to send.

            /// 0.192 Millisecond is the default value want to send.
            public const string EXTERNAL_UART_CONFIGURATION_OID = "030107014C";
            public const string UART_CONFIGURATION_DEFAULT_VALUE = "000025800101"; //OSDP

            /// <summary>
            /// This OID has no default value in this group, unlike EXTERNAL_UART_CONFIGURATION_OID
            /// above.
            /// </summary>
            public const string SIGNO_UART_CONFIGURATION_OID = "0301070179";

            public const string KEYPAD_CONFIGURATION_OID = "030107012F";
            /// <summary>
            /// This differs from WIEGANDOID.WIEGAND_KEYPAD_CONFIGURATION_VALUE only in the seventh
            /// byte, 04 here against 00 there.
            /// </summary>
            public const string KEYPAD_CONFIGURATION_VALUE = "050F6405040D000400000202";

            public const string STARTUP_DATA_TRANSFER_OID = "0301070150";
            public const string STARTUP_DATA_TRANSFER_VALUE = "02";

            public const string PIN_CONFIGURATION_OID = "0301070159";
            public const string PIN_CONFIGURATION_VALUE = "0004";

            public const string AUTONOMOUS_MODE_POLLING_CONFIGURATION_OID = "0301070161";
            public const string AUTONOMOUS_MODE_POLLING_CONFIGURATION_VALUE = "0000004B0000000000";

            public const string SEOS_CARDEDGE_START_REPORT_AUDIO_VISUAL_TEMPLATE_OID = "030107020202";

            public const string SEOS_CARDEDGE_START_REPORT_AUDIO_VISUAL_TEMPLATE_VALUE = "00";
            /// <summary>
            /// This equals OID.SEOS_VISUAL_END_REPORT. The OSDP default written to it is "00",
            /// while the Wiegand counterpart in WIEGANDOID is a long template string.
            /// </summary>
            public const string SEOS_CARDEDGE_END_REPORT_AUDIO_VISUAL_TEMPLATE_OID = "030107020203";

            public const string SEOS_CARDEDGE_END_REPORT_AUDIO_VISUAL_TEMPLATE_VALUE = "00";

            /// <summary>
            /// This OID has no _VALUE partner in the same spot. Its defaults are
            /// OSDP_VISUAL_TEMPLATE_ATTACK_DETECTED_VALUE below and
            /// WIEGANDOID.WEIGAND_VISUAL_TEMPLATE_ATTACK_DETECTED_VALUE.
            /// </summary>
            public const string VISUAL_TEMPLATE_ATTACK_DETECTED = "0301070128";

            public const string OSDP_REVERSE_CRC_OID = "030107030C00";
            public const string OSDP_REVERSE_CRC_VALUE = "00";

            public const string OSDP_SEOS_VISUAL_MEDIA_ACCEPTED = "030107020201";

            public const string OSDP_SEOS_VISUAL_MEDIA_ACCEPTED_VALUE = "00";

            //Template Config
            public const string OSDP_VISUAL_START_REPORT = "0301070134";
            public const string OSDP_VISUAL_START_REPORT_VALUE = "00";

            public const string OSDP_VISUAL_END_REPORT = "0301070135";
            public const string OSDP_VISUAL_END_REPORT_VALUE = "00";

            public const string OSDP_VISUAL_MEDIA_ACCEPTED = "030107010B";
            public const string OSDP_VISUAL_MEDIA_ACCEPTED_VALUE = "00";

            public const string OSDP_VISUAL_MEDIA_REFUSED = "0301070126";
            public const string OSDP_VISUAL_MEDIA_REFUSED_VALUE = "00";

            public const string OSDP_VISUAL_TEMPLATE_ATTACK_DETECTED_VALUE = "00";

            /// <summary>
            /// This is the OSDP counterpart of WIEGANDOID.WEIGAND_DEFAULT_LED_COLOR_OID_VALUE and
            /// WEIGAND_REVF_DEFAULT_LED_COLOR_OID_VALUE. All three share the same first byte and
            /// differ in the second.
            /// </summary>
            public const string OSDP_DEFAULT_LED_COLOR_OID_VALUE = "0508";

            public const string SLAVE_MODE_RF_ACTIVITY_LED_COLOR = "0301070136"; //OSDP LED Config
            public const string SLAVE_MODE_RF_ACTIVITY_LED_COLOR_VALUE = "08"; //Cyan is default color for OSDP

            /// <summary>
            /// This differs from
            /// WIEGANDOID.DEFAULT_WEIGAND_HOST_CONTROLLED_LED_MEDIA_ACCEPTED_VALUE only in its last
            /// byte, 08 here against 00 there.
            /// </summary>
            public const string DEFAULT_OSDP_HOST_CONTROLLED_LED_MEDIA_ACCEPTED_VALUE = "860108";

        }

        /// <summary>
        /// Two delay settings held as uint: Default is zero, and Delay holds the non-zero option.
        /// </summary>
        public static class OperationDelay
        {
            public const uint Default = 0;
            public const uint Delay = 1280;
        }

        public static class OperationTimeout
        {
            public const int WAIT_FOR_READER_STATE = 30000;
        }
        /// <summary>
        /// Response messages 
        /// if the user is already have SIS account / user is not registered 
        /// /user details updated successfully / update the user profile is failed
        /// or if the email already have RT account
        /// 
        /// </summary>
        public static class ResponseMessages
        {
            /// <summary>
            /// These are fixed English texts for matching or showing account-service replies.
            /// YouHaveSISAccount reads as the start of a sentence, so it could match a longer reply
            /// only through a prefix or substring test.
            /// </summary>
            public const string YouHaveSISAccount = "Email registered with";
            public const string YouAreRegisteredTech = "You are already registered as a Reader Technician.";
            public const string EmailRegistered = "Email is currently registered. Please Login.";
            public const string UserNotRegistered = "User is not registered and shall proceed with the registration";
            public const string UpdateProfileSuccess = "User information updated successfully";
            public const string UpdateProfileEmailNotFound = "Updation of user information failed as no valid user with SIS account found with the given email";
        }

        /// <summary>
        /// To define the Seos SDK combination for Standard Profile.
        /// </summary>
        public static class Seos
        {
            /// <summary>
            /// For STD Profile.
            /// </summary>
            public const string STANDARD_PACS_ADF_OID = "2B0601040181E438010102011801010202";

            /// <summary>
            /// For R8 Configuration Tool.
            /// </summary>
            public const string PACS_CONFIG_OID_R8 = "030107020205";

            /// <summary>
            /// This equals OID.SEOSADMINCARDAPP_OID, just as PACS_CONFIG_OID_R8 equals
            /// OID.SEOSPACS_OID_R8. Each copy is its own literal.
            /// </summary>
            public const string ADMIN_CONFIG_OID_R8 = "030107020E00";
        }
        /// <summary>
        /// Digest strings per soft-charging profile for one firmware range, with one member per
        /// name in SignoSoftChargingLicenseProfileName.
        /// </summary>
        public static class SignoSoftChargingLicenseDigestInfoR100032toR10011
        {
            //For My Context R100032 to R10011
            public const string Transparent_Profile = "F944DCD635F9801F7AC90A407FBC479964DEC024";
            public const string SEOS_Profile = "DD91284629382773719BCB4FACA7994C9F5AB2B6";
            public const string Smart_Profile = "29746F554CE2BF81E4BD0FA51AAC855EC0ECA9C0";
            public const string Standard_Profile = "C737650067745F5B8715AC15499465BEAA384256";
            public const string Custom_Profile = "66DBE7BA96C4BB64A6D980E6EE881D11CDF27FF2";
            public const string Full_Profile = "A64E2055CAAC78B31E777A8DE98A1FA9D609F23B";
        }

        /// <summary>
        /// This set agrees with the R100032 set on SEOS_Profile and Smart_Profile and differs on
        /// Standard, Custom and Full. It also has no Transparent_Profile, so only those last three
        /// depend on which range's set is chosen.
        /// </summary>
        public static class SignoSoftChargingLicenseDigestInfoR9100toR100031
        {
            //For R9100 to R100031
            public const string SEOS_Profile = "DD91284629382773719BCB4FACA7994C9F5AB2B6";
            public const string Smart_Profile = "29746F554CE2BF81E4BD0FA51AAC855EC0ECA9C0";
            public const string Standard_Profile = "EF6CE6DE42CD8F0DCD8A5789BE7EACB0BF06D4F6";
            public const string Custom_Profile = "33B8574864655E9E8991207091870515C3BF24A6";
            public const string Full_Profile = "9F036244A80F69614D5B9284437322BC0C43228E";
        }
        public static class SoftChargingProfileValue
        {
            /// <summary>
            /// Hex payloads for the four Seos profiles, named to match the RAPTOR_ entries in
            /// ReaderProfiles. Each string must hold an even number of hex digits to convert to
            /// whole bytes.
            /// </summary>
            public const string SEOS_ONLY_Profile = "301D300E800485B392BCA1060A01020A0115300B80044C87F761A1030A0102";
            public const string SEOS_MOBILE_BLE_NFC_ONLY = "3020300E800485B392BCA1060A01020A0115300E80044C87F761A1060A01020A0115";
            public const string SEOS_CSN = "302A300E800485B392BCA1060A01020A0115300B80044C87F761A1030A0102300B800487554C40A1030A0102";
            public const string SEOS_MOBILE_BLE_NFC_and_CSN = "302D300E800485B392BCA1060A01020A0115300E80044C87F761A1060A01020A0115300B800487554C40A1030A0102";
        }
        /// <summary>
        /// This group holds only Wiegand default values. The OIDs they go with are the matching
        /// entries in OSDPOID and OID.
        /// </summary>
        public static class WIEGANDOID
        {
            /// <summary>
            /// This Default value was taken from memory buffer - This need to make it common for Wiegand and OSDP
            /// </summary>

            public const string WIEGAND_KEYPAD_CONFIGURATION_VALUE = "050F6405040D000000000202";

            /// <summary>
            /// This is the same "0004" as OSDPOID.PIN_CONFIGURATION_VALUE, so both interfaces share
            /// one PIN default.
            /// </summary>
            public const string WIEGAND_PIN_CONFIGURATION_VALUE = "0004";

            public const string WEIGAND_VISUAL_TEMPLATE_ATTACK_DETECTED_VALUE = "860104850200C8860100850200C8860106850200C8860100850200C8860109";

            /// <summary>
            /// The Wiegand default for this setting is "03", against "08" for OSDP in
            /// OSDPOID.SLAVE_MODE_RF_ACTIVITY_LED_COLOR_VALUE. The start-report default "00"
            /// matches the OSDP one.
            /// </summary>
            public const string SLAVE_MODE_RF_ACTIVITY_LED_COLOR_VALUE = "03";
            public const string SEOS_CARDEDGE_START_REPORT_AUDIO_VISUAL_TEMPLATE_VALUE = "00";
            public const string SEOS_CARDEDGE_END_REPORT_AUDIO_VISUAL_TEMPLATE_VALUE = "870101850200968701008502004B8601028502004B8701018502009687010085020096860109";


            public const string WEIGAND_DEFAULT_LED_COLOR_OID_VALUE = "0505";//this is by default blue for wiegand
            /// <summary>
            /// This is an alternative to the value above that differs only in the second byte.
            /// Which of the two applies is decided by the caller.
            /// </summary>
            public const string WEIGAND_REVF_DEFAULT_LED_COLOR_OID_VALUE = "0501";


            public const string DEFAULT_WEIGAND_HOST_CONTROLLED_LED_MEDIA_ACCEPTED_VALUE = "860100";
        }

    }
}
