/*
 * This card edge talks to a DESfire card over one of three transports, chosen by the constructor:
 * an ISO 14443-4 TCL layer over an RF front end, a plain ITransmit, or an IReader marked as
 * Artemis. The Send methods wrap each native command as an ISO 7816 APDU, and Exchange sends it.
 * Exchange tries the TCL path first, then an ArtemisReader, then a plain transmit, and returns the
 * status word apart from the data. The timeout in m_nextTimeOut applies to a single exchange only.
 * The message builders encode SAM card API requests instead of APDUs. Dispose closes only the
 * PC/SC connection the reader-name constructor opened.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using QuaroFen.Asn1.Messaging.Artemis;
using QuaroFen.Asn1.Messaging.Artemis.Support;
using QuaroFen.Smartcard.Discovery;
using QuaroFen.Smartcard.PCSC;
using QuaroFen.Smartcard.Reader;
using QuaroFen.Smartcard.Reader.Artemis;

namespace QuaroFen.Smartcard.CardEdge.DESfire
{
    /// <summary>
    /// DESfire card edge: native commands sent ISO 7816 wrapped (CLA 0x90, INS = command code,
    /// answer status 0x91xx) through an RF front end (ISO 14443-4), a PC/SC reader or an Artemis
    /// reader; SAM card API messages for an Artemis reader.
    /// </summary>
    public abstract class DESfire : IDisposable
    {
        /// <summary>
        /// Frame timeout given to the ISO 14443-4 layer for each exchange; 0 takes the card's
        /// frame waiting time.
        /// </summary>
        protected const uint DEFAULT_TIMEOUT = 0;
        /// <summary>
        /// Size in bytes of the receive buffer for one TCL exchange (0x200 is 512).
        /// </summary>
        private const int MAX_RESPONSE_LENGTH = 0x200;

        protected IDESfireCryptoProvider m_cryptoProvider;
        protected ITransmit m_iPCSCTransmit;
        /// <summary>
        /// Only the IReader constructor sets this.
        /// </summary>
        protected bool m_isArtemisReader;
        /// <summary>
        /// Each TCL exchange clears and refills this list. The other transports leave it untouched.
        /// </summary>
        protected List<uint> m_frameTimeList = new List<uint>();
        /// <summary>
        /// Exchange uses this value for the next exchange only and then resets it to
        /// DEFAULT_TIMEOUT. A subclass therefore has to set it just before the one command that
        /// needs a different wait.
        /// </summary>
        protected uint m_nextTimeOut = DEFAULT_TIMEOUT;
        /// <summary>
        /// Only the IReader constructor stores this.
        /// </summary>
        protected string m_serialNumberOfPiccToSelect;

        /// <summary>
        /// This is non-null only for the RF constructors, and when it is set Exchange always goes
        /// through it.
        /// </summary>
        private TCL m_tcl;
        /// <summary>
        /// This is true only when the reader-name constructor opened the connection itself.
        /// Transports passed in from outside are never disposed here.
        /// </summary>
        private bool m_iOwnTheTransmitInterface;
        private bool m_isDisposed;

        /// <summary>
        /// Uses the first card the anticollision finds. If no card answers, a DESfireException is
        /// thrown.
        /// </summary>
        protected DESfire(RF_IReader iRFTransceive, IDESfireCryptoProvider cryptoProvider)
            : this(iRFTransceive, cryptoProvider, FindPicc(iRFTransceive))
        {
        }

        protected DESfire(RF_IReader iRFTransceive, IDESfireCryptoProvider cryptoProvider, PICCInfo piccInfo)
        {
            m_cryptoProvider = cryptoProvider;
            // The card's protocol and its ATS (given as hex, converted to bytes here) configure
            // the ISO 14443-4 layer.
            m_tcl = new TCL(iRFTransceive, piccInfo.Protocol, Util.HexStringToByteArray(piccInfo.ATS));
        }

        protected DESfire(ITransmit pcsc, IDESfireCryptoProvider cryptoProvider)
        {
            m_cryptoProvider = cryptoProvider;
            m_iPCSCTransmit = pcsc;
        }

        /// <summary>
        /// Opens a shared T=1 PC/SC connection to the named reader and owns it from then on.
        /// </summary>
        protected DESfire(string readerName, IDESfireCryptoProvider cryptoProvider)
            : this(new PCSC.PCSC(readerName, ShareMode.SCARD_SHARE_SHARED, ProtocolType.SCARD_PROTOCOL_T1), cryptoProvider)
        {
            m_iOwnTheTransmitInterface = true;
        }

        /// <summary>
        /// All traffic goes through the reader. Exchange takes the TCL route only if the reader is
        /// an ArtemisReader.
        /// </summary>
        protected DESfire(IReader iTransmit, IDESfireCryptoProvider cryptoProvider, string serialNumberOfPiccToSelect)
        {
            m_cryptoProvider = cryptoProvider;
            m_iPCSCTransmit = iTransmit;
            m_isArtemisReader = true;
            m_serialNumberOfPiccToSelect = serialNumberOfPiccToSelect;
        }

        /// <summary>
        /// Runs the ISO 14443-A anticollision and returns the first card found.
        /// </summary>
        private static PICCInfo FindPicc(RF_IReader iRFTransceive)
        {
            PICCInfo piccInfo = PiccFinderFactory.Create(RF_Protocol.HIDRF_PROTOCOL_ISO14443A, iRFTransceive).RunAnticollision();
            if (piccInfo == null)
                throw new DESfireException("No card found");
            return piccInfo;
        }

        public IDESfireCryptoProvider CryptoProvider
        {
            get { return m_cryptoProvider; }
        }

        /// <summary>
        /// Air times of the frames of the last exchange (RF front end only).
        /// </summary>
        public List<uint> FrameTimeList
        {
            get { return m_frameTimeList; }
        }

        #region Data Exchange

        public abstract void ReadData(DESfireFileId fileNumber, uint offset, uint length, DESfireCommunicationSettings commSettings, out string data);

        public abstract void WriteData(DESfireFileId fileNumber, uint offset, string data, DESfireCommunicationSettings commSettings);

        #endregion

        #region ISO wrapping

        /// <summary>
        /// Builds the ISO 7816 wrapped form of a native command: 90 INS 00 00 [Lc data] 00.
        /// </summary>
        public static string BuildISOWrap(DESFireCommandCode command, string data)
        {
            // The data is hex, so half its length is the Lc byte count. Example: GetDFNames with
            // no data gives "906D000000", and ReadData with data "01" gives "90BD0000010100".
            string apdu = "90" + ((byte)command).ToString("X2") + "0000";
            if (!string.IsNullOrEmpty(data))
                apdu += (data.Length / 2).ToString("X2") + data;
            return apdu + "00";
        }

        /// <summary>
        /// Sends one frame and returns the card status; the answer data (without status) goes to result.
        /// </summary>
        protected DESfireStatus SendSimpleISOWrap(DESFireCommandCode command, string data, out string result)
        {
            string statusWord = Exchange(BuildISOWrap(command, data), out result);
            // Native DESfire answers always carry 91 as the first status byte. Any other status
            // word raises an exception whose message includes the data and the status word.
            if (!statusWord.StartsWith("91", StringComparison.Ordinal))
                throw new DESfireException(Resources.ERRMSG_UNEXPECTED_RESPONSE + result + statusWord);
            // The second status byte becomes the DESfire status; for example, "91AF" gives 0xAF.
            return (DESfireStatus)byte.Parse(statusWord.Substring(2, 2), NumberStyles.HexNumber);
        }

        protected DESfireStatus SendSimpleISOWrap(DESFireCommandCode command, out string result)
        {
            return SendSimpleISOWrap(command, string.Empty, out result);
        }

        /// <summary>
        /// Sends a command and fetches the following frames while the card answers AdditionalFrame;
        /// result holds the data of all frames.
        /// </summary>
        protected DESfireStatus SendISOWrap(DESFireCommandCode command, string data, out string result)
        {
            string frame;
            // The data of the first frame starts the result.
            DESfireStatus status = SendSimpleISOWrap(command, data, out frame);
            result = frame;
            // The data of each NextFrame answer is appended in order. The status returned is the
            // one from the last frame. If any frame throws, the data gathered so far is lost.
            while (status == DESfireStatus.AdditionalFrame)
            {
                status = SendSimpleISOWrap(DESFireCommandCode.NextFrame, out frame);
                result += frame;
            }
            return status;
        }

        protected DESfireStatus SendISOWrap(DESFireCommandCode command, out string result)
        {
            return SendISOWrap(command, string.Empty, out result);
        }

        protected DESfireStatus SendISOWrap(DESFireCommandCode command, string data)
        {
            string result;
            return SendISOWrap(command, data, out result);
        }

        /// <summary>
        /// Sends an APDU and returns its status word; response holds the data before it.
        /// </summary>
        private string Exchange(string apdu, out string response)
        {
            // The value is read and reset before sending, so it is reset even if the exchange
            // throws.
            uint timeOut = m_nextTimeOut;
            m_nextTimeOut = DEFAULT_TIMEOUT;

            if (m_tcl != null)
            {
                byte[] capdu = Util.HexStringToByteArray(apdu);
                byte[] rapdu = new byte[MAX_RESPONSE_LENGTH];
                ushort rapduLength;
                m_tcl.TimeOut = timeOut;
                // rapduLength says how many bytes of the 512-byte buffer hold the answer, status
                // word included.
                RF_RxStatus rxStatus = m_tcl.Transmit(capdu, (ushort)capdu.Length, rapdu, out rapduLength);
                // The frame times are copied before the status check, so a failed exchange still
                // reports its air times.
                m_frameTimeList.Clear();
                m_frameTimeList.AddRange(m_tcl.FrameTimeList);
                if (rxStatus != RF_RxStatus.OK)
                    throw new DESfireException("RF error: " + rxStatus);
                return SplitStatusWord(Util.ByteArrayToHexString(rapdu, 0, rapduLength), out response);
            }

            // An ArtemisReader does the ISO 14443-A TCL exchange itself. Its RF status is read as
            // a 16-bit RF_RxStatus.
            if (m_iPCSCTransmit is ArtemisReader)
            {
                RfStatus rfStatus = ((ArtemisReader)m_iPCSCTransmit).TclTranceive(FrameProtocol.EnumType.iso14443A, apdu, out response);
                RF_RxStatus rxStatus = (RF_RxStatus)Util.GetUInt16(rfStatus.Value);
                if (rxStatus != RF_RxStatus.OK)
                    throw new DESfireException("RF error: " + rxStatus);
                // At this point response holds the whole answer including the status word. It is
                // passed in by value and then replaced with just the data.
                return SplitStatusWord(response, out response);
            }

            // A plain transmit already returns the status word apart from the data.
            return m_iPCSCTransmit.Transmit(apdu, out response);
        }

        private static string SplitStatusWord(string answer, out string response)
        {
            // An answer shorter than 4 hex characters (2 bytes) cannot contain a status word.
            if (answer.Length < 4)
                throw new DESfireException(Resources.ERRMSG_UNEXPECTED_RESPONSE + answer);
            response = answer.Substring(0, answer.Length - 4);
            // Example: for "0102039100", response becomes "010203" and "9100" is returned.
            return answer.Substring(answer.Length - 4);
        }

        #endregion

        #region SAM card API messages

        /// <summary>
        /// Message asking the SAM to authenticate the card with the key it holds under keyOID.
        /// </summary>
        protected string BuildAuthenticateIsoMessage(byte axida, string keyOID, byte authMode)
        {
            SamCommandCardApiDesfireAuthenticateIso authenticate = new SamCommandCardApiDesfireAuthenticateIso();
            authenticate.Axida = axida;
            // The key OID arrives as hex and is stored in the message as bytes.
            authenticate.KeyOID = Util.HexStringToByteArray(keyOID);
            authenticate.AuthenticationMode = authMode;

            SamCommandCardApiDesfire desfire = new SamCommandCardApiDesfire();
            desfire.SamCommandCardApiDesfireAuthenticateIso = authenticate;
            return BuildCardApiMessage(desfire);
        }

        /// <summary>
        /// Message asking the SAM to read length bytes at offset from a file of the card.
        /// </summary>
        protected string BuildReadDataMessage(byte fileNumber, int offset, int length, DESfireCommunicationSettings commSettings)
        {
            SamCommandCardApiDesfireReadData readData = new SamCommandCardApiDesfireReadData();
            readData.FileNumber = fileNumber;
            readData.Offset = offset;
            readData.Length = length;
            // The communication settings travel in the message as a single byte.
            readData.CommunicationSettings = (byte)commSettings;

            SamCommandCardApiDesfire desfire = new SamCommandCardApiDesfire();
            desfire.SamCommandCardApiDesfireReadData = readData;
            return BuildCardApiMessage(desfire);
        }

        private static string BuildCardApiMessage(SamCommandCardApiDesfire desfire)
        {
            Payload payload = new Payload();
            payload.SamCommand = new SAMCommand();
            payload.SamCommand.SamCommandProcessCardApi = new SamCommandProcessCardApi();
            payload.SamCommand.SamCommandProcessCardApi.SamCommandCardApiDesfire = desfire;

            // The route runs from the controller to the SAM, with the reply addressed back to the
            // controller.
            return MessageBuilder.Create()
                                 .WithRoute(NodeID.EnumType.controller,
                                            NodeID.EnumType.sam,
                                            NodeID.EnumType.controller)
                                 .Build(payload);
        }

        #endregion

        #region IDisposable

        public void Dispose()
        {
            if (!m_isDisposed)
            {
                // The flag is set first, so calling Dispose again does nothing.
                m_isDisposed = true;
                // A transport that came from the caller stays open. Only the connection this
                // object created is disposed.
                if (m_iOwnTheTransmitInterface)
                    m_iPCSCTransmit.Dispose();
            }
        }

        #endregion
    }
}
