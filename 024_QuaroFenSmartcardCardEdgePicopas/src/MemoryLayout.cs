/*
 * Values selecting a memory layout: 1x16, 8x2 or 1x2.
 */
namespace QuaroFen.Smartcard.CardEdge.Picopass
{
   public enum MemoryLayout
   {
      Layout_1x16 = 0,
      Layout_8x2 = 1,
      Layout_1x2   = 2
   }
}
