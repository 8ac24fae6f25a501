/*
 * Byte codes selecting DESFire key diversification, from NONE (0x00) to AES128 (0x04).
 */
namespace QuaroFen.Smartcard.Reader.OK5x27.Configuration
{
    public enum DESFireDiversificationAlgo : byte
    {
        NONE = 0x00,
        SDES = 0x01,
        TDES_2KEY = 0x02,
        TDES_3KEY = 0x03,
        AES128 = 0x04
    }
}
