using System;

namespace QuaroFen.Smartcard.Reader
{
    /// <summary>
    /// Contains send buffers and state information that can be passed to a Transceive in a single call. (Can be used with RX data as INPUT structure).
    /// </summary>
    public class TxData : RfData
    {

        #region Public Fields

        /// <summary>
        /// Bit combination to define additional tx configurations
        /// </summary>
        public RF_Flags Flags { get; set; }

        /// <summary>
        /// Indicates the timeout required for this transmit, the measure is PCD (native hardware clock representation).
        /// </summary>
        public UInt32 Timeout { get; set; }

        /// <summary>
        /// Programmable time period, the measure is PCD (native hardware clock representation).
        /// </summary>
        public UInt32 GuardTime { get; set; }

        #endregion
    }

  
}
