namespace QuaroFen.Smartcard.Reader.OK5x27
{
    /// <summary>
    /// Interface that defines the API to communicate with an OK5x27 device.
    /// </summary>
    public interface IOK5x27Connector
    {
        /// <summary>
        /// Method for transmitting APDUs.
        /// </summary>
        /// <param name="input">Input buffer.</param>
        /// <param name="output">Output buffer.</param>
        /// <returns>Transmission result value, as a string.</returns>
        string Transmit(string input, out string output);

        /// <summary>
        /// Method for transmitting input string to device avoiding using out parameter in caller side.
        /// </summary>
        /// <param name="input">Input string.</param>
        /// <returns>Device output.</returns>
        string Transmit(string input);
    }
}
