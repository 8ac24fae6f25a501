/*
 * Byte flags for memory configuration, one bit each and combinable with bitwise OR; bits 0x08 and
 * 0x40 are RFU.
 */
namespace QuaroFen.Smartcard.CardEdge.Picopass
{
   public enum MemoryConfiguration : byte
   {
      KeyAccess         = 0x01,
      LockAuth          = 0x02,
      isoB_3            = 0x04,
      RFU_Bit3           = 0x08,
      _2K_Pages          = 0x10,
      Book               = 0x20,
      RFU_Bit6           = 0x40,
      _16K_Page          = 0x80
   }
}
