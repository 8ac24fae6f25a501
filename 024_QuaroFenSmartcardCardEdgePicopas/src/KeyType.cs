/*
 * Byte codes for the two key kinds, Debit 0x03 and Credit 0x04, carrying KD and KC descriptions.
 */
namespace QuaroFen.Smartcard.CardEdge.Picopass
{
   public enum KeyType : byte
   {
      [System.ComponentModel.Description ( "KD" )]
      Debit = 0x03,

      [System.ComponentModel.Description ( "KC" )]
      Credit = 0x04
   }
}
