/*
 * Wraps one System.IO.Ports SerialPort as the reader's IUart, opening it in the constructor if it
 * is closed. Each property and method acts directly on that port, so settings changed here apply
 * to the live connection. ResetCommunicationState reopens the port with its settings kept and its
 * buffers emptied. Dispose closes and disposes the passed-in port, so the caller must not use it
 * afterwards.
 */
using System;
using System.IO.Ports;

namespace QuaroFen.Smartcard.Reader.Artemis
{
    /// <summary>
    /// The reader's serial line: an IUart over a System.IO.Ports serial port, which the
    /// constructor opens unless it is open already.
    /// </summary>
    public class CoreHardwareExternalUart : IUart
    {
        private readonly SerialPort m_serialPort;

        public CoreHardwareExternalUart(SerialPort serialPort)
        {
            m_serialPort = serialPort;
            if (!m_serialPort.IsOpen)
                m_serialPort.Open();
        }

        public SerialPort SerialPort
        {
            get { return m_serialPort; }
        }

        public bool IsOpen
        {
            get { return m_serialPort.IsOpen; }
        }

        public BaudRate BaudRate
        {
            // The port's int rate is cast to BaudRate without a check, so a rate with no named
            // member still comes back as its plain number.
            get { return (BaudRate)m_serialPort.BaudRate; }
            set { m_serialPort.BaudRate = (int)value; }
        }

        public Parity Parity
        {
            get { return m_serialPort.Parity; }
            set { m_serialPort.Parity = value; }
        }

        public StopBits StopBits
        {
            get { return m_serialPort.StopBits; }
            set { m_serialPort.StopBits = value; }
        }

        public int ReadTimeout
        {
            get { return m_serialPort.ReadTimeout; }
            set { m_serialPort.ReadTimeout = value; }
        }

        public int WriteTimeout
        {
            get { return m_serialPort.WriteTimeout; }
            set { m_serialPort.WriteTimeout = value; }
        }

        public int BytesToRead
        {
            get { return m_serialPort.BytesToRead; }
        }

        public void Write(byte[] src, int srcOffset, int count)
        {
            m_serialPort.Write(src, srcOffset, count);
        }

        /// <summary>
        /// Returns the number of bytes actually read, which can be fewer than count;
        /// SerialPort.Read throws TimeoutException when nothing arrives within ReadTimeout.
        /// </summary>
        public int Read(byte[] dest, int destOffset, int count)
        {
            return m_serialPort.Read(dest, destOffset, count);
        }

        public void FlushRxBuffer()
        {
            m_serialPort.DiscardInBuffer();
        }

        public void FlushTxBuffer()
        {
            m_serialPort.DiscardOutBuffer();
        }

        /// <summary>
        /// Holds the line in the break state for a moment.
        /// </summary>
        public void TriggerBreak()
        {
            m_serialPort.BreakState = true;
            // The calling thread blocks for the 50 ms the break is held.
            System.Threading.Thread.Sleep(50);
            m_serialPort.BreakState = false;
        }

        /// <summary>
        /// Closes and reopens the port with the same settings and empty buffers.
        /// </summary>
        public void ResetCommunicationState()
        {
            m_serialPort.Close();
            m_serialPort.Open();
            // Both buffers are emptied after the reopen so the next Read or Write starts fresh.
            m_serialPort.DiscardInBuffer();
            m_serialPort.DiscardOutBuffer();
        }

        public void Dispose()
        {
            // Close runs only on an open port, but Dispose runs either way.
            if (m_serialPort.IsOpen)
                m_serialPort.Close();
            m_serialPort.Dispose();
        }
    }
}
