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
