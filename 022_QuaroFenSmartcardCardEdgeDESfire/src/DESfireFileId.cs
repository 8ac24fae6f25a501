/*
 * Names the 32 file numbers, 0x00 to 0x1F, that a DESfire application can address; each member's
 * value is its own number, so casting a member to byte gives the file number byte of a command.
 */
namespace QuaroFen.Smartcard.CardEdge.DESfire
{
    /// <summary>
    /// File numbers of a DESfire application.
    /// </summary>
    public enum DESfireFileId : byte
    {
        FileIdFN00 = 0x00,
        FileIdFN01 = 0x01,
        FileIdFN02 = 0x02,
        FileIdFN03 = 0x03,
        FileIdFN04 = 0x04,
        FileIdFN05 = 0x05,
        FileIdFN06 = 0x06,
        FileIdFN07 = 0x07,
        FileIdFN08 = 0x08,
        FileIdFN09 = 0x09,
        FileIdFN0A = 0x0A,
        FileIdFN0B = 0x0B,
        FileIdFN0C = 0x0C,
        FileIdFN0D = 0x0D,
        FileIdFN0E = 0x0E,
        FileIdFN0F = 0x0F,
        FileIdFN10 = 0x10,
        FileIdFN11 = 0x11,
        FileIdFN12 = 0x12,
        FileIdFN13 = 0x13,
        FileIdFN14 = 0x14,
        FileIdFN15 = 0x15,
        FileIdFN16 = 0x16,
        FileIdFN17 = 0x17,
        FileIdFN18 = 0x18,
        FileIdFN19 = 0x19,
        FileIdFN1A = 0x1A,
        FileIdFN1B = 0x1B,
        FileIdFN1C = 0x1C,
        FileIdFN1D = 0x1D,
        FileIdFN1E = 0x1E,
        /// <summary>
        /// The enum stops at 0x1F; a byte cast from a larger number still converts but matches no
        /// named member.
        /// </summary>
        FileIdFN1F = 0x1F
    }
}
