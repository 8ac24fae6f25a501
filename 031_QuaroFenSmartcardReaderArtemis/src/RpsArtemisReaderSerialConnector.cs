/*
 * Sends one hex-encoded request to an Artemis reader over a serial UART and collects its hex
 * reply. Transmit frames the request as a plain length+CRC16 frame, or as an OSDP frame when the
 * reader's OSDPTransportInfo is set, and writes it. When a reply is expected it reads a
 * length-prefixed response; otherwise it only checks briefly for an error report. Error sentinels
 * in the length field cause resends or ArtemisReaderExceptions, and timeouts cause resends or
 * TimeoutException. ReaderInputEvent and ReaderOutputEvent expose the raw bytes, and stopwatches
 * record reader turnaround and total call time. A lock serializes calls, and Dispose only marks
 * the object so later calls fail.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO.Ports;
using System.Management;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using QuaroFen;
using QuaroFen.Smartcard.Cryptography;
using QuaroFen.Smartcard.Reader.Artemis;
using QuaroFen.Asn1.Messaging.Artemis;
using Payload = QuaroFen.Asn1.Messaging.Artemis.Payload;

namespace QuaroFen.Smartcard.Reader.Artemis
{
    /// <summary>
    /// Adds Artemis framing, retry and timing logic to SerialConnector; all I/O goes through the
    /// UART passed to the constructor, reached as a SerialPort via m_serialPort.
    /// </summary>
    public class RpsArtemisReaderSerialConnector : SerialConnector
    {
        #region Fields

        /// <summary>
        /// These are public defaults for callers. Transmit itself reads the timeout, parity, stop
        /// bits and baud rate from the open SerialPort.
        /// </summary>
        public const int DEFAULT_PORT_DISCOVERY_TIMEOUT_IN_MS = 200;
        public const int DEFAULT_TIMEOUT_IN_MS = 15000;
        public const BaudRate DEFAULT_BAUDRATE = BaudRate._9600;
        public const System.IO.Ports.Parity DEFAULT_PARITY = System.IO.Ports.Parity.None;
        public const System.IO.Ports.StopBits DEFAULT_STOP_BITS = System.IO.Ports.StopBits.One;

        private readonly static log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// This lock is held for the whole of Transmit, so calls on one instance run one at a time
        /// and m_isDisposed is checked under it.
        /// </summary>
        private object m_disposalLock = new object();
        private bool m_isDisposed;
        private IUart extUart = null;
        /// <summary>
        /// Measures the time from the end of the write to the first received byte; the result goes
        /// to m_targetProcessingTime.
        /// </summary>
        protected Stopwatch m_targetProcessingStopWatch = new Stopwatch();
        /// <summary>
        /// Covers a whole Transmit call, including every resend; the finally block stores its
        /// result in m_globalTransmitTime.
        /// </summary>
        protected Stopwatch m_globalTransmitStopWatch = new Stopwatch();
        /// <summary>
        /// Counts resends triggered by CRC or length error sentinels within one Transmit call. It
        /// is reset to 0 at the start of the call and compared against the limits of 20 and 3.
        /// </summary>
        protected int m_numberOfRetries;
        /// <summary>
        /// Reader turnaround in ms: the time to the first byte minus the estimated line time of the
        /// bytes already queued, or 0 if no byte arrived. In the no-reply path no line time is
        /// subtracted.
        /// </summary>
        protected long m_targetProcessingTime;
        protected long m_globalTransmitTime;

        /// <summary>
        /// These are values of the 16-bit length field that Transmit treats as an error report
        /// instead of a length. After one, Transmit expects only the two CRC bytes to follow.
        /// </summary>
        public const int INVALID_CRC = 0xFFFF;
        public const int INVALID_SOURCE_NODE = 0xFFFE;
        public const int INVALID_LENGTH = 0xFFFD;

        protected ArtemisHWReader m_reader;

        private ReaderInputDelegate f_ReaderInputEvent;
        /// <summary>
        /// Lock-free subscribe: reads the current delegate, builds the combined one, and stores it
        /// only if the field still holds what was read. Otherwise it loops, so concurrent
        /// subscribers cannot overwrite each other's handlers.
        /// </summary>
        public event ReaderInputDelegate ReaderInputEvent
        {
            add
            {
                ReaderInputDelegate readerInputDelegate;
                ReaderInputDelegate comparand;
                do
                {
                    readerInputDelegate = this.f_ReaderInputEvent;
                    ReaderInputDelegate value2 = (ReaderInputDelegate)System.Delegate.Combine(readerInputDelegate, value);
                    comparand = readerInputDelegate;
                    readerInputDelegate = System.Threading.Interlocked.CompareExchange<ReaderInputDelegate>(ref this.f_ReaderInputEvent, value2, comparand);
                }
                while (readerInputDelegate != comparand);
            }
            // Same compare-and-swap loop as add, using Delegate.Remove; removing a handler that
            // was never added leaves the delegate unchanged.
            remove
            {
                ReaderInputDelegate readerInputDelegate;
                ReaderInputDelegate comparand;
                do
                {
                    readerInputDelegate = this.f_ReaderInputEvent;
                    ReaderInputDelegate value2 = (ReaderInputDelegate)System.Delegate.Remove(readerInputDelegate, value);
                    comparand = readerInputDelegate;
                    readerInputDelegate = System.Threading.Interlocked.CompareExchange<ReaderInputDelegate>(ref this.f_ReaderInputEvent, value2, comparand);
                }
                while (readerInputDelegate != comparand);
            }
        }

        private ReaderOutputDelegate f_ReaderOutputEvent;
        /// <summary>
        /// Same lock-free add/remove pattern as ReaderInputEvent, applied to the output delegate.
        /// </summary>
        public event ReaderOutputDelegate ReaderOutputEvent
        {
            add
            {
                ReaderOutputDelegate readerOutputDelegate;
                ReaderOutputDelegate comparand;
                do
                {
                    readerOutputDelegate = this.f_ReaderOutputEvent;
                    ReaderOutputDelegate value2 = (ReaderOutputDelegate)System.Delegate.Combine(readerOutputDelegate, value);
                    comparand = readerOutputDelegate;
                    readerOutputDelegate = System.Threading.Interlocked.CompareExchange<ReaderOutputDelegate>(ref this.f_ReaderOutputEvent, value2, comparand);
                }
                while (readerOutputDelegate != comparand);
            }
            remove
            {
                ReaderOutputDelegate readerOutputDelegate;
                ReaderOutputDelegate comparand;
                do
                {
                    readerOutputDelegate = this.f_ReaderOutputEvent;
                    ReaderOutputDelegate value2 = (ReaderOutputDelegate)System.Delegate.Remove(readerOutputDelegate, value);
                    comparand = readerOutputDelegate;
                    readerOutputDelegate = System.Threading.Interlocked.CompareExchange<ReaderOutputDelegate>(ref this.f_ReaderOutputEvent, value2, comparand);
                }
                while (readerOutputDelegate != comparand);
            }
        }

        /// <summary>
        /// Delegates to the reader. A non-null value switches CreateTransportPacket and every parse
        /// step in Transmit to OSDP framing. Transmit reads it repeatedly, so it must stay
        /// unchanged during a call.
        /// </summary>
        public OSDPTransportInfo OSDPTransportInfo
        {
            get { return m_reader.OSDPTransportInfo; }
            set { m_reader.OSDPTransportInfo = value; }
        }

        /// <summary>
        /// Frames request bytes. With OSDP info set it defers to OSDPTransportInfo.GetInput.
        /// Otherwise it builds [len hi, len lo, data..., crc hi, crc lo], with the CRC16 taken over
        /// the length and data bytes. Example: 3 data bytes give a 7-byte packet starting 00 03.
        /// Only the low 16 bits of data.Length fit the length field.
        /// </summary>
        byte[] CreateTransportPacket(byte[] data)
        {
            if (this.OSDPTransportInfo != null)
            {
                return this.OSDPTransportInfo.GetInput(data);
            }
            else
            {
                var packet = new byte[2 + data.Length + 2];
                packet[0] = (byte)(data.Length >> 8);
                packet[1] = (byte)(data.Length);
                Array.Copy(data, 0, packet, 2, data.Length);
                var crc = Crc16.Compute(0, packet, 0, packet.Length - 2);
                packet[packet.Length - 2] = (byte)(crc >> 8);
                packet[packet.Length - 1] = (byte)(crc);
                return packet;
            }
        }

        #region Comm Error Handling
        /// <summary>
        /// When more than two bytes are queued, lets the protocol transport read them with its
        /// debug timeout enabled. Any exception from that read is swallowed, and ResetDebugTimeout
        /// runs only if EnableDebugTimeout returned true.
        /// </summary>
        void FlushReadBuffer(IProtocolTransport protocolTransport)
        {
            if (extUart.BytesToRead > 2)
            {
                var shouldResetDebugTimeout = protocolTransport.EnableDebugTimeout();
                try
                {
                    protocolTransport.GetOutput(extUart);
                }
                catch { }
                finally
                {
                    if (shouldResetDebugTimeout)
                    {
                        protocolTransport.ResetDebugTimeout();
                    }
                }
            }
        }

        /// <summary>
        /// Reads whatever is still queued on the UART and logs it as hex at error level. Every
        /// exception inside is swallowed, so this method does not throw.
        /// </summary>
        private void RemainingBytes()
        {
            try
            {
                if (extUart.BytesToRead > 0)
                {
                    int size = extUart.BytesToRead;
                    var buffer = new byte[size];
                    extUart.Read(buffer, 0, size);

                    log.ErrorFormat("Transaction completed BUT [{0}] bytes still to be read", buffer.ToHex());
                }
            }
            catch { }
        }

        #endregion Comm Error Handling

        /// <summary>
        /// Raises ReaderInputEvent synchronously on the calling thread. In Transmit this happens
        /// inside m_disposalLock before each write, together with the attempt number.
        /// </summary>
        protected virtual void OnReaderInput(ArtemisReaderInTransportArgs args)
        {
            if (f_ReaderInputEvent != null)
                f_ReaderInputEvent(args);
        }

        /// <summary>
        /// Raises ReaderOutputEvent synchronously with the raw bytes received, before any CRC check
        /// on them.
        /// </summary>
        protected virtual void OnReaderOutput(ArtemisReaderOutTransportArgs args)
        {
            if (f_ReaderOutputEvent != null)
                f_ReaderOutputEvent(args);
        }

        /// <summary>
        /// Casts the UART to CoreHardwareExternalUart on every access, so Transmit works only when
        /// the constructor was given that type; any other IUart fails the cast.
        /// </summary>
        protected System.IO.Ports.SerialPort m_serialPort { get { return ((CoreHardwareExternalUart)extUart).SerialPort; } }

        /// <summary>
        /// Estimates how long numOfBytes take on the wire. Bits per byte are DataBits, plus one if
        /// parity is used, plus the StopBits enum value. That is multiplied by the byte count and
        /// converted to ms with integer division. Example: 8N1 and 10 bytes at 9600 baud give 9 *
        /// 10 = 90 bits and 1000 * 90 / 9600 = 9 ms.
        /// </summary>
        private int CalculateExpectedSerialTime(int numOfBytes)
        {
            int expectedBits = m_serialPort.DataBits;
            if (m_serialPort.Parity != Parity.None)
                expectedBits += 1;
            expectedBits += (int)m_serialPort.StopBits;

            int expectedMS = expectedBits * numOfBytes;
            return (1000 * expectedMS) / m_serialPort.BaudRate;
        }

        #endregion

        #region Ctor
        /// <summary>
        /// Stores the UART and reader without checks; the reader supplies OSDPTransportInfo.
        /// </summary>
        public RpsArtemisReaderSerialConnector(IUart extUart, ArtemisHWReader reader)
        {
            this.extUart = extUart;
            m_reader = reader;
        }
        #endregion

        #region Overrides
        /// <summary>
        /// Sends input (hex) and returns the reply hex through output; the return value is always
        /// string.Empty. output stays empty when no reply is expected. Throws
        /// ObjectDisposedException after Dispose, TimeoutException when attempts run out, and
        /// ArtemisReaderException for CRC mismatches and error sentinels.
        /// </summary>
        public override string Transmit(IProtocolTransport protocolTransport, string input, out string output)
        {
            lock (m_disposalLock)
            {
                Guard.Against<ObjectDisposedException>(m_isDisposed, "This LibAdapter object has already been disposed");

                m_globalTransmitStopWatch.Reset();
                m_targetProcessingStopWatch.Reset();
                m_globalTransmitStopWatch.Start();

                try
                {
                    output = string.Empty;

                    m_numberOfRetries = 0;

                    var bExpectsSource = false;
                    if (this.OSDPTransportInfo != null)
                    {
                        // For OSDP, the request bytes themselves decide whether a reply is
                        // expected.
                        bExpectsSource = this.OSDPTransportInfo.ExpectReply(QuaroFen.Util.HexStringToByteArray(input));
                    }
                    else
                    {
                        // For plain framing, characters 4–5 of the hex string (the third request
                        // byte) are compared with NodeID.TransportLayer. A reply is awaited only
                        // when they differ.
                        bExpectsSource = !input.Substring(4, 2).Equals(NodeID.TransportLayer);
                    }

                    var data = CreateTransportPacket(QuaroFen.Util.HexStringToByteArray(input));

                    // Attempt counter for timeout resends, separate from m_numberOfRetries. It
                    // starts at 1, is passed to ReaderInputEvent, and is not reset when an error
                    // sentinel causes a resend.
                    int numberOfRetries = 1;
                    while (true)
                    {

                        // Each pass of this loop is one send. The input event fires, stale bytes
                        // in both buffers are discarded so an earlier reply is not read as this
                        // one, and the whole packet is written again.
                        OnReaderInput(new ArtemisReaderInTransportArgs(data, numberOfRetries));
                        m_serialPort.DiscardInBuffer();
                        m_serialPort.DiscardOutBuffer();
                        m_serialPort.Write(data, 0, data.Length);

                        // start stopwatch to measure when first character is received
                        m_targetProcessingStopWatch.Reset();
                        m_targetProcessingStopWatch.Start();
                        if (bExpectsSource)
                        {
                            #region  Expects NodeID
                            // read back the length of the response - which includes the source node ID
                            var bCrcError = false;
                            var bSrcNodeIdError = false;
                            var bLengthError = false;
                            var bInitializationInProgressError = false;

                            // Header bytes needed before the length is known: 2 for plain framing,
                            // 5 for OSDP.
                            var expectedBytes = 2;
                            if (this.OSDPTransportInfo != null)
                            {
                                expectedBytes = 5;
                            }

                            var bRetry = false;
                            var responseDelayToken = new Stopwatch();
                            responseDelayToken.Start();

                            // Spins without sleeping until the header arrives. While at least one
                            // byte is queued, each pass recomputes the processing time from the
                            // stopped stopwatch minus the line time of the bytes queued so far, so
                            // the last pass sets the value.
                            while (m_serialPort.BytesToRead < expectedBytes)
                            {
                                // stop stopWatch once first byte is received
                                if (m_serialPort.BytesToRead >= 1)
                                {
                                    var numberOfbytesInQueue = m_serialPort.BytesToRead;

                                    m_targetProcessingStopWatch.Stop();
                                    m_targetProcessingTime = m_targetProcessingStopWatch.ElapsedMilliseconds;
                                    m_targetProcessingTime -= CalculateExpectedSerialTime(numberOfbytesInQueue);
                                }
                                // The per-attempt timeout is the port's ReadTimeout. Plain framing
                                // allows 2 attempts in total (1 becomes 2, then it throws), and
                                // OSDP allows NumOfRetries attempts. A retry breaks out and
                                // restarts the outer loop, which resends the packet.
                                if (responseDelayToken.ElapsedMilliseconds > m_serialPort.ReadTimeout)
                                {
                                    responseDelayToken.Stop();
                                    if (this.OSDPTransportInfo != null)
                                    {
                                        if (numberOfRetries < this.OSDPTransportInfo.NumOfRetries)
                                        {
                                            numberOfRetries++;
                                            bRetry = true;
                                            break;
                                        }
                                        else
                                        {
                                            throw new TimeoutException("Did not receive any response from the device after " + numberOfRetries + " attempts.");
                                        }
                                    }
                                    else
                                    {
                                        if (numberOfRetries < 2)
                                        {
                                            numberOfRetries++;
                                            bRetry = true;
                                            break;
                                        }
                                        else
                                        {
                                            throw new TimeoutException("Did not receive any response from the device.");
                                        }
                                    }
                                }
                            }

                            if (bRetry)
                            {
                                continue;
                            }

                            // Handles a header that was complete before the wait loop first
                            // checked, when the stopwatch was never stopped inside it.
                            if (m_targetProcessingStopWatch.IsRunning)
                            {
                                // stop stopWatch once first byte is received
                                if (m_serialPort.BytesToRead >= 1)
                                {
                                    var numberOfbytesInQueue = m_serialPort.BytesToRead;
                                    m_targetProcessingStopWatch.Stop();
                                    m_targetProcessingTime = m_targetProcessingStopWatch.ElapsedMilliseconds;
                                    m_targetProcessingTime -= CalculateExpectedSerialTime(numberOfbytesInQueue);

                                }
                            }

                            responseDelayToken.Stop();
                            var lengthBlock = new byte[expectedBytes];
                            m_serialPort.Read(lengthBlock, 0, lengthBlock.Length);
                            int length;

                            // The OSDP header is an optional leading 0xFF, then 0x53, then a
                            // little-endian length at bytes 2–3 (or 3–4 after the 0xFF). The
                            // length covers the whole frame, and the extra 1 counts the 0xFF.
                            // Example: 53 xx 10 00 gives 16, so 11 more bytes follow; FF 53 xx 10
                            // 00 gives 17 and 12 more.
                            if (this.OSDPTransportInfo != null)
                            {
                                if (lengthBlock[0] == 0xFF)
                                {

                                    // The continue restarts the outer loop. The header bytes are
                                    // dropped with the input buffer, and the request is sent again
                                    // with the same attempt number.
                                    if (lengthBlock[1] != 0x53)
                                    {
                                        // Discard out of sequence osdp status requests
                                        continue;
                                    }
                                    length = 1 + (lengthBlock[4] << 8) + lengthBlock[3];
                                }
                                else
                                {
                                    if (lengthBlock[0] != 0x53)
                                    {
                                        // Discard out of sequence osdp status requests
                                        continue;
                                    }

                                    length = (lengthBlock[3] << 8) + lengthBlock[2];
                                }
                            }
                            else
                            {
                                // For plain framing this is the big-endian payload length,
                                // excluding the length and CRC bytes.
                                length = (lengthBlock[0] << 8) + lengthBlock[1];
                            }


                            // Sentinel lengths become 0, so only the CRC follows. A CRC sentinel
                            // throws once m_numberOfRetries exceeds 20, which is the 22nd in one
                            // call; a length sentinel throws once it exceeds 3. Both share that
                            // counter and otherwise resend. A source-node sentinel is read to the
                            // end and then thrown.
                            switch (length)
                            {
                                case INVALID_CRC:
                                    if (m_numberOfRetries > 20)
                                    {
                                        throw new ArtemisReaderException(ArtemisReaderStatus.InvalidCRC);
                                    }

                                    bCrcError = true;
                                    length = 0;
                                    break;
                                case INVALID_SOURCE_NODE:
                                    bSrcNodeIdError = true;
                                    length = 0;
                                    break;
                                case INVALID_LENGTH:
                                    if (m_numberOfRetries > 3)
                                    {
                                        throw new ArtemisReaderException(ArtemisReaderStatus.InvalidMessageLength);
                                    }

                                    bCrcError = true;
                                    bLengthError = true;
                                    length = 0;
                                    break;
                            }

                            // Bytes still to read: for OSDP, the frame length minus the 5 header
                            // bytes; for plain framing, the payload plus 2 CRC bytes. Example:
                            // plain length 2 expects 4 more bytes.
                            var expectedNumBytes = length;
                            if (this.OSDPTransportInfo != null)
                            {
                                expectedNumBytes = length - 5;
                            }
                            else
                            {
                                expectedNumBytes = length + 2;
                            }
                            responseDelayToken = new Stopwatch();
                            responseDelayToken.Start();
                            // This wait sleeps 5 ms between checks and has no retry; a timeout
                            // here throws at once.
                            while (m_serialPort.BytesToRead < expectedNumBytes)
                            {
                                if (responseDelayToken.ElapsedMilliseconds > m_serialPort.ReadTimeout)
                                {
                                    responseDelayToken.Stop();
                                    throw new TimeoutException("Did not receive any response from the device.");
                                }
                                Thread.Sleep(5);
                            }

                            responseDelayToken.Stop();

                            // The packet holds the header followed by the rest of the reply, so
                            // its size equals the full frame as received.
                            byte[] packet = null;
                            if (this.OSDPTransportInfo != null)
                            {
                                packet = new byte[5 + expectedNumBytes];
                            }
                            else
                            {
                                packet = new byte[2 + expectedNumBytes];
                            }
                            Array.Copy(lengthBlock, 0, packet, 0, lengthBlock.Length);
                            if (this.OSDPTransportInfo != null)
                            {
                                m_serialPort.Read(packet, 5, expectedNumBytes);
                            }
                            else
                            {
                                m_serialPort.Read(packet, 2, expectedNumBytes);
                            }
                            // Observers see the raw reply even if it then fails the CRC check or
                            // carries an error sentinel.
                            OnReaderOutput(new ArtemisReaderOutTransportArgs(packet, m_targetProcessingTime));

                            // finally do a CRC check  just in case ?
                            UInt16 crcBlock = 0x0000;
                            UInt16 crcPacket = 0x0000;

                            // Plain framing only: the CRC16 over the length bytes plus payload
                            // must equal the last two bytes, read big-endian. Example: reply 00 02
                            // AA BB c1 c2 is checked over 00 02 AA BB. A mismatch throws at once
                            // instead of resending.
                            if (this.OSDPTransportInfo == null)
                            {
                                crcBlock = Crc16.Compute(0, packet, 0, 2 + length);
                                crcPacket = (UInt16)((packet[packet.Length - 2] << 8) | packet[packet.Length - 1]);
                                if (crcBlock != crcPacket)
                                {
                                    throw new ArtemisReaderException(ArtemisReaderStatus.InvalidCRC, "CRC Error - expected :" + crcBlock.ToString("X4") + " received : " + crcPacket.ToString("X4"));
                                }
                            }

                            // Resends after a CRC or length sentinel; the sentinel reply's own CRC
                            // was already verified above.
                            if (bCrcError)
                            {
                                m_numberOfRetries++;
                                continue;
                            }

                            if (bInitializationInProgressError)
                            {
                                throw new ArtemisReaderException(ArtemisReaderStatus.InitializationInProgress);
                            }
                            else if (bSrcNodeIdError)
                            {
                                throw new ArtemisReaderException(ArtemisReaderStatus.InvalidSourceNodeId);
                            }
                            else if (bLengthError)
                            {
                                throw new ArtemisReaderException(ArtemisReaderStatus.InvalidMessageLength);
                            }
                            else
                            {
                                // OSDP replies are unwrapped by OSDPTransportInfo.GetOutput; plain
                                // replies yield the payload bytes between the length and the CRC.
                                if (this.OSDPTransportInfo != null)
                                {
                                    output = QuaroFen.Util.ByteArrayToHexString(this.OSDPTransportInfo.GetOutput(packet));
                                }
                                else
                                {
                                    output = QuaroFen.Util.ByteArrayToHexString(packet, 2, length);
                                }
                            }
                            #endregion
                        }
                        else
                        {
                            #region NO NodeID
                            // No reply is expected here, so nothing waits for one. The stopwatch
                            // stops only if a byte has already arrived, and no line time is
                            // subtracted.
                            if (m_targetProcessingStopWatch.IsRunning)
                            {
                                // stop stopWatch once first byte is received
                                if (m_serialPort.BytesToRead >= 1)
                                {
                                    m_targetProcessingStopWatch.Stop();
                                    m_targetProcessingTime = m_targetProcessingStopWatch.ElapsedMilliseconds;
                                }
                            }

                            // check if we have sufficient bytes in the queue
                            if (m_serialPort.BytesToRead < 4)
                            {
                                Thread.Sleep(50);
                            }
                            else
                            {
                                // read back the length of the response - which includes the source node ID
                                bool bCrcError = false;
                                var bSrcNodeIdError = false;
                                var bLengthError = false;
                                var bInitializationInProgressError = false;

                                // Reads everything queued and parses it like a normal reply, with
                                // a 2-byte length and a trailing CRC.
                                var lengthBlock = new byte[m_serialPort.BytesToRead];
                                m_serialPort.Read(lengthBlock, 0, lengthBlock.Length);

                                OnReaderOutput(new ArtemisReaderOutTransportArgs(lengthBlock, m_targetProcessingTime));

                                var length = (lengthBlock[0] << 8) + lengthBlock[1];

                                switch (length)
                                {
                                    case INVALID_CRC:
                                        if (m_numberOfRetries > 20)
                                        {
                                            throw new ArtemisReaderException(ArtemisReaderStatus.InvalidCRC);
                                        }
                                        bCrcError = true;
                                        length = 0;
                                        break;
                                    case INVALID_SOURCE_NODE:
                                        bSrcNodeIdError = true;
                                        length = 0;
                                        break;
                                    case INVALID_LENGTH:
                                        if (m_numberOfRetries > 3)
                                        {
                                            throw new ArtemisReaderException(ArtemisReaderStatus.InvalidMessageLength);
                                        }
                                        bCrcError = true;
                                        bLengthError = true;
                                        length = 0;
                                        break;
                                }

                                // finally do a CRC check  just in case ?
                                var crcBlock = Crc16.Compute(0, lengthBlock, 0, 2 + length);
                                var crcPacket = (UInt16)((lengthBlock[lengthBlock.Length - 2] << 8) | lengthBlock[lengthBlock.Length - 1]);
                                if (crcBlock != crcPacket)
                                {
                                    throw new ArtemisReaderException(ArtemisReaderStatus.InvalidCRC, "CRC Error - expected :" + crcBlock.ToString("X4") + " received : " + crcPacket.ToString("X4"));
                                }

                                // Every response of four or more bytes ends as either a resend
                                // (CRC or length sentinel) or an exception; none of them produces
                                // output.
                                if (bCrcError)
                                {
                                    m_numberOfRetries++;
                                    continue;

                                }

                                if (bInitializationInProgressError)
                                {
                                    throw new ArtemisReaderException(ArtemisReaderStatus.InitializationInProgress);
                                }
                                else if (bSrcNodeIdError)
                                {
                                    throw new ArtemisReaderException(ArtemisReaderStatus.InvalidSourceNodeId);
                                }
                                else if (bLengthError)
                                {
                                    throw new ArtemisReaderException(ArtemisReaderStatus.InvalidMessageLength);
                                }
                                else
                                {
                                    throw new ArtemisReaderException(ArtemisReaderStatus.UnknownReaderResponseMessage, "Unknown error originated from device: " + QuaroFen.Util.ByteArrayToHexString(lengthBlock));
                                }
                            }
                            #endregion
                        }
                        // Reached after a successful reply or a send that expects none; all
                        // resends use continue instead.
                        break;
                    }
                }
                finally
                {
                    // Runs on success and on exceptions, so the timing fields are updated even for
                    // failed calls.
                    m_globalTransmitStopWatch.Stop();
                    // cater for situations where we received no response
                    if (m_targetProcessingStopWatch.IsRunning)
                    {
                        m_targetProcessingStopWatch.Stop();
                        m_targetProcessingTime = 0;

                    }

                    m_globalTransmitTime = m_globalTransmitStopWatch.ElapsedMilliseconds;
                }

                return string.Empty;
            }
        }
        #endregion

        #region Disposal
        /// <summary>
        /// Only sets the flag, so later Transmit calls throw ObjectDisposedException. The UART and
        /// serial port are not closed here, and m_disposalLock is not taken.
        /// </summary>
        public override void Dispose()
        {
            if (!m_isDisposed)
            {
                m_isDisposed = true;
            }
        }
        #endregion
    }
}
