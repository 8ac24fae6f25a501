/*
 * Byte-sized chip configuration values; only MultiApp, 0x10, is defined here.
 */
namespace QuaroFen.Smartcard.CardEdge.Picopass
{
   public enum ChipConfiguration : byte
   {
      MultiApp = 0x10
   }
}
