/*
 * Codes telling a standard application from a configuration one, with 0x03 as RFU.
 */
namespace QuaroFen.Smartcard.CardEdge.Picopass
{
   public enum ApplicationSubType
   {
      Standard= 0x01,
      Config = 0x02,
      RFU = 0x03
   }
}
