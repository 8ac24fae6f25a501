using System;

namespace QuaroFen.Smartcard.Reader
{
    /// <summary>
    /// Contains receive buffers and state information that can be passed to a Transceive in a single call. (Can be used with TX data as INPUT structure).
    /// </summary>
    public class RxData : RfData
    {
        #region Constructors

        /// <summary>
        /// Receive buffer size in bytes, also the default for the constructor argument.
        /// </summary>
        public const int MAX_RX_SIZE = 256;            ///< Default RX memory buffer size for HIDRF_PROTOCOL_ISO14443_CUSTOM format - Max for NFC-F category

        /// <summary>
        /// The maxData argument is not used; the buffer is always MAX_RX_SIZE bytes.
        /// </summary>
        public RxData(int maxData = MAX_RX_SIZE)
        {
            this.Data = new byte[RxData.MAX_RX_SIZE];
        }
        #endregion

        #region Public Fields

        /// <summary>
        /// Offset at the data field for the returned data
        /// </summary>
        public int Offset { get; set; }

        /// <summary>
        /// Returned Status on RF transaction
        /// </summary>
        public RF_RxStatus Status { get; set; }

        /// <summary>
        /// Time occuipied on air for Rx transaction
        /// </summary>
        public UInt32 FrameTime { get; set; }

        #endregion
		
    }
}
