namespace QuaroFen.Smartcard.PCSC
{
    /// <summary>
    /// A card connection that can be power-cycled and that takes reader control commands.
    /// </summary>
    public interface IPCSC
    {
        /// <summary>
        /// Powers the card off and on again.
        /// </summary>
        /// <returns>The new ATR as hex.</returns>
        string ColdReset();

        /// <summary>
        /// Sends a control command to the reader.
        /// </summary>
        /// <param name="controlCode">The control code.</param>
        /// <param name="input">The command as hex.</param>
        /// <returns>The reader's answer as hex.</returns>
        string Control(ReaderControlCode controlCode, string input);

        /// <summary>
        /// Sends a control command to the reader.
        /// </summary>
        /// <param name="controlCode">The control code.</param>
        /// <param name="input">The command bytes.</param>
        /// <returns>The reader's answer.</returns>
        byte[] Control(ReaderControlCode controlCode, byte[] input);
    }
}
