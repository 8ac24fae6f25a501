using System;

namespace QuaroFen.Smartcard.Reader.OK5x27
{
	public partial class ApolloRF : RF_IReader , IDisposable
    {
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Each command is a prefix, a length byte, then parameter bytes, all as hex text. For
        /// example, SetRFFieldAPI + "01" + "01" sends FF680E020101 to switch the field on.
        /// </summary>
        private const string EnterICAOAPI = "FF9A04";
        private const string SetProtocolAPI = "FF680E00";
        private const string SetSpeedAPI = "FF680E01";
        private const string SetRFFieldAPI = "FF680E02";
        private const string TransceiveAPI = "FF680E03";

        /// <summary>
        /// NFC shares the ISO 14443-A poll code. Any value not listed throws NotSupportedException.
        /// </summary>
        private static OKProtocol MapRFProtocolToOKProtocol(RF_Protocol protocol)
        {
            switch (protocol)
            {
                case RF_Protocol.RF_NO_PROTOCOL:
                    return OKProtocol.POLL_NONE;
                case RF_Protocol.RF_PICO_15693:
                    return OKProtocol.POLL_PICO15693;
                case RF_Protocol.RF_PICO_14443_B_ONLY:
                    return OKProtocol.POLL_PICO14443B;
                case RF_Protocol.RF_ISO_15693:
                    return OKProtocol.POLL_ISO15693;
                case RF_Protocol.RF_ISO_14443_B_ONLY:
                    return OKProtocol.POLL_ISO14443B;
                case RF_Protocol.RF_ISO_14443_A_ONLY:
                case RF_Protocol.RF_NFC:
                    return OKProtocol.POLL_ISO14443A;
                case RF_Protocol.RF_FELICA_OCTO_C:
                    return OKProtocol.POLL_FELICA_OCTO_C;
                case RF_Protocol.RF_FELICA_EASY_LINK:
                    return OKProtocol.POLL_FELICA_EASY_LINK;
                case RF_Protocol.RF_FELICA_OCTO_NON_C:
                    return OKProtocol.POLL_FELICA_OCTO_NON_C;
                default:
                    throw new NotSupportedException("Passed protocol is not supported currently");
            }
        }

        /// <summary>
        /// Frame-handling bits for the reader, built from RF_Flags by GetFlagsCode.
        /// </summary>
        [Flags]
        enum ApolloRFFlag : byte
        {
            TX_CRC = 0x01,
            TX_PARITY = 0x02,
            RX_CRC = 0x04,
            RX_PARITY = 0x08,
            TX_ONLY_SOF = 0x10,
            TX_ONLY_EOF = 0x20,
            RX_ONLY_SOF = 0x40,
        }

        /// <summary>
        /// Values count up from 0 in declaration order, so inserting or reordering members changes
        /// every code after that point.
        /// </summary>
        enum ElbetoApolloReturnValue : byte
        {
            ELBETO_SUCCESS = 0,
            ELBETO_FAIL,
            ELBETO_DONT_PROCESS,
            ELBETO_BUFFER_FULL,
            ELBETO_BUFFER_EMPTY,
            ELBETO_BAD_CHECKSUM,
            ELBETO_TIMED_OUT,
            ELBETO_PARITY_ERR,
            ELBETO_RX_COLLISION,
            ELBETO_FIFO_ERROR,
            ELBETO_FAIL_2K_CARD_TYPE,
            ELBETO_EMVCO_COLLISION,
            ELBETO_EMVCO_EMD,
            ELBETO_EMVCO_TX_ERROR,
            ELBETO_EMVCO_NO_CARD,
            ELBETO_ERROR_CODE_1,
            ELBETO_ERROR_CODE_2,
            ELBETO_INTEGRITY_ERR,
            ELBETO_NOT_FOUND,
        }

        /// <summary>
        /// SetProtocol sends each member's byte value as the protocol parameter, so order matters.
        /// For example, POLL_ISO14443A is 2 and goes out as "02".
        /// </summary>
        enum OKProtocol : byte
        {
            POLL_NONE,
            POLL_ISO15693,
            POLL_ISO14443A,
            POLL_ISO14443B,
            POLL_PICO15693,
            POLL_PICO14443B,
            POLL_FELICA_OCTO_C,
            POLL_FELICA_OCTO_NON_C,
            POLL_FELICA_EASY_LINK,
            POLL_PROX,
            POLL_CALYPSO_B,
        }
        /// <summary>
        /// Starts true so the TurnField(false) in the constructor really sends the off command
        /// instead of skipping it as unchanged.
        /// </summary>
        private bool IsFieldOn = true;
        /// <summary>
        /// SetSpeed sends the byte value unchanged, from 00 for 106K to 03 for 848K.
        /// </summary>
        public enum OKTransSpeed : byte
        {
            /**< Set the speed to 106k */
            RF_SPEED_106K,
            /**< Set the speed to 212k */
            RF_SPEED_212K,
            /**< Set the speed to 424k */
            RF_SPEED_424K,
            /**< Set the speed to 848k */
            RF_SPEED_848K,
        }

        IOK5x27Connector connector;
        /// <summary>
        /// Last protocol sent to the reader, used to skip resending an unchanged one. SetProtocol
        /// never sends the starting value POLL_NONE.
        /// </summary>
        OKProtocol protocolType = OKProtocol.POLL_NONE;
        /// <summary>
        /// Only the PCSC constructor fills this; built from a connector alone it stays empty.
        /// </summary>
        string readerName = "";
        /// <summary>
        /// The connection the PCSC constructor makes, released at Dispose; a connector handed in
        /// stays the caller's.
        /// </summary>
        PCSCConnector ownConnector;

        public bool RfFieldOffOnDispose
        {
            get
            {
                return m_rfFieldOffOnDispose;
            }
            set
            {
                m_rfFieldOffOnDispose = value;
            }
        }

        public ApolloRF(IOK5x27Connector connector)
            : this(connector, false)
        {
        }

        public ApolloRF(PCSC.PCSC pcsc)
            : this(pcsc, false)
        {
        }

		public ApolloRF(PCSC.PCSC pcsc, bool optimize)
            : this(new PCSCConnector(pcsc), optimize)
        {
            // Runs after the chained constructor, so the reader is already in test mode with the
            // field off.
            readerName = pcsc.ReaderName;
            ownConnector = (PCSCConnector)connector;
        }

        /// <summary>
        /// Enters ICAO test mode, then switches the field off, and throws if the mode command is
        /// rejected. By default the field is switched off again on Dispose.
        /// </summary>
        public ApolloRF(IOK5x27Connector connector, bool optimize)
        {
            log.Info("Creating ApolloRF instance for the reader...");
            this.connector = connector;
            RfFieldOffOnDispose = true;

            TurnOnICAOMode(true);
            TurnField(false);
        }

        void TurnOnICAOMode(bool isOn)
        {
            log.InfoFormat("Turn ICAO test mode {0}", isOn);

            // "00" enters test mode and "01" leaves it.
            string enableDisable = isOn ? "00" : "01";

            // SCardTransmit(hCard, SCARD_PCI_T1, {0xFF, 0x9A, 0x04, 0x00/0x01}, 0x00);
            string cardResponse = connector.Transmit(EnterICAOAPI + enableDisable);

            StatusWord status = new StatusWord(cardResponse);
            if (status.Success == false)
                throw new Exception("Problem with turning test mode ON or OFF");
        }

        bool m_disposed = false;
        bool m_rfFieldOffOnDispose = false;

        /// <summary>
        /// Releases the reader: turns the RF field off if requested and leaves ICAO test mode.
        /// </summary>
        public void Dispose()
        {
            // The guard makes a second call, including the one from the finalizer, skip the
            // commands.
            if (!m_disposed)
            {
                //disable the rf field, if needed
                if (RfFieldOffOnDispose)
                {
					// A failure switching the field off is swallowed so that leaving ICAO mode is
					// still attempted.
					try
					{
                        SetProtocol(RF_Protocol.RF_NO_PROTOCOL);
					}
					catch
					{
					}
                }
                
                // Turn off ICAO
                TurnOnICAOMode(false);

                // Reached only if leaving ICAO mode succeeded. If that throws, the instance stays
                // undisposed and a later call tries again.
                m_disposed = true;
                if (ownConnector != null)
                    ownConnector.Dispose();
            }
        }

        /// <summary>
        /// Throws if the status word reports failure. Any response data is discarded.
        /// </summary>
        private void Escape(string command)
        {
            string response = connector.Transmit(command);
            StatusWord status = new StatusWord(response);
            if (status.Success == false)
                throw new Exception("APDU Escape command failed, cmd: " + command);
        }

        /**
         * @brief Turns RF field on or off.
         *
         * @param on: Switch RF field ON or OFF. <br> True - Turns RF field ON <br> False - Turns RF field OFF 
         */
        public void TurnField(bool on)
        {
            string action = on ? "01" : "00";

            // The command goes out only when the cached state differs. If Escape throws, IsFieldOn
            // is not updated, so the next call tries again.
            if (IsFieldOn!=on)
            {
                Escape(SetRFFieldAPI + "01" + action);
            }

            IsFieldOn = on;
        }

        /** @brief Sets a RF protocol and its parameters.

           @param protocol: The RF signal protocol to use, see RF_Protocol for more details.
        */
        public void SetProtocol(RF_Protocol protocol)
        {
            // The field is switched on before any protocol change. RF_NO_PROTOCOL just switches it
            // off again and leaves protocolType as it was.
            OKProtocol lastProtocol = protocolType;
            TurnField(true);

            if (protocol == RF_Protocol.RF_NO_PROTOCOL)
            {
                TurnField(false);
                return;
            }

            // Set protocol parameters
            switch (protocol)
            {
                case RF_Protocol.RF_ISO_14443_A_ONLY:
                    protocolType = OKProtocol.POLL_ISO14443A;
                    break;
                case RF_Protocol.RF_PICO_15693:
                    protocolType = OKProtocol.POLL_PICO15693;
                    break;
                case RF_Protocol.RF_ISO_15693:
                    protocolType = OKProtocol.POLL_ISO15693;
                    break;
                case RF_Protocol.RF_ISO_14443_B_ONLY:
                    protocolType = OKProtocol.POLL_ISO14443B;
                    break;
                case RF_Protocol.RF_PICO_14443_B_ONLY:
                    protocolType = OKProtocol.POLL_PICO14443B;
                    break;
                case RF_Protocol.RF_FELICA_OCTO_C:
                case RF_Protocol.RF_FELICA_OCTO_NON_C:
                case RF_Protocol.RF_FELICA_EASY_LINK:
                case RF_Protocol.RF_NFC:
                    protocolType = MapRFProtocolToOKProtocol(protocol);
                    break;
            }

			// A protocol equal to the last one is not resent. A protocol with no case above keeps
			// the previous value and sends nothing.
			if (lastProtocol!=protocolType)
			{
				// For example, ISO 14443-A gives FF680E00 + 01 + 02 = FF680E000102.
				Escape(SetProtocolAPI + "01" + ((byte)protocolType).ToString("X2"));
			}
        }

        /** @brief Sets the RF transceive speed and parameters.

            @param txSpeed        : The RF speed/baud rate to use for the request from the reader to the card, see RF_Speed enum for details.
            @param rxSpeed        : The RF speed/baud rate to use for the response from the card to the reader, see RF_Speed enum for details.
            @param disableFraming : Disables the framing used when transferring the data. Caution : Disabling framing may break the communication with the card
                                    and yield unexpected results.
        */
        public void SetSpeed(RF_Speed txSpeed, RF_Speed rxSpeed, bool disableFraming)
        {
            // A value not matched below becomes 106K, separately for each direction.
            OKTransSpeed rxSpeedVal, txSpeedVal;

            switch (txSpeed)
            {
                case RF_Speed.RF_SPEED_212K:
                    txSpeedVal = OKTransSpeed.RF_SPEED_212K;
                    break;
                case RF_Speed.RF_SPEED_424K:
                    txSpeedVal = OKTransSpeed.RF_SPEED_424K;
                    break;
                case RF_Speed.RF_SPEED_848K:
                    txSpeedVal = OKTransSpeed.RF_SPEED_848K;
                    break;
                default:
                    txSpeedVal = OKTransSpeed.RF_SPEED_106K;
                    break;
            }

            switch (rxSpeed)
            {
                case RF_Speed.RF_SPEED_212K:
                    rxSpeedVal = OKTransSpeed.RF_SPEED_212K;
                    break;
                case RF_Speed.RF_SPEED_424K:
                    rxSpeedVal = OKTransSpeed.RF_SPEED_424K;
                    break;
                case RF_Speed.RF_SPEED_848K:
                    rxSpeedVal = OKTransSpeed.RF_SPEED_848K;
                    break;
                default:
                    rxSpeedVal = OKTransSpeed.RF_SPEED_106K;
                    break;
            }

            // For example, 424K out, 106K back with framing on sends FF680E01 + 03 + 02 + 00 + 00
            // = FF680E0103020000.
            string disableFramingVal = disableFraming ? "01" : "00";

            //CCID Command: {0xFF,0x68,0x0E,0x01,0x03,0x00/0x01/0x02/0x03,0x00/0x01/0x02/0x03,0x00/0x01}
            //INS (01) : Set Speed Instructions (5 Bytes)
            //ucTxSpeedValue (00) : The speed to use for the request from the reader to the card
            //ucRxBaudRateValue (00) : The speed to use for the response from the card to the reader
            //ucDisableFraming : 00 : Framing enabled (default). 01 : Framing disabled

            Escape(SetSpeedAPI + "03" + ((byte)txSpeedVal).ToString("X2")+((byte)rxSpeedVal).ToString("X2")+disableFramingVal);
        }

        /**
           @brief Sends commands to a selected card and transfers received responses.
           @param txData: The data to transmit.
           @param maxRxSize: The max allowed size for the received data buffer in bytes.
        */
        public RxData Transceive(TxData txData, int maxRxSize)
        {
            // The receive buffer is sized by maxRxSize. NumBytes gives how much of it holds the
            // response.
            RxData rx = new RxData(256);
            
            ushort numBytes;
            byte numBits;
            RF_RxStatus status;
            uint frameTime;
            byte[] data = new byte[maxRxSize];

            Transceive(txData.Data, txData.NumBytes, txData.NumBits, txData.Flags, data, 0, out numBytes, out numBits, out status, txData.Timeout, txData.GuardTime, out frameTime);
            rx.Data = data;
            rx.NumBits = numBits;
            rx.Offset = 0;
            rx.Status = status;
            rx.NumBytes = numBytes;
            rx.FrameTime = frameTime;

            return rx;
        }

        /** @brief Sends commands to a selected card and transfers received responses.

            @param txData        : The data to transmit.
            @param numTxBytes    : The number of bytes to transmit.
            @param numRxTxBits   : Special configuration of RF signal, see Flags.
            @param flags         : Special configuration of RF signal, see Flags.
            @param rxData        : Buffer receiving the response data.
            @param numRxBytes    : Number of bytes received after a transfer, will be set by the function.
            @param numRxBits     : Number of bits received after a transfer, will be set by the function.
            @param rxStatus      : The status of the executed transfer. For more details see RF_RxStatus.
            @param timeOut       : The maximum time in ms to wait for a response [Pers Standard = 5 ms].
            @param guardTime     : The time in ms until the next command is sent [Pers Standard = 25 ms].
            @param rxFrameTime   : The time in ms the response took, guardtime is not included.
        */
        public void Transceive(byte[] txData, ushort numTxBytes, byte numRxTxBits, RF_Flags flags, byte[] rxData, out ushort numRxBytes, out byte numRxBits, out RF_RxStatus rxStatus, uint timeOut, uint guardTime, out uint rxFrameTime)
        {
            // Same as the full overload, with received data written from offset 0.
            Transceive(txData, numTxBytes, numRxTxBits, flags, rxData, 0, out numRxBytes, out numRxBits, out rxStatus, timeOut, guardTime, out rxFrameTime);
        }

		/// <summary>
		/// Only success, general failure, collision and timeout get their own status. Every other
		/// reader code is reported as a transmission error.
		/// </summary>
		RF_RxStatus ToRFStatus(ElbetoApolloReturnValue value)
		{
			RF_RxStatus rfstatus = RF_RxStatus.RF_PICC_RECEIVE_SUCCESSFUL;
			switch (value)
			{
				case ElbetoApolloReturnValue.ELBETO_SUCCESS:
					rfstatus = RF_RxStatus.RF_PICC_RECEIVE_SUCCESSFUL;
					break;
				case ElbetoApolloReturnValue.ELBETO_FAIL:
					rfstatus = RF_RxStatus.RF_PICC_TRANSMISSION_ERROR;
					break;
				case ElbetoApolloReturnValue.ELBETO_RX_COLLISION:
					rfstatus = RF_RxStatus.RF_PICC_COLLISION_ERROR;
					break;
				case ElbetoApolloReturnValue.ELBETO_TIMED_OUT:
					rfstatus = RF_RxStatus.RF_PICC_TIMEOUT_ERROR;
					break;
				default:
					rfstatus = RF_RxStatus.RF_PICC_TRANSMISSION_ERROR;
					break;
			}
			return rfstatus;
		}


        /** @brief Provides an ApolloRF instance if it's an Apollo reader

            @param pcsc: A PCSC instance on the reader.
            @returns An ApolloRF if it's an Apollo reader, null otherwise.
        */
        public static ApolloRF GetApolloRF(PCSC.PCSC pcsc)
        {
            // The name is checked first, so readers with other names are never opened or put into
            // test mode.
            if(IsValidName(pcsc.ReaderName) == false)
            {
                return null;
            }

			log.Info("Test if " + pcsc.ReaderName + " is an Apollo reader");

            ApolloRF rf = null;

            try
            {
                rf = new ApolloRF(pcsc,true);
                // An instance made here keeps the field on at Dispose, but Dispose still leaves ICAO
                // mode.
                rf.RfFieldOffOnDispose = false;
            }
            catch
            {
                rf = null;
            }

            if (rf != null)
            {
				log.Info(pcsc.ReaderName + " is an Apollo reader");
            }
            else
            {
				log.Info(pcsc.ReaderName + " is NOT an Apollo reader");
            }
            return rf;
        }

        private static bool IsValidName(string name)
        {
            // Case-insensitive prefix match, so anything after the model name still passes. A null
            // name throws here.
            name = name.ToLower();
            return name.StartsWith("ELBETO Omnikey 5427 CK CL".ToLower()) || name.StartsWith("ELBETO Omnikey 5127 CK CL".ToLower());
        }

        /** @brief Provides an ApolloRF instance if it's an Apollo reader

        @param readerName: Name of the reader to test.
        @returns An ApolloRF if it's an Apollo reader, NULL otherwise.
        */
        public static ApolloRF GetApolloRF(string readerName)
        {
			try
			{
				if (!IsValidName(readerName))
					return null;
			}
			catch
			{
				return null;
			}

			try
			{
				// Direct share mode with no protocol, so the reader is opened without a card being
				// needed.
				PCSC.PCSC pcsc = new PCSC.PCSC(readerName, PCSC.ShareMode.Direct, PCSC.ProtocolType.Undefined);

				ApolloRF rf = GetApolloRF(pcsc);
				// The PCSC instance is closed here only when the reader is rejected. Otherwise it stays
				// open for the returned instance, whose Dispose closes it.
				if (rf == null)
					pcsc.Dispose();

				return rf;
			}
			catch
			{
			}

			// Any failure opening or setting up the reader gives null instead of an exception.
			return null;
        }

		/// <summary>
		/// RF_Flags bits not tested here are not passed on to the reader.
		/// </summary>
		ApolloRFFlag GetFlagsCode(RF_Flags flags)
		{
			ApolloRFFlag rfFlag = 0;
			
			if (flags.HasFlag(RF_Flags.RF_CRC_TX))
				rfFlag |= ApolloRFFlag.TX_CRC;

			if (flags.HasFlag(RF_Flags.RF_PARITY_TX))
				rfFlag |= ApolloRFFlag.TX_PARITY;

			if (flags.HasFlag(RF_Flags.RF_SOF_TX))
				rfFlag |= ApolloRFFlag.TX_ONLY_SOF;
			
			if (flags.HasFlag(RF_Flags.RF_EOF_TX))
				rfFlag |= ApolloRFFlag.TX_ONLY_EOF;

			if (flags.HasFlag(RF_Flags.RF_CRC_RX))
				rfFlag |= ApolloRFFlag.RX_CRC;

			if (flags.HasFlag(RF_Flags.RF_PARITY_RX))
				rfFlag |= ApolloRFFlag.RX_PARITY;

			if (flags.HasFlag(RF_Flags.RF_ONLY_SOF_RX))
				rfFlag |= ApolloRFFlag.RX_ONLY_SOF;

			return rfFlag;
		}

		public string ReaderName
		{
			get
			{
				return readerName;
			}
		}

        /** @brief Test if a given reader is an Apollo

        @param pcsc: A PCSC instance on the reader to test.
        @returns True: if it is an Apollo reader, False otherwise.
        */
        public static bool IsApolloReader(PCSC.PCSC pcsc)
        {
            // Decided by name alone; unlike GetApolloRF, nothing is sent to the reader.
            bool isApollo = false;

			if(IsValidName(pcsc.ReaderName))
			{
                isApollo = true;
            }

            if (isApollo)
			{
				log.Info(pcsc.ReaderName + " is an Apollo reader");
			}
			else
			{
				log.Info(pcsc.ReaderName + " is NOT an Apollo reader");
			}

            return isApollo;
        }

        ~ApolloRF()
        {
            // A reader that is gone or refuses to leave test mode must not end the process from
            // the finalizer.
            try
            {
                Dispose();
            }
            catch
            {
            }
        }
    }
}
