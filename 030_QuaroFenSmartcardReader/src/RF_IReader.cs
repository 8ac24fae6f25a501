using System;
using System.Runtime.InteropServices;

namespace QuaroFen.Smartcard.Reader
{

    /// <summary>
    /// Bit Flags for more fine-grained configuration of the RF TX/RX parameters
    /// </summary>
    public enum RF_Flags : ushort
    {
        /// <summary>
        /// No special procedure - standard frame. This token will remove any add-on flags that where previously configured.
        /// </summary>
        NONE = 0,
        /// <summary>
        /// Generates a frame with only Start-of-frame and no End-of-frame.
        /// </summary>
        TX_ONLY_SOF = 1 << 0,
        /// <summary>
        /// Generates a frame with only End-of-frame and no Start-of-frame.
        /// </summary>
        TX_ONLY_EOF = 1 << 1,
        /// <summary>
        /// Expects a receive frame without addition of Start-of-frame.
        /// </summary>
        RX_ONLY_SOF = 1 << 2,
        /// <summary>
        /// Expects a receive frame without addition of End-of-frame.
        /// </summary>
        RX_ONLY_EOF = 1 << 3,
        /// <summary>
        /// Expects a receive frame without addition of Start-of-frame and End-of-frame.
        /// </summary>
        RX_NO_SOF = 1 << 4,
        /// <summary>
        /// Expects a receive frame without addition of End-of-frame and Start-of-frame.
        /// </summary>
        RX_NO_EOF = 1 << 5,
        /// <summary>
        /// Names used by the reader and finder libraries for the flags of this enum. CRCOff
        /// (CRC offload) has the reader add and check the CRC.
        /// </summary>
        CRC_SEND = TX_CRC,
        RF_CRC_TX = TX_CRC,
        CALC_TX_CRC_ON_DATA = TX_CRC,
        CRC_RECV = RX_CRC,
        RF_CRC_RX = RX_CRC,
        CHECK_RX_CRC_ON_DATA = RX_CRC,
        CRCOff = TX_CRC | RX_CRC,
        RF_PARITY_TX = TX_PARITY,
        PARITY_ON_DATA = TX_PARITY,
        RF_PARITY_RX = RX_PARITY,
        CHECK_RX_PARITY_ON_DATA = RX_PARITY,
        EVEN_PARITY = PARITY_EVEN,
        RF_SOF_TX = TX_ONLY_SOF,
        RF_EOF_TX = TX_ONLY_EOF,
        RF_ONLY_SOF_RX = RX_ONLY_SOF,
        /// <summary>
        /// The reply is stored from the start of the receive buffer.
        /// </summary>
        BufferStartRX = 1 << 11,
        /// <summary>
        /// The frame is not sent again when no reply comes.
        /// </summary>
        NoRetransmission = 1 << 12,
        /// <summary>
        /// The RF field stays on after the exchange.
        /// </summary>
        NeverDropRF = 1 << 13,
        /// <summary>
        /// Generates a frame with Parity bits.
        /// </summary>
        TX_PARITY = 1 << 6,
        /// <summary>
        /// Expects a receive frame parity bits.
        /// </summary>
        RX_PARITY = 1 << 7,
        /// <summary>
        /// Uses parity bit format associated to the EVEN parity. Used in tandem with RX_PARITY and TX_PARITY.
        /// </summary>
        PARITY_EVEN = 1 << 8,
        /// <summary>
        /// Generates a frame with CRC bits.
        /// </summary>
        TX_CRC = 1 << 9,
        /// <summary>
        /// Expects a receive frame with CRC bits.
        /// </summary>
        RX_CRC = 1 << 10
    }

    /// <summary>
    /// Completion status on receive operation.
    /// </summary>
    public enum RF_RxStatus : ushort
    {
        /// <summary>
        /// Completed with success
        /// </summary>
        OK = 0,

        /// <summary>
        /// Framing error. Invalid EoF received.
        /// </summary>
        RX_ONLY_SOF = 1 << 0,

        /// <summary>
        /// Frame was incomplete. Start-of-fame or end-of-frame missing or mis-detected.
        /// </summary>
        FRAMING_ERROR = 1 << 1,

        /// <summary>
        /// CRC error. The parity bit(s) in the received frame were incorrect.
        /// </summary>
        CRC_ERROR = 1 << 2,

        /// <summary>
        /// Parity error. The parity bit(s) in the received frame were
        /// </summary>
        PARITY_ERROR = 1 << 3,

        /// <summary>
        /// Collision. One or more collisions detected in the received frame.
        /// </summary>
        COLLISION = 1 << 4,

        /// <summary>
        /// Timeout. No start-of-frame detected. No other bits will indicate a valid response detection.
        /// </summary>
        TIMEOUT = 1 << 5,
        /// <summary>
        /// Names used by the reader and finder libraries for the states of this enum.
        /// </summary>
        Ok = OK,
        RX_OK = OK,
        RX_STAT_OK = OK,
        SUCCESS = OK,
        RF_PICC_RECEIVE_SUCCESSFUL = OK,
        RX_BAD_CRC = CRC_ERROR,
        Collision = COLLISION,
        RX_COLLISION = COLLISION,
        RF_PICC_COLLISION_ERROR = COLLISION,
        RX_TIMEOUT = TIMEOUT,
        NORESP = TIMEOUT,
        RF_PICC_TIMEOUT_ERROR = TIMEOUT,
        RF_PICC_TRANSMISSION_ERROR = FRAMING_ERROR,
        OVERFLOW = FIFO_OVERRUN,
        /// <summary>
        /// All the error states above.
        /// </summary>
        RXBITMASK = RX_ONLY_SOF | FRAMING_ERROR | CRC_ERROR | PARITY_ERROR | COLLISION | TIMEOUT | FIFO_OVERRUN,

        /// <summary>
        /// Still receiving data. Expects a call to update the status parameter.
        /// </summary>
        FIFO_OVERRUN = 1 << 6
    }

    /// <summary>
    /// Represents the RF Reader Native Interface.
    /// </summary>
    public interface RF_IReader
    {
        /// <summary>
        /// Selects the RF protocol for the exchanges that follow.
        /// </summary>
        void SetProtocol(RF_Protocol protocol);


        /// <summary>
        /// Helper function. Sets the Tx and Rx Speed. Used to implement advanced Rx/Tx flows not matching a 
        /// specific RF protocol (e.g. EasyLink)
        /// </summary>
        /// <param name="txSpeed">Transmission bitrate</param>
        /// <param name="rxSpeed">Reception bitrate</param>
        /// <param name="disableFraming">Disables framing of the RF link</param>
        void SetSpeed(RF_Speed txSpeed, RF_Speed rxSpeed, bool disableFraming);


        /// <param name="rxData">Returns buffer with available data</param>
        /// <param name="numRxBytes">Size in bytes of the data returned in rxData buffer</param>
        /// <param name="numRxBits">Remaining number of bits in last byte</param>
        /// <param name="rxStatus">Status of the communication link</param>
        /// <param name="timeOut">Timeout duration until response is given</param>
        /// <param name="guardTime">Guard Time</param>
        /// <param name="rxFrameTime">Shows the time on air to process the receive request. </param>
        void Transceive(
            Byte[] txData,
            UInt16 numTxBytes,
            Byte numRxTxBits,
            RF_Flags flags,
            [In, Out]Byte[] rxData,
            out UInt16 numRxBytes,
            out Byte numRxBits,
            out RF_RxStatus rxStatus,
            UInt32 timeOut,
            UInt32 guardTime,
            out UInt32 rxFrameTime);

       /// <summary>
       /// Same exchange as the overload above, but stores the reply starting at rxOffset in rxData.
       /// </summary>
       void Transceive(
            byte[] txData,
            ushort numTxBytes,
            byte numRxTxBits,
            RF_Flags flags,
            [In, Out] byte[] rxData,
            int rxOffset,
            out ushort numRxBytes,
            out byte numRxBits,
            out RF_RxStatus rxStatus,
            uint timeOut,
            uint guardTime,
            out uint rxFrameTime);

        /// <summary>
        /// Convenient method to exchange payloads with RF end-nodes.
        /// </summary>
        /// <param name="txData">The transmit reqest tp be deployed to the activated RF tag using the default flags as defined by native interface set protocol</param>
        /// <param name="maxRxSize">The Receive data buffer length</param>
        /// <returns>The transaction results log, deployed data and the received data.</returns>
        RxData Transceive(TxData txData,
                          int maxRxSize);
    }
}
