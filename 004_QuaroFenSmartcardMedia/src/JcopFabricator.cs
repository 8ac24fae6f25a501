namespace QuaroFen.Smartcard.Media
{
    /// <summary>
    /// Smart card fabricator
    /// </summary>
    public enum JcopFabricator : ushort
    {
        /// <summary>
        /// Unknown card manufacturer.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// NXP Semiconductors inc.
        /// </summary>
        NXP = 0x4790
    }
}
