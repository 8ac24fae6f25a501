namespace QuaroFen.Smartcard.Reader.Artemis.Updater
{
    /// <summary>
    /// Parameter values of the updater commands.
    /// </summary>
    public static class ApduParams
    {
        /// <summary>
        /// Sent where the card id is not used.
        /// </summary>
        public const int P1_UNUSED = 0x00;
    }
}
