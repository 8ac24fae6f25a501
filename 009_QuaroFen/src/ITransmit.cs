using System;

namespace QuaroFen
{
    /// <summary>
    ///     Exposes methods for transmit control to pay.
    /// </summary>
    public interface ITransmit : IDisposable
    {
        /// <summary>
        /// Executes the transmit operation.
        /// </summary>
        /// <param name="input">Input C-APDU transmited.</param>
        /// <param name="output">R-APDU.</param>
        /// <returns>R-APDU.</returns>
        string Transmit(string input, out string output);

        /// <summary>
        /// Overload that returns the R-APDU directly, without the separate out parameter.
        /// </summary>
        string Transmit(string input);
    }
}
