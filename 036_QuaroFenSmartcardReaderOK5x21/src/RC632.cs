/*
 * Drives a contactless reader over a PCSC connection opened in direct share mode, sending reader
 * commands as hex strings through Control and switching test mode through Transmit. Initialization
 * is lazy: the first member that needs reader state runs EnsureInitialized, which reads and checks
 * the product info, parses the TLV configuration blocks and switches test mode on. SetProtocol
 * copies one stored configuration, overrides its timer, interrupt and redundancy registers and
 * writes it, and SetSpeed then writes speed registers for that protocol. Transceive queues only
 * the register writes whose cached values changed and runs one exchange inside a PCSC transaction,
 * with framing that depends on the firmware generation. It then maps the status byte to
 * RF_RxStatus and copies the received bytes. Dispose can switch the field off and leave test mode,
 * and it disposes the PCSC object only when this instance created it.
 */
namespace QuaroFen.Smartcard.Reader.OK5x21 {
    using System;
    using System.Collections;
    using System.Globalization;
    using System.Text;
    using System.Reflection;
    using System.Threading;
    using log4net;
    using QuaroFen.Smartcard.PCSC;

    /// <summary>
    /// Extends RF_IReader with test-mode control, dispose behaviour and the recovery wait, and
    /// exposes the connection, protocol and speeds last set on the reader.
    /// </summary>
    public interface IRC632 : RF_IReader, IDisposable {
        void DeactivateICAOTestMode();
        bool DeactivateTestModeOnDispose {get;set;}
        /// <summary>
        /// Milliseconds that the implementation below sleeps after sending the test-mode power-off
        /// command.
        /// </summary>
        int DriverRecoveryTime { get; set; }
        /// <summary>
        /// Reports the cached flag and does not query the reader.
        /// </summary>
        bool IsTestModeActivated {get;}
        PCSC PCSC {get;}
        /// <summary>
        /// Returns the protocol last stored by SetProtocol.
        /// </summary>
        RF_Protocol Procotol {get;}
        void ReactivateICAOTestMode();
        string ReaderName { get; }
        bool RfFieldOffOnDispose {get;set;}
        RF_Speed RxSpeed { get; }
        RF_Speed TxSpeed { get; }
    }

    /*****************************************************************************************/
    /* class RC632                                                                           */
    /*****************************************************************************************/

    public partial class RC632 : IRC632 {
        /// <summary>
        /// Milliseconds, used as the starting value of m_driverRecoveryTime.
        /// </summary>
        public const int DEFAULT_DRIVER_RECOVERY_TIME = 4000;

        /// <summary>
        /// Control codes passed to PCSC.Control: one reads the configuration TLV list, the other
        /// carries every command sent by ExecuteCommand.
        /// </summary>
        private const ReaderControlCode ReaderAdmCmdGetConfiguration = (ReaderControlCode)0x313084;
        private const ReaderControlCode ReaderAdmCmdExecute = (ReaderControlCode)0x313070;

        private PCSC m_pcsc;
        /// <summary>
        /// Cached copy of the timer clock exponent last written, so Transceive can skip rewriting
        /// it; SetProtocol resets it to 0x03.
        /// </summary>
        private byte m_timerClock;
        private RF_Protocol m_protocol;
        private RF_Speed m_txSpeed;
        private RF_Speed m_rxSpeed;
        /// <summary>
        /// Cached redundancy bits last written; Transceive compares the newly computed bits against
        /// it and writes the register only on a change.
        /// </summary>
        private ChannelRedundancyMode m_channelRedundancy;
        /// <summary>
        /// Cached timer reload last written; SetProtocol resets it to 0xFF, and frame-time math in
        /// Transceive subtracts the read-back timer value from it.
        /// </summary>
        private byte m_timerReload;

        /// <summary>
        /// When true, SetProtocol and SetSpeed return early if the requested values equal the
        /// current ones.
        /// </summary>
        private bool m_optimize;
        /// <summary>
        /// Set only by the obsolete constructor; Dispose disposes m_pcsc only when this is true, so
        /// instances built from a caller's PCSC leave it open.
        /// </summary>
        private bool m_ownsPcsc;

        /// <summary>
        /// Defaults to leaving test mode on Dispose; the probe in IsRC632Reader(PCSC) also sets it
        /// explicitly.
        /// </summary>
        private bool m_deactivateTestModeOnDispose = true;
        private bool m_testModeActivated;

        /// <summary>
        /// Set by ReadReaderInfo from the product version: 0x20 and above is V2, 0x10 to 0x1F is
        /// V1. Lower versions throw, so after a successful init exactly one flag is true.
        /// </summary>
        private bool m_isFirmwareV2;
        private bool m_isFirmwareV1;

        /// <summary>
        /// Set only after all three init steps succeed, so any exception leaves it false and the
        /// next call runs the whole sequence again.
        /// </summary>
        private bool m_initialized;                          // FALSE = needs init
        private int m_driverRecoveryTime = DEFAULT_DRIVER_RECOVERY_TIME;

        /// <summary>
        /// Product type and version bytes read from the reader's info reply; ReadReaderInfo accepts
        /// only type 0x05.
        /// </summary>
        private byte m_productType;
        private byte m_productVersion;

        /// <summary>
        /// Filled only for V2 firmware, from the payload of a second info command minus its first
        /// byte.
        /// </summary>
        private string m_firmwareVersion;
        /// <summary>
        /// Filled by tags "10", "11", "12" and "02" of the configuration reply; a tag that does not
        /// appear leaves its field null.
        /// </summary>
        private Configuration m_configuration1;
        private Configuration m_configuration2;
        private Configuration m_configuration3;
        private Configuration m_configuration4;
        /// <summary>
        /// A working copy made by SetProtocol, so parameter overrides never alter the four stored
        /// configurations.
        /// </summary>
        private Configuration m_currentConfiguration;

        private bool m_rfFieldOffOnDispose = true;           // TRUE = FORCE RF FLD OFF ON DISPOSE (next to ICAO Test MODE Disable)
        /// <summary>
        /// Makes Dispose run its body once, so the finalizer's call after an explicit Dispose does
        /// nothing.
        /// </summary>
        private bool m_disposed;

        /// <summary>
        /// Opens its own PCSC connection and therefore takes ownership of it; no reader command is
        /// sent until first use.
        /// </summary>
        [Obsolete("Deprecated: Use RC632(pcsc) instead - Do not use anymore and replace existing use !")]
        public RC632(string readerName) {
            m_ownsPcsc = true;
            m_optimize = true;
            m_pcsc = new PCSC(readerName, ShareMode.SCARD_SHARE_DIRECT, ProtocolType.SCARD_PROTOCOL_UNDEFINED);
        }

        /// <summary>
        /// Enables optimize, so repeated SetProtocol and SetSpeed calls with unchanged values send
        /// nothing.
        /// </summary>
        public RC632(PCSC pcsc) : this(pcsc, true) {
        }

        /// <summary>
        /// The caller keeps ownership of pcsc, since m_ownsPcsc stays false. No reader I/O happens
        /// here; it starts in EnsureInitialized.
        /// </summary>
        public RC632(PCSC pcsc, bool optimize) {
            // Reads pcsc.ReaderName, so a null pcsc throws here.
            _log.Info("RC632 - " + pcsc.ReaderName);
            m_optimize = optimize;
            m_pcsc = pcsc;
        }

        /// <summary>
        /// One log4net logger for this type, shared by the static probe helpers and the instances.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /*************************************************************************************/
        /* private void EnsureInitialized(void)                                              */
        /*************************************************************************************/

        private void EnsureInitialized() {
            // Check-init of instance before-using reader.... because some tests need to
            // differ init from constructor !
            if (!m_initialized) {
                // ReadReaderInfo runs first because it rejects non-matching products and sets the
                // firmware flags that Transceive depends on. ReactivateICAOTestMode skips its
                // command if a previous partial init already activated test mode.
                ReadReaderInfo();
                ReadConfiguration();
                ReactivateICAOTestMode();
                m_initialized = true;
            }
        }

        /*************************************************************************************/
        /* public static PCSC AllocateSpecialPCSCInstanceforRC632(string)                    */
        /*************************************************************************************/

        public static PCSC AllocateSpecialPCSCInstanceforRC632(string readerName) {
            // Uses the same share mode and protocol as the obsolete constructor; the caller owns
            // and must dispose the returned object.
            return new PCSC(readerName, ShareMode.SCARD_SHARE_DIRECT, ProtocolType.SCARD_PROTOCOL_UNDEFINED);
        }

        /*************************************************************************************/
        /* Properties                                                                        */
        /*************************************************************************************/

        public bool DeactivateTestModeOnDispose {
            get { return m_deactivateTestModeOnDispose; }
            set { m_deactivateTestModeOnDispose = value; }
        }

        public int DriverRecoveryTime {
            // No range check is made here; the value goes straight to Thread.Sleep in
            // DeactivateICAOTestMode.
            get { return m_driverRecoveryTime; }
            set { m_driverRecoveryTime = value; }
        }

        public PCSC PCSC {
            get { return m_pcsc; }
        }

        /// <summary>
        /// Calling this triggers initialization, so the flag it returns is always set from the
        /// reader's version.
        /// </summary>
        private bool IsFirmwareV1() {
            EnsureInitialized();
            return m_isFirmwareV1;
        }

        private bool IsFirmwareV2() {
            EnsureInitialized();
            return m_isFirmwareV2;
        }

        public bool RfFieldOffOnDispose {
            get { return m_rfFieldOffOnDispose; }
            set { m_rfFieldOffOnDispose = value; }
        }

        /*************************************************************************************/
        /* private void ReadConfiguration(void)                                              */
        /*************************************************************************************/

        private void ReadConfiguration() {
            // The reply is a hex string of TLV entries: two hex chars of tag, two hex chars of
            // byte length, then length*2 chars of data. For example, "1003AABBCC" gives tag "10",
            // length 3 and data "AABBCC".
            string configuration = m_pcsc.Control(ReaderAdmCmdGetConfiguration, "0000000000");	// ReaderAdmCmd_GetConfiguration

            // TLV structure with returned parameters
            while (configuration.Length > 0) {
                string tag = configuration.Substring(0, 2);
                byte length = byte.Parse(configuration.Substring(2, 2), NumberStyles.HexNumber);
                string data = configuration.Substring(4, length * 2);

                // Unknown tags are skipped, and when a tag repeats, the last entry wins.
                switch (tag) {
                    case "10":
                        m_configuration1 = new Configuration(data);
                        break;

                    case "11":
                        m_configuration2 = new Configuration(data);
                        break;

                    case "12":
                        m_configuration3 = new Configuration(data);
                        break;

                    case "02":
                        m_configuration4 = new Configuration(data);
                        break;
                }
                // Drops the 4-character header plus the data; a truncated reply makes a Substring
                // call throw ArgumentOutOfRangeException, which fails initialization.
                configuration = configuration.Substring(tag.Length + 2 + length * 2);
            }
        }

        /// <summary>
        /// Two uppercase hex digits, for example 42 becomes "2A".
        /// </summary>
        private string ToHex(byte value) {
            return value.ToString("X2");
        }

        /// <summary>
        /// Wraps a hex command in an execute request and checks the reply frame. It returns the
        /// payload after a "0100" status, or null for any other status. A PCSCException is rethrown
        /// as a plain Exception, and framing errors also throw.
        /// </summary>
        private string ExecuteCommand(string command) {
            string reply = string.Empty;

            // Byte count of the command, encoded below as four little-endian bytes; for example, a
            // 14-char command is 7 bytes, giving "00000007" and then "07000000".
            uint length = (uint)(command.Length / 2);
            string lengthHex = new StringBuilder().Append((length & 0xFFFFFFFF).ToString("X8")).ToString();

            string request;

            try {
                // The request is the fixed "A06F82" prefix, the little-endian length, a "00" byte,
                // then the command itself.
                request = new StringBuilder("A06F82").Append(lengthHex.Substring(6, 2)).Append(lengthHex.Substring(4, 2)).Append(lengthHex.Substring(2, 2)).Append(lengthHex.Substring(0, 2)).Append("00").Append(command).ToString();
                reply = m_pcsc.Control(ReaderAdmCmdExecute, request);		// ReaderAdmCmd_Execute
            }
            catch (PCSCException e) {
                // Only PCSCException is rewrapped here; other exceptions from Control pass through
                // unchanged.
                throw new Exception("OK5x21-receive " + e.Message);
            }

            // reply begin with  02 <len>
            if ((reply.Length / 2) < 10 || (reply.Substring(0, 2) != "02"))
                throw new Exception("OK5x21-receive reader buffer not downloaded");

            // The reply must be at least 10 bytes long, and bytes 1 to 4 must hold, little-endian,
            // the total byte count minus 10; for example, a 14-byte reply must carry "04000000".
            length = (uint)(reply.Length / 2 - 10);
            lengthHex = new StringBuilder().Append((length & 0xFFFFFFFF).ToString("X8")).ToString();

            if (reply.Substring(2, 8) != new StringBuilder().Append(lengthHex.Substring(6, 2)).Append(lengthHex.Substring(4, 2)).Append(lengthHex.Substring(2, 2)).Append(lengthHex.Substring(0, 2)).ToString())
                throw new Exception("OK5x21-receive downloaded length does not match");

            // The status is at chars 16 to 19, that is bytes 8 and 9, and the payload starts at
            // byte 10.
            if (reply.Substring(16, 4) == "0100")
                return reply.Substring(20);

            // Callers treat null as a failed exchange; in Transceive it means a timeout.
            return null;
        }

        /*************************************************************************************/
        /* private void ReadReaderInfo(void)                                                 */
        /*************************************************************************************/

        private void ReadReaderInfo() {
            // If ExecuteCommand returns null, the Substring below throws, which aborts
            // EnsureInitialized.
            string info = ExecuteCommand("20030000000008");		// ReaderAdmCmd_Info

            // Payload bytes 3 and 4 are the product type and version.
            m_productType = byte.Parse(info.Substring(6, 2), NumberStyles.HexNumber);
            m_productVersion = byte.Parse(info.Substring(8, 2), NumberStyles.HexNumber);

            // The exception propagates out of EnsureInitialized, so IsRC632Reader returns false
            // and GetRC632Reader returns null for such readers.
            if (m_productType != 0x05 || m_productVersion < 0x10)
                throw new Exception("OK5x21-class_5xxx " + m_productType.ToString("X2") + "." + m_productVersion.ToString("X2") + " is not compliant");

            // For example, version 0x21 sets V2 and version 0x15 sets V1.
            m_isFirmwareV2 = (m_productVersion >= 0x20);
            m_isFirmwareV1 = (m_productVersion >= 0x10 && m_productVersion < 0x20);

            if (m_isFirmwareV2) {
                m_firmwareVersion = ExecuteCommand("200B0000000002A9").Substring(2);		// ReaderAdmCmd_Info 0x02A9 ==> Version of Firmware
            }
        }

        /*************************************************************************************/
        /* private void ParseParameters(string, out byte, ref ReaderStatus, out byte, out byte) */
        /*************************************************************************************/

        private void ParseParameters(string parameters, out byte timerValue, ref ReaderStatus status, out byte receivedBits, out byte lastBits) {
            // Reads one value byte every two bytes, starting at char 2, so it reads chars 2, 6, 10
            // and 14. The fields are the timer value, the flags, the bit framing and the
            // received-bit count.
            byte flags, bitFraming;

            int offset = 2;

            timerValue = byte.Parse(parameters.Substring(offset, 2), NumberStyles.HexNumber); offset += 4;
            flags = byte.Parse(parameters.Substring(offset, 2), NumberStyles.HexNumber); offset += 4;
            bitFraming = byte.Parse(parameters.Substring(offset, 2), NumberStyles.HexNumber); offset += 4;
            // The low three bits of the bit-framing byte are the number of valid bits in the last
            // received byte.
            lastBits = (byte)(bitFraming & 0x07);
            receivedBits = byte.Parse(parameters.Substring(offset, 2), NumberStyles.HexNumber); offset += 4;

            // Only when flag bit 0x08 is set do two more bytes follow, at chars 18 and 22:
            // interrupt enable and interrupt request.
            if ((flags & ((byte)(0x08))) == (byte)(0x08)) {
                byte interruptEnable = byte.Parse(parameters.Substring(offset, 2), NumberStyles.HexNumber); offset += 4;
                byte interruptRequest = byte.Parse(parameters.Substring(offset, 2), NumberStyles.HexNumber); offset += 4;
                // Timeout is added only when bit 0x20 is set in both bytes; status is ref, so bits
                // already set by the caller stay set.
                byte interrupts = (byte)(interruptEnable & interruptRequest);

                if ((interrupts & ((byte)(0x20))) == (byte)(0x20))
                    status |= ReaderStatus.Timeout;
            }
        }

        /// <summary>
        /// Used only on V1 firmware, where status and parameters need a second round trip after the
        /// exchange.
        /// </summary>
        private void ReadParameters(out byte timerValue, ref ReaderStatus status, out byte receivedBits, out byte lastBits) {
            // Retrieve current parameters for given configuration :
            // Offset 1 + Format u2 - 2 bytes (bit 11-8,7-0 reserved)
            // Offset 3 + Format u2 - Offset of pupi start in this structure (0 first byte is pupi first byte
            // Offset 5 + Format u2 - Length of data to use in pupi (0 first byte)
            // Offset 7 + Format u2 - Subcmd = 0 (0 ISO_SUBCMD_ActivateCard, 1 ISO_SUBCMD_GetParameters)
            // Offset 9 + format u2 - 2 bytes (bit 11-8,7-0 reserved)
            // Offset A...L         - (depends on configuration eee call)

            string parameters = ExecuteCommand(new StringBuilder("2028008000000850").Append("0400").ToString());

            // Drops the first two payload bytes, so ParseParameters sees the same layout as the
            // parameter block embedded in a V2 reply.
            parameters = parameters.Substring(4);

            ParseParameters(parameters, out timerValue, ref status, out receivedBits, out lastBits);
        }

        /*************************************************************************************/
        /* private void SetAnalog(AnalogSetting), SendRegisterCommand(string)                */
        /*************************************************************************************/

        private void SetAnalog(AnalogSetting setting) {
            // configure the analog part of the microcontroller.
            SendRegisterCommand("05" + ((byte)(setting) & 0x3F).ToString("X2"));
        }

        /// <summary>
        /// Every register write goes through this method with the "8001" prefix; the returned
        /// payload is discarded and only exceptions reach the caller.
        /// </summary>
        private void SendRegisterCommand(string parameters) {
            // configure the analog part of the microcontroller.
            ExecuteCommand(new StringBuilder("8001").Append(parameters).ToString());
        }


        /*************************************************************************************/
        /* public string ReaderName                                                          */
        /*************************************************************************************/

        public string ReaderName {
            // Does not trigger initialization.
            get { return m_pcsc.ReaderName; }
        }

        /*************************************************************************************/
        /* public static string RC632.IsRC632Reader(string)                                  */
        /*************************************************************************************/

        public static bool IsRC632Reader(string readerName) {
            // The name check runs first so that readers whose names don't match are rejected
            // without opening a connection; any exception yields false.
            try {
                if (!IsSupportedReaderName(readerName)) {
                    return false;
                }

                // A temporary connection used only for the probe; the finally block disposes it
                // whether the probe succeeds or throws.
                PCSC new_pcsc = new PCSC(readerName, ShareMode.SCARD_SHARE_DIRECT, ProtocolType.SCARD_PROTOCOL_UNDEFINED);
                try {
                    return RC632.IsRC632Reader(new_pcsc);
                }
                finally {
                    if ((object)new_pcsc != null)
						new_pcsc.Dispose();
                }
            }
			catch { /* ignore exception throw by PCSC */ }
            return false;
        }

        /*************************************************************************************/
        /* public static RC632 RC632.GetRC632Reader(string)                                  */
        /*************************************************************************************/

        public static RC632 GetRC632Reader(string readerName) {
            // On success, the PCSC object opened here is handed to the returned instance; on a
            // failed probe it is disposed here. Exceptions yield null.
            try {
				if (!IsSupportedReaderName(readerName)) {
                    return null;
                }

				PCSC new_pcsc = new PCSC(readerName, ShareMode.SCARD_SHARE_DIRECT, ProtocolType.SCARD_PROTOCOL_UNDEFINED);
                RC632 new_rc632 = GetRC632Reader(new_pcsc);
                if (new_rc632 == null)
					new_pcsc.Dispose();
                return new_rc632;
            }
			catch { /* ignore exception throw by PCSC */ }
            return null;
        }

        /*************************************************************************************/
        /* public static bool IsRC632Reader(PCSC)                                            */
        /*************************************************************************************/

        public static bool IsRC632Reader(PCSC pcsc) {
			// Filters on the PCSC object's own reader name before any reader I/O.
			if (!IsSupportedReaderName(pcsc.ReaderName)) {
                return false;
            }
            bool isRC632 = false;

            try {
                _log.Info("IsRC632Reader(" + pcsc.ReaderName + " - RC632 reader");

                // The probe instance does not own pcsc, so disposing it leaves the caller's
                // connection open.
                using (RC632 new_rc632 = new RC632(pcsc, true)) {
					// The probe keeps the RF field as it is but leaves test mode, which includes
					// the DriverRecoveryTime sleep (4000 ms by default) after the power-off
					// command.
					new_rc632.RfFieldOffOnDispose = false;
					new_rc632.DeactivateTestModeOnDispose = true;
                    try {
						// A full init, meaning product check, configuration read and test-mode
						// activation, counts as proof that this is a supported reader.
						new_rc632.EnsureInitialized();
						isRC632 = true;
                    }
					catch { /* ignore exception throw by PCSC/RC632 */ }
                }
            }
			catch { /* ignore exception throw by PCSC/RC632 */ }

            if (isRC632)
                _log.Info(pcsc.ReaderName + " - RC632 reader");
            else
                _log.Info(pcsc.ReaderName + " - not RC632 reader");

            return isRC632;
        }


        /*************************************************************************************/
        /* public static RC632 GetRC632Reader(PCSC)                                          */
        /*************************************************************************************/

        public static RC632 GetRC632Reader(PCSC pcsc) {
			// The returned instance stays initialized with test mode on;
			// DeactivateTestModeOnDispose keeps its default of true.
			if (!IsSupportedReaderName(pcsc.ReaderName)) {
                return null;
            }

            _log.Info("IsRC632Reader(" + pcsc.ReaderName + " - RC632 reader");
            RC632 new_rc632 = new RC632(pcsc, true);
            // Disposing the returned instance will not switch the field off unless the caller
            // changes this setting.
            new_rc632.RfFieldOffOnDispose = false;

            try {
                new_rc632.EnsureInitialized();
            }
			catch { /* ignore exception throw by PCSC/RC632 */ 
                // m_initialized is still false here, so Dispose sends no reader commands, and
                // since ownership is off it also leaves pcsc open.
                new_rc632.Dispose();
                new_rc632 = null;
            }

            if (new_rc632 != null)
                _log.Info(pcsc.ReaderName + " - RC632 reader");
            else
                _log.Info(pcsc.ReaderName + " - not RC632 reader");

            return new_rc632;
        }

        /*************************************************************************************/
        /* private static bool IsSupportedReaderName(string)                                 */
        /*************************************************************************************/

        private static bool IsSupportedReaderName(string s) {
			// Case-insensitive substring test; for example, "ACME RFID 01" matches. A null name
			// throws, and only the string overloads catch that and return false.
			s = s.ToLower();
            return s.Contains("rfid");
        }

        /*************************************************************************************/
        /* public RF_Protocol Procotol, RxSpeed, TxSpeed, IsTestModeActivated                */
        /*************************************************************************************/

        public RF_Protocol Procotol {
            // Triggers initialization and then returns the value last stored by SetProtocol.
            get {
                EnsureInitialized();
                return m_protocol;
            }
        }

        public RF_Speed RxSpeed {
            get {
                EnsureInitialized();
                return m_rxSpeed;
            }
        }

        public RF_Speed TxSpeed {
            get {
                EnsureInitialized();
                return m_txSpeed;
            }
        }

        /// <summary>
        /// Unlike the other properties, this does not trigger initialization, so it reads false
        /// before first use.
        /// </summary>
        public bool IsTestModeActivated {
            get {
                return m_testModeActivated;
            }
        }

        /*************************************************************************************/
        /* public void ReactivateICAOTestMode/DeactivateICAOTestMode(void)                   */
        /*************************************************************************************/

        public void ReactivateICAOTestMode() {
            // Sends the command only when the flag is clear. The reply must be exactly "8000";
            // otherwise the method throws and the flag stays false.
            if (!m_testModeActivated) {
                if (m_pcsc.Transmit("EA0098161099569801C558") != "8000" )
                    throw new Exception("OK5x21-_ReactivateICAOTestMode failed");
                m_testModeActivated = true;
            }
        }


        /// <summary>
        /// Does nothing unless the flag is set.
        /// </summary>
        public void DeactivateICAOTestMode() {
            if (m_testModeActivated) {
                // pcsc.Transmit throws an exception sometimes. Probably a time issue.
                try {
                    // Any exception here, including one from the sleep, is swallowed; when
                    // Transmit throws, the sleep is skipped.
                    m_pcsc.Transmit("EA008200026C769142");		// powerOff test mode
                    Thread.Sleep(m_driverRecoveryTime);
                }
                catch {	// Ignore exception : Try/catch because is potential flaw in readers device
                }
                // The flag is cleared whatever happened above, so a later ReactivateICAOTestMode
                // sends the activation command again.
                m_testModeActivated = false;
            }
        }

        /*************************************************************************************/
        /* public void SetProtocol, SetSpeed                                                 */
        /*************************************************************************************/

        public void SetProtocol(RF_Protocol newProcotol) {
            // The speeds are reset to Rfs_0 before the optimize check, so even a skipped call
            // resets the reported speeds, and the next SetSpeed can only be skipped when it asks
            // for Rfs_0.
            EnsureInitialized();
            m_txSpeed = RF_Speed.Rfs_0;
            m_rxSpeed = RF_Speed.Rfs_0;

            if (m_optimize && newProcotol == m_protocol)
                return;

            // Each case copies its stored configuration through a ToCommandString round trip.
            // Rfp_3 and Rfp_5 share configuration2. Rfp_NONE writes no configuration and leaves
            // m_currentConfiguration as it was; Dispose uses this case to switch the field off.
            switch (newProcotol) {
                case RF_Protocol.Rfp_2:
                    m_currentConfiguration = new Configuration(m_configuration1.ToCommandString());
                    m_channelRedundancy = ChannelRedundancyMode.None;
                    break;

                case RF_Protocol.Rfp_3:
                    m_currentConfiguration = new Configuration(m_configuration2.ToCommandString());
                    m_channelRedundancy = ChannelRedundancyMode.None;
                    break;

                case RF_Protocol.Rfp_5:
                    m_currentConfiguration = new Configuration(m_configuration2.ToCommandString());
                    m_channelRedundancy = ChannelRedundancyMode.None;
                    break;

                case RF_Protocol.Rfp_1:
                    m_currentConfiguration = new Configuration(m_configuration3.ToCommandString());
                    m_channelRedundancy = ChannelRedundancyMode.None;
                    break;

                case RF_Protocol.Rfp_4:
                    m_currentConfiguration = new Configuration(m_configuration4.ToCommandString());
                    m_channelRedundancy = ChannelRedundancyMode.None;
                    break;

                case RF_Protocol.Rfp_NONE:
                    SendRegisterCommand("00");		// Power On
                    break;

                default:
                    throw new NotSupportedException("OK5x21-SetProtocol Protocol " + newProcotol.ToString() + " is not supported");
            }

            // The cached timer values are reset to the values written just below, so Transceive's
            // change detection stays in step with the reader.
            m_timerClock = 0x03;
            m_timerReload = 0xFF;
            if (newProcotol != RF_Protocol.Rfp_NONE) {
                // These overrides go into the copied configuration only, and the whole
                // configuration is then written in a single register command.
                m_currentConfiguration.SetParameter(ISO14443_ConfigParamType.ChannelRedundancy, (byte)m_channelRedundancy);
                m_currentConfiguration.SetParameter(ISO14443_ConfigParamType.TimerReload, m_timerReload);
                m_currentConfiguration.SetParameter(ISO14443_ConfigParamType.InterruptEn, 0xA0);
                m_currentConfiguration.SetParameter(ISO14443_ConfigParamType.InterruptRq, 0x20);
                m_currentConfiguration.SetParameter(ISO14443_ConfigParamType.TimerControl, 0x06);
                m_currentConfiguration.SetParameter(ISO14443_ConfigParamType.TimerClock, m_timerClock);
                m_currentConfiguration.SetParameter(ISO14443_ConfigParamType.BitFraming, 0x00);
                SendRegisterCommand(m_currentConfiguration.ToCommandString());
            }

            // Updated only after every write succeeds; an exception keeps the previous protocol.
            m_protocol = newProcotol;
        }


        /// <summary>
        /// Needs a protocol other than Rfp_NONE. Which registers it writes depends on the current
        /// protocol; the speeds are recorded only if no exception is thrown.
        /// </summary>
        public void SetSpeed(RF_Speed newTxSpeed, RF_Speed newRxSpeed, bool disableFraming) {
            EnsureInitialized();

            if (m_protocol == RF_Protocol.Rfp_NONE)
                throw new Exception("OK5x21-SetSpeed not activated");

            // Skips the write when both speeds are unchanged; SetProtocol's reset to Rfs_0 defeats
            // this skip after a protocol change.
            if (m_optimize && m_rxSpeed == newRxSpeed && m_txSpeed == newTxSpeed)
                return;

            string rxSpeedValue;
            string rxParam1;
            string rxParam2;
            string rxControl;
            string txParam1;
            string txParam2;
            string rxValue;
            string txValue;

            // Rfp_2 writes six values, Rfp_3 and Rfp_5 write two, and Rfp_1 and any protocol
            // without a case write nothing but still record the new speeds.
            switch (m_protocol) {
            case RF_Protocol.Rfp_2:
                switch (newRxSpeed) {
                    case RF_Speed.Rfs_212:
                        rxSpeedValue = "05"; 
                        rxParam1 = "16";
                        rxParam2 = "00";
                        rxControl = "24";
                        break;

                    case RF_Speed.Rfs_424:
                        rxSpeedValue = "04"; 
                        rxParam1 = "16";
                        rxParam2 = "00";
                        rxControl = "24";
                        break;

                    case RF_Speed.Rfs_847:
                        rxSpeedValue = "03"; 
                        rxParam1 = "16";
                        rxParam2 = "00";
                        rxControl = "24";
                        break;

                    case RF_Speed.Rfs_1695:
                        rxSpeedValue = "02"; 
                        rxParam1 = "16";
                        rxParam2 = "00";
                        rxControl = "24";
                        break;

                    default:
                        throw new NotSupportedException("OK5x21-SetSpeed RxSpeed " + newRxSpeed.ToString() + " is not supported");
                }
                // Forces bit 0x20 on; with the only value used, 0x24, the result stays 0x24.
                rxControl = ((byte)(byte.Parse(rxControl, NumberStyles.HexNumber) | 0x20)).ToString("X2");

                switch (newTxSpeed) {
                case RF_Speed.Rfs_212:
                    txParam1 = "08";
                    txParam2 = "21";
                    break;

                case RF_Speed.Rfs_424:
                    txParam1 = "09";
                    txParam2 = "05";
                    break;

                case RF_Speed.Rfs_847:
                    txParam1 = "24";
                    txParam2 = "A0";
                    break;

                case RF_Speed.Rfs_1695:
                    // 847 and 1695 send the same transmit values.
                    txParam1 = "24";
                    txParam2 = "A0";
                    break;

                default:
                    throw new NotSupportedException("OK5x21-SetSpeed TxSpeed " + newTxSpeed.ToString() + " is not supported");
                }

                // For example, Tx 424 and Rx 424 produce "8003090A05080419241A161B00", sent after
                // the "8001" prefix.
                SendRegisterCommand(new StringBuilder("8003").Append(txParam1).Append("0A").Append(txParam2).Append("08").Append(rxSpeedValue).Append("19").Append(rxControl).Append("1A").Append(rxParam1).Append("1B").Append(rxParam2).ToString());
                break;

            case RF_Protocol.Rfp_3:
            case RF_Protocol.Rfp_5:
                switch (newRxSpeed) {
                case RF_Speed.Rfs_212:
                    rxValue = "05";
                    break;

                case RF_Speed.Rfs_424:
                    rxValue = "04";
                    break;

                case RF_Speed.Rfs_847:
                    rxValue = "03";
                    break;

                case RF_Speed.Rfs_1695:
                    rxValue = "02";
                    break;

                default:
                    throw new NotSupportedException("OK5x21-SetSpeed RxSpeed " + newRxSpeed.ToString() + " is not supported");
                }

                switch (newTxSpeed) {
                case RF_Speed.Rfs_212:
                    txValue = "08";
                    break;

                case RF_Speed.Rfs_424:
                    txValue = "05";
                    break;

                case RF_Speed.Rfs_847:
                    txValue = "00";
                    break;

                case RF_Speed.Rfs_1695:
                    txValue = "00";
                    break;

                default:
                    throw new NotSupportedException("OK5x21-SetSpeed TxSpeed " + newTxSpeed.ToString() + " is not supported");
                }

                // For example, Tx 212 and Rx 847 produce "8003080803".
                SendRegisterCommand(new StringBuilder("8003").Append(txValue).Append("08").Append(rxValue).ToString());
                break;

            case RF_Protocol.Rfp_1:
                break;
            }

            m_txSpeed = newTxSpeed;
            m_rxSpeed = newRxSpeed;
        }

        /*************************************************************************************/
        /* public RxData Transceive(TxData, int) and public void Transceive(...)             */
        /*************************************************************************************/

        public RxData Transceive(TxData txData, int maxRxSize = 256) {
            // maxRxSize sets the receive buffer size; the received data is written starting at
            // rxData.Offset.
            RxData rxData = new RxData(maxRxSize);
            ushort numRxBytes;
            byte numRxBits;
            RF_RxStatus rxStatus;
            uint rxFrameTime;

            Transceive(txData.Data, txData.NumBytes, txData.NumBits, txData.Flags, rxData.Data, rxData.Offset, out numRxBytes, out numRxBits, out rxStatus, txData.Timeout, txData.GuardTime, out rxFrameTime);
            rxData.NumBytes = numRxBytes;
            rxData.NumBits = numRxBits;
            rxData.Status = rxStatus;
            rxData.FrameTime = rxFrameTime;
            return rxData;
        }

        public void Transceive(byte[] txData, ushort numTxBytes, byte numRxTxBits, RF_Flags flags, byte[] rxData, out ushort numRxBytes, out byte numRxBits, out RF_RxStatus rxStatus, uint timeOut, uint guardTime, out uint rxFrameTime) {
            // Writes the received data from index 0 of rxData.
            Transceive(txData, numTxBytes, numRxTxBits, flags, rxData, 0, out numRxBytes, out numRxBits, out rxStatus, timeOut, guardTime, out rxFrameTime);
        }

        public void Transceive(byte[] txData, ushort numTxBytes, byte numRxTxBits, RF_Flags flags, byte[] rxData, int rxOffset, out ushort numRxBytes, out byte numRxBits, out RF_RxStatus rxStatus, uint timeOut, uint guardTime, out uint rxFrameTime) {
            // Do not verify ActiveCard (as done with Exception)
            EnsureInitialized();

            // pcsc access is performed by multiple rc632 commands, need to lock the hardware
            m_pcsc.BeginCommunicationTransaction();
            // Every check and exchange below runs inside the PCSC transaction, which the finally
            // block always ends with SCARD_LEAVE_CARD.
            try {
                byte receivedBits = 0;

                // The outputs are zeroed first, so they read 0 whenever no data is copied.
                rxFrameTime = 0;
                numRxBytes = 0;
                numRxBits = 0;

                // Up to 256 bytes may be sent; a set txLastBits adds one more byte to the count
                // later.
                if (numTxBytes > 256)
                    throw new ArgumentOutOfRangeException("numTxBytes", "OK5x21-Transceive too many bytes to send");

                if (m_protocol == RF_Protocol.Rfp_NONE)
                    throw new Exception("OK5x21-SetSpeed not activated");

                string commands = string.Empty;		// register writes sent before the exchange

                // timeOut is in microseconds. The loop picks the smallest exponent whose 255 ticks
                // of 2^e/13.56 MHz cover it. For 1000 µs, e=5 gives 0.60 ms, which is too short,
                // so e=6 is chosen, with ticks of 4.72 µs.
                if (timeOut > 0) {
                    double timeOutSeconds = timeOut / 1000000.0;

                    byte exponent = 0;
                    double tick = 0;
                    for (exponent = 0; exponent < 22; exponent++) {
                        tick = Math.Pow(2, exponent) / 13560000.0;
                        if (tick * 255 >= timeOutSeconds)
                            break;
                    }

                    // Truncated; for 1000 µs, 0.001/4.7198e-6 is 211.9, giving a reload of 211
                    // (0xD3).
                    int reload = (int)(timeOutSeconds / tick);

                    // Register writes are queued in commands and sent with the exchange, only for
                    // values that differ from the cached clock and reload.
                    if (m_timerClock != exponent) {
                        m_timerClock = exponent;
                        commands += "080A" + (m_timerClock & 255).ToString("X2");
                    }

                    if (m_timerClock != exponent || m_timerReload != reload) {
                        m_timerReload = (byte)reload;
                        commands += "082B" + m_timerReload.ToString("X2");
                    }
                }

                ////////////////////////////////////////////////////////////////////////////////////////////////

                byte txLastBits = (byte)(numRxTxBits & 0x07);
                // numRxTxBits packs the transmit last-bit count in bits 0 to 2 and the receive
                // alignment in bits 4 to 6. For 0x37, txLastBits is 7 and raw alignment 3 becomes
                // rxAlign 5.
                byte rxAlign = (byte)((numRxTxBits & 0x70) >> 4);
                if (rxAlign > 0)
                    rxAlign = (byte)(8 - rxAlign);

                // Queues a bit-framing write with one hex digit each; the 0x37 example gives
                // "080F0F57". When txLastBits is nonzero, one extra byte of txData is sent, so the
                // buffer must hold it.
                if (txLastBits > 0 || rxAlign > 0)
                    commands += new StringBuilder("080F0F").Append(rxAlign.ToString("X1")).Append(txLastBits.ToString("X1")).ToString();

                // need a last byte
                if (txLastBits > 0)
                    numTxBytes++;

                ////////////////////////////////////////////////////////////////////////////////////////////////

                // only write if config has changed!!
                ChannelRedundancyMode channelRedundancy = ChannelRedundancyMode.None;

                // The redundancy bits are rebuilt on every call: CRC flags from the caller,
                // Crc3309 for Rfp_3, and parity enabled, odd unless EVEN_PARITY is set, when
                // either parity flag is given.
                if ((flags & RF_Flags.TX_CRC) == RF_Flags.TX_CRC)
                  channelRedundancy |= ChannelRedundancyMode.TxCrc;

                if ((flags & RF_Flags.RX_CRC) == RF_Flags.RX_CRC)
                  channelRedundancy |= ChannelRedundancyMode.RxCrc;

                if (m_protocol == RF_Protocol.Rfp_3)
                  channelRedundancy |= ChannelRedundancyMode.Crc3309;

                if ((flags & (RF_Flags.TX_PARITY | RF_Flags.RX_PARITY)) != 0) {
                  channelRedundancy |= ChannelRedundancyMode.ParityEnable;
                  if ((flags & RF_Flags.EVEN_PARITY) == 0)
                    channelRedundancy |= ChannelRedundancyMode.ParityOdd;
                }

                // Queued only on a change, then cached, so unchanged flags cost no register write.
                if (channelRedundancy != m_channelRedundancy) {
                    m_channelRedundancy = channelRedundancy;
                    commands += new StringBuilder("082006").Append(ToHex((byte)m_channelRedundancy)).ToString();
                }

                ////////////////////////////////////////////////////////////////////////////////////////////////

                // timeout1, we need ticks <=> 10ms
                ushort ticks = (ushort)(timeOut / 1000 / 10);
                // Some drivers have a problem with a time of 0, besides 0 are not a valid parameter
                if (ticks <= 1)
                    ticks = 2;

                // By this point, ticks is timeOut in 10 ms units with a floor of 2; for example,
                // 50000 µs gives 5, and 15000 µs gives 1, which is raised to 2.
                string command = null;
                string response = null;
                ReaderStatus status = ReaderStatus.None;
                // Starts empty, so only flags mapped from status below are set.
                rxStatus = 0;

                ////////////////////////////////////////////////////////////////////////////////////////////////

                if (IsFirmwareV1()) {
                    // V1 sends the queued register writes as a separate command before the
                    // exchange.
                    if (commands != string.Empty)
                        SendRegisterCommand(commands);

                    // The exchange command is "F0", the four-hex-digit ticks, a fixed command
                    // header, three zero bytes, a one-byte length and the data.
                    StringBuilder builder = new StringBuilder("F0").Append(ticks.ToString("X4")).Append("20030000000008").Append("00").Append("00").Append("00");
                    // 256 or more is encoded as 0 in the one-byte length field.
                    ushort txLength = numTxBytes >= 256 ? (ushort)0 : numTxBytes;
                    command = builder.Append(txLength.ToString("X2")).Append(QuaroFen.Util.ByteArrayToHexString(txData, 0, numTxBytes)).ToString();
                    // The exchange is bracketed by TimerControlReset and TimerControlEnable before
                    // it and TimerControlDisable after it on the PCSC object.
                    m_pcsc.TimerControlReset();
                    m_pcsc.TimerControlEnable();
                    response = ExecuteCommand(command);
                    m_pcsc.TimerControlDisable();

                    // The first payload byte is dropped; the next byte is the reader status,
                    // masked with 0x9F, which clears bits 0x20 and 0x40.
                    if (response != null) {
                        response = response.Substring(2);		// Success/Fail command
                        status = (ReaderStatus)byte.Parse(response.Substring(0, 2), NumberStyles.HexNumber);
                        status = (ReaderStatus)((byte)status & 0x9F);

                        response = response.Substring(2);
                    }
                    else {
                        // A null reply counts as a timeout. The frame time is set to the full
                        // timeout, but the ReadParameters result below replaces it.
                        status = ReaderStatus.Timeout;
                        rxFrameTime = timeOut;
                    }

                    byte timerValue;
                    // V1 needs this extra round trip to get the timer value and the received-bit
                    // counts.
                    ReadParameters(out timerValue, ref status, out receivedBits, out numRxBits);

                    // timeout or transmission error
                    byte elapsedTicks = (byte)(m_timerReload - timerValue);
                    // The elapsed ticks are reload minus the read-back timer, in byte arithmetic.
                    // For example, reload 211 and timer 11 give 200 ticks × 4.7198 µs, or 943 µs.
                    double elapsedSeconds = elapsedTicks * (Math.Pow(2, m_timerClock) / 13560000.0);
                    double elapsedMicroseconds = elapsedSeconds * 1000000.0;
                    rxFrameTime = (uint)elapsedMicroseconds;
                }

                ////////////////////////////////////////////////////////////////////////////////////////////////

                if (IsFirmwareV2()) {
                    // V2 packs the register writes, an analog write of 0x3F and the "0400"
                    // parameter request into one command, so a single round trip returns both
                    // status and parameters.
                    string registerCommands = commands + "05" + 0x3F.ToString("X2");
                    string parameterCommand = "0400";

                    // Each embedded block is preceded by its byte length plus one; for example, an
                    // empty commands string gives "053F" (2 bytes), so the prefix is "03".
                    StringBuilder builder = new StringBuilder("F0").Append((1 + registerCommands.Length / 2).ToString("X2")).Append(registerCommands)
                                               .Append((1 + parameterCommand.Length / 2).ToString("X2")).Append(parameterCommand).Append(ticks.ToString("X4"))
                                               .Append("20030000000008").Append("00").Append("00").Append("00");
                    // Only exactly 256 is encoded as 0 here.
                    ushort txLength = numTxBytes == 256 ? (ushort)0 : numTxBytes;
                    command = builder.Append(txLength.ToString("X2")).Append(QuaroFen.Util.ByteArrayToHexString(txData, 0, numTxBytes)).ToString();
                    m_pcsc.TimerControlReset();
                    m_pcsc.TimerControlEnable();
                    response = ExecuteCommand(command);
                    m_pcsc.TimerControlDisable();

                    if (response == null) {
                        status = ReaderStatus.Timeout;
                        rxFrameTime = timeOut;
                    }
                    else {
                        // The reply is one skipped byte, the register-write block, the parameter
                        // block (each led by a length byte holding length plus one), then the
                        // status byte and the data.
                        response = response.Substring(2);		// Success/Fail command

                        int firstLength = byte.Parse(response.Substring(0, 2), NumberStyles.HexNumber) - 1;
                        response = response.Substring(2 + firstLength * 2);
                        
                        // length of parameters
                        int parametersLength = byte.Parse(response.Substring(0, 2), NumberStyles.HexNumber) - 1;
                        string parameters = response.Substring(2, parametersLength * 2);
                        response = response.Substring(2 + parametersLength * 2);

                        // When nothing follows the parameter block, status keeps only what
                        // ParseParameters adds.
                        if (response != string.Empty) {
                            status = (ReaderStatus)byte.Parse(response.Substring(0, 2), NumberStyles.HexNumber);
                            status = (ReaderStatus)((byte)status & 0x9F);

                            response = response.Substring(2);
                        }

                        byte timerValue;
                        // Parses the embedded parameter block directly, then derives the frame
                        // time with the same formula as the V1 path.
                        ParseParameters(parameters, out timerValue, ref status, out receivedBits, out numRxBits);

                        // timeout or transmission error
                        byte elapsedTicks = (byte)(m_timerReload - timerValue);
                        double elapsedSeconds = elapsedTicks * (Math.Pow(2, m_timerClock) / 13560000.0);
                        double elapsedMicroseconds = elapsedSeconds * 1000000.0;
                        rxFrameTime = (uint)elapsedMicroseconds;
                    }
                }

                ////////////////////////////////////////////////////////////////////////////////////////////////

                if (status != ReaderStatus.None) {
                    // Maps each reader status flag to the matching RF_RxStatus flag; several flags
                    // can be combined, such as TIMEOUT together with NORESP.
                    if ((status & ReaderStatus.Timeout) == ReaderStatus.Timeout)
                        rxStatus |= RF_RxStatus.TIMEOUT;

                    if ((status & ReaderStatus.Collision) == ReaderStatus.Collision)
                        rxStatus |= RF_RxStatus.COLLISION;

                    if ((status & ReaderStatus.CrcError) == ReaderStatus.CrcError)
                        rxStatus |= RF_RxStatus.CRC_ERROR;

                    if ((status & ReaderStatus.NoResponse) == ReaderStatus.NoResponse)
                        rxStatus |= RF_RxStatus.NORESP;

                    if ((status & ReaderStatus.Success) == ReaderStatus.Success)
                        rxStatus |= RF_RxStatus.SUCCESS;

                    if ((status & ReaderStatus.Overflow) == ReaderStatus.Overflow)
                        rxStatus |= RF_RxStatus.OVERFLOW;

                    // On V1, any non-empty status is followed by a reset of the analog settings to
                    // their defaults.
                    if (IsFirmwareV1())
                        SetAnalog(AnalogSetting.Default);
                }

                ////////////////////////////////////////////////////////////////////////////////////////////////

                if (response != null && response.Length > 12) {
                    // The received data starts 6 bytes after the status byte; a response of 12
                    // characters or fewer copies nothing.
                    byte[] received = QuaroFen.Util.HexStringToByteArray(response.Substring(12));

                    // Successful exchanges on protocols other than Rfp_4 and Rfp_5 are sized from
                    // the bit count. For 20 received bits and rxAlign 0, that is 2 bytes plus 4
                    // bits, so numRxBytes is 3 and numRxBits is 4.
                    if ((rxStatus & RF_RxStatus.SUCCESS) == RF_RxStatus.SUCCESS &&
                        m_protocol != RF_Protocol.Rfp_4 && m_protocol != RF_Protocol.Rfp_5) {
                        numRxBytes = (ushort)((receivedBits - rxAlign) / 8);
                        numRxBits = (byte)((receivedBits - rxAlign) % 8);
                        if (numRxBits > 0)
                            numRxBytes++;
                    }
                    else
                        numRxBytes = (ushort)received.Length;

                    // With a receive alignment, the bytes are realigned in place, and a clean
                    // status reports 8 - rxAlign valid bits. rxData must hold rxOffset +
                    // numRxBytes bytes for the copy loop below.
                    if (rxAlign > 0) {
                        ShiftBits((byte)numRxBytes, (byte)(8 - rxAlign), received);
                        if (rxStatus == 0) {
                            numRxBits = (byte)(8 - rxAlign);
                        }
                    }

                    // copy data into RxData buffer
                    for (int index = 0; index < numRxBytes; index++)
                        rxData[rxOffset + index] = received[index];
                }
            }
            finally {
                // unlock hardware
                m_pcsc.EndCommunicationTransaction(CardDispositionMode.SCARD_LEAVE_CARD);
            }
        }

        /*************************************************************************************/
        /* private void ShiftBits(byte, byte, byte[])                                        */
        /*************************************************************************************/

        private void ShiftBits(byte length, byte bitCount, byte[] data) {
            // Shifts each byte right by 8 - bitCount and fills its high bits from the next
            // original byte's low bits, padding with a zero past the end. For bitCount 3, {0xE0,
            // 0x1F} becomes {0xFF, 0x00}.
            byte index;
            // A working copy with one spare zero byte, so the last byte has a neighbour; bytes are
            // processed in ascending order, so each reads its neighbour before that neighbour is
            // shifted.
            byte[] buffer = new byte[length + 1];

            Array.Copy(data, buffer, length);
            buffer[length] = 0;

            for (index = 0; index < length; index++) {
                buffer[index] >>= (8 - bitCount);
                buffer[index] |= (byte)(buffer[index + 1] << bitCount);
            }

            Array.Copy(buffer, data, length);
        }

        /*************************************************************************************/
        /* public void Dispose(void) { }                                                     */
        /*************************************************************************************/

        public void Dispose() {
            // The guard makes repeated calls, including the one from the finalizer, do nothing.
            if (!m_disposed) {
                m_disposed = true;

                if (m_pcsc != null) {
                    _log.Info("Dispose(" + m_pcsc.ReaderName);

                    // Reader commands are sent only if initialization completed; a never-used
                    // instance performs no I/O here.
                    if (m_initialized) {
                        if (m_rfFieldOffOnDispose) {
                            try {
                                // Rfp_NONE goes through SetProtocol; with optimize on, it sends
                                // nothing if the protocol is already Rfp_NONE. Errors are ignored
                                // so that disposal continues.
                                SetProtocol(RF_Protocol.Rfp_NONE);
                            }
							catch { /* ignore exception throw by PCSC/RC632 */ }
                        }

                        if (m_deactivateTestModeOnDispose) {
                            // May block for DriverRecoveryTime milliseconds after the power-off
                            // command.
                            DeactivateICAOTestMode();
                        }
                    }

					// Ownership is cleared before disposing the connection, so it is disposed at
					// most once.
					if (m_ownsPcsc) {
						m_ownsPcsc = false;
						m_pcsc.Dispose();
					}
				}
			}
		}

        /// <summary>
        /// Runs the same Dispose, so reader commands and the recovery sleep can happen on the
        /// finalizer thread when an initialized instance was never disposed.
        /// </summary>
        ~RC632() {
            Dispose();
        }

        /*************************************************************************************/
        /* Private class                                                                     */
        /*************************************************************************************/

        private sealed partial class Configuration {
            // Table with parameter list to be written
            private Hashtable m_parameters;

            /// <summary>
            /// Parameters are stored in a Hashtable keyed by parameter type.
            /// </summary>
            public Configuration() {
                m_parameters = new Hashtable();
            }

            /// <summary>
            /// Fills the table from a hex configuration string; SetProtocol uses this with
            /// ToCommandString to make independent copies.
            /// </summary>
            public Configuration(string configuration) : this() {
                Parse(configuration);
            }
        }

        /// <summary>
        /// Keys passed to Configuration.SetParameter by SetProtocol, stored as byte values.
        /// </summary>
        private enum ISO14443_ConfigParamType : byte {
            InterruptEn = 0x06,         // IT Enable
            InterruptRq = 0x07,         // IT Set
            BitFraming = 0x0F,          // Bit framing
            RxControl1 = 0x19,          // Rx control 1
            /// <summary>
            /// SetProtocol writes this from m_channelRedundancy; Transceive later changes the same
            /// setting through a queued register write.
            /// </summary>
            ChannelRedundancy = 0x22,
            TimerClock = 0x2A,          // Timer clock
            TimerControl = 0x2B,        // Timer control
            TimerReload = 0x2C,
        }
    }
}
