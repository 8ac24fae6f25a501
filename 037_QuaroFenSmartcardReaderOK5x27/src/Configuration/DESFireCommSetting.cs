/*
 * Byte codes 0x00 to 0x02 for plain, MAC-protected or encrypted DESFire communication.
 */
namespace QuaroFen.Smartcard.Reader.OK5x27.Configuration
{
    public enum DESFireCommSetting : byte
    {
        PLAIN = 0x00,
        MAC = 0x01,
        ENCRYPT = 0x02
    }
}
