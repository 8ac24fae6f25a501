/*
 * Defines the byte- and int-backed enumerations that the configuration code uses for reader
 * settings: LED colours, configuration data types, output formats, card types, release codes,
 * counters, key identifiers and secure-channel key types. Several types give a second name to an
 * existing value, so two names can map to the same number. Some types use single-bit values that
 * can be combined with OR. Where a member carries a Description or DecimalValue attribute, that
 * attribute holds display text or a number separate from the underlying code. Members without
 * explicit values are numbered from zero in declaration order.
 */
using System;
using System.ComponentModel;

namespace QuaroFen.Smartcard.Reader.Artemis.Configuration
{
    /// <summary>
    /// Byte-backed, so a cast from a byte gives the colour code directly. Codes 0x00 to 0x09 are
    /// distinct, and the last three members reuse Amber and Blue.
    /// </summary>
    public enum LedColor : byte
    {
        /// <summary>
        /// The Description gives Black the display text Off, while its code stays 0x00.
        /// </summary>
        [Description("Off")]
        Black = 0x00,
        Red = 0x01,
        Green = 0x02,
        Amber = 0x03,
        Blue = 0x04,
        Magenta = 0x05,
        Cyan = 0x06,
        White = 0x07,
        Transparent = 0x08,
        Default = 0x09,
        /// <summary>
        /// Orange and RF_Card_Activity_Proximity_Sign_Yellow both equal Amber (0x03), and
        /// RF_Card_Activity_Proximity_Sign_Blue equals Blue (0x04). Because the values are equal,
        /// Enum.ToString on 0x03 may return any of those names, so compare values rather than
        /// names.
        /// </summary>
        Orange = Amber,
        RF_Card_Activity_Proximity_Sign_Yellow = Amber,
        RF_Card_Activity_Proximity_Sign_Blue = Blue
    }

    /// <summary>
    /// Int-backed codes 0x00 to 0x0D, one for each way a configuration item's value can be typed.
    /// The blank lines group flags, enums, plain numbers and key material.
    /// </summary>
    public enum ConfigDataType
    {
        Custom = 0x00,

        Bool = 0x01,

        /// <summary>
        /// The three Flag members differ only by width: byte, ushort and uint.
        /// </summary>
        ByteFlag = 0x02,
        UShortFlag = 0x03,
        UIntFlag = 0x04,

        /// <summary>
        /// ByteEnum and UIntEnum likewise differ only by width.
        /// </summary>
        ByteEnum = 0x05,
        UIntEnum = 0x06,

        HexString = 0x07,
        UInt = 0x08,
        Byte = 0x09,
        UShort = 0x0A,

        /// <summary>
        /// The last three codes cover key material: a reference to a key, a key and a public key.
        /// </summary>
        KeyReference = 0x0B,
        Key = 0x0C,
        PublicKey = 0x0D
    }

    /// <summary>
    /// Byte-backed format codes. No member has code 0x01, so (AskFormat)1 is not a defined value
    /// and Enum.IsDefined returns false for it.
    /// </summary>
    public enum AskFormat : byte
    {
        Raw40bit = 0x00,
        Wiegand32bit = 0x02,
        Wiegand26bit = 0x03,
        ABA10digitBCD = 0x04,
        Wiegand42bit = 0x05,
        Wiegand34bit = 0x06,
        /// <summary>
        /// The flipped members keep the 42- and 34-bit widths of codes 0x05 and 0x06 under separate
        /// codes 0x07 and 0x08.
        /// </summary>
        Wiegand42bitflipped = 0x07,
        Wiegand34bitflipped = 0x08
    }

    /// <summary>
    /// The CSN Model
    /// </summary>
    public enum CsnConfigurationModel
    {
        /// <summary>
        /// Default and MSB_32 both have value 0, so a zero value stands for either name, and
        /// Enum.ToString on it may return either one.
        /// </summary>
        Default = 0x0,
        
        /// <summary>
        /// The CSN is exported as an 32-bit integer with the most significant
        /// byte first.
        /// </summary>
        MSB_32 = 0x0,

        /// <summary>
        /// The CSN is exported as a 32-bit integer with the least significat 
        /// byte first.
        /// </summary>
        LSB_32 = 0x1,
        
        /// <summary>
        /// Codes from 0x02 to 0x09 follow on without gaps. Together with the two zero-valued names
        /// and LSB_32, the type covers 0x00 to 0x09.
        /// </summary>
        Facility_16_P = 0x02,
        MSB_32_P = 0x03,
        MSB_40_CRC = 0x04,
        Std_37 = 0x05,

        MSB_56 = 0x06,
        
        MSB_64 = 0x07,

        LSB_24_P = 0x08,
        
        LSB_56 = 0x09
    }

    /// <summary>
    /// Byte-backed. Prox sits at 0xFF, outside the run 0x00 to 0x07 used by the other distinct
    /// members, so sorting by value puts it last even though it is declared fourth.
    /// </summary>
    public enum CardType : byte
    {
        /// <summary>
        /// The any.
        /// </summary>
        Any = 0x00,

        /// <summary>
        /// The DES fire.
        /// </summary>
        DESFire = 0x01,

        /// <summary>
        /// The MIFARE.
        /// </summary>
        MIFARE = 0x02,

        /// <summary>
        /// The prox.
        /// </summary>
        Prox = 0xFF,

        /// <summary>
        /// The pico pass.
        /// </summary>
        Picopass = 0x03,

        /// <summary>
        /// The iso14443_ l4.
        /// </summary>
        Iso14443_L4 = 0x04,

        /// <summary>
        /// The contact.
        /// </summary>
        Contact = 0x05,

        /// <summary>
        /// The MIFARE Plus
        /// </summary>
        MIFAREPlus = 0x06,

        /// <summary>
        /// The SEOS
        /// </summary>
        SEos = 0x07,

        /// <summary>
        /// These four names alias existing values: All_RF_Card_Types is Any (0x00),
        /// CL_RF_Type_A_Only is MIFARE (0x02), IClass is Picopass (0x03) and
        /// CL_RF_Type_A_ISO14443_4 is Iso14443_L4 (0x04).
        /// </summary>
        All_RF_Card_Types = Any,
        CL_RF_Type_A_Only = MIFARE,
        IClass = Picopass,
        CL_RF_Type_A_ISO14443_4 = Iso14443_L4
    }

    /// <summary>
    /// Each member is a single bit from 0x04 to 0x40, so several can be OR-ed into one byte; for
    /// example, appendFascn | appendGUID gives 0x0C. The type has no member for the low bits 0x01
    /// and 0x02 or for 0x00.
    /// </summary>
    public enum FipsOuput : byte
    {
        /// <summary>
        /// The append fascn.
        /// </summary>
        appendFascn = 0x04,     // Append a FASC-N identity to the standard CHUID secure identity

        /// <summary>
        /// The append GUID.
        /// </summary>
        appendGUID = 0x08,      // Append a GUID identity to the standard CHUID secure identity

        /// <summary>
        /// Append an expiration date identity to the standard CHUID secure identity
        /// </summary>
        appendExpiration = 0x10,    // Append an expiration date identity to the standard CHUID secure identity

        /// <summary>
        /// The GSA75bit.
        /// </summary>
        GSA75bit = 0x20,  // Return a GSA75BIT secure identity

        /// <summary>
        /// The AMAG58.
        /// </summary>
        AMAG58 = 0x40     // Return an AMAG58 secure identity
    }

    /// <summary>
    /// Single-bit options 0x01 to 0x20 that can be OR-ed together, with none as 0x00 meaning no
    /// option set. For example, removeParity | truncate64b gives 0x12, and an option is tested by
    /// masking, as in (value &amp; FascnFormat.removeParity) != 0.
    /// </summary>
    public enum FascnFormat : byte
    {
        guidFallback = 0x20,
        removeParity = 0x10,
        removeOverhead = 0x08,
        reverseNibble = 0x04,
        truncate64b = 0x02,
        truncate40b = 0x01,
        none = 0x00
    }

    /// <summary>
    /// Byte-backed version codes 0x01 and 0x02. There is no zero member, so
    /// default(OSDPSpecVersion) is 0 and matches neither name.
    /// </summary>
    public enum OSDPSpecVersion : byte
    {
        /// <summary>
        /// The spec_1.
        /// </summary>
        [Description("SPEC_1")]
        SPEC_1 = 0x01,

        /// <summary>
        /// The spec_2.
        /// </summary>
        [Description("SPEC_2")]
        SPEC_2 = 0x02,
    }

    /// <summary>
    /// Single-bit options in one byte, with None as 0x00. For example, ReportOnAccepted |
    /// PositiveAudioVisualFeedback gives 0x03, and each member is tested by masking its own bit.
    /// </summary>
    public enum OperationFlags : byte
    {
        None = 0x00,
        ReportOnAccepted = 0x01,
        PositiveAudioVisualFeedback = 0x02,
        NegativeAudioVisualFeedback = 0x04,
        Mifare_Classic_Authentication_Enabled = 0x08,
        Mifare_Senior_Card_IDs_Enabled = 0x10,
        Wiegand_Facility_Code_Enabled = 0x20
    }

    /// <summary>
    /// Byte codes run from 0 to 15 in the same order as the DecimalValue numbers, so comparing
    /// codes orders releases the same way as comparing their numbers. Any is 0xFF and sorts after
    /// all of them.
    /// </summary>
    public enum Release : byte
    {
        [DecimalValue(0.0)]
        [Description("Unknown")]
        Unknown = 0,
        [DecimalValue(1.0)]
        [Description("1.0")]
        R1 = 1,
        [DecimalValue(2.0)]
        [Description("2.0")]
        R2 = 2,
        [DecimalValue(3.0)]
        [Description("3.0")]
        R3 = 3,
        /// <summary>
        /// Release3 is an alias of R3, with code 3 and the same attributes, so either name gives
        /// the same value.
        /// </summary>
        [DecimalValue(3.0)]
        [Description("3.0")]
        Release3 = R3,
        [DecimalValue(4.0)]
        [Description("4.0")]
        R4 = 4,
        [DecimalValue(5.0)]
        [Description("5.0")]
        R5 = 5,
        [DecimalValue(6.0)]
        [Description("6.0")]
        R6 = 6,
        [DecimalValue(7.0)]
        [Description("7.0")]
        R7 = 7,
        [DecimalValue(8.0)]
        [Description("8.0")]
        R8 = 8,
        /// <summary>
        /// From here on the code no longer equals the release number: R8_1 has code 9 but
        /// DecimalValue 8.1.
        /// </summary>
        [DecimalValue(8.1)]
        [Description("8.1")]
        R8_1 = 9,
        [DecimalValue(8.2)]
        [Description("8.2")]
        R8_2 = 10,
        [DecimalValue(8.3D)]
        [Description("8.3")]
        R8_3 = 11,
        /// <summary>
        /// R8_3_1 and R8_3_2 carry DecimalValue 8.31 and 8.32, while their Descriptions are 8.3.1
        /// and 8.3.2, so a three-part release is held as a two-place decimal. As numbers, 8.31 and
        /// 8.32 still fall between 8.3 and 8.4, matching codes 11 to 14.
        /// </summary>
        [DecimalValue(8.31D)]
        [Description("8.3.1")]
        R8_3_1 = 12,
        [DecimalValue(8.32D)]
        [Description("8.3.2")]
        R8_3_2 = 13,
        [DecimalValue(8.4D)]
        [Description("8.4")]
        R8_4 = 14,
        [DecimalValue(9.0)]
        [Description("9.0")]
        R9 = 15,
        /// <summary>
        /// Any uses 0xFF, the top byte value, and DecimalValue 255.0, which keeps it above every
        /// listed release in both code and number.
        /// </summary>
        [DecimalValue(255.0)]
        [Description("Any")]
        Any = 0xFF
    }

    /// <summary>
    /// Int-backed; Volatile is 0, so a StorageType left at its default value means Volatile.
    /// </summary>
    public enum StorageType
    {
        Volatile = 0x00,
        Persistent = 0x01
    }

    /// <summary>
    /// The supported counters.
    /// </summary>
    public enum CounterType : int
    {
        /// <summary>
        /// PIVMAN DATA OID - Legacy iClass Application - Genuine
        /// </summary>
        PICOPASS_LEGACY_APP_GENUINE = 0x01,

        /// <summary>
        /// Elite - Legacy iClass Application - Genuine
        /// </summary>
        PICOPASS_LEGACY_APP_ELITE_GENUINE = 0x03,

        /// <summary>
        /// PIVMAN DATA OID - iClass Secure Object - Genuine
        /// </summary>
        PICOPASS_SO_GENUINE = 0x05,

        /// <summary>
        /// Elite - iClass SO - Genuine
        /// </summary>
        PICOPASS_SO_ELITE_GENUINE = 0x07,

        /// <summary>
        /// PIVMAN DATA OID - iClass Custom Block Transfer - Genuine
        /// </summary>
        PICOPASS_CUSTOM_DATA_GENUINE = 0x09,

        /// <summary>
        /// PICOPASS_KEY_ROLLING starts a run of consecutive codes that continues without gaps up to
        /// SmokeKeyCounter at 0x25. The codes before it are only the odd values 0x01 to 0x09.
        /// </summary>
        PICOPASS_KEY_ROLLING = 0x0A,

        /// <summary>
        /// In the MIFARE, DESFire and Seos groups, each plain counter is followed by its GENUINE
        /// counterpart one code higher; for example, MIFARE_LEGACY_APP is 0x0B and
        /// MIFARE_LEGACY_APP_GENUINE is 0x0C.
        /// </summary>
        MIFARE_LEGACY_APP = 0x0B,
        
        /// <summary>
        /// PIVMAN DATA OID - MIFARE Legacy App - Genuine
        /// </summary>
        MIFARE_LEGACY_APP_GENUINE = 0x0C,

        MIFARE_SO = 0x0D,
        
        /// <summary>
        /// PIVMAN DATA OID - MIFARE SO - Genuine
        /// </summary>
        MIFARE_SO_GENUINE = 0x0E,

        MIFARE_SO_ELITE = 0x0F,
        
        /// <summary>
        /// PIVMAN DATA OID - MIFARE SO Elite - Genuine
        /// </summary>
        MIFARE_SO_ELITE_GENUINE = 0x10,

        MIFARE_CUSTOM_DATA = 0x11,
        
        /// <summary>
        /// PIVMAN DATA OID - MIFARE Custom Block Transfer - Genuine
        /// </summary>
        MIFARE_CUSTOM_DATA_GENUINE = 0x12,

        /// <summary>
        /// Each card family's group ends with its KEY_ROLLING counter: 0x13 here, 0x1A for DESFire,
        /// 0x21 for Seos and 0x0A for Picopass.
        /// </summary>
        MIFARE_KEY_ROLLING = 0x13,

        DESFIRE_SO = 0x14,
        
        /// <summary>
        /// PIVMAN DATA OID - DESfire SO - Genuine
        /// </summary>
        DESFIRE_SO_GENUINE = 0x15,

        DESFIRE_SO_ELITE = 0x16,
        
        /// <summary>
        /// PIVMAN DATA OID - DESFire SO Elite - Genuine
        /// </summary>
        DESFIRE_SO_ELITE_GENUINE = 0x17,

        DESFIRE_CUSTOM_DATA = 0x18,
        
        /// <summary>
        /// PIVMAN DATA OID - DESfire Custom Block Transfer - Genuine
        /// </summary>
        DESFIRE_CUSTOM_DATA_GENUINE = 0x19,

        DESFIRE_KEY_ROLLING = 0x1A,

        SEOS_SO = 0x1B,
        
        /// <summary>
        /// PIVMAN DATA OID - Seos SO - Genuine
        /// </summary>
        SEOS_SO_GENUINE = 0x1C,

        SEOS_SO_ELITE = 0x1D,
        
        /// <summary>
        /// PIVMAN DATA OID - Seos SO Elite - Genuine
        /// </summary>
        SEOS_SO_ELITE_GENUINE = 0x1E,

        SEOS_CUSTOM_DATA = 0x1F,
        
        /// <summary>
        /// PIVMAN DATA OID - Seos Custom Block Transfer - Genuine
        /// </summary>
        SEOS_CUSTOM_DATA_GENUINE = 0x20,

        SEOS_KEY_ROLLING = 0x21,

        /// <summary>
        /// The last four codes, 0x22 to 0x25, stand alone and do not follow the plain and GENUINE
        /// pairing above.
        /// </summary>
        CONFIG_CARD = 0x22,

        /// <summary>
        /// PIVMAN DATA OID - Prox - Genuine
        /// </summary>
        PROX_GENUINE = 0x23,

        MIFARE_SO_APP_CRED_GENUINE_CUST_DATA = 0x24,

        SmokeKeyCounter = 0x25
    }

    /// <summary>
    /// Members have no explicit values, so ELBETOInternal is 0 and CustomerFacing is 1; reordering
    /// them swaps those numbers.
    /// </summary>
    public enum ViewMode
    {
        ELBETOInternal,
        CustomerFacing
    }

    /// <summary>
    /// Implicit values 0 to 7 in declaration order, with Local as the default 0. Adding a member
    /// anywhere but the end shifts the values of every member after it.
    /// </summary>
    public enum ConfigurationMode
    {
        Local,
        LocalClear,
        SDI,
        ONLINE,
        Secure,
        Read,
        DevelopmentMode,
        BIO_LEGACY
    }

    /// <summary>
    /// No member has an explicit value, so each number is the member's position counting from 0:
    /// ICLASS_DEFAULT_INSIDE_TRANSPORT_DEBIT_KEY is 0 and SO_ENCRYPTION_KEY is 22. Inserting or
    /// reordering members changes the numbers of all later members, so a stored numeric value would
    /// then name a different key.
    /// </summary>
    public enum KeyIdentifier
    {
        /// <summary>
        /// Each Description repeats its member name exactly, and the type has no aliases, so the
        /// attribute text matches what ToString returns.
        /// </summary>
        [Description("ICLASS_DEFAULT_INSIDE_TRANSPORT_DEBIT_KEY")]
        ICLASS_DEFAULT_INSIDE_TRANSPORT_DEBIT_KEY,

        [Description("ICLASS_DEFAULT_INSIDE_TRANSPORT_CREDIT_KEY")]
        ICLASS_DEFAULT_INSIDE_TRANSPORT_CREDIT_KEY,

        [Description("ICLASS_LEGACY_APP_ENCRYPTION_KEY")]
        ICLASS_LEGACY_APP_ENCRYPTION_KEY,

        [Description("ICLASS_LEGACY_APP_AUTHENTICATION_KEY")]
        ICLASS_LEGACY_APP_AUTHENTICATION_KEY,

        [Description("ICLASS_SO_ONLY_AUTHENTICATION_KEY")]
        ICLASS_SO_ONLY_AUTHENTICATION_KEY,

        /// <summary>
        /// Book 0 pages 0 to 7 each get a KD and a KC member, KD first, which gives the numbers 5
        /// to 20.
        /// </summary>
        [Description("ICLASS_BOOK0_PAGE0_KD")]
        ICLASS_BOOK0_PAGE0_KD,

        [Description("ICLASS_BOOK0_PAGE0_KC")]
        ICLASS_BOOK0_PAGE0_KC,

        [Description("ICLASS_BOOK0_PAGE1_KD")]
        ICLASS_BOOK0_PAGE1_KD,

        [Description("ICLASS_BOOK0_PAGE1_KC")]
        ICLASS_BOOK0_PAGE1_KC,

        [Description("ICLASS_BOOK0_PAGE2_KD")]
        ICLASS_BOOK0_PAGE2_KD,

        [Description("ICLASS_BOOK0_PAGE2_KC")]
        ICLASS_BOOK0_PAGE2_KC,

        [Description("ICLASS_BOOK0_PAGE3_KD")]
        ICLASS_BOOK0_PAGE3_KD,

        [Description("ICLASS_BOOK0_PAGE3_KC")]
        ICLASS_BOOK0_PAGE3_KC,

        [Description("ICLASS_BOOK0_PAGE4_KD")]
        ICLASS_BOOK0_PAGE4_KD,

        [Description("ICLASS_BOOK0_PAGE4_KC")]
        ICLASS_BOOK0_PAGE4_KC,

        [Description("ICLASS_BOOK0_PAGE5_KD")]
        ICLASS_BOOK0_PAGE5_KD,

        [Description("ICLASS_BOOK0_PAGE5_KC")]
        ICLASS_BOOK0_PAGE5_KC,

        [Description("ICLASS_BOOK0_PAGE6_KD")]
        ICLASS_BOOK0_PAGE6_KD,

        [Description("ICLASS_BOOK0_PAGE6_KC")]
        ICLASS_BOOK0_PAGE6_KC,

        [Description("ICLASS_BOOK0_PAGE7_KD")]
        ICLASS_BOOK0_PAGE7_KD,

        [Description("ICLASS_BOOK0_PAGE7_KC")]
        ICLASS_BOOK0_PAGE7_KC,

        [Description("ICLASS_BOOK1_PAGE0_KD")]
        ICLASS_BOOK1_PAGE0_KD,

        [Description("SO_ENCRYPTION_KEY")]
        SO_ENCRYPTION_KEY,

        [Description("SO_SIGNING_KEY")]
        SO_SIGNING_KEY,

        [Description("SO_LICENSE_KEY")]
        SO_LICENSE_KEY,

        [Description("SNMP_AUTHENTICATION_KEY")]
        SNMP_AUTHENTICATION_KEY,

        [Description("SNMP_PRIVACY_KEY")]
        SNMP_PRIVACY_KEY,

        //Common
        [Description("JCOP_TRANSPORT_KEY")]
        JCOP_TRANSPORT_KEY,

        //Desfire
        [Description("DESFIRE_NXP_DEFAULT_MASTER_TRANSPORT_KEY")]
        DESFIRE_NXP_DEFAULT_MASTER_TRANSPORT_KEY,

        [Description("DESFIRE_SO_PICC_MASTER_KEY")]
        DESFIRE_SO_PICC_MASTER_KEY,

        /// <summary>
        /// The four DESFIRE_SO_APPLICATION_KEY members are consecutive, so key n is
        /// (KeyIdentifier)((int)DESFIRE_SO_APPLICATION_KEY_0 + n).
        /// </summary>
        [Description("DESFIRE_SO_APPLICATION_KEY_0")]
        DESFIRE_SO_APPLICATION_KEY_0,

        [Description("DESFIRE_SO_APPLICATION_KEY_1")]
        DESFIRE_SO_APPLICATION_KEY_1,

        [Description("DESFIRE_SO_APPLICATION_KEY_2")]
        DESFIRE_SO_APPLICATION_KEY_2,

        [Description("DESFIRE_SO_APPLICATION_KEY_3")]
        DESFIRE_SO_APPLICATION_KEY_3,

        //Mifare
        [Description("MIFARE_DEFAULT_NXP_TRANSPORT_KEY_A")]
        MIFARE_DEFAULT_NXP_TRANSPORT_KEY_A,

        [Description("MIFARE_DEFAULT_NXP_TRANSPORT_KEY_B")]
        MIFARE_DEFAULT_NXP_TRANSPORT_KEY_B,

        [Description("MIFARE_SO_AUTHENTICATION_KEY_A")]
        MIFARE_SO_AUTHENTICATION_KEY_A,

        [Description("MIFARE_SO_AUTHENTICATION_KEY_B")]
        MIFARE_SO_AUTHENTICATION_KEY_B,

        [Description("MIFARE_PLUS_DEFAULT_NXP_TRANSPORT_KEY_A")]
        MIFARE_PLUS_DEFAULT_NXP_TRANSPORT_KEY_A,

        [Description("MIFARE_PLUS_DEFAULT_NXP_TRANSPORT_KEY_B")]
        MIFARE_PLUS_DEFAULT_NXP_TRANSPORT_KEY_B,

        [Description("MIFARE_PLUS_MASTER_KEY")]
        MIFARE_PLUS_MASTER_KEY,

        [Description("MIFARE_PLUS_CONFIGURATION_KEY")]
        MIFARE_PLUS_CONFIGURATION_KEY,

        [Description("MIFARE_PLUS_SL2_SWITCH_KEY")]
        MIFARE_PLUS_SL2_SWITCH_KEY,

        [Description("MIFARE_PLUS_SL3_SWITCH_KEY")]
        MIFARE_PLUS_SL3_SWITCH_KEY,

        [Description("MIFARE_PLUS_SO_AUTHENTICATION_KEY_A")]
        MIFARE_PLUS_SO_AUTHENTICATION_KEY_A,

        [Description("MIFARE_PLUS_SO_AUTHENTICATION_KEY_B")]
        MIFARE_PLUS_SO_AUTHENTICATION_KEY_B,

        [Description("MIFARE_MAD_PUBLIC_KEY_A")]
        MIFARE_MAD_PUBLIC_KEY_A,

        [Description("MIFARE_MAD_ELBETO_KEY_B")]
        MIFARE_MAD_ELBETO_KEY_B,

        [Description("MIFARE_LEGACY_APP_AUTHENTICATION_KEY_A")]
        MIFARE_LEGACY_APP_AUTHENTICATION_KEY_A,

        [Description("MIFARE_LEGACY_APP_AUTHENTICATION_KEY_B")]
        MIFARE_LEGACY_APP_AUTHENTICATION_KEY_B,

        //Seos
        [Description("SEOS_GDF_ENCRYPTION_PRIVACY_KEY")]
        SEOS_GDF_ENCRYPTION_PRIVACY_KEY,

        [Description("SEOS_GDF_MAC_PRIVACY_KEY")]
        SEOS_GDF_MAC_PRIVACY_KEY,

        [Description("SEOS_GDF_ELBETO_AUTH_KEY")]
        SEOS_GDF_ELBETO_AUTH_KEY,

        [Description("SEOS_GDF_V2_ENCRYPTION_PRIVACY_KEY")]
        SEOS_GDF_V2_ENCRYPTION_PRIVACY_KEY,

        [Description("SEOS_GDF_V2_MAC_PRIVACY_KEY")]
        SEOS_GDF_V2_MAC_PRIVACY_KEY,

        [Description("SEOS_GDF_ELBETO_V2_AUTH_KEY")]
        SEOS_GDF_ELBETO_V2_AUTH_KEY,

        [Description("SEOS_GDF_V3_ENCRYPTION_PRIVACY_KEY")]
        SEOS_GDF_V3_ENCRYPTION_PRIVACY_KEY,

        [Description("SEOS_GDF_V3_MAC_PRIVACY_KEY")]
        SEOS_GDF_V3_MAC_PRIVACY_KEY,

        [Description("SEOS_GDF_ELBETO_V3_AUTH_KEY")]
        SEOS_GDF_ELBETO_V3_AUTH_KEY,

        [Description("SEOS_GDF_END_USER_CHANGE_KEY")]
        SEOS_GDF_END_USER_CHANGE_KEY,

        [Description("SEOS_GDF_INTEGRATOR_CHANGE_KEY")]
        SEOS_GDF_INTEGRATOR_CHANGE_KEY,

        [Description("SEOS_GDF_INTEGRATOR_0_PRIV_ENC_KEY")]
        SEOS_GDF_INTEGRATOR_0_PRIV_ENC_KEY,

        [Description("SEOS_GDF_INTEGRATOR_0_PRIV_MAC_KEY")]
        SEOS_GDF_INTEGRATOR_0_PRIV_MAC_KEY,

        [Description("SEOS_GDF_INTEGRATOR_0_AUTH_KEY")]
        SEOS_GDF_INTEGRATOR_0_AUTH_KEY,

        [Description("SEOS_SO_ADF_OID")]
        SEOS_SO_ADF_OID,

        [Description("SEOS_SO_ADF_ENCRYPTION_PRIVACY_KEY")]
        SEOS_SO_ADF_ENCRYPTION_PRIVACY_KEY,

        [Description("SEOS_SO_ADF_MAC_PRIVACY_KEY")]
        SEOS_SO_ADF_MAC_PRIVACY_KEY,

        [Description("SEOS_SO_ADF_READ_KEY")]
        SEOS_SO_ADF_READ_KEY,

        [Description("SEOS_SO_ADF_WRITE_KEY")]
        SEOS_SO_ADF_WRITE_KEY,

        [Description("SEOS_SO_ADF_ADMIN_KEY")]
        SEOS_SO_ADF_ADMIN_KEY,

        [Description("JCOP_GP_MASTER_KEY")]
        JCOP_GP_MASTER_KEY,

        [Description("ICLASS_LEGACY_CONFIG_HSA_KEY")]
        ICLASS_LEGACY_CONFIG_HSA_KEY,

        [Description("ICLASS_LEGACY_DB_ENCRYPTION_KEY")]
        ICLASS_LEGACY_DB_ENCRYPTION_KEY,

        [Description("MIFARE_GENUINE_SO_KEY_A")]
        MIFARE_GENUINE_SO_KEY_A,

        [Description("MIFARE_GENUINE_SO_KEY_B")]
        MIFARE_GENUINE_SO_KEY_B,

        [Description("IMPINJ_MONZA4QT_ELBETO_SIO_ACCESS")]
        IMPINJ_MONZA4QT_ELBETO_SIO_ACCESS,

        [Description("IMPINJ_MONZA4QT_ELBETO_SIO_KILL")]
        IMPINJ_MONZA4QT_ELBETO_SIO_KILL,

        [Description("ALIEN_HIGGS3_ELBETO_SIO_ACCESS")]
        ALIEN_HIGGS3_ELBETO_SIO_ACCESS,

        [Description("ALIEN_HIGGS3_ELBETO_SIO_KILL")]
        ALIEN_HIGGS3_ELBETO_SIO_KILL,

        /// <summary>
        /// The SEOS_ADMIN_ADF members repeat the six-name pattern of the SEOS_SO_ADF members (OID,
        /// encryption privacy, MAC privacy, read, write and admin) and are numbered at the end of
        /// the type.
        /// </summary>
        [Description("SEOS_ADMIN_ADF_OID")]
        SEOS_ADMIN_ADF_OID,

        [Description("SEOS_ADMIN_ADF_ENCRYPTION_PRIVACY_KEY")]
        SEOS_ADMIN_ADF_ENCRYPTION_PRIVACY_KEY,

        [Description("SEOS_ADMIN_ADF_MAC_PRIVACY_KEY")]
        SEOS_ADMIN_ADF_MAC_PRIVACY_KEY,

        [Description("SEOS_ADMIN_ADF_READ_KEY")]
        SEOS_ADMIN_ADF_READ_KEY,

        [Description("SEOS_ADMIN_ADF_WRITE_KEY")]
        SEOS_ADMIN_ADF_WRITE_KEY,

        [Description("SEOS_ADMIN_ADF_ADMIN_KEY")]
        SEOS_ADMIN_ADF_ADMIN_KEY
    }

    /// <summary>
    /// Reader Output
    /// </summary>
    public enum MediaOutput : byte
    {
        /// <summary>
        /// Byte-backed single-bit codes 0x1 to 0x8, with 0x0 for none. Each Description holds the
        /// display text for its code; for example, MEDIA_OUTPUT_CLOCK_AND_DATA carries Clock &amp;
        /// Data.
        /// </summary>
        [Description("None")]
        MEDIA_OUTPUT_NONE = 0x0,

        [Description("Weigand")]
        MEDIA_OUTPUT_WIEGAND = 0x1,

        [Description("Clock & Data")]
        MEDIA_OUTPUT_CLOCK_AND_DATA = 0x2,

        [Description("UART")]
        MEDIA_OUTPUT_EXTERNAL_UART = 0x4,

        [Description("I2C")]
        MEDIA_OUTPUT_I2C = 0x8,
    }

    /// <summary>
    /// Int-backed with explicit values 0 to 2, so SEReader is also the default value.
    /// </summary>
    public enum TargetType
    {
        SEReader = 0,
        OEMReader = 1,
        SEProcessor = 2
    }

    /// <summary>
    /// Key type codes start at 0x80, in user/admin pairs for end user, OEM and the ELBETO key types.
    /// </summary>
    public enum SecureChannelKeyType : byte
    {
        /// <summary>
        /// The six user and admin codes run from 0x80 to 0x85, with the user key even and the admin
        /// key odd. ART_BACKEND takes the next code, 0x86, and has no partner.
        /// </summary>
        END_USER_KEY = 0x80,
        END_USER_ADMIN_KEY = 0x81,
        OEM_USER_KEY = 0x82,
        OEM_ADMIN_KEY = 0x83,
        ELBETO_USER_KEY = 0x84,
        ELBETO_ADMIN_KEY = 0x85,
        ART_BACKEND = 0x86
    }
}
