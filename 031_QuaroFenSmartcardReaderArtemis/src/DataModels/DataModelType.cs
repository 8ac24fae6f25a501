/*
 * Enumerates the data models an Artemis reader can run, each identified by its uint value. There
 * are three groups: .Net apps with large hex ids (each followed by its decimal form in a trailing
 * comment), native apps numbered 0 to 20, and configuration-table models numbered 21 to 30.
 * Attributes carry the metadata. DescriptionAttribute gives the display name, and
 * AcceptedProtocols lists the FrameProtocol types a model takes or passes a boolean instead.
 * NativeTranslated ties a native entry to its .Net counterpart, and CustomerApp flags some
 * entries. Every value is explicit, so reordering members changes no id.
 */
using System.ComponentModel;
using QuaroFen.Asn1.Messaging.Artemis;
using QuaroFen.Smartcard.Reader;
using QuaroFen.Smartcard.Reader.Artemis;

namespace QuaroFen.Smartcard.Reader.Artemis.DataModels
{
    /// <summary>
    /// Enum that binds the aid to the datamodel instance for overriding the bodyparams
    /// </summary>
    public enum DataModelType : uint
    {
        #region Customer Apps
        /// <summary>
        /// The underlying type is uint because many .Net ids exceed int.MaxValue (0x7FFFFFFF); this
        /// one, 0x85B392BC, is one of them. The decimal in each trailing comment is the same value
        /// and must be changed along with the hex if an id changes.
        /// </summary>
        [DescriptionAttribute("SeosAdminCard (.Net)")]
        SeosAdminCard_app = 0x85B392BC,// 2243138236
        [DescriptionAttribute("DebugLogReporter (.Net)")]
        DebugLogReporter_app = 0x4ADA6B47,// 1255828295
        /// <summary>
        /// This entry uses the boolean form of AcceptedProtocols instead of a protocol list;
        /// Tester_RandomPacBits_app does the same.
        /// </summary>
        [DescriptionAttribute("Demo (.Net)"),
            AcceptedProtocols(true),]
        Demo_app = 0xC8EBDBCE,// 3370900430
        /// <summary>
        /// This entry accepts only plain ISO 14443-A plus DESFire and DESFire EV1; no iClass or
        /// low-frequency protocol is listed.
        /// </summary>
        [DescriptionAttribute("HF/HF Migration (.Net)"),
            AcceptedProtocols(FrameProtocol.EnumType.iso14443A,
                              FrameProtocol.EnumType.DESFire,
                              FrameProtocol.EnumType.DESFireEV1)]
        HfHfMigration_app = 0xB8045320,//3087291168
        /// <summary>
        /// These are the same three protocols as the native ChUID entry, which translates to this
        /// member.
        /// </summary>
        [DescriptionAttribute("ChUID (.Net)"),
           AcceptedProtocols(FrameProtocol.EnumType.iso14443A,
                             FrameProtocol.EnumType.ISO14443_B,
                             FrameProtocol.EnumType.Secure_ChUID)]
        ChUID_app = 0x5805BAA0,//1476770464
        [DescriptionAttribute("Cepas (.Net)")]
        CanCsn_app = 0x5F8E5876,// 1603164278
        /// <summary>
        /// This is the widest protocol list in the enum, with ten protocols; the native CsnOnly
        /// entry repeats it exactly.
        /// </summary>
        [DescriptionAttribute("Csn Only (.Net)"),
            AcceptedProtocols(FrameProtocol.EnumType.iClass,
                              FrameProtocol.EnumType.iClassBio,
                              FrameProtocol.EnumType.iso14443A,
                              FrameProtocol.EnumType.DESFire,
                              FrameProtocol.EnumType.ISO14443_B,
                              FrameProtocol.EnumType.ElbetoProx,
                              FrameProtocol.EnumType.MifareUltralight,
                              FrameProtocol.EnumType.MifareUltralightC,
                              FrameProtocol.EnumType.MifareUltralightEV1,
                              FrameProtocol.EnumType.MifareClassic)]
        CsnOnly_app = 0x87554C40,//2270514240
        [DescriptionAttribute("Plaid Csn (.Net)")]
        PlaidCsn_app = 0x218EA6AA,// 562996906
        [DescriptionAttribute("Cyvevan (.Net)")]
        Cyvevan_app = 0xB180C737,// 2978006839
        [DescriptionAttribute("Elrevex DIW (.Net)")]
        ElrevexDIW_app = 0xE5436708,// 3846399752
        [DescriptionAttribute("TagIT (.Net)")]
        TagIT_app = 0x2AE485BF,// 719619519
        [DescriptionAttribute("iClass (.Net)")]
        iClass_app = 0x63BC8AFF,// 1673300735
        [DescriptionAttribute("iClassBio (.Net)")]
        iClassBio_app = 0x2451169E,// 609293982
        [DescriptionAttribute("LegacyRWiClass (.Net)")]
        LegacyRWiClass_app = 0x24717580,// 611415424
        [DescriptionAttribute("ELBETO Mifare (.Net)")]
        ElbetoMifare_app = 0xF1B1EF44,// 4054970180
        /// <summary>
        /// This entry has eight protocols, including MifarePlus and Secure_ChUID; the native
        /// SecureObject entry carries an identical list.
        /// </summary>
        [DescriptionAttribute("SecureObject (.Net)"),
            AcceptedProtocols(FrameProtocol.EnumType.iso14443A,
                              FrameProtocol.EnumType.DESFire,
                              FrameProtocol.EnumType.iClass,
                              FrameProtocol.EnumType.iClassBio,
                              FrameProtocol.EnumType.ISO14443_B,
                              FrameProtocol.EnumType.MifareClassic,
                              FrameProtocol.EnumType.MifarePlus,
                              FrameProtocol.EnumType.Secure_ChUID)]
        SecureObject_app = 0x4C87F761,//1283979105
        [DescriptionAttribute("Opacity (.Net)")]
        Opacity_app = 0xC1362D51,// 3241553233
        /// <summary>
        /// This entry is limited to the three Mifare Ultralight variants, the same set the native
        /// BlackBoard entry lists.
        /// </summary>
        [DescriptionAttribute("Blackboard (.Net)"),
            AcceptedProtocols(FrameProtocol.EnumType.MifareUltralight,
                               FrameProtocol.EnumType.MifareUltralightC,
                               FrameProtocol.EnumType.MifareUltralightEV1
                              )]
        Blackboard_app = 0x9816E434,// 2551637044
        /// <summary>
        /// This list has seven protocols, including CasiRusco. The native Prox entry that
        /// translates to this member lists six and has no CasiRusco, so the two lists differ for
        /// that protocol.
        /// </summary>
        [DescriptionAttribute("Prox (.Net)"),
            AcceptedProtocols(FrameProtocol.EnumType.Unknown_14,
                              FrameProtocol.EnumType.SDMD,
                              FrameProtocol.EnumType.ProxCard2,
                              FrameProtocol.EnumType.CasiRusco,
                              FrameProtocol.EnumType.Viking,
                              FrameProtocol.EnumType.Sokymat,
                              FrameProtocol.EnumType.GProxII)]
        Prox_app = 0xB1CD2E0F,// 2983013903
        [DescriptionAttribute("Keypad (.Net)")]
        Keypad_app = 0x6E7E515D,// 1853772125
        [DescriptionAttribute("MagStripe (.Net)")]
        MagStripe_app = 0x2F314817,// 791758871
        [DescriptionAttribute("Dorado (.Net)")]
        Dorado_app = 0xCF6E1E89,// 3480100489
        /// <summary>
        /// CustomerApp appears here as its own attribute block. On GermanPolice, CicBank and
        /// Rijkspas it is combined with DescriptionAttribute in one block; both forms attach the
        /// same attribute.
        /// </summary>
        [CustomerApp]
        [DescriptionAttribute("UKPolice (.Net)")]
        UKPolice_app = 0x3C257ACA, // 1009089226
        [CustomerApp]
        [DescriptionAttribute("SeltavanReverseCSN (.Net)")]
        SeltavanReverseCSN_app = 0x735CA40A, // 1935451146

        [DescriptionAttribute("GermanPolice (.Net)"),
            CustomerApp]
        GermanPolice_app = 0x0EC8B15D, // 248033629
        [DescriptionAttribute("Tester_RandomPacBits (.Net)"),
            AcceptedProtocols(true)]
        Tester_RandomPacBits_app = 0x5610A13B,// 1443930427
        [DescriptionAttribute("Awid (.Net)")]
        Awid_app = 0xC888DC80,// 3364412544
        [DescriptionAttribute("ElbetoProx (.Net)")]
        ElbetoProx_app = 0x7F2C3A3A,// 2133604922
        [DescriptionAttribute("Nxp (.Net)")]
        Nxp_app = 0x466A5CCD,// 1181375693
        [DescriptionAttribute("FlexSmart (.Net)")]
        FlexSmart_app = 0x152A405E, // 355090526
        [DescriptionAttribute("CPO596_CustomDesfire (.Net)")]
        CPO596_CustomDesfire_app = 0xDC6C1083,// 3698069635
        #endregion

        #region Native Apps
        /// <summary>
        /// Zero is also default(DataModelType), so an uninitialized variable or field of this type
        /// equals FirmwareUpgradeCard.
        /// </summary>
        [DescriptionAttribute("Firmware-upgrade Card (native)")]
        FirmwareUpgradeCard = 0,
        [DescriptionAttribute("Configuration Card (native)")]
        ConfigurationDataCard = 1,
        [DescriptionAttribute("Key-rolling Card (native)")]
        KeyRollUpgrade = 2,
        [DescriptionAttribute("CIC Bank (native)"),
            CustomerApp]
        CicBank = 3,
        /// <summary>
        /// Native ids pair with .Net ids through NativeTranslated. Here the attribute points at
        /// ChUID_app, and the protocol list repeats that member's list.
        /// </summary>
        [NativeTranslated(DataModelType.ChUID_app),
                DescriptionAttribute("ChUID (native)"),
                AcceptedProtocols(FrameProtocol.EnumType.iso14443A,
                                 FrameProtocol.EnumType.ISO14443_B,
                                 FrameProtocol.EnumType.Secure_ChUID)]
        ChUID = 4,
        [NativeTranslated(DataModelType.SecureObject_app),
            DescriptionAttribute("SecureObject (native)"),
            AcceptedProtocols(FrameProtocol.EnumType.iso14443A,
                              FrameProtocol.EnumType.DESFire,
                              FrameProtocol.EnumType.iClass,
                              FrameProtocol.EnumType.iClassBio,
                              FrameProtocol.EnumType.ISO14443_B,
                              FrameProtocol.EnumType.MifareClassic,
                              FrameProtocol.EnumType.MifarePlus,
                              FrameProtocol.EnumType.Secure_ChUID)]
        SecureObject = 5,
        [DescriptionAttribute("Cepas (native)"),
            NativeTranslated(DataModelType.CanCsn_app)]
         CanCsn = 6,
        [NativeTranslated(DataModelType.iClass_app),
            DescriptionAttribute("iClass (native)")]
        iClass = 7,
        [NativeTranslated(DataModelType.CsnOnly_app),
            DescriptionAttribute("Csn Only (native)"),
            AcceptedProtocols(FrameProtocol.EnumType.iClass,
                                FrameProtocol.EnumType.iClassBio,
                   FrameProtocol.EnumType.iso14443A,
                   FrameProtocol.EnumType.DESFire,
                   FrameProtocol.EnumType.ISO14443_B,
                   FrameProtocol.EnumType.ElbetoProx,
                   FrameProtocol.EnumType.MifareUltralight,
                   FrameProtocol.EnumType.MifareUltralightC,
                   FrameProtocol.EnumType.MifareUltralightEV1,
                   FrameProtocol.EnumType.MifareClassic)]
        CsnOnly = 8,
        [DescriptionAttribute("Prox (native)"),
            NativeTranslated(DataModelType.Prox_app),
            AcceptedProtocols(FrameProtocol.EnumType.Unknown_14,
                              FrameProtocol.EnumType.SDMD,
                              FrameProtocol.EnumType.ProxCard2,
                              FrameProtocol.EnumType.Viking,
                              FrameProtocol.EnumType.Sokymat,
                              FrameProtocol.EnumType.GProxII)]
        Prox = 9,
        /// <summary>
        /// Like FirmwareUpgradeCard, ConfigurationDataCard, KeyRollUpgrade, CicBank, ContactAtr and
        /// Rijkspas, this entry has no NativeTranslated attribute and so names no .Net counterpart.
        /// </summary>
        [DescriptionAttribute("Inspection (native)")]
        Inspection = 10,
        [DescriptionAttribute("Plaid Csn (native)"),
               NativeTranslated(DataModelType.PlaidCsn_app)]
        PlaidCsn = 11,
        [DescriptionAttribute("Cyvevan (native)"),
            NativeTranslated(DataModelType.Cyvevan_app)]
        Cyvevan = 12,
        /// <summary>
        /// The translation target is this same member; the enum has no Interpreter_app entry.
        /// </summary>
        [DescriptionAttribute("Interpreter (native)"),
           NativeTranslated(DataModelType.Interpreter)]
        Interpreter = 13,
        [DescriptionAttribute("ELBETO Mifare (native)"),
            NativeTranslated(DataModelType.ElbetoMifare_app)]
        ElbetoMifare = 14,
        [DescriptionAttribute("Contact ATR (native)")]
        ContactAtr = 15,
        [DescriptionAttribute("MagStripe (native)"),
            NativeTranslated(DataModelType.MagStripe_app)]
        MagStripe = 16,
        [DescriptionAttribute("Tag-It (native)"),
            NativeTranslated(DataModelType.TagIT_app)]
        TagIt = 17,
        [DescriptionAttribute("Rijkspas (native)"),
            CustomerApp]
        Rijkspas = 18,
        /// <summary>
        /// The value 19 is skipped, so native ids run from 0 to 18 and then 20.
        /// </summary>
        [DescriptionAttribute("BlackBoard (native)"),
            NativeTranslated(DataModelType.Blackboard_app),
            AcceptedProtocols(FrameProtocol.EnumType.MifareUltralight,
                               FrameProtocol.EnumType.MifareUltralightC,
                               FrameProtocol.EnumType.MifareUltralightEV1)]
        BlackBoard = 20,
        #endregion

        #region Data models of the configuration tables
        /// <summary>
        /// Numbered after the native ids, in the order the configuration tables list them.
        /// </summary>
        MonomediaQuaroFen = 21,
        /// <summary>
        /// Each configuration-table model has an explicit value from 21 to 30 and no attributes, so
        /// none of them carries a description, protocol list or translation.
        /// </summary>
        MultimediaQuaroFen = 22,
        SimpleBlockQuaroFen = 23,
        ExtendedBlockQuaroFen = 24,
        CPS_Number = 25,
        CSN_Number = 26,
        DESFire_UID = 27,
        Mifare_Plus_UID = 28,
        Mifare_Wiegand_facility_Code = 29,
        SELECT_OCS3_CPS_Number = 30,
        #endregion
    };
}
