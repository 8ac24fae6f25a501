using System.IO.Ports;
using System.Windows.Forms;

namespace QuaroFen.Smartcard.Reader
{    
    #region Front EndRF Micro

    /// <summary>
    /// Govern data-rate possibilities. For ISO14443, this translates both in Tx and Rx.
    /// For other protocols (e.g. FeliCa), the details of datarates depend on protocol
    /// </summary>
    public enum RF_Speed : byte
    {
        /// <summary>
        /// Speed not set (reader default will be used). Typically does not influence definition of Rx speed.
        /// For EasyLink, corresponds to 212 kbps for transmission and 424 kbps for reception
        /// </summary>
        HIDRF_SPEED_NOT_SET = 0,
        /// <summary>
        /// 26.48 kbps. For EasyLink, this corresponds to 212 kbps for Tx and 212 Kbps for Rx
        /// </summary>
        HIDRF_SPEED_26K = 1,
        /// <summary>
        /// 106 kbps. For EasyLink, this corresponds to 212 Kbps for Tx and 424 kbps for Rx
        /// </summary>
        HIDRF_SPEED_106K = 2,
        /// <summary>
        /// 212 kbps
        /// </summary>
        HIDRF_SPEED_212K = 3,
        /// <summary>
        /// 424 kbps
        /// </summary>
        HIDRF_SPEED_424K = 4,
        /// <summary>
        /// Names used by the reader and finder libraries for the speeds above.
        /// </summary>
        Rfs_0 = HIDRF_SPEED_NOT_SET,
        BR_26 = HIDRF_SPEED_26K,
        BR_106 = HIDRF_SPEED_106K,
        rfSpeed_106kHz = HIDRF_SPEED_106K,
        Rfs_212 = HIDRF_SPEED_212K,
        SPEED_212 = HIDRF_SPEED_212K,
        RF_SPEED_212K = HIDRF_SPEED_212K,
        Rfs_424 = HIDRF_SPEED_424K,
        RF_SPEED_424K = HIDRF_SPEED_424K,
        Rfs_847 = HIDRF_SPEED_848K,
        RF_SPEED_848K = HIDRF_SPEED_848K,
        _26KBit = HIDRF_SPEED_26K,
        _106KBit = HIDRF_SPEED_106K,
        _212KBit = HIDRF_SPEED_212K,
        /// <summary>
        /// 1695 kbps
        /// </summary>
        Rfs_1695 = 6,
        /// <summary>
        /// 848 kbps
        /// </summary>
        HIDRF_SPEED_848K = 5
    }

    /// <summary>
    /// RF Protocol used in the transaction
    /// </summary>
    public enum RF_Protocol : byte
    {
        /// <summary>
        /// No protocol
        /// </summary>
        HIDRF_PROTOCOL_NONE = 0x00,
        /// <summary>
        /// ISO15693
        /// </summary>
        HIDRF_PROTOCOL_ISO15693 = 0x01,
        /// <summary>
        /// ISO14443A
        /// </summary>
        HIDRF_PROTOCOL_ISO14443A = 0x02,
        /// <summary>
        /// ISO14443B
        /// </summary>
        HIDRF_PROTOCOL_ISO14443B = 0x03,
        /// <summary>
        /// PicoPass / iCODE SLI
        /// </summary>
        HIDRF_PROTOCOL_PICO15693 = 0x04,
        /// <summary>
        /// ST PicoPass
        /// </summary>
        HIDRF_PROTOCOL_PICO14443B = 0x05,
        /// <summary>
        /// FeliCa Octo C
        /// </summary>
        HIDRF_PROTOCOL_FELICA_OCTO_C = 0x06,
        /// <summary>
        /// FeliCa Octo Non C
        /// </summary>
        HIDRF_PROTOCOL_FELICA_OCTO_NON_C = 0x07,
        /// <summary>
        /// FeliCa Octo EasyLink
        /// </summary>
        HIDRF_PROTOCOL_FELICA_OCTO_EASY_LINK = 0x08,
        /// <summary>
        /// FSK transponders
        /// </summary>
        HIDRF_PROTOCOL_FSK = 0x09,
        /// <summary>
        /// ASK transponders
        /// </summary>
        HIDRF_PROTOCOL_ASK = 0x0a,
        /// <summary>
        /// PSK transponders
        /// </summary>
        HIDRF_PROTOCOL_PSK = 0x0b,
        /// <summary>
        /// ISO7816 T0, T1
        /// </summary>
        HIDRF_PROTOCOL_ISO7816T0T1 = 0x0e,
        /// <summary>
        /// Hitag
        /// </summary>
        HIDRF_PROTOCOL_HITAG = 0x16,
        /// <summary>
        /// ISO14443A Type3
        /// </summary>
        HIDRF_PROTOCOL_ISO14443A3 = 0x0C,
        /// <summary>
        /// ISO18000-6C protocol
        /// </summary>
        HIDRF_PROTOCOL_ISO18000_6C = 0x14,
        /// <summary>
        /// APDU OVER BLE FOR HFM, UASE THIS AS THE RFPROTOCOL
        /// </summary>
        HIDRF_PROTOCOL_APDU_OVER_BLE = 0x15,
        /// <summary>
        /// Names used by the reader and finder libraries for the protocols above. The ISO 14443-A
        /// names that stop at layer 3 (anticollision and select only) stand for ISO14443A Type3.
        /// </summary>
        NONE = HIDRF_PROTOCOL_NONE,
        None = HIDRF_PROTOCOL_NONE,
        Rfp_NONE = HIDRF_PROTOCOL_NONE,
        RF_NO_PROTOCOL = HIDRF_PROTOCOL_NONE,
        Rfp_1 = HIDRF_PROTOCOL_ISO15693,
        ISO15693 = HIDRF_PROTOCOL_ISO15693,
        ISO_15693 = HIDRF_PROTOCOL_ISO15693,
        RF_ISO_15693 = HIDRF_PROTOCOL_ISO15693,
        Rfp_2 = HIDRF_PROTOCOL_ISO14443A,
        TypeA = HIDRF_PROTOCOL_ISO14443A,
        MIFARE = HIDRF_PROTOCOL_ISO14443A,
        ISO_14443A = HIDRF_PROTOCOL_ISO14443A,
        RF_ISO_14443_A_ONLY = HIDRF_PROTOCOL_ISO14443A,
        TypeACL1 = HIDRF_PROTOCOL_ISO14443A3,
        PROXIMITY = HIDRF_PROTOCOL_ISO14443A3,
        ISO_14443A_MIFARE = HIDRF_PROTOCOL_ISO14443A3,
        Rfp_3 = HIDRF_PROTOCOL_ISO14443B,
        ISO14443_B = HIDRF_PROTOCOL_ISO14443B,
        ISO_14443B = HIDRF_PROTOCOL_ISO14443B,
        RF_ISO_14443_B_ONLY = HIDRF_PROTOCOL_ISO14443B,
        Rfp_4 = HIDRF_PROTOCOL_PICO15693,
        ISO15693_PICO = HIDRF_PROTOCOL_PICO15693,
        PICOPASS_15693 = HIDRF_PROTOCOL_PICO15693,
        RF_PICO_15693 = HIDRF_PROTOCOL_PICO15693,
        Rfp_5 = HIDRF_PROTOCOL_PICO14443B,
        BPICO = HIDRF_PROTOCOL_PICO14443B,
        PICO_ISO14443_B = HIDRF_PROTOCOL_PICO14443B,
        PICOPASS_14443B = HIDRF_PROTOCOL_PICO14443B,
        RF_PICO_14443_B_ONLY = HIDRF_PROTOCOL_PICO14443B,
        FELICA_OCTO_C = HIDRF_PROTOCOL_FELICA_OCTO_C,
        RF_FELICA_OCTO_C = HIDRF_PROTOCOL_FELICA_OCTO_C,
        FELICA_OCTO_NON_C = HIDRF_PROTOCOL_FELICA_OCTO_NON_C,
        RF_FELICA_OCTO_NON_C = HIDRF_PROTOCOL_FELICA_OCTO_NON_C,
        FELICA_EASY_LINK = HIDRF_PROTOCOL_FELICA_OCTO_EASY_LINK,
        RF_FELICA_EASY_LINK = HIDRF_PROTOCOL_FELICA_OCTO_EASY_LINK,
        ISO7816_T0T1 = HIDRF_PROTOCOL_ISO7816T0T1,
        /// <summary>
        /// NFC devices (card emulation) over ISO 14443-A
        /// </summary>
        RF_NFC = 0x18,
        /// <summary>
        /// NFC host card emulation; the value is the frame protocol tag the reader uses for it.
        /// </summary>
        OSS_NFC_HCE_Protocol = 0x2E,
        /// <summary>
        /// Generic FSK RAW mode
        /// </summary>
        HIDRF_PROTOCOL_FSKRAW       =0x17
    }

    /// <summary>
    /// Front-end hardware variants; the numeric values are explicit and may be relied on when
    /// stored or compared.
    /// </summary>
    public enum FrontEndType
    {
        RC632 = 0,

        PicoRead = 1,

        CLRC663 = 2,

        UniversalEncoder = 3,
        /// <summary>
        /// This is designed specifically to be used with the ApolloRF reader
        /// </summary>
        ApolloRF = 4
    }

    #endregion
}
