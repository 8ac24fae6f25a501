/*
 * Byte codes 0x00 to 0x04 for the five DESFire file kinds, Standard first.
 */
namespace QuaroFen.Smartcard.Reader.OK5x27.Configuration
{
    public enum DESFireFileType : byte
    {
        Standard = 0x00,
        Backup = 0x01,
        Value = 0x02,
        LinearRecord = 0x03,
        CyclicRecord = 0x04
    }
}
