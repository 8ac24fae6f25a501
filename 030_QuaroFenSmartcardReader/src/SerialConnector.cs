using System;
using System.IO.Ports;
using System.Windows.Forms;

namespace QuaroFen.Smartcard.Reader
{
    /// <summary>
    /// Centralizes UART Protocol capabilities exposed as methods.
    /// </summary>
    public abstract class SerialConnector : IDisposable
    {
        #region Events

        /// <summary>
        /// Event payload for data coming from the reader, with the attempt count on which it
        /// arrived.
        /// </summary>
        public class InTransportArgs : EventArgs
        {
            public String Message;
            public int AttemptNumber;

            public InTransportArgs(String message, int attemptNumber)
            {
                this.Message = message;
                this.AttemptNumber = attemptNumber;
            }

            /// <summary>
            /// Byte payloads are turned into a hex string so listeners always get text.
            /// </summary>
            public InTransportArgs(byte[] message, int attemptNumber)
                : this(Util.ByteArrayToHexString(message), attemptNumber)
            {
            }
        }

        public delegate void InputDelegate(InTransportArgs args);

        public event InputDelegate InputEvent;

        /// <summary>
        /// Event payload for data going to the reader, with the expected target processing time.
        /// </summary>
        public class OutTransportArgs : EventArgs
        {
            public String Message;
            public Int64 TargetProcessigTime;

            public OutTransportArgs(String message, Int64 targetProcessingTime)
            {
                this.Message = message;
                this.TargetProcessigTime = targetProcessingTime;
            }

            public OutTransportArgs(byte[] message, Int64 targetProcessingTime)
                : this(Util.ByteArrayToHexString(message), targetProcessingTime)
            { 
            }      
        }

        public delegate void OutputDelegate(OutTransportArgs args);

        public event OutputDelegate OutputEvent;

        /// <summary>
        /// Raising an event with no subscribers does nothing.
        /// </summary>
        protected void OnInput(SerialConnector.InTransportArgs args)
        {
            if (InputEvent != null)
                InputEvent(args);
        }

        protected void OnOutput(SerialConnector.OutTransportArgs args)
        {
            if (OutputEvent != null)
                OutputEvent(args);
        }

        #endregion

        #region Protocol and Searching

        /// <summary>
        /// Transmits data to the target reader/module while following the protocol implemented by the ProtocolTransport instance
        /// and returns the reader's replies.
        /// </summary>
        /// <param name="protocolTransport">Implements the command preparation, state machinery transport protocol with the reader.</param>
        /// <param name="input">The command to be sent to the reader's transport layer</param>
        /// <param name="output">The reader's transport layer reply. Null when the reader has entered different transport mode (not Text Based)
        /// as a reply of the desired command.
        /// </param>
        /// <returns>The data string to be sent to the interweaving protocol layer</returns>
        public abstract String Transmit(IProtocolTransport protocolTransport, String input, out String output);
                
        /// <summary>
        /// Resets tha communication state of the attached connector's serial port.
        /// </summary>
        public virtual void Reset()
        { 
        }

        #endregion

        #region IDisposable

        /// <summary>
        /// Self disposal.
        /// </summary>
        public abstract void Dispose();
        
        #endregion
    }
}
