/*
 * Card technology identifiers where NONE is 0 and the rest run from SEOS at 20 to ISO15693 at 770
 * in steps of 50; values past 255 keep it int-based, unlike the byte enums.
 */
namespace QuaroFen.Smartcard.Reader.OK5x27.Configuration
{
    public enum OKCardType
    {
        NONE = 00,
        SEOS = 20,
        PROX_FSK = 70,
        PROX_ASK = 120,
        PROX_PSK = 170,
        ICLASS = 220,
        MIFARE = 270,
        ULTRALIGHT = 320,
        DESFIRE = 370,
        DESFIRE_EV1 = 420,
        MIFARE_PLUS = 470,
        FELICA = 520,
        PIV = 570,
        CEPAS = 620,
        ISO14443A = 670,
        ISO14443B = 720,
        ISO15693 = 770
        
    };
}
