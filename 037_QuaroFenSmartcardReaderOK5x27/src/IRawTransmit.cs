namespace QuaroFen.Smartcard.Reader.OK5x27
{
    /// <summary>
    /// Interface that defines the API to read from/write to the card/device .
    /// </summary>
    public interface IRawTransmit
    {
        /// <summary>
        /// Method for transmitting APDUs.
        /// </summary>
        /// <param name="input">Input buffer.</param>
        /// <returns>Transmission result.</returns>
        string Transmit(string input);
    }
}
