/*
 * Byte flags that lock blocks 6 to 12 as read-only, one bit per block, with 0x80 locking the whole
 * memory.
 */
namespace QuaroFen.Smartcard.CardEdge.Picopass
{
   public enum ReadOnlyLock : byte
   {
      Block6       = 0x01,
      Block7       = 0x02,
      Block8       = 0x04,
      Block9       = 0x08,
      Block10      = 0x10,
      Block11      = 0x20,
      Block12      = 0x40,
      WholeMemory  = 0x80
   }
}
