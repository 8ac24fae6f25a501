using System;
using System.Linq;

namespace QuaroFen.Smartcard.Reader
{
    /// <summary>
    /// Identifies the GAP interfaceof the smartcard reader. 
    /// </summary>
    public interface IReader : ITransmit, IDisposable
    {
        /// <summary>
        /// Resets the reader to be in a given state.
        /// </summary>
        /// <param name="commSpeedAutoDetectionRequested">Indicates if change speed from port to PCD speed is desired</param>
        /// <param name="maxSpeedActivationRequested">Indicates if the speed change should be automatical or not</param>
        void RebootEvent(bool commSpeedAutoDetectionRequested, bool maxSpeedActivationRequested);
        /// <summary>
        /// Passthrough to the reader RF/ISO375 functionality
        /// </summary>
        ushort Transmit(byte[] apdu);

        /// <summary>
        /// Passthrough to the reader RF/ISO375 functionality
        /// </summary>
        ushort Transmit(byte[] apdu, out byte[] answer);
    }
}
