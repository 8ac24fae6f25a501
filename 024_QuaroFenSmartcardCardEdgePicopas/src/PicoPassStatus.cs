/*
 * Failure codes for card operations, each with a readable text in a System.ComponentModel
 * Description attribute that callers can show when reporting the error.
 */
namespace QuaroFen.Smartcard.CardEdge.Picopass
{
   public enum PicoPassStatus
   {
      /// <summary>
      /// Zero is a failure code, so a default-initialized status reads as an anti-collision failure
      /// rather than success.
      /// </summary>
      [System.ComponentModel.Description("Anti-Collision failed")]
      InvalidAntiCollision = 0,

      [System.ComponentModel.Description("Book Selection failed")]
      BookSelectFailure = 1,

      [System.ComponentModel.Description("Failed to load key in the PC/SC Reader")]
      ErrorLoadingKeyInPCSCReader = 2,

      [System.ComponentModel.Description("Authentication Failed")]
      AuthenticationFailure = 3,

      [System.ComponentModel.Description("Failed to read the block")]
      ReadBlockFailure = 4,

      [System.ComponentModel.Description("Failed to write the block")]
      WriteBlockFailure = 5,

      [System.ComponentModel.Description("Failed to read 4 blocks")]
      Read4BlockFailure = 6,

      [System.ComponentModel.Description("CRC is invalid")]
      InvalidCRC = 7,
   }
}
