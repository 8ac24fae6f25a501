using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;

using log4net;

namespace QuaroFen.Smartcard.PCSC
{
    /// <summary>
    /// A connection to a card, or directly to a reader, through the PC/SC resource manager.
    /// Commands and answers are exchanged as hex strings.
    /// </summary>
    public class PCSC : IPCSC, ITransmit
    {
        #region Attributes

        /// <summary>
        /// A private logger.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Scope of the resource manager context: the user's.
        /// </summary>
        private const uint SCARD_SCOPE_USER = 0;

        /// <summary>
        /// Room for the longest ATR.
        /// </summary>
        private const int MAX_ATR_SIZE = 36;

        /// <summary>
        /// Room for the longest answer: 65536 data bytes and the status word.
        /// </summary>
        private const int MAX_RESPONSE_SIZE = 65538;

        /// <summary>
        /// Reader type flags of <see cref="ReaderEnumerationMode"/>.
        /// </summary>
        private const uint READER_TYPE_MASK = 0xFFFF;

        private readonly string readerName;
        private readonly ShareMode shareMode;
        private readonly ProtocolType preferredProtocol;
        private ProtocolType activeProtocol;
        private IntPtr hContext;
        private IntPtr hCard;
        private readonly Stopwatch timer = new Stopwatch();
        private bool disposed;

        #endregion

        /// <summary>
        /// Connects to a reader.
        /// </summary>
        /// <param name="readerName">The name of the reader.</param>
        /// <param name="shareMode">How the card is shared with other applications.</param>
        /// <param name="protocol">The acceptable protocols.</param>
        public PCSC(string readerName, ShareMode shareMode, ProtocolType protocol)
        {
            this.readerName = readerName;
            this.shareMode = shareMode;
            this.preferredProtocol = protocol;

            hContext = EstablishContext();
            ErrorType err = Interop.SCardConnect(hContext, readerName, shareMode, protocol, out hCard, out activeProtocol);
            if (err != ErrorType.SCARD_S_SUCCESS)
            {
                Interop.SCardReleaseContext(hContext);
                hContext = IntPtr.Zero;
                hCard = IntPtr.Zero;
                throw new PCSCException(err, " (" + readerName + ")");
            }
        }

        #region Reader enumeration

        /// <summary>
        /// Lists the readers of the system.
        /// </summary>
        /// <param name="mode">Which readers to list.</param>
        /// <returns>The reader names; empty when there is no reader.</returns>
        public static List<string> GetReaderNameList(ReaderEnumerationMode mode = ReaderEnumerationMode.AllReaders)
        {
            IntPtr context = EstablishContext();
            try
            {
                List<string> names = ListReaders(context);
                if ((mode & ReaderEnumerationMode.ReadersWithCards) != 0)
                {
                    names = ReadersWithCard(context, names);
                }
                uint types = (uint)mode & READER_TYPE_MASK;
                if (types != 0)
                {
                    names = names.FindAll(name => (GetChannelType(context, name) & types) != 0);
                }
                return names;
            }
            finally
            {
                Interop.SCardReleaseContext(context);
            }
        }

        /// <summary>
        /// Counts the readers of the system.
        /// </summary>
        /// <param name="context">An established resource manager context.</param>
        public static int GetReaderCount(IntPtr context)
        {
            return ListReaders(context).Count;
        }

        private static IntPtr EstablishContext()
        {
            IntPtr context = IntPtr.Zero;
            ErrorType err = Interop.SCardEstablishContext(SCARD_SCOPE_USER, IntPtr.Zero, IntPtr.Zero, ref context);
            if (err != ErrorType.SCARD_S_SUCCESS)
                throw new PCSCException(err);
            return context;
        }

        private static List<string> ListReaders(IntPtr context)
        {
            uint size = 0;
            ErrorType err = Interop.SCardListReaders(context, null, null, ref size);
            if (err == ErrorType.SCARD_E_NO_READERS_AVAILABLE)
                return new List<string>();
            if (err != ErrorType.SCARD_S_SUCCESS)
                throw new PCSCException(err);

            byte[] buffer = new byte[size];
            err = Interop.SCardListReaders(context, null, buffer, ref size);
            if (err == ErrorType.SCARD_E_NO_READERS_AVAILABLE)
                return new List<string>();
            if (err != ErrorType.SCARD_S_SUCCESS)
                throw new PCSCException(err);

            // A multi-string: names ended by a zero, the list ended by an empty name.
            List<string> names = new List<string>();
            foreach (string name in Encoding.Default.GetString(buffer, 0, (int)size).Split('\0'))
            {
                if (name.Length > 0)
                    names.Add(name);
            }
            return names;
        }

        private static List<string> ReadersWithCard(IntPtr context, List<string> names)
        {
            if (names.Count == 0)
                return names;

            ReaderStateInfo[] states = new ReaderStateInfo[names.Count];
            for (int i = 0; i < names.Count; i++)
            {
                states[i].ReaderName = names[i];
                states[i].CurrentState = ReaderStateFlags.SCARD_STATE_UNAWARE;
                states[i].Atr = new byte[MAX_ATR_SIZE];
            }
            ErrorType err = Interop.SCardGetStatusChange(context, 0, states, (uint)states.Length);
            if (err != ErrorType.SCARD_S_SUCCESS)
                throw new PCSCException(err);

            List<string> result = new List<string>();
            foreach (ReaderStateInfo state in states)
            {
                if ((state.EventState & ReaderStateFlags.SCARD_STATE_PRESENT) == ReaderStateFlags.SCARD_STATE_PRESENT)
                    result.Add(state.ReaderName);
            }
            return result;
        }

        /// <summary>
        /// The data channel type of a reader: the upper half of its channel id; 0 when the reader
        /// cannot be asked.
        /// </summary>
        private static uint GetChannelType(IntPtr context, string name)
        {
            IntPtr card;
            ProtocolType protocol;
            if (Interop.SCardConnect(context, name, ShareMode.SCARD_SHARE_DIRECT, ProtocolType.SCARD_PROTOCOL_UNDEFINED, out card, out protocol) != ErrorType.SCARD_S_SUCCESS)
                return 0;
            try
            {
                byte[] value = new byte[4];
                uint length = (uint)value.Length;
                if (Interop.SCardGetAttrib(card, DeviceAttribute.SCARD_ATTR_CHANNEL_ID, value, ref length) != ErrorType.SCARD_S_SUCCESS || length < 4)
                    return 0;
                return BitConverter.ToUInt32(value, 0) >> 16;
            }
            finally
            {
                Interop.SCardDisconnect(card, CardDispositionMode.SCARD_LEAVE_CARD);
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// The name of the connected reader.
        /// </summary>
        public string ReaderName
        {
            get { return readerName; }
        }

        /// <summary>
        /// The ATR of the card, as hex.
        /// </summary>
        public string ATR
        {
            get
            {
                uint readerLength = 0;
                uint state;
                uint protocol;
                byte[] atr = new byte[MAX_ATR_SIZE];
                uint atrLength = (uint)atr.Length;
                ErrorType err = Interop.SCardStatus(hCard, null, ref readerLength, out state, out protocol, atr, ref atrLength);
                if (err != ErrorType.SCARD_S_SUCCESS)
                    throw new PCSCException(err);
                return Util.ByteArrayToHexString(atr, 0, (int)atrLength);
            }
        }

        #endregion

        #region Card access

        /// <summary>
        /// Sends a command APDU.
        /// </summary>
        /// <param name="input">The command as hex.</param>
        /// <param name="output">The answer's data, without the status word, as hex.</param>
        /// <returns>The status word as hex.</returns>
        public string Transmit(string input, out string output)
        {
            byte[] command = Util.HexStringToByteArray(input);
            byte[] response = new byte[MAX_RESPONSE_SIZE];
            uint responseLength = (uint)response.Length;
            IoRequest sendPci = new IoRequest();
            sendPci.Protocol = activeProtocol;
            sendPci.PciLength = (uint)Marshal.SizeOf(typeof(IoRequest));

            if (log.IsDebugEnabled) log.Debug("Transmit -> " + input);
            ErrorType err = Interop.SCardTransmit(hCard, ref sendPci, command, (uint)command.Length, IntPtr.Zero, response, ref responseLength);
            if (err != ErrorType.SCARD_S_SUCCESS)
                throw new PCSCException(err);

            string answer = Util.ByteArrayToHexString(response, 0, (int)responseLength);
            if (log.IsDebugEnabled) log.Debug("Transmit <- " + answer);
            // The last four hex digits are the status word and the rest is the data.
            output = answer.Length > 4 ? answer.Substring(0, answer.Length - 4) : string.Empty;
            return answer.Substring(answer.Length - 4);
        }

        /// <summary>
        /// Sends a command APDU.
        /// </summary>
        /// <param name="input">The command as hex.</param>
        /// <returns>The status word as hex.</returns>
        public string Transmit(string input)
        {
            string output;
            return Transmit(input, out output);
        }

        /// <summary>
        /// Sends a control command to the reader.
        /// </summary>
        public string Control(ReaderControlCode controlCode, string input)
        {
            return Util.ByteArrayToHexString(Control(controlCode, Util.HexStringToByteArray(input)));
        }

        /// <summary>
        /// Sends a control command to the reader.
        /// </summary>
        public byte[] Control(ReaderControlCode controlCode, byte[] input)
        {
            byte[] output = new byte[MAX_RESPONSE_SIZE];
            uint returned;
            ErrorType err = Interop.SCardControl(hCard, NativeControlCode(controlCode), input, (uint)input.Length, output, (uint)output.Length, out returned);
            if (err != ErrorType.SCARD_S_SUCCESS)
                throw new PCSCException(err);

            byte[] result = new byte[returned];
            Array.Copy(output, result, (int)returned);
            return result;
        }

        /// <summary>
        /// Powers the card off and on again.
        /// </summary>
        /// <returns>The new ATR as hex.</returns>
        public string ColdReset()
        {
            ErrorType err = Interop.SCardReconnect(hCard, shareMode, preferredProtocol, CardDispositionMode.SCARD_UNPOWER_CARD, out activeProtocol);
            if (err != ErrorType.SCARD_S_SUCCESS)
                throw new PCSCException(err);
            return ATR;
        }

        /// <summary>
        /// Takes the card for this connection alone until <see cref="EndCommunicationTransaction"/>.
        /// </summary>
        public void BeginCommunicationTransaction()
        {
            ErrorType err = Interop.SCardBeginTransaction(hCard);
            if (err != ErrorType.SCARD_S_SUCCESS)
                throw new PCSCException(err);
        }

        /// <summary>
        /// Ends a transaction begun by <see cref="BeginCommunicationTransaction"/>.
        /// </summary>
        /// <param name="disposition">What to do with the card.</param>
        public void EndCommunicationTransaction(CardDispositionMode disposition)
        {
            ErrorType err = Interop.SCardEndTransaction(hCard, disposition);
            if (err != ErrorType.SCARD_S_SUCCESS)
                throw new PCSCException(err);
        }

        /// <summary>
        /// Closes the connection to the card.
        /// </summary>
        /// <param name="disposition">What to do with the card.</param>
        public void Disconnect(CardDispositionMode disposition)
        {
            if (hCard == IntPtr.Zero)
                return;
            ErrorType err = Interop.SCardDisconnect(hCard, disposition);
            hCard = IntPtr.Zero;
            if (err != ErrorType.SCARD_S_SUCCESS)
                throw new PCSCException(err);
        }

        /// <summary>
        /// The control code in the form of the running system's PC/SC: the Windows form as
        /// written, the pcsc-lite form elsewhere.
        /// </summary>
        private static uint NativeControlCode(ReaderControlCode controlCode)
        {
            uint code = (uint)controlCode;
            bool windows = Environment.OSVersion.Platform != PlatformID.Unix && Environment.OSVersion.Platform != PlatformID.MacOSX;
            if (!windows && (code & 0xFFFF0000) == 0x00310000)
                code = 0x42000000 + ((code & 0xFFFF) >> 2);
            return code;
        }

        #endregion

        #region Timer

        /// <summary>
        /// Clears the time measured so far.
        /// </summary>
        public void TimerControlReset()
        {
            timer.Reset();
        }

        /// <summary>
        /// Starts measuring the time of the exchanges that follow.
        /// </summary>
        public void TimerControlEnable()
        {
            timer.Start();
        }

        /// <summary>
        /// Stops measuring and logs the time measured.
        /// </summary>
        public void TimerControlDisable()
        {
            timer.Stop();
            if (log.IsDebugEnabled) log.Debug(readerName + ": " + timer.ElapsedMilliseconds + " ms");
        }

        #endregion

        #region Cleanup

        /// <summary>
        /// Leaves the card as it is and releases the connection.
        /// </summary>
        public void Dispose()
        {
            if (disposed)
                return;
            disposed = true;
            try
            {
                if (hCard != IntPtr.Zero)
                {
                    Interop.SCardDisconnect(hCard, CardDispositionMode.SCARD_LEAVE_CARD);
                    hCard = IntPtr.Zero;
                }
                if (hContext != IntPtr.Zero)
                {
                    Interop.SCardReleaseContext(hContext);
                    hContext = IntPtr.Zero;
                }
            }
            catch (Exception e)
            {
                if (log.IsErrorEnabled) log.Error("Found an exception disposing.", e);
            }
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Destructor.
        /// </summary>
        ~PCSC()
        {
            Dispose();
        }

        #endregion
    }
}
