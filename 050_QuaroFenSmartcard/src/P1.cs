namespace QuaroFen.Smartcard
{
    /// <summary>
    /// First parameter byte of a command APDU. Several names stand for one value.
    /// </summary>
    public enum P1 : byte
    {
        P1_0 = 0x00,
        P1_2 = 0x02,
        /// <summary>
        /// SELECT by DF name (AID).
        /// </summary>
        P1_4 = 0x04,
        SelectByName = P1_4,
        Select = P1_4,
        P1_c = 0x0C
    }
}
