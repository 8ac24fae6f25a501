/*
 * Codes for the application kind: RFU, access control, or configuration card base or extension.
 */
namespace QuaroFen.Smartcard.CardEdge.Picopass
{
   public enum ApplicationType
   {
      RFU = 0x00,
      AccessControl = 0x01,
      ConfigCardBase = 0x02,
      ConfigCardExtension = 0x03
   }
}
