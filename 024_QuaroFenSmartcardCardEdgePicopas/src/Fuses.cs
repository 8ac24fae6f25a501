/*
 * Byte flags for fuse settings, one bit per member, so values combine with bitwise OR and are
 * tested with AND.
 */
namespace QuaroFen.Smartcard.CardEdge.Picopass
{
   public enum Fuses : byte
   {
      ReadAccessMode         = 0x01,
      Fprod0                 = 0x02,
      Fprod1                 = 0x04,
      Crypt0                 = 0x08,
      Crypt1                 = 0x10,
      Coding0                = 0x20,
      coding1                = 0x40,
      PersonalizationMode    = 0x80
   }
}
