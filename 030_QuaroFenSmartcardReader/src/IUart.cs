using System;
using System.Linq;
using System.IO.Ports;

namespace QuaroFen.Smartcard.Reader
{
    /// <summary>
    /// Represents the variables we can adjust during communication.
    /// </summary>
    public interface IUart : IDisposable
    {
        #region General Information

        /// <summary>
        /// Indicates if a connection is active.
        /// </summary>
        bool IsOpen { get; }

        /// <summary>
        /// The Communication Session will try to adapt the current connection to the passed baud
        /// rate.
        /// </summary>
        BaudRate BaudRate { get; set; }


        /// <summary>
        /// The Communication Session will try to adapt the current connection to the passed parity.
        /// </summary>
        System.IO.Ports.Parity Parity { get; set; }


        /// <summary>
        /// The Communication Session will try to adapt the current connection to the passed stop bits.
        /// </summary>
        System.IO.Ports.StopBits StopBits { set; get; }


        /// <summary>
        /// Indicates the desired time interval to time out to wait data from the Reader.
        /// </summary>
        int ReadTimeout { get; set; }


        /// <summary>
        /// Indicates the time to time out for send data to the Reader.
        /// </summary>
        int WriteTimeout { get; set; }
        #endregion

        #region Data Exchange

        /// <summary>
        /// The transport buffer length size.
        /// </summary>
        int BytesToRead { get; }


        /// <summary>
        /// Sends the data to the target.
        /// </summary>
        /// <param name="src">The data to be sent.</param>
        /// <param name="srcOffset">The data position to consider.</param>
        /// <param name="count">The amount of bytes to consider.</param>
        void Write(byte[] src, int srcOffset, int count);


        /// <summary>
        /// Receives the data from the source.
        /// </summary>
        /// <param name="dest">The data buffer destination.</param>
        /// <param name="destOffset">The data position to use.</param>
        /// <param name="count">The amount of bytes to be read.</param>
        int Read(byte[] dest, int destOffset, int count);

        #endregion

        #region State

        /// <summary>
        /// Prepares for a new message by ignoring any incompleted received data (obsolete messages).
        /// </summary>
        void FlushRxBuffer();

        /// <summary>
        /// Prepares for a new message by ignoring any incompleted sent data.
        /// </summary>
        void FlushTxBuffer();


        /// <summary>
        /// Causes a communication state reset event.
        /// </summary>
        void TriggerBreak();


        /// <summary>
        /// Restores the communication state to the operating condition.
        /// 
        /// When the communication has a problem, one or more of the communication pins go to a state
        /// where no de-sweenter conditions to restore the communication after the communication state
        /// reset (Break) caused by the problem to be solved.
        /// 
        /// Using this method will reset the communication for any state of variables and caused
        /// conditions, i.e., a Full Reset.
        /// </summary>
        void ResetCommunicationState();
        #endregion
    }
}
