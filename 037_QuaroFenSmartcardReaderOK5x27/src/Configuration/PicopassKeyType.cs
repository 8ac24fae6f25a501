/*
 * Byte codes selecting Picopass key Kd (0x00) or Kc (0x01).
 */
namespace QuaroFen.Smartcard.Reader.OK5x27.Configuration
{
    public enum PicopassKeyType : byte
    {
        Kd = 0x00,
        Kc = 0x01
    }
}
