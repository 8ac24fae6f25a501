/*
 * Chip models keyed by 16-bit identifier values stored as ushort. Unknown is zero, the default for
 * an unset field of this type.
 */
namespace QuaroFen.Smartcard.Media
{
    public enum JcopChipType : ushort
    {
        /// <summary>
        /// Unrecognized Media Card
        /// </summary>
        Unknown = 0x0,

        P531X072 = 0x5021,

        P531X036 = 0x5015,

        P531N072 = 0x5025,

        P541X072 = 0x5017,

        P521X072 = 0x5016,

        P521X036 = 0x5114,

        P521X018 = 0x5113,

        P5CC080V0B_J2A080 = 0x5038
    }
}
