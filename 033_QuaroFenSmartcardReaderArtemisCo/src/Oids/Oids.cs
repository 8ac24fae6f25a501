/*
 * Defines hex-string identifier constants grouped by kind (configuration data, store operations,
 * key references, engine IDs, usernames, visual templates), plus OidNames, which turns an
 * identifier string into a readable label. OidNames' static constructor runs before GetOidName's
 * first call. It uses reflection to visit every type in this assembly whose namespace contains
 * ".Configuration", except OidNames itself. For each public static field it maps the field's value
 * to a label built from the field name. All classes share one map, so the first field reached for
 * a given value names it, and any later field with the same value is only logged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using System.Reflection;
using QuaroFen;

namespace QuaroFen.Smartcard.Reader.Artemis.Configuration.Oids
{
    /// <summary>
    /// Each constant is a hex string naming one configuration entry. Callers compare and
    /// concatenate these values as plain strings, so letter case and leading zeros are part of the
    /// identity. Because OidNames scans this class, each constant here also gets a label there. A
    /// new constant whose value equals an existing one only produces a duplicate warning.
    /// </summary>
    public class Data
    {
        #region Loader Version and System data
        /// <summary>
        /// Most entries in this class share the same leading digits and differ only in the tail, so
        /// a mistyped tail still yields a well-formed string and nothing here catches it.
        /// </summary>
        public const string PRODUCT_SERIAL_NUMBER = "0301070109";
        public const string SAM_VERSION = "030107010C";
        public const string CORE_VERSION = "030107010E";
        /// <summary>
        /// Identifiers in this class have different lengths, ten or twelve characters here.
        /// OidNames matches the whole string, so a shorter identifier is never treated as a prefix
        /// of a longer one.
        /// </summary>
        public const string KEYPAD_VERSION = "030107030200";
        public const string SDR_VERSION = "030107030104";
        #endregion


        #region General System Config
        public const string SIO_GENERIC_CONFIGURATION = "0301070116";
        public const string CONFIGURATION_ID = "0301070111";
        /// <summary>
        /// OidNames.OID_OEM_ADMIN_DATA_MODEL aliases this value. ProtocolEntry builds data model
        /// versus protocol bytes: each entry is a protocol tag byte, a count byte, then six bytes
        /// per model in the R3 layout or nine in the R8 layout, and a Release below R8 selects R3.
        /// Example: one protocol with two R8 models encodes to 2 + 2×9 = 20 bytes.
        /// </summary>
        public const string DATAMODELS_VS_PROTOCOLS = "0301070100";
        /// <summary>
        /// The R3 and R8 variants are separate keys and nothing in this class picks between them,
        /// so the caller must use the one that matches the layout it writes.
        /// </summary>
        public const string DATAMODELS_VS_PROTOCOLS_R3 = "0301070154";
        public const string DATAMODELS_VS_PROTOCOLS_R8 = "030107015F";
        public const string SAM_ATR_CONFIGURATION = "0301070147";
        public const string ANTIPASSBACK_CONFIGURATION = "0301070101";
        /// <summary>
        /// Like the other R83-suffixed entries, this is a distinct identifier rather than a version
        /// flag on ANTIPASSBACK_CONFIGURATION; each gets its own OidNames label.
        /// </summary>
        public const string ANTIPASSBACK_CONFIGURATION_R83 = "030107016A";
        public const string SERIAL_CONTROL_CONFIGURATION = "030107030701";
        #endregion

        #region Media specific Configuration
        public const string PICOPASS_CONFIGURATION = "0301070105";
        public const string DESFIRE_SIO_CONFIGURATION = "0301070140";
        #endregion

        #region Key Intializaiton Configuaration
        public const string KEY_ROLLING_CONFIGURATION = "0301070106";
        #endregion

        #region Datamodel cmnd specific configuration
        public const string CHUID_CONFIGURATION = "0301070120";
        public const string MEDIA_OUTPUT = "030107012A";
        public const string UPDATE_CARDS_TIMEOUT = "0301070129";
        #endregion

        #region Slave Mode configuration
        public const string ELITE_ICE_NUMBER = "0301070138";
        public const string SLAVE_ACCESS_API = "0301070127";
        #endregion

        #region Reader Output Configuration
        public const string READER_OUTPUTS_CONFIGURATION = "0301070167";
        #endregion

        #region Keypad Configuration
        public const string KEYPAD_CONFIGURATION = "030107012F";
        public const string PIN_CONFIGURATION = "0301070159";
        #endregion

        #region LM Wrapped Key Configuration
        public const string WRAPPED_KEY_PREFIX = "0301070168";
        #endregion

        #region Keypad Audio-Visual Template PWM/Base64 Encoded oids
        public const string KEYPAD_AUDIOVISUAL_TEMPLATE_CARD_PROMPT = "030107030201";
        public const string KEYPAD_AUDIOVISUAL_TEMPLATE_PIN_PROMPT = "030107030202";
        public const string KEYPAD_AUDIOVISUAL_TEMPLATE_VALID_PIN = "030107030203";
        public const string KEYPAD_AUDIOVISUAL_TEMPLATE_INVALID_PIN = "030107030204";
        public const string KEYPAD_AUDIOVISUAL_TEMPLATE_TIMEOUT_EXPIRED = "030107030205";
        public const string KEYPAD_AUDIOVISUAL_TEMPLATE_IPL_ALARM = "030107030206";
        public const string KEYPAD_AUDIOVISUAL_TEMPLATE_INVALID_FACILITY_CODE = "030107030207";
        #endregion

        #region Optical Tamper Alarm Configuration
        /// <summary>
        /// OpticalTamperConfigurationItem stores its value under this identifier as the interval in
        /// eight hex digits followed by a two-digit flag byte (0x01 oc, 0x02 inverted alive
        /// message, 0x04 OSDP). Example: interval 30 with ocEnable and osdpEnable gives "0000001E"
        /// + "05" = "0000001E05".
        /// </summary>
        public const string TAMPER_CHECK_CONFIGURATION = "0301070107";
        #endregion

        #region FIRMWARE IDs
        public const string SAM_FIRMWARE_ID = "030107010D";
        public const string CORE_FIRMWARE_ID = "030107010F";
        #endregion

        #region Store Access Configuration
        public const string RESTORE_INTERNAL_STORE_FLAG = "0301070104";
        /// <summary>
        /// All SO store operations
        /// </summary>
        public const string SO_ACCESS_PREFIX = "0301070801";
        #endregion

        #region System Monitoring
        public const string ALIVE_MESSAGE = "0301070115";
        #endregion

        #region OSDP Configuration
        /// <summary>
        /// OSDP Chicago configuration
        /// </summary>
        public const string OSDP_CONFIGURATION = "0301070151";

        /// <summary>
        /// Flag to enable Standard Offline Back Channel check for LDSS and PIV.
        /// When enabled command to Store an offline delayed CCC will be tunneled through the available OSDP backchannel.
        /// By default backchannel is disabled.
        /// </summary>
        public const string SO_CHECK_BACKCHANNEL_FLAG = "030107014A";
        #endregion

        #region SEOS Configuration
        public const string SEOS_CONFIGURATION = "030107020200";
        public const string SEOS_CONFIGURATION_R8 = "030107020205";
        public const string SEOS_ALTERNATE_CONFIGURATION = "030107020204";
        public const string SEOS_AID_LIST = "030107020206";
        #endregion
        #region AutoMode (ACTIVE/STATIONARY/SLEEP/DEEPSLEEP/) Polling configuration

        /// <summary>
        /// The old and new polling identifiers are separate entries with separate labels; nothing
        /// here maps one to the other.
        /// </summary>
        public const string AUTO_MODE_POLLING_CONFIGURATION_OLD = "030107014F";
        public const string AUTO_MODE_POLLING_CONFIGURATION_NEW = "0301070161";
        #endregion

        #region OID to create GDF file on SEOS SE

        /// <summary>
        /// Unlike the short identifiers, this is a longer dotted-style encoding that shares its
        /// start with ELBETO_KEYS_ROOT.
        /// </summary>
        public const string SEOS_GDF_OID = "2B0601040181E4380101020118010102";

        #endregion

        #region DataMapper
        /// <summary>
        /// The two mappers follow one digit pattern: mapper 1 entries end 0101, 0102, 0103 and
        /// mapper 2 entries end 0201, 0202, 0203, for map, key and random ID auth key in that
        /// order.
        /// </summary>
        public const string DATAMAPPER1_MAP = "030107070101";
        public const string DATAMAPPER2_MAP = "030107070201";
        public const string DATAMAPPER1_KEY = "030107070102";
        public const string DATAMAPPER2_KEY = "030107070202";
        public const string DATAMAPPER1_RANDOMID_AUTH_KEY = "030107070103";
        // MAD one is set as MAD_MAP prefix + one old public key
        public const string DATAMAPPER_MAD_AUTH_KEY = "030107070104";
        public const string DATAMAPPER2_RANDOMID_AUTH_KEY = "030107070203";
        #endregion

        /// <summary>
        /// OidNames.OIDM_REVOKED_OIDS_LIST aliases this value.
        /// </summary>
        public const string REVOKED_LIST = "0301070165";

        #region Project Sparta
        public const string UNIVERSAL_PROGRAMMER_COMMON = "030107070301";
        public const string PICOPASS_PROGRAMMER = "030107070302";

        /// <summary>
        /// This identifier is PICOPASS_PROGRAMMER with two more hex characters. OidNames matches
        /// whole strings, so each gets its own label.
        /// </summary>
        public const string PICOPASS_PROGRAMMER_GENUINEHIDMARKER = "03010707030201"; 
        #endregion


        #region SAM TLC PSS VALUE
        /// <summary>
        /// This Oid contains the Pubic Key (PSS) value to validate all the CT-Lite 
        /// EF value signature.
        /// </summary>

        public const string SAM_TLC_PSS = "030107014E";

        #endregion

        #region Customer keys configured through VCA
        /// <summary>
        /// PicopassKeySetBuilder appends the ICE number to this root to name the 8-length key, and
        /// the ICE number plus "FF" for the 16-length key. Example: ICE number "1234" gives
        /// "030107091234" and "030107091234FF".
        /// </summary>
        public const string CUSTOMER_KEYS_ROOT = "03010709";
        /// <summary>
        /// This value starts with ELBETO_KEYS_ROOT.
        /// </summary>
        public const string SEED2KEY_GENERATED_KEYS_ROOT = "2B0601040181E43801010201038522";
        #endregion

        #region ELBETO KEYS
        /// <summary>
        /// SO_STANDARD_ENCRYPTION_KEY and SO_STANDARD_SIGNATURE_KEY also begin with this string, so
        /// changing it here does not change them.
        /// </summary>
        public const string ELBETO_KEYS_ROOT = "2B0601040181E43801010201";
        #endregion

        #region Technology Info
        public const string HGRC_110_REGISTERS = "030107030105";
        public const string CLRC_663_REGISTERS = "0301070305";
        #endregion

        #region Upgradable Binaries
        public const string STARTUP_DATA_TRANSFER = "0301070150";
        public const string ACTIVATE_CORE_BOOTLOADER = "0301070157";

        public const string ACTIVATE_SMART_MODULE_BOOTLOADER = "030107016C";


        #endregion

        #region SNMP Loader
        /// <summary>
        /// This value and SWITCH_TO_MINILOADER are eight characters long and lack the leading
        /// digits shared by most entries here, in the same form as the StoreOperation codes.
        /// </summary>
        public const string ACTIVATE_SNMP_LOADER = "03000001";
        #endregion


        #region MagStripe Bit Pulse
        public const string MAGSTRIPE_SETTINGS = "030107015D";
        #endregion

        #region Miniloader
        //Config OID to enable miniloader & it's accessibility
        public const string SWITCH_TO_MINILOADER = "03000000";
        #endregion

        #region FIPS
        public const string BIOMETRIC_CONFIG = "030107013D";
        #endregion

        #region LF Prox
        public const string PROX_PSK = "030107030102";
        public const string PROX_PSK_SLOW_TURNON = "030107030108";
        #endregion

        #region Mifare SIO
        public const string MIFARE_SIO = "0301070122";
        #endregion

        #region ACC Tag Field Stabilization Delay
        public const string HF_FIELD_STABILIZATION_DELAY = "0301070137";
        public const string HF_SCAN_INTERPOLL_DELAY = "030107016E";
        #endregion

        #region CSN

        public const string CSN_CONFIG = "0301070130";
        /// <summary>
        /// The R8.3 CSN identifier is a separate entry from CSN_CONFIG; each gets its own OidNames
        /// label.
        /// </summary>
        public const string CSN_CONFIG_R8DOT3 = "0301070169";

        #endregion

        #region Cepas Configuration
        public const string CEPAS_CONFIG = "030107020800";
        #endregion

        #region UKPOLICE Configuration
        public const string UKPOLICE_CONFIG = "030107020900";
        #endregion

        #region PROX dedicated port and chirp control
        public const string PROX_OUTPUT = "030107030100";
        public const string PROX_ASK = "030107030101";
        public const string PROX_FSK = "030107030103";
        #endregion

        #region UHF TAGS R8.2
        public const string UHF_TAGS_CONFIG = "030107030B00";
        #endregion

        #region R8.2 SEOS project - NXP key validation related OIDs 
        public const string NXP_KEY_MASTER = "030107020D00";
        public const string NXP_KEY_VALIDATE = "030107020D01";
        public const string NXP_KEY_OCSPK = "030107020D02";

        #endregion
        #region Test Mode Configuration
        public const string TEST_MODE = "0301070160";
        #endregion

        #region wiegand configuration
        public const string WIEGAND_CONFIGURATION = "0301070113";
        /// <summary>
        /// Same split as CSN: the R83 Wiegand identifier is its own key, not a variant selected
        /// automatically.
        /// </summary>
        public const string WIEGAND_CONFIGURATION_R83 = "030107016B";
        #endregion

        #region OSDP reverse CRC Configuration
        public const string OSDP_REVERSE_CRC_ENABLED = "030107030C00"; 
        #endregion

        #region FlexSmart tags R8.3
        public const string FLEXSMART_CONFIGURATION = "030107070401";
        #endregion

        #region SO Keys
        /* Hard coded OID reference
        * id-elbeto-cryptography-ph-so-encryption-key-std OBJECT IDENTIFIER ::= { id-elbeto-ph-so-war-trophy-keys 30 1 }
        * id-elbeto-cryptography-ph-so-signature-key-std  OBJECT IDENTIFIER ::= { id-elbeto-ph-so-war-trophy-keys 30 2 }
        * id-elbeto-cryptography-ph-so-license-key-std   OBJECT IDENTIFIER ::= { id-elbeto-ph-so-war-trophy-keys 30 4 }
        */
        public const string SO_STANDARD_ENCRYPTION_KEY = "2B0601040181E438010102010C0301";
        public const string SO_STANDARD_SIGNATURE_KEY = "2B0601040181E438010102010C0201";
        public const string SO_STANDARD_LICENSE_KEY = "2B5623ED0E99417DB6F99755285178";
        #endregion

        #region SEOS/CardEdge TTL interface keyset
        /// <summary>
        /// OID used when opening the SEOS/CardEdge TTL applet with the Artemis BigData API.
        /// The default is initialized to ELBETO_Default_DEV.
        /// </summary>
        public const string SEOSADMIN_CARDEDGE_KEYSET = "030107020E00";
        #endregion

        #region Default Turn on/off LED colors
        public const string DEFAULT_LED_COLORS = "030107010A";
        #endregion

        #region Controller For Intelligent Power Management

        public const string INTELLIGENT_POWER_MANAGEMENT = "0301070133";
        #endregion

        #region Controller For Hold Mode
        public const string HOLD_MODE = "030107011A";
        #endregion

        #region UUID For OEM Whitelist
        public const string OEM_WHITELIST = "0301070132";
        #endregion

        #region Controller for Heater Functionality
        public const string HEATER_ON_TIME = "0301070139";
        #endregion

        #region External UART port on J5

        public const string EXTERNAL_UART = "030107014C";
        #endregion

        #region Controller for Movement Detection & Velocity Threshold

        public const string VELOCITY_CHECK = "030107012E";

        #endregion

        #region Controller for RF Anticollision Processing Time Deplay For SPx Readers

        public const string RF_PROCESSING_DELAY = "030107015E";

        #endregion

        #region Clock and Data Settings Configuration

        public const string CLOCK_AND_DATA_SETTINGS = "0301070166"; //SEOS R8.4.0.2
        public const string CLOCK_AND_DATA_SETTINGS_R7 = "030107011D"; //SEOS R7.3.17.4
        #endregion

        #region Controller for I2C Whitelist
        public const string I2CWHITELIST = "030107016D";
        #endregion

        #region Data Mapper Cmnd Communication Mode Configuration
        public const string DATAMAPPER_COMM_MODE_CONFIGURATION = "030107070500";
        #endregion
    }

    /// <summary>
    /// Store operation codes. OidNames re-exports several of them (DELETE, KEY_DESCRIPTION,
    /// USE_VOLATILE_STORE, ENUMERATE, EXPORT_KEY) under its own names, so changing a value here
    /// changes those aliases too.
    /// </summary>
    public class StoreOperation
    {
        public const string APPEND = "03000300";
        public const string ENUMERATE = "03000301";
        public const string USE_VOLATILE_STORE = "03000302";
        public const string DELETE = "03000303";
        public const string GET_FINAL_ENGINEID = "03000201";

        //ADMIN STORE
        public const string UPDATE_USER_ROLES = "03000304";
        /// <summary>
        /// OidNames.OIDM_KEY_DESCRIPTION_PREFIX aliases this value as the prefix for key
        /// description identifiers.
        /// </summary>
        public const string KEY_DESCRIPTION = "03000307";

        //Exports a symmetric key encrypted with the USer_KEK
        public const string EXPORT_KEY = "03000308";
    }

    /// <summary>
    /// Key references, mostly four hex characters. PicopassKeySetBuilder.Build passes them as the
    /// first argument of KeyConfigurationItem. OidNames scans this class into the same map as Data,
    /// so a reference equal to any other scanned value shares one label.
    /// </summary>
    public class KeyReference
    {
        public const string DESFIRE_SIO_READ_KEY = "0102";
        public const string DESFIRE_SIO_WRITE_KEY = "011E";
        public const string DESFIRE_SIO_STATIC_KEY = "011C";
        public const string VERAM4H_SIO_APPLICATION = "0105";
        public const string MIFARE_SIO_APPLICATION = "0107";
        public const string MIFARE_SIO_MAD_PUBLIC = "0108";

        /// <summary>
        /// Build assigns this reference, and PICOPASS_LEGACY_BOOK0_PAGE0_KMTD, only when no ICE
        /// number is set. Otherwise it passes keys generated under CUSTOMER_KEYS_ROOT in their
        /// place.
        /// </summary>
        public const string PICOPASS_SIO_APPLICATION = "0101";
        public const string PICOPASS_SIO_ROLLED_APPLICATION = "0106";
        public const string PICOPASS_LEGACY_ROLLED_BOOK0_PAGE0_DEBIT = "0104";
        /// <summary>
        /// Build always adds this reference and PICOPASS_LEGACY_BOOK0_PAGE0_KMTC first, whatever
        /// its flags and ICE number.
        /// </summary>
        public const string PICOPASS_LEGACY_ELBETO_APP_ENCRYPTION = "0103";
        /// <summary>
        /// Build adds the book 0 page 0 debit and credit references only when IncludeTransportKeys
        /// is true.
        /// </summary>
        public const string PICOPASS_LEGACY_BOOK0_PAGE0_DEBIT = "0100";
        public const string PICOPASS_LEGACY_BOOK0_PAGE0_CREDIT = "0109";
        /// <summary>
        /// Build adds pages 1 to 7 and BOOK1_PAGE0_DEBIT only when IncludeKeysForAllBooksAndPages
        /// is true. From here on, each credit reference is its debit reference plus one in hex,
        /// e.g. 010A and 010B.
        /// </summary>
        public const string PICOPASS_LEGACY_BOOK0_PAGE1_DEBIT = "010A";
        public const string PICOPASS_LEGACY_BOOK0_PAGE1_CREDIT = "010B";
        public const string PICOPASS_LEGACY_BOOK0_PAGE2_DEBIT = "010C";
        public const string PICOPASS_LEGACY_BOOK0_PAGE2_CREDIT = "010D";
        public const string PICOPASS_LEGACY_BOOK0_PAGE3_DEBIT = "010E";
        public const string PICOPASS_LEGACY_BOOK0_PAGE3_CREDIT = "010F";
        public const string PICOPASS_LEGACY_BOOK0_PAGE4_DEBIT = "0110";
        public const string PICOPASS_LEGACY_BOOK0_PAGE4_CREDIT = "0111";
        public const string PICOPASS_LEGACY_BOOK0_PAGE5_DEBIT = "0112";
        public const string PICOPASS_LEGACY_BOOK0_PAGE5_CREDIT = "0113";
        public const string PICOPASS_LEGACY_BOOK0_PAGE6_DEBIT = "0114";
        public const string PICOPASS_LEGACY_BOOK0_PAGE6_CREDIT = "0115";
        public const string PICOPASS_LEGACY_BOOK0_PAGE7_DEBIT = "0116";
        public const string PICOPASS_LEGACY_BOOK0_PAGE7_CREDIT = "0117";
        public const string PICOPASS_LEGACY_BOOK1_PAGE0_DEBIT = "0118";
        public const string PICOPASS_LEGACY_BOOK1_PAGE0_CREDIT = "0119";
        public const string PICOPASS_LEGACY_BOOK0_PAGE0_KMTD = "011A"; //rolled key diversifier (read)
        public const string PICOPASS_LEGACY_BOOK0_PAGE0_KMTC = "011B"; //rolled key diversifier (write)

        // In an issuer SIO card, the value of this key will be prefixed by the floor of the serial number / 4.
        public const string MIFARE_ELBETO_LEGACY_APPLICATION_KEY = "011D";

        public const string MIFARE_00_PCSC_KEY_OID = "0120";
        /// <summary>
        /// PCSC is two characters, shorter than the other references, so it is not in the same form
        /// as the entries above.
        /// </summary>
        public const string PCSC = "02";

        //DataMapper
        public const string DATAMAPPER1 = "0160";
        public const string DATAMAPPER2 = "0161";
        public const string DATAMAPPER1_RANDOMID_AUTH = "0162";
        public const string DATAMAPPER2_RANDOMID_AUTH = "0163";

        public const string OSDP_SCBK_D_KEY = "0501";

        public const string OSDP_SCBK_KEY = "0502";

        #region JCOP keys

        public const string JCOP_TRANSPORT_WRAPPING_KEY = "0901";
        public const string JCOP_MASTER_GP_KEY = "0902";

        #endregion

        public const string LENELDIW_KEY = "0192";

        #region NXP key validation references

        public const string NXP_KEY_MASTER = "0196";
        public const string NXP_KEY_VALIDATE = "0197";
        public const string NXP_KEY_OCPSK = "0198";
        #endregion

        #region FlexSmartTags Mifare Key references
        /// <summary>
        /// Unlike the other references, this has the twelve-character form of Data identifiers.
        /// OidNames labels it "Flexsmart Mifare Key A": the one-letter segment "A" keeps its letter
        /// and adds an empty lower-cased rest.
        /// </summary>
        public const string FLEXSMART_MIFARE_KEY_A = "030107070400";

        #endregion

    }

    /// <summary>
    /// OidNames.VAL_ENGINEID_LOCALCLEAR aliases OEM_ADMIN_ENGINEID.
    /// </summary>
    public class EngineIds
    {
        public const string SLE88_GENESIS_ENGINEID = "2B0601040181E438010103050601";
        public const string OEM_ADMIN_ENGINEID = "03010705";
    }

    /// <summary>
    /// OidNames aliases OEM_ADMIN_USERNAME as VAL_USERNAME_OEM and ELBETO_ADMIN_USERNAME as
    /// VAL_USERNAME_QUAROFEN.
    /// </summary>
    public class Usernames
    {
        public const string SLE88_GENESIS_USERNAME = "2B0601040181E4380101040804";
        public const string ELBETO_ADMIN_USERNAME = "2B0601040181E438010104080F";
        public const string OEM_ADMIN_USERNAME = "03010704";
    }

    /// <summary>
    /// These share the Data digit prefix and go into the same OidNames map, so a value equal to a
    /// Data constant would give only one of the two names.
    /// </summary>
    public class VisualTemplates
    {
        public const string START_REPORT = "0301070134";
        public const string END_REPORT = "0301070135";

        public const string MEDIA_REJECTED = "0301070126";
        public const string MEDIA_ACCEPTED = "030107010B";

        public const string SYSTEM_START = "0301070114";
        public const string TAMPER_EVENT = "030107013A";
        public const string PROCESSING_ERROR = "030107013B";
        public const string DUPLICATE_UPDATE = "0301070141";
        public const string ATTACK_DETECTED = "0301070128";
        public const string PERIPHERAL_DETECTED = "0301070306";


    }

    /// <summary>
    /// Holds alias constants for values defined elsewhere, and a lookup table built once by
    /// reflection that GetOidName reads.
    /// </summary>
    public class OidNames
    {
        /// <summary>Value of a key item whose key is taken from the SDI key store.</summary>
        public const string VAL_INTERNAL_KEY = "INTERNAL";
        /// <summary>
        /// The scan skips OidNames, so these aliases add no entries of their own. Looking up
        /// VAL_INTERNAL_DELETE_VALUE returns the StoreOperation label, "Delete [03000303]".
        /// </summary>
        public const string VAL_INTERNAL_DELETE_VALUE = StoreOperation.DELETE;
        public const string VAL_USERNAME_OEM = Usernames.OEM_ADMIN_USERNAME;
        public const string VAL_USERNAME_QUAROFEN = Usernames.ELBETO_ADMIN_USERNAME;
        public const string VAL_ENGINEID_LOCALCLEAR = EngineIds.OEM_ADMIN_ENGINEID;
        /// <summary>Prefix of the identifier holding the description of a key.</summary>
        public const string OIDM_KEY_DESCRIPTION_PREFIX = StoreOperation.KEY_DESCRIPTION;
        /// <summary>Prefix of an identifier kept in the volatile store.</summary>
        public const string OIDM_RAM_PREFIX = StoreOperation.USE_VOLATILE_STORE;
        public const string OIDM_VOLATILE_ENUM_START = StoreOperation.ENUMERATE;
        public const string OIDM_OEM_ADMIN_EXPORT_SECRET = StoreOperation.EXPORT_KEY;
        public const string OIDM_REVOKED_OIDS_LIST = Data.REVOKED_LIST;
        /// <summary>
        /// Because the scan skips this class, a value defined only here, like this one or
        /// VAL_INTERNAL_KEY, comes back from GetOidName unchanged.
        /// </summary>
        public const string OIDM_OEM_QUAROFEN_DYNMC_AUTHNTCTR = "0301070170";
        public const string OID_OEM_ADMIN_DATA_MODEL = Data.DATAMODELS_VS_PROTOCOLS;
        public const string OID_OEM_ADMIN_USBHID_MOC_MODE = Data.MEDIA_OUTPUT;

        /// <summary>
        /// The logger is named after OidNames and records duplicate identifiers and load failures
        /// during the scan.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private static readonly object syncRoot = new object();
        /// <summary>
        /// The map is keyed by exact identifier string with ordinal string comparison. It is filled
        /// in the static constructor and only read afterwards, by GetOidName.
        /// </summary>
        private static Dictionary<string, string> oidMap;

        /// <summary>
        /// The runtime runs a static constructor at most once, before the first call to GetOidName.
        /// Reading a const alias is inlined and does not trigger it.
        /// </summary>
        static OidNames()
        {
            lock (syncRoot)
            {
                // If the map already exists, the scan is not repeated.
                if (null != oidMap)
                    return;
                else
                    oidMap = new Dictionary<string, string>();

                // The map is created before the try, so a failure part way through leaves the
                // entries added so far, and GetOidName still works with them.
                try
                {
                    // GetTypes covers the whole assembly. If it throws, nothing is added and the
                    // catch leaves an empty map.
                    Assembly thisAssembly = Assembly.GetAssembly(typeof(OidNames));
                    Type[] typesInArtemisNamespace = thisAssembly.GetTypes();
                    //Fill the list of known OIDs
                    foreach (Type type in typesInArtemisNamespace)
                    {
                        //Limit to .Configuration classes only
                        if ((type.Namespace != null) && (type.Namespace.Contains(".Configuration")) && (type != typeof(OidNames)))
                        {
                            // Without FlattenHierarchy, only public static fields declared on the
                            // type itself are returned, and const fields count as such. Instance
                            // fields, like those of OSDP, are skipped, so configuration classes
                            // contribute only their constants.
                            FieldInfo[] fieldsInTheType = type.GetFields(BindingFlags.Public | BindingFlags.Static);
                            //foreach all attributes in the types         
                            foreach (FieldInfo fieldProperty in fieldsInTheType)
                            {
                                // GetValue(null) reads a static value, and ToString makes it the
                                // key. Any exception here ends the whole scan in the catch below.
                                string oid = fieldProperty.GetValue(null).ToString();
                                // The first field reached for a value names it. Later fields with
                                // the same value keep nothing but a warning.
                                if (!oidMap.ContainsKey(oid))
                                {
                                    //from OID constant name we can 'derive' default name from constant string e.g. HF_SCAN_INTERPOLL_DELAY --> Hf Scan Interpoll Delay
                                    string name = string.Join(" ", fieldProperty.Name.Split('_')
                                                    .Select(x => x[0] + x.Substring(1).ToLower()));

                                    // Example: DATAMAPPER1_RANDOMID_AUTH_KEY splits into four
                                    // parts and is stored as "Datamapper1 Randomid Auth Key".
                                    oidMap.Add(oid, name);
                                }
                                else
                                {
                                    // The duplicate's own field name is dropped, and only the
                                    // identifier is logged.
                                    log.WarnFormat("Duplicate OID: [{0}]", oid);
                                }
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    // The error is logged and swallowed, so the type still initialises and lookups
                    // return whatever was mapped.
                    log.Error("Data could not be loaded: ", e);
                    if (null == oidMap)
                        oidMap = new Dictionary<string, string>();
                }
            }
        }

        /// <summary>
        /// Returns "label [oid]" for a known identifier and the input unchanged otherwise. Example:
        /// "0301070107" gives "Tamper Check Configuration [0301070107]", while "0301070107 " with a
        /// trailing space is returned as is. A null argument makes Dictionary throw
        /// ArgumentNullException.
        /// </summary>
        public static string GetOidName(string oid)
        {
            if (oidMap.ContainsKey(oid))
                return string.Format("{0} [{1}]", oidMap[oid], oid);
            else
                return oid;
        }
    }
}
