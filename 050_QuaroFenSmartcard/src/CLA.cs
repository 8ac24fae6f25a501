namespace QuaroFen.Smartcard
{
    /// <summary>
    /// Class byte of a command APDU. Several names stand for one value.
    /// </summary>
    public enum CLA : byte
    {
        /// <summary>
        /// Interindustry class, no secure messaging.
        /// </summary>
        _00 = 0x00,
        CLA_00 = _00,
        Normal = _00,
        /// <summary>
        /// Proprietary class, GlobalPlatform commands without secure messaging.
        /// </summary>
        _80 = 0x80,
        CLA_80 = _80,
        /// <summary>
        /// Proprietary class, GlobalPlatform commands with secure messaging.
        /// </summary>
        _84 = 0x84,
        CLA_84 = _84
    }
}
