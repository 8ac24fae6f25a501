/*
 * Codes for the encryption mode: none, DES or TripleDES, with 0x02 as RFU.
 */
namespace QuaroFen.Smartcard.CardEdge.Picopass
{
   public enum EncryptionType
   {
      None = 0x00,
      DES = 0x01,
      RFU = 0x02,
      TripleDES = 0x03
   }
}
