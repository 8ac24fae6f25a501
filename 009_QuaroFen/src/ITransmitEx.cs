using System;

namespace QuaroFen
{
    /// <summary>
    /// Specialized interface for proprietary communication with the board.
    /// </summary>
    public interface ITransmitEx : ITransmit, IDisposable
    {
        /// <summary>
        /// Proprietary transmit for the board.
        /// </summary>
        /// <param name="input">Input array.</param>
        /// <param name="output">Output array.</param>
        /// <returns>Length of output array.</returns>
        ushort Transmit(byte[] input, out byte[] output);

        /// <summary>
        /// Proprietary overload transmit for the board.
        /// </summary>
        /// <param name="input">Input array.</param>
        /// <returns>Length of output array.</returns>
        ushort Transmit(byte[] input);
    }
}
