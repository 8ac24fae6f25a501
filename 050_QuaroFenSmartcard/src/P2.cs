namespace QuaroFen.Smartcard
{
    /// <summary>
    /// Second parameter byte of a command APDU. Several names stand for one value.
    /// </summary>
    public enum P2 : byte
    {
        P2_0 = 0x00,
        /// <summary>
        /// SELECT the first or only occurrence and return the FCI.
        /// </summary>
        SelectFirstOccOrNext = P2_0,
        RespApdu = P2_0
    }
}
