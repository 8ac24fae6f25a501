using System;
using System.IO.Ports;
using QuaroFen.Asn1.Messaging.Artemis;

namespace QuaroFen.Smartcard.Reader.Artemis
{
    /// <summary>
    /// An Artemis reader on a serial port. Messages go out in the reader's serial frames (length,
    /// data, CRC16), or inside OSDP frames when OSDPTransportInfo is set.
    /// </summary>
    public class ArtemisHWReader : ArtemisReader
    {
        private readonly CoreHardwareExternalUart m_uart;
        private readonly RpsArtemisReaderSerialConnector m_connector;

        /// <summary>
        /// Opens the port with the reader's line settings (9600 baud, 8 data bits, no parity,
        /// one stop bit). With checkPresence the reader's version info is read at once (with the
        /// short discovery timeout), so a port without a reader throws here and is closed again.
        /// </summary>
        public ArtemisHWReader(string portName, bool checkPresence)
            : this(new SerialPort(portName,
                (int)RpsArtemisReaderSerialConnector.DEFAULT_BAUDRATE,
                RpsArtemisReaderSerialConnector.DEFAULT_PARITY,
                8,
                RpsArtemisReaderSerialConnector.DEFAULT_STOP_BITS), checkPresence)
        {
        }

        /// <summary>
        /// Opens the given port, set up by the caller, as above.
        /// </summary>
        public ArtemisHWReader(SerialPort serialPort, bool checkPresence)
        {
            serialPort.ReadTimeout = checkPresence ? RpsArtemisReaderSerialConnector.DEFAULT_PORT_DISCOVERY_TIMEOUT_IN_MS : TimeOut;
            serialPort.WriteTimeout = serialPort.ReadTimeout;
            m_uart = new CoreHardwareExternalUart(serialPort);
            m_connector = new RpsArtemisReaderSerialConnector(m_uart, this);

            if (checkPresence)
            {
                try
                {
                    // Reading the version info is the probe: without a reader on the port it
                    // throws.
                    CoreVersionInfo probe = VersionInfo;
                    m_uart.ReadTimeout = TimeOut;
                }
                catch
                {
                    Dispose();
                    throw;
                }
            }
        }

        /// <summary>
        /// When set, messages are carried in OSDP frames to this device.
        /// </summary>
        public OSDPTransportInfo OSDPTransportInfo { get; set; }

        /// <summary>
        /// Also the serial read timeout.
        /// </summary>
        public override int TimeOut
        {
            get { return base.TimeOut; }
            set
            {
                base.TimeOut = value;
                if (m_uart != null)
                    m_uart.ReadTimeout = value;
            }
        }

        public override string Transmit(string input, out string output)
        {
            return m_connector.Transmit(null, input, out output);
        }

        public override void Dispose()
        {
            m_connector.Dispose();
            m_uart.Dispose();
            base.Dispose();
        }
    }
}
