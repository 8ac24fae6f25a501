using System;

namespace QuaroFen.Smartcard.Reader
{
    /// <summary>
    /// Contains fields common to receive and transmit RF Data structures.
    /// </summary>
    public abstract class RfData
    {
        /// <summary>
        /// Protected so only the receive and transmit subclasses can be instantiated.
        /// </summary>
        protected RfData()
        {
        }

        /// <summary>
        /// Pointer to the data to be transmitted/received. Data will not be packed there.
        /// </summary>
        public Byte[] Data { get; set; }

        /// <summary>
        /// Remaining number of full bytes to be transmitted/received. 
        /// For the Rx operation, this is updated to the number actually received.
        /// </summary>
        public ushort NumBytes { get; set; }

        /// <summary>
        /// Remaining number of bits in last byte (for user-defined-format frames)
        /// </summary>
        public byte NumBits { get; set; }
    }
}
