/*
 * Byte codes for DESFire key ciphers; TDES_2KEY is 0x00, the default.
 */
namespace QuaroFen.Smartcard.Reader.OK5x27.Configuration
{
    public enum DESFireEncryptionAlgo : byte
    {
        TDES_2KEY = 0x00,
        TDES_3KEY = 0x01,
        AES = 0x02
    }
}
