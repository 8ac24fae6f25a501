/*
 * Drives a contactless memory card organised as books of pages of 8-byte blocks, over one of two
 * transports: a message-based SAM reader (IReader) or a raw RF transceiver (RF_IReader). Each card
 * operation builds either an ASN.1 payload routed controller→SAM→controller, or a hex command
 * string with CRC that goes through RfSend. Select, authentication, reads and writes all act on
 * the shared active book and page, which bound-check every block index. The card serial number,
 * e-purse value and last key type are cached in fields that later key-change and write steps
 * depend on. On the RF path, authentication and writes need Crypt32Server to be set first.
 */
namespace QuaroFen.Smartcard.CardEdge.Picopass
{
    using System;
    using QuaroFen.Asn1.Messaging.Artemis;
    using QuaroFen.Asn1.Messaging.Artemis.Support;
    using QuaroFen.Smartcard.Discovery;
    using QuaroFen.Smartcard.CardEdge.Picopass.Instructions;
    using QuaroFen.Smartcard.Reader;
    using log4net;

    public class Picopass : IDisposable
    {
        #region Delegates
        #endregion

        #region Attributes
        /// <summary>
        /// Memory map of books and pages. The constructor starts it with one book and one page;
        /// AnalyseConfiguration and UpdatePage can extend it, and UnlockMappingControl replaces it.
        /// </summary>
        private Chip m_Chip;
        /// <summary>
        /// Set only by the IReader constructor and used only on the SAM message path.
        /// </summary>
        protected IReader m_iPCSCTransmit;

        protected const uint PICOPASS_TACTALL = 1150;
        /// <summary>
        /// Timeout passed to RfSend for select, read and authentication commands. RF writes pass
        /// 8000 instead.
        /// </summary>
        protected const uint PICOPASS_TOUT = 360;


        /// <summary>
        /// Stays null when the object is built from an IReader; Dispose checks for that.
        /// </summary>
        private RF_IReader m_iRFTransceive;
        /// <summary>
        /// Hex serial number. It is filled by the SAM scan, by RF anticollision or from a supplied
        /// PICCInfo, and otherwise read on first use by SerialNumber.
        /// </summary>
        private string m_serialnumber;
        /// <summary>
        /// Cached e-purse hex. RF authentication sets it to the ReadCheck reply, a write to block 2
        /// clears it, and Purse re-reads it when null.
        /// </summary>
        protected string m_epurse;
        /// <summary>
        /// Chooses the key block for the later key-change calls: Debit selects block 3 and any
        /// other value selects block 4.
        /// </summary>
        protected KeyType m_authenticatedKeyType;

        /// <summary>
        /// Key identifier from the last successful authentication. ChangeKey uses it as the current
        /// key input.
        /// </summary>
        private string m_diversifiedKeyOid;
        /// <summary>
        /// Page that block-index checks in ReadBlock, Read4Blocks and WriteBlock are made against;
        /// it always belongs to m_activebook.
        /// </summary>
        private Page m_activepage;
        private Book m_activebook;
        protected ICrypt32Server m_crypt32Server;
        private RF_Protocol m_RFProtocol;
        /// <summary>
        /// Command prefixes for the RF path, built by PicoInstructionSetFactory from protocol and
        /// receive speed. It stays null if no RF constructor branch creates it.
        /// </summary>
        protected IPicoInsructionSet Instruction;

        /// <summary>
        /// Selects the SAM message branch in each card operation. Only the IReader constructor sets
        /// it, always to true; the RF constructors leave it false.
        /// </summary>
        protected bool m_isArtemisReader;

        private RF_Speed m_RFRXSpeed;

        private RF_Speed m_RFTXSpeed;

        /// <summary>
        /// Frame time reported by the last Transceive call. The timing fields below are built from
        /// it.
        /// </summary>
        protected uint m_rxFrametime;
        private uint m_uiAntiCollisionTime;
        protected uint m_authenticationTime;
        private uint m_uiReadTime;
        private uint m_uiWriteTime;
        /// <summary>
        /// Defaults to true, so Dispose switches the RF protocol to None unless a caller turns this
        /// off.
        /// </summary>
        private bool m_bTurnOffFieldDuringDispose = true;

        /// <summary>
        /// When true, WriteBlock accepts the framing-error result as success and skips read-back
        /// verification.
        /// </summary>
        private bool m_bIgnoreWriteFramingErrors;
        private bool m_bDisposed;


        #endregion

        #region Constructors
        /// <summary>
        /// Builds a chip with one book holding one page of pageSize blocks and makes that page
        /// active. Every public constructor chains here before any card traffic, so the bound
        /// checks in Select and ReadBlock have a map to test against.
        /// </summary>
        protected Picopass(ushort pageSize)
        {
            m_Chip = new Chip();
            Book book = new Book(this);
            book.AddPage(new Page(pageSize));
            m_Chip.AddBook(book);
            m_activebook = m_Chip[0];
            m_activepage = m_activebook[0];
        }

        /// <summary>
        /// Uses 32-block pages by default.
        /// </summary>
        public Picopass(IReader iTransmit)
            : this(iTransmit, 32)
        { }

        /// <summary>
        /// Scans the reader's field for a card through the SAM and takes its serial number from the
        /// reply, so SerialNumber needs no extra read later.
        /// </summary>
        public Picopass(IReader iTransmit, ushort pageSize)
            : this(pageSize)
        {
            m_iPCSCTransmit = iTransmit;

            // Check to identify if this is an Artemis reader or a PCSC reader
            m_isArtemisReader = true;

            // If we have an Artemis reader, then perform a HF Scan for field and get the serial number
            if (m_isArtemisReader)
            {
                Payload payload = new Payload();
                payload.SamCommand = new SAMCommand();
                payload.SamCommand.SamCommandScanFieldForCard = new HFScanParameters();
                HFScanParameters param = payload.SamCommand.SamCommandScanFieldForCard;
                // Restricts the scan to the picopass frame protocol by passing only that enum's
                // tag byte.
                param.FrameProtocolList = new FrameProtocolList(new byte[] {(byte)MessageBuilder.GetEnumTag(FrameProtocol.EnumType.picopass)});

                // Build the message wrapper and transmit
                string request = MessageBuilder.Create()
                                               .WithRoute(NodeID.EnumType.controller,
                                                          NodeID.EnumType.sam,
                                                          NodeID.EnumType.controller)
                                               .Build(payload);
                string response;
                // A blocking round trip; the reply is an encoded Payload string.
                iTransmit.Transmit(request, out response);

                Payload responsePayload = MessageBuilder.Create()
                                                        .Decode<Payload>(response);
                // Only a SAM response carries card info. Any other response kind ends construction
                // with a plain Exception.
                if (responsePayload.Response.isSamResponseSelected()) // We've received a response
                {
                    // Wraps the raw SAM response bytes, as hex, into an ASN.1 sequence so they can
                    // be decoded as CardInfo.
                    string sdr = ASN1Util.BuildSequence(new string[] { Util.ByteArrayToHexString(responsePayload.Response.SamResponse.Value) });
                    CardInfo ssi = QuaroFen.Asn1.Decoder.Decode<CardInfo>(sdr);
                    // The card's Csn, rendered as hex, becomes the cached serial number.
                    m_serialnumber = Util.ByteArrayToHexString(ssi.Csn);
                }
                else
                {
                    throw new Exception();
                }
            }
        }
                
        /// <summary>
        /// Uses 32-block pages by default.
        /// </summary>
        public Picopass(RF_IReader iRFTransceive)
            : this(iRFTransceive, 32)
        { }

        /// <summary>
        /// Takes protocol and speeds from the transceiver itself when it is an RC632. No
        /// anticollision is run here, so the serial number is read lazily later.
        /// </summary>
        public Picopass(RF_IReader iRFTransceive, ushort pageSize)
            : this(pageSize)
        {
            m_iRFTransceive = iRFTransceive;

            // For any other RF_IReader type, protocol, speeds and Instruction keep their default
            // values.
            if (iRFTransceive is QuaroFen.Smartcard.Reader.OK5x21.RC632)
            {
                m_RFProtocol = ((QuaroFen.Smartcard.Reader.OK5x21.RC632)iRFTransceive).Procotol;
                m_RFTXSpeed = ((QuaroFen.Smartcard.Reader.OK5x21.RC632)iRFTransceive).TxSpeed;
                m_RFRXSpeed = ((QuaroFen.Smartcard.Reader.OK5x21.RC632)iRFTransceive).RxSpeed;
                // Every RF constructor builds the instruction set with the PicopassISO
                // antipassback level.
                Instruction = PicoInstructionSetFactory.Create(m_RFProtocol, m_RFRXSpeed, AntipassbackLevel.PicopassISO);
            }
        }

        public Picopass(RF_IReader iRFTransceive, RF_Protocol protocol)
            : this(iRFTransceive, protocol, 32)
        { }

        /// <summary>
        /// Fixes the speeds for the chosen protocol, configures the transceiver, builds the
        /// instruction set, then runs anticollision to get the serial number. For example, ISO15693
        /// uses 26 kbit/s both ways, and any protocol other than ISO14443_B or ISO15693 throws
        /// before the reader is touched.
        /// </summary>
        public Picopass(RF_IReader iRFTransceive, RF_Protocol protocol, ushort pageSize)
            : this(pageSize)
        {
            switch (protocol)
            {
                case RF_Protocol.ISO14443_B:
                    m_RFTXSpeed = RF_Speed._106KBit;
                    m_RFRXSpeed = RF_Speed._106KBit;
                    this.m_RFProtocol = protocol;
                    break;

                case RF_Protocol.ISO15693:
                    m_RFTXSpeed = RF_Speed._26KBit;
                    m_RFRXSpeed = RF_Speed._26KBit;
                    this.m_RFProtocol = protocol;
                    break;
                default:
                    throw new NotSupportedException(ConstValues.Picopass_Error_002);
            }

            m_iRFTransceive = iRFTransceive;

            m_iRFTransceive.SetProtocol(m_RFProtocol);

            // Only ISO14443-B gets this first SetSpeed call, passing true.
            // PrepareReaderConfigIfNeeded sets protocol and speed again, passing false.
            if (m_RFProtocol == RF_Protocol.ISO14443_B)
            {
                m_iRFTransceive.SetSpeed(m_RFTXSpeed, m_RFRXSpeed, true);
            }
                       
            Instruction = PicoInstructionSetFactory.Create(m_RFProtocol, m_RFRXSpeed, AntipassbackLevel.PicopassISO);

            // Throws PicoPassException if no card answers, after disposing this object.
            PrepareReaderConfigIfNeeded();
        }

        /// <summary>
        /// For a card already found by the caller. Speeds are set from one value, the serial number
        /// comes from cardInfo, and no anticollision is run. For example, _212KBit sends at 106 and
        /// receives at 212.
        /// </summary>
        public Picopass(RF_IReader iRFTransceive, RF_Protocol protocol, RF_Speed speed, PICCInfo cardInfo, ushort pageSize)
            : this(pageSize)
        {
            m_iRFTransceive = iRFTransceive;
            m_RFProtocol = protocol;
            switch (speed)
            {
                case RF_Speed._26KBit:
                    m_RFTXSpeed = RF_Speed._26KBit;
                    m_RFRXSpeed = RF_Speed._26KBit;
                    break;

                case RF_Speed._106KBit:
                    m_RFTXSpeed = RF_Speed._106KBit;
                    m_RFRXSpeed = RF_Speed._106KBit;
                    break;

                case RF_Speed._212KBit:
                    m_RFTXSpeed = RF_Speed._106KBit;
                    m_RFRXSpeed = RF_Speed._212KBit;
                    break;

                default:
                    throw new NotSupportedException(ConstValues.Picopass_Error_003);

            }
            m_iRFTransceive.SetProtocol(m_RFProtocol);
            // SetSpeed is called here for every protocol, passing false.
            m_iRFTransceive.SetSpeed(m_RFTXSpeed, m_RFRXSpeed, false);
            Instruction = PicoInstructionSetFactory.Create(m_RFProtocol, m_RFRXSpeed, AntipassbackLevel.PicopassISO);
            m_serialnumber = cardInfo.SerialNumber;
        }

        public Picopass(RF_IReader iRFTransceive, RF_Speed rxSpeed)
            : this(iRFTransceive, rxSpeed, 32)
        { }

        /// <summary>
        /// Always ISO14443-B with 106 kbit/s transmit; only the receive speed can be chosen, and it
        /// must be 106 or 212 or the constructor throws.
        /// </summary>
        public Picopass(RF_IReader iRFTransceive, RF_Speed rxSpeed, ushort pageSize)
            : this(pageSize)
        {
            m_RFProtocol = RF_Protocol.ISO14443_B;
            //force for 14443-B
            m_RFTXSpeed = RF_Speed._106KBit;
            switch (rxSpeed)
            {
                case RF_Speed._106KBit:
                case RF_Speed._212KBit:
                    m_RFRXSpeed = rxSpeed;
                    break;

                default:
                    throw new NotSupportedException(ConstValues.Picopass_Error_003);

            }
            m_iRFTransceive = iRFTransceive;
            m_iRFTransceive.SetProtocol(m_RFProtocol);
            m_iRFTransceive.SetSpeed(m_RFTXSpeed, m_RFRXSpeed, true);
            Instruction = PicoInstructionSetFactory.Create(m_RFProtocol, m_RFRXSpeed, AntipassbackLevel.PicopassISO);

            // Runs anticollision so the serial number is known at once.
            PrepareReaderConfigIfNeeded();
        }
        #endregion

        #region Properties
        private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Read only by Dispose.
        /// </summary>
        public bool TurnOffFieldDuringDispose
        {
            get
            {
                return m_bTurnOffFieldDuringDispose;
            }
            set
            {
                m_bTurnOffFieldDuringDispose = value;
            }
        }
        #endregion
		
        /// <summary>
        /// Configures the transceiver, then runs the anticollision finder that matches the
        /// protocol. ISO14443_B uses the 14443-B finder; any other protocol uses the 15693 finder.
        /// A found card supplies the serial number and the anticollision time is reported as zero.
        /// A null result disposes the object, which may switch the field off, and then throws
        /// InvalidAntiCollision.
        /// </summary>
        private void PrepareReaderConfigIfNeeded()
        {
            m_iRFTransceive.SetProtocol(m_RFProtocol);
            m_iRFTransceive.SetSpeed(m_RFTXSpeed, m_RFRXSpeed, false);

            if (m_RFProtocol == RF_Protocol.ISO14443_B)
            {
                PICOISO1443_BFinder antRS = new PICOISO1443_BFinder(m_iRFTransceive);
                PICCInfo cardInfo = antRS.RunAnticollision();
                if (cardInfo != null)
                {
                    m_serialnumber = cardInfo.SerialNumber;
                    m_uiAntiCollisionTime = 0;
                }
                else
                {
                    // Dispose runs before the throw, so a failed constructor still releases the
                    // field when TurnOffFieldDuringDispose is true.
                    Dispose();
                    throw new PicoPassException(PicoPassStatus.InvalidAntiCollision);
                }
            }
            else
            {
                PICO15693Finder antRS = new PICO15693Finder(m_iRFTransceive);
                PICCInfo cardInfo = antRS.RunAnticollision();
                if (cardInfo != null)
                {
                    m_serialnumber = cardInfo.SerialNumber;
                    m_uiAntiCollisionTime = 0;
                }
                else
                {
                    Dispose();
                    throw new PicoPassException(PicoPassStatus.InvalidAntiCollision);
                }
			}
        }

        /// <summary>
        /// Drops the last four hex characters, i.e. two bytes, without checking them; RemoveCRC is
        /// the checking variant.
        /// </summary>
        private string StripCRC(string response)
        {
            return response.Substring(0, response.Length - 4);
        }

        /// <summary>
        /// Appends a CRC16-CCITT computed with seed 0xE012 over the given hex string only. Callers
        /// put the instruction prefix outside the CRC, for example Read + AddCRC("0a").
        /// </summary>
        private string AddCRC(string addAddr)
        {
            return addAddr + Util.CalculateCRC16_CCITT(0xE012, addAddr);
        }

        /// <summary>
        /// Sends one hex command through the transceiver and returns a status string instead of
        /// throwing. The reply bytes come back as hex in answer, and the frame time is stored in
        /// m_rxFrametime. The result is Picopass_PCSC_OK only when the receive status equals
        /// dontTreatAsStatusWord. Otherwise it is the send-error prefix plus the status as two hex
        /// digits, e.g. status 5 gives prefix + "05".
        /// </summary>
        private string RfSend(string data, out string answer, uint timeOut, RF_RxStatus dontTreatAsStatusWord)
        {
            byte[] token = Util.HexStringToByteArray(data);

            // Receive buffer of 34 bytes. Only the first rxlen bytes become the answer.
            byte[] txbuffer = new byte[34];
            RF_RxStatus status;
            ushort rxlen;
            byte fPgaPower;
            uint rrc = 0;

	        m_iRFTransceive.Transceive(
                                        token
                                        , (ushort)(token.Length)
                                        , 0
                                        , default(RF_Flags)
                                        , txbuffer
                                        , out rxlen
                                        , out fPgaPower
                                        , out status
                                        , timeOut
                                        , (uint)(0)
                                        , out rrc);
            // Kept so the caller can add it to ReadTime, WriteTime or AuthenticationTime.
            m_rxFrametime = rrc;
			
			answer = Util.ByteArrayToHexString(txbuffer, 0, rxlen);
            
            // The callers shown pass 0, so only a zero receive status counts as success.
            if (status == dontTreatAsStatusWord)
                return ConstValues.Picopass_PCSC_OK;
            else
                return ConstValues.Picopass_PCSCSend_Error + ((byte)status).ToString("x2");
        }

        /// <summary>
        /// Convenience overload that treats status 0 as success and returns the reply.
        /// </summary>
        protected string RfSend(string data, out string answer, uint timeOut)
        {
            return this.RfSend(data, out answer, timeOut, 0);  // 0: no warning for RF status. 
        }

        /// <summary>
        /// Discards the reply and keeps only the status string.
        /// </summary>
        private string RfSend(string data, uint timeOut, RF_RxStatus dontTreatAsStatusWord)
        {
            string a;
            return this.RfSend(data, out a, timeOut, dontTreatAsStatusWord);
        }


        /// <summary>
        /// Discards the reply and treats status 0 as success; Select uses it.
        /// </summary>
        private string RfSend(string data, uint timeOut)
        {
            string a;
            return this.RfSend(data, out a, timeOut, 0);
        }

        /// <summary>
        /// Supplies host signatures, MACs, key diversification and key-change vectors. It must be
        /// set before RF authentication, RF writes and the key-change methods run.
        /// </summary>
        public ICrypt32Server Crypt32Server
        {
            get
            {
                return m_crypt32Server;
            }
            set
            {
                m_crypt32Server = value;
            }
        }

        #region Block Access
        /// <summary>
        /// Reads the active page's configuration block, maps its 8 bytes onto a ConfigurationBlock,
        /// then resizes the memory map through UpdatePage. ReadBlock's bound check runs against the
        /// current page size, so the configuration block index must fit the page before it is
        /// resized.
        /// </summary>
        public void ReadConfiguration()
        {
            byte[] blockContent;
            ReadBlock((ushort)SystemBlock.Configuration, out blockContent);
            // Raw byte-to-struct mapping, so the block layout must match ConfigurationBlock field
            // for field.
            m_activepage.PageConfigurationBlock = (ConfigurationBlock)Util.RawDeserialize(blockContent, typeof(ConfigurationBlock));
            UpdatePage((byte)0);
        }

        /// <summary>
        /// Makes a book and page active on the card and in this object. Indices are checked against
        /// the current map before any traffic. A request for the page that is already active
        /// returns without contacting the card. Any failure throws, and the active book and page
        /// keep their previous values.
        /// </summary>
        public void Select(byte bookIndex, byte pageIndex)
        {
            string result = null;

            // Only books already in m_Chip can be selected, so AnalyseConfiguration adds the
            // second book before selecting it.
            if (bookIndex >= m_Chip.BookCount)
                throw new ArgumentException("'select' command in book" + bookIndex + ", unsupported book index, must be lesser than " + m_Chip.BookCount + ".");

            if (pageIndex >= m_Chip[bookIndex].PageCount)
                throw new ArgumentException("'select' command in page " + pageIndex + ", unsupported page index, must be lesser than " + m_Chip[bookIndex].PageCount + ".");

            // Reference comparison on the map objects; after UnlockMappingControl the active pair
            // is reset to book 0 page 0, so Select(0, 0) then returns early.
            if (m_activebook != null 
                && m_activebook == m_Chip[bookIndex] 
                && m_activepage == m_activebook[pageIndex])
            {
                // already selected
                return;
            }

            // SAM path: sends a Picopass select with the book and page numbers. A successful reply
            // must carry an empty SAM response, and an error response is raised as
            // ArtemisMessageException.
            if (m_isArtemisReader)
            {
                Payload payload = new Payload();
                payload.SamCommand = new SAMCommand();
                payload.SamCommand.SamCommandProcessCardApi = new SamCommandProcessCardApi();
                payload.SamCommand.SamCommandProcessCardApi.SamCommandCardApiPicopass = new SamCommandCardApiPicopass();
                payload.SamCommand.SamCommandProcessCardApi.SamCommandCardApiPicopass.SamCommandCardApiPicopassSelect = new SamCommandCardApiPicopassSelect();
                payload.SamCommand.SamCommandProcessCardApi.SamCommandCardApiPicopass.SamCommandCardApiPicopassSelect.BookNumber =
                    bookIndex;
                payload.SamCommand.SamCommandProcessCardApi.SamCommandCardApiPicopass.SamCommandCardApiPicopassSelect.PageNumber =
                    pageIndex;

                string request = MessageBuilder.Create()
                                               .WithRoute(NodeID.EnumType.controller,
                                                          NodeID.EnumType.sam,
                                                          NodeID.EnumType.controller)
                                               .Build(payload);
                string response;
                m_iPCSCTransmit.Transmit(request, out response);

                Payload responsePayload = MessageBuilder.Create()
                                                        .Decode<Payload>(response);
                if (responsePayload.isErrorResponseSelected())
                {
                    throw new ArtemisMessageException(responsePayload,
                                                      new StatusWord(responsePayload.ErrorResponse.Data).
                                                          ToString());
                }
                else if (responsePayload.Response.SamResponse.Value.Length != 0)
                {
                    throw new QuaroFen.Exceptions.InvalidResponseException("Applet Select did not respond with an empty response payload. " + response);
                }

                // The SAM path sets the same success string as RfSend so the shared check below
                // covers both transports.
                result = ConstValues.Picopass_PCSC_OK;
            }
            else
            {
                // Packs book into bit 4 and page into the low three bits. For example, book 1,
                // page 5 gives 0x10 + 0x05 = "15". Higher book bits and page bit 3 are masked
                // away.
                string bookpage = (((bookIndex << 4) & 0x10) + (pageIndex & 0x7)).ToString("x2");
                // Only the book/page byte is covered by the CRC, not the SelectPage prefix.
                string data = Instruction.SelectPage + AddCRC(bookpage);
                result = RfSend(data, PICOPASS_TOUT);
            }
            // An ordinal comparison against the success string; anything else becomes
            // BookSelectFailure with both indices in the message.
            if (result.CompareTo(ConstValues.Picopass_PCSC_OK) != 0)
            {
                string message = ConstValues.Picopass_Unexpected_Select_error + bookIndex + ConstValues.Picopass_activation_error + pageIndex + ConstValues.Picopass_resulted_in + result;
                throw new PicoPassException(PicoPassStatus.BookSelectFailure, message);
            }

            // Updated only after the card confirmed, so the map and the card stay in step.
            m_activebook = m_Chip[bookIndex];
            m_activepage = m_activebook[pageIndex];
			
        }

                /// <summary>
                /// Performs mutual authentication with the Debit or the other user key. SAM path:
                /// the SAM does the whole exchange from the key identifier and must reply with an
                /// empty response. RF path: ReadCheck fetches the e-purse, which is cached. The
                /// host signature is computed from the key bytes, the card serial number and that
                /// e-purse, then sent with Check. AuthenticationTime accumulates both frame times.
                /// On success the key string is remembered for ChangeKey.
                /// </summary>
                private void AuthenticationCommon(KeyType keyType, string diversifiedHexKey)
        {
            if (m_isArtemisReader)
            {
                Payload payload = new Payload();
                payload.SamCommand = new SAMCommand();
                payload.SamCommand.SamCommandProcessCardApi = new SamCommandProcessCardApi();
                payload.SamCommand.SamCommandProcessCardApi.SamCommandCardApiPicopass = new SamCommandCardApiPicopass();
                payload.SamCommand.SamCommandProcessCardApi.SamCommandCardApiPicopass.SamCommandCardApiPicopassMutualAuth =
                    new SamCommandCardApiPicopassMutualAuth();
                payload.SamCommand.SamCommandProcessCardApi.SamCommandCardApiPicopass.SamCommandCardApiPicopassMutualAuth.
                    IsDebitKey = (keyType == KeyType.Debit);
                // On this path the hex string is sent as the key OID bytes rather than as key
                // material.
                payload.SamCommand.SamCommandProcessCardApi.SamCommandCardApiPicopass.SamCommandCardApiPicopassMutualAuth.
                    KeyOID = Util.HexStringToByteArray(diversifiedHexKey);

                string request = MessageBuilder.Create()
                                               .WithRoute(NodeID.EnumType.controller,
                                                          NodeID.EnumType.sam,
                                                          NodeID.EnumType.controller)
                                               .Build(payload);
                string response;
                m_iPCSCTransmit.Transmit(request, out response);

                Payload responsePayload = MessageBuilder.Create()
                                                        .Decode<Payload>(response);
                if (responsePayload.isErrorResponseSelected())
                {
                    throw new ArtemisMessageException(responsePayload,
                                                      new StatusWord(responsePayload.ErrorResponse.Data).
                                                          ToString());
                }
                else if (responsePayload.Response.SamResponse.Value.Length != 0)
                {
                    throw new QuaroFen.Exceptions.InvalidResponseException("Applet Select did not respond with an empty response payload. " + response);
                }
            }
            else
            {

                // Reset here so the total covers only this authentication's two frames.
                m_authenticationTime = 0;
                byte[] key = Util.HexStringToByteArray(diversifiedHexKey);
                // SerialNumber may itself select page 0 and read the serial block if it is not
                // cached yet.
                byte[] csn = Util.HexStringToByteArray(SerialNumber);
                string output;
                string cmd;
                string response;

                if (keyType == KeyType.Debit)
                {
                    cmd = Instruction.ReadCheckKd;
                }
                else
                {
                    cmd = Instruction.ReadCheckKc;
                }
                cmd += "80"; // MacLen 0x80 

                // The ReadCheck reply is the e-purse block that the host signature is computed
                // over.
                response = RfSend(cmd, out output, PICOPASS_TOUT);
                m_authenticationTime += m_rxFrametime;

                if (response != ConstValues.Picopass_PCSC_OK)
                {
                    string message = ConstValues.Picopass_Issue_Authentication_badresult_1 + response;
                    throw new PicoPassException(PicoPassStatus.AuthenticationFailure, message);
                }

                // Side effect: Purse now returns this value without another read.
                m_epurse = output;

                // The e-purse is the challenge; a changed purse makes the signature stale.
                byte[] signature = m_crypt32Server.ComputeHostSignature(key, csn,
                                                    Util.HexStringToByteArray(m_epurse));

                string hexsignature = Util.ByteArrayToHexString(signature);
                // The Check command carries the signature right after the instruction prefix, with
                // no CRC added here.
                cmd = Instruction.Check + hexsignature;


                response = RfSend(cmd, out output, PICOPASS_TOUT);
                m_authenticationTime += m_rxFrametime;

                if (response != ConstValues.Picopass_PCSC_OK)
                {
                    string message = ConstValues.Picopass_Issue_Authentication_badresult_2 + response;
                    throw new PicoPassException(PicoPassStatus.AuthenticationFailure, message);
                }
            }
            // Stored only after success; any failure above throws first.
            m_diversifiedKeyOid = diversifiedHexKey;
        }

        /// <summary>
        /// Records the key type only after AuthenticationCommon returns, so a failed authentication
        /// keeps the previous type.
        /// </summary>
        public void Authenticate(KeyType keyType, string keyOid)
        {
            AuthenticationCommon(keyType, keyOid);
            m_authenticatedKeyType = keyType;
        }

        /// <summary>
        /// Write diverisfied Kd key to current page : block 3 and 4.
        /// Current page must be neither in application write access window
        /// nor in personalization mode, since we write block 3 and 4.
        /// </summary>
        public void WriteDiversifiedKey(KeyType keyType, string keyOid)
        {
            WriteDiversifiedKey(keyType, keyOid, new byte[8]);
        }
        /// <summary>
        /// Asks the crypto server to diversify the key from the OID and serial number, XORs the
        /// result with oldKeyValue, and writes it with a single attempt. The numeric value of
        /// keyType is used directly as the block index. The one-argument overload passes a new
        /// 8-byte array as the old value.
        /// </summary>
        public void WriteDiversifiedKey(KeyType keyType, string keyOid, byte[] oldKeyValue)
        {
            // Diversify derived Kd from Kdm, personalization mode.
            byte[] diversifiedKey = m_crypt32Server.GetDiversifiedKey(
                Util.HexStringToByteArray(keyOid),
                Util.HexStringToByteArray(SerialNumber));

            // Update Kd 
            WriteBlock((ushort)keyType, Util.XOR(oldKeyValue, diversifiedKey), 1);
        }

        /// <summary>
        /// Needs a prior Authenticate, which supplies both the block (3 for Debit, 4 otherwise) and
        /// the current key identifier. The crypto server turns old OID, new OID and serial number
        /// into the 8-byte block to write.
        /// </summary>
        public void ChangeKey(string finalKeyOid)
        {
            byte blockAddress = (byte)(m_authenticatedKeyType == KeyType.Debit ? 3 : 4);

            byte[] vectorBlock = m_crypt32Server.ComputeKeyChange(
                                            Util.HexStringToByteArray(m_diversifiedKeyOid),
                                            Util.HexStringToByteArray(finalKeyOid),
                                            Util.HexStringToByteArray(SerialNumber));

            // One attempt only. For blocks 3 and 4, WriteBlock also skips comparing the reply with
            // the data.
            WriteBlock((ushort)blockAddress, vectorBlock, 1);
        }

        /// <summary>
        /// Change Key section 15.7.1
        /// </summary>
        public void ChangeKeyPersonalization(byte[] newDiversifiedKeyValue)
        {
            // Allowed only while the active page is in personalization mode; otherwise it throws
            // before writing.
            if (!m_activepage.IsPersonalizationMode)
            {
                throw new InvalidOperationException(ConstValues.Picopass_Error_004);
            }

            // Depend on which user key has been authenticated
            byte blockAddress = (byte)(m_authenticatedKeyType == KeyType.Debit ? 3 : 4);

            // Writes the new key value as-is, with one attempt, to the block of the last
            // authenticated key type.
            WriteBlock((ushort)blockAddress, newDiversifiedKeyValue, 1);
        }

        /// <summary>
        /// Hex-string overload; the string must decode to exactly 8 bytes or WriteBlock rejects it.
        /// </summary>
        public void ChangeKeyPersonalization(string newDiversifiedKeyValue)
        {
            ChangeKeyPersonalization(Util.HexStringToByteArray(newDiversifiedKeyValue));
        }

        /// <summary>
        /// Change Key section 15.7.2
        /// </summary>
        public void ChangeKeyValue(byte[] oldDiversifiedKeyValue, byte[] newDiversifiedKeyValue)
        {
            // The reverse rule of ChangeKeyPersonalization: this throws while the page is in
            // personalization mode.
            if (m_activepage.IsPersonalizationMode)
            {
                throw new InvalidOperationException(ConstValues.Picopass_Error_005);
            }

            // Depend on which user key has been authenticated
            byte blockAddress = (byte)(m_authenticatedKeyType == KeyType.Debit ? 3 : 4);

            // Writes old XOR new rather than the new value.
            WriteBlock((ushort)blockAddress, Util.XOR(oldDiversifiedKeyValue, newDiversifiedKeyValue), 1);
        }

        /// <summary>
        /// Hex-string overload; both strings are decoded before the XOR.
        /// </summary>
        public void ChangeKeyValue(string oldDiversifiedKeyValue, string newDiversifiedKeyValue)
        {
            ChangeKeyValue(Util.HexStringToByteArray(oldDiversifiedKeyValue),
                            Util.HexStringToByteArray(newDiversifiedKeyValue));
        }

        /// <summary>
        /// Reads one 8-byte block of the active page, through the SAM or as an RF Read command with
        /// CRC. The reply's CRC is checked and removed. On success blockContent holds the bytes;
        /// any failure throws ReadBlockFailure or, on the SAM path, ArtemisMessageException.
        /// ReadTime is updated only on the RF path.
        /// </summary>
        public void ReadBlock(ushort blockIndex, out byte[] blockContent)
        {
            string outString;

            // Indices are checked against the active page's current size, e.g. 32 until
            // ReadConfiguration enlarges it.
            if (blockIndex >= m_activepage.BlockCount)
                throw new ArgumentException("'read' command at block number " + blockIndex + ", unsupported block index, must be lesser than " + m_activepage.BlockCount + ".");

            outString = null;
            blockContent = null;
            if (m_isArtemisReader)
            {
                Payload payload = new Payload();
                payload.SamCommand = new SAMCommand();
                payload.SamCommand.SamCommandProcessCardApi = new SamCommandProcessCardApi();
                payload.SamCommand.SamCommandProcessCardApi.SamCommandCardApiPicopass = new SamCommandCardApiPicopass();
                payload.SamCommand.SamCommandProcessCardApi.SamCommandCardApiPicopass.SamCommandCardApiPicopassReadBlock =
                    new SamCommandCardApiPicopassReadBlock();
                payload.SamCommand.SamCommandProcessCardApi.SamCommandCardApiPicopass.SamCommandCardApiPicopassReadBlock.
                    BlockNumber = blockIndex;

                string request = MessageBuilder.Create()
                                               .WithRoute(NodeID.EnumType.controller,
                                                          NodeID.EnumType.sam,
                                                          NodeID.EnumType.controller)
                                               .Build(payload);
                string response;
                m_iPCSCTransmit.Transmit(request, out response);
                Payload responsePayload = MessageBuilder.Create()
                                                        .Decode<Payload>(response);
                if (responsePayload.isErrorResponseSelected())
                {
                    throw new ArtemisMessageException(responsePayload,
                                                      new StatusWord(responsePayload.ErrorResponse.Data).
                                                          ToString());
                }
                else
                {
                    // The SAM reply is taken as the block content without a length check.
                    blockContent = responsePayload.Response.SamResponse.Value;
                    outString = ConstValues.Picopass_PCSC_OK;
                }
            }
            else
            {
                // The "x2" format fits because the bound check limits indices to below 256, e.g.
                // 10 gives "0a" and 255 gives "ff".
                string hexBlockIndex = blockIndex.ToString("x2");
                string data = Instruction.Read + AddCRC(hexBlockIndex);
                string answer;

                outString = RfSend(data, out answer, PICOPASS_TOUT);
                m_uiReadTime = m_rxFrametime;
                if (outString == ConstValues.Picopass_PCSC_OK)
                {
                    // Throws InvalidCRC if the reply is too short or its trailing CRC does not
                    // match.
                    answer = RemoveCRC(answer);

                    blockContent = Util.HexStringToByteArray(answer);
                }
            }
            // Shared failure check for both transports; an RF status error leaves blockContent
            // null before this throw.
            if (outString != ConstValues.Picopass_PCSC_OK)
            {
                string message = ConstValues.Picopass_Error_006 + blockIndex + ConstValues.Picopass_resulted_in + outString;
                throw new PicoPassException(PicoPassStatus.ReadBlockFailure, message);
            }

        }

        /// <summary>
        /// Hex-string overload; SerialNumber and Purse read through it.
        /// </summary>
        public void ReadBlock(ushort blockIndex, out string blockContent)
        {
            byte[] localcontent;

            ReadBlock(blockIndex, out localcontent);

            blockContent = Util.ByteArrayToHexString(localcontent);
        }

        /// <summary>
        /// Reads four consecutive blocks starting at blockIndex. The SAM path returns whatever the
        /// SAM replies. On the RF path any failure of the Read4 command, including a CRC error,
        /// falls back to four single-block reads. Only the start index is checked here; ReadBlock
        /// checks each of the four indices in the fallback.
        /// </summary>
        public void Read4Blocks(ushort blockIndex, out byte[] blockContent)
        {
            if (blockIndex >= m_activepage.BlockCount)
                throw new ArgumentException("'read' command at block number " + blockIndex + ", unsupported block index, must be lesser than " + m_activepage.BlockCount + ".");

            if (m_isArtemisReader)
            {
                Payload payload = new Payload();
                payload.SamCommand = new SAMCommand();
                payload.SamCommand.SamCommandProcessCardApi = new SamCommandProcessCardApi();
                payload.SamCommand.SamCommandProcessCardApi.SamCommandCardApiPicopass = new SamCommandCardApiPicopass();
                payload.SamCommand.SamCommandProcessCardApi.SamCommandCardApiPicopass.
                    SamCommandCardApiPicopassRead4Block = new SamCommandCardApiPicopassReadBlock();
                payload.SamCommand.SamCommandProcessCardApi.SamCommandCardApiPicopass.
                    SamCommandCardApiPicopassRead4Block.BlockNumber = blockIndex;

                string request = MessageBuilder.Create()
                                               .WithRoute(NodeID.EnumType.controller,
                                                          NodeID.EnumType.sam,
                                                          NodeID.EnumType.controller)
                                               .Build(payload);
                string response;
                m_iPCSCTransmit.Transmit(request, out response);
                Payload responsePayload = MessageBuilder.Create()
                                                        .Decode<Payload>(response);
                if (responsePayload.isErrorResponseSelected())
                {
                    throw new ArtemisMessageException(responsePayload,
                                                      new StatusWord(responsePayload.ErrorResponse.Data).
                                                          ToString());
                }
                else
                {
                    blockContent = responsePayload.Response.SamResponse.Value;
                }
                // The SAM path never reaches the RF code or its fallback below.
                return;
            }
            string outstring;
            string answer;
            string hexBlockIndex = blockIndex.ToString("x2");
            string data = Instruction.Read4 + AddCRC(hexBlockIndex);

            // The catch below also catches the PicoPassException thrown in the else branch, so a
            // non-OK status also leads to the fallback.
            try
            {
                outstring = RfSend(data, out answer, PICOPASS_TOUT);
                // ReadTime reflects the Read4 frame; if the fallback runs, it ends up holding the
                // last single read's time.
                m_uiReadTime = m_rxFrametime;
                if (outstring == ConstValues.Picopass_PCSC_OK)
                {
                    answer = RemoveCRC(answer);

                    blockContent = Util.HexStringToByteArray(answer);
                }
                else
                {
                    string message = ConstValues.Picopass_Error_007 + blockIndex + ConstValues.Picopass_resulted_in + outstring;
                    throw new PicoPassException(PicoPassStatus.Read4BlockFailure, message);
                }
            }
            catch
            {
                //This is to handle case where the 4 block read is not supported by the card.
                string strblock = String.Empty;

                // Reads blocks blockIndex through blockIndex+3 one at a time and joins their hex.
                // For example, a start index of 30 reads 30, 31, 32 and 33, and index 32 fails the
                // bound check on a 32-block page.
                for (int i = 0; i < 4; i++)
                {
                    try
                    {
                        string results;

                        ReadBlock((ushort)(blockIndex + i), out results);
                        strblock = strblock + results;
                    }
                    catch
                    {
                        // Reports the absolute block index that failed; the original exception is
                        // not attached.
                        string message = ConstValues.Picopass_Read4block_reading_error + (blockIndex + i);
                        throw new PicoPassException(PicoPassStatus.Read4BlockFailure, message);
                    }
                }

                blockContent = Util.HexStringToByteArray(strblock);
            }
        }

        public void Read4Blocks(ushort blockIndex, out string blockContent)
        {
            byte[] localblockcontent;

            Read4Blocks(blockIndex, out localblockcontent);

            blockContent = Util.ByteArrayToHexString(localblockcontent);
        }


        /// <summary>
        /// Set before calling WriteBlock. It changes both the framing-error handling and whether a
        /// failed attempt is verified by reading the block back.
        /// </summary>
        public bool IgnoreWriteFramingErrors
        {
            get
            {
                return m_bIgnoreWriteFramingErrors;
            }
            set
            {
                m_bIgnoreWriteFramingErrors = value;
            }
        }

        /// <summary>
        /// Defaults to six attempts on the RF path; the key-change methods pass 1.
        /// </summary>
        public void WriteBlock(ushort blockIndex, byte[] blockContent)
        {
            WriteBlock(blockIndex, blockContent, 6);
        }

        /// <summary>
        /// Writes one 8-byte block of the active page. SAM path: one request, and it must reply
        /// with an empty response. RF path: each attempt signs index plus data with the crypto
        /// server, sends Write, and compares the echoed block with the data, except for blocks 3
        /// and 4. Failures are retried up to retryCount times. A failed attempt counts as success
        /// if a read-back shows the block holds the data. A write to block 2 on either path clears
        /// the cached e-purse.
        /// </summary>
        public void WriteBlock(ushort blockIndex, byte[] blockContent, int retryCount)
        {
            // The length check comes first, so a wrong length throws even before the index check.
            if (blockContent.Length != 8)
            {
                throw new ArgumentException(ConstValues.Picopass_wrong_block_content_length);
            }

            if (blockIndex >= m_activepage.BlockCount)
                throw new ArgumentException("'write' command at block number " + blockIndex + ", unsupported block index, must be lesser than " + m_activepage.BlockCount + ".");

            if (m_isArtemisReader)
            {
                Payload payload = new Payload();
                payload.SamCommand = new SAMCommand();
                payload.SamCommand.SamCommandProcessCardApi = new SamCommandProcessCardApi();
                payload.SamCommand.SamCommandProcessCardApi.SamCommandCardApiPicopass = new SamCommandCardApiPicopass();
                payload.SamCommand.SamCommandProcessCardApi.SamCommandCardApiPicopass.SamCommandCardApiPicopassWriteBlock =
                    new SamCommandCardApiPicopassWriteBlock();
                payload.SamCommand.SamCommandProcessCardApi.SamCommandCardApiPicopass.SamCommandCardApiPicopassWriteBlock.
                    BlockNumber = blockIndex;
                payload.SamCommand.SamCommandProcessCardApi.SamCommandCardApiPicopass.SamCommandCardApiPicopassWriteBlock.
                    Data = blockContent;

                string request = MessageBuilder.Create()
                                               .WithRoute(NodeID.EnumType.controller,
                                                          NodeID.EnumType.sam,
                                                          NodeID.EnumType.controller)
                                               .Build(payload);
                string response;
                m_iPCSCTransmit.Transmit(request, out response);

                Payload responsePayload = MessageBuilder.Create()
                                                        .Decode<Payload>(response);
                if (responsePayload.isErrorResponseSelected())
                {
                    throw new ArtemisMessageException(responsePayload,
                                                      new StatusWord(responsePayload.ErrorResponse.Data).
                                                          ToString());
                }
                else if (responsePayload.Response.SamResponse.Value.Length != 0)
                {
                    throw new QuaroFen.Exceptions.InvalidResponseException("Write did not respond with an empty response payload. " + response);
                }
            }
            else
            {

                // WriteTime is reset once per call and then sums every attempt's write frame and
                // any read-back frame.
                m_uiWriteTime = 0;
                // The counter is decremented before each attempt, so retryCount 6 allows six
                // attempts, and 0 or less sends nothing and returns without error.
                while (retryCount > 0)
                {
                    retryCount--;
                    try
                    {
                        string hexBlockIndex = blockIndex.ToString("x2");
                        string hexBlockContent = Util.ByteArrayToHexString(blockContent);
                        // Index byte followed by the 8 data bytes: 2 + 16 hex characters, i.e. 9
                        // bytes that the MAC covers.
                        string hexdata = hexBlockIndex + hexBlockContent;

                        byte[] data = Util.HexStringToByteArray(hexdata);

                        // The MAC is computed over index and data, not over the instruction
                        // prefix.
                        byte[] mac = m_crypt32Server.SignData(data, 0, data.Length);
                        string hexmac = Util.ByteArrayToHexString(mac);

                        string cmd = Instruction.Write + hexdata + hexmac;
                        string response;

                        // Writes use a fixed 8000 timeout instead of PICOPASS_TOUT.
                        string result = RfSend(cmd, out response, 8000);
                        m_uiWriteTime += m_rxFrametime;
                        if (result != ConstValues.Picopass_PCSC_OK)
                        {
                            // Only when IgnoreWriteFramingErrors is set and the status is exactly
                            // the framing-error result is a non-OK status let through; it then
                            // reaches the break with no content check.
                            if (!m_bIgnoreWriteFramingErrors ||
                                   result != ConstValues.Picopass_PCSCSend_Framing_Error)
                            {
                                // Takes everything after the first two characters of the result
                                // string and converts it to a status for the message.
                                RF_RxStatus errno = (RF_RxStatus)Convert.ToInt16(result.Substring(2));
                                string message = string.Format(ConstValues.Picopass_Error_008, blockIndex, result, errno);
                                throw new PicoPassException(PicoPassStatus.WriteBlockFailure, message);
                            }
                        }
                        else
                        {
                            response = RemoveCRC(response);
                            // Blocks 3 and 4 are excluded from the echo comparison; every other
                            // block must echo exactly the bytes written.
                            if (blockIndex != 3 && blockIndex != 4 && !Util.Compare(blockContent, Util.HexStringToByteArray(response)))
                            {
                                throw new PicoPassException(ConstValues.Picopass_Error_009 + response + ConstValues.Picopass_expected + Util.ByteArrayToHexString(blockContent) + ConstValues.Picopass_for_block + blockIndex);
                            }
                        }
                        // Reached on success and on an ignored framing error; a thrown exception
                        // skips it and goes to the catch.
                        break;
                    }
                    catch (Exception ex)
                    {
                        //WriteBlock Exceeption handling - In some occasions, While writing 4 characters of the EPurse, the exception occurs which makes the calling client to believe that WriteBlock operation has failed which is not true!!. Hence following code verifies the content of the block before concluding that block write is a failure.
                        if (!m_bIgnoreWriteFramingErrors)
                        {
                            byte[] contents = null;
                            // Verification read. If it throws, that exception leaves WriteBlock at
                            // once, without further retries.
                            ReadBlock(blockIndex, out contents);
                            // The verification read's frame time is added to the write time.
                            m_uiWriteTime += m_uiReadTime;
                            // Accepted as written if the block now holds exactly the requested
                            // bytes.
                            if (Util.ByteArrayToHexString(contents) == Util.ByteArrayToHexString(blockContent))
                            break;
                            else if (blockIndex == 2 && Util.ByteArrayToHexString(contents, 4, 4) == Util.ByteArrayToHexString(blockContent, 0, 4) && Util.ByteArrayToHexString(contents, 0, 4) == Util.ByteArrayToHexString(blockContent, 4, 4))
                            break;
                        }

                        // Retries run out only after the last attempt; earlier failures loop and
                        // resend the full command.
                        if (retryCount == 0)
                        {
                            string message = ConstValues.Picopass_Error_010 + blockIndex + ConstValues.Picopass_Contact_Administrator_0 + ex.Message;
                            throw new PicoPassException(PicoPassStatus.WriteBlockFailure, message, ex);
                        }

                    }
                }
            }
            // Force updating EPurse at next access
            if (blockIndex == 2)
            {
                // Runs after any successful path out of the loop so the next Purse access reads
                // the new value.
                m_epurse = null;
            }
        }

        /// <summary>
        /// Hex-string overload with the default six attempts; the string must decode to 8 bytes.
        /// </summary>
        public void WriteBlock(ushort blockIndex, string blockContent)
        {
            // we assume that the string contains a honest hexadecimal string, beginning at 0
            byte[] localblockContent = Util.HexStringToByteArray(blockContent);

            WriteBlock(blockIndex, localblockContent);
        }

        /// <summary>
        /// Checks and removes the trailing two-byte CRC of an RF reply given as hex. At least six
        /// hex characters are required: four for the CRC and at least one data byte. The CRC is
        /// recomputed with seed 0xE012 over everything before the last four characters and compared
        /// as text, so a mismatch throws InvalidCRC. For example, a 20-character reply yields 16
        /// characters of data, i.e. one 8-byte block.
        /// </summary>
        private string RemoveCRC(string addAddr)
        {
            string error_out;
            if(addAddr.Length < 6)
            {
                error_out =  ConstValues.Picopass_bad_CRC + addAddr;
                // the minimal response length 4 for CRC and 2 for something at least
                throw new PicoPassException(PicoPassStatus.InvalidCRC, error_out);
            }
            //get the message without CRC
            String crctmp = Util.CalculateCRC16_CCITT(0xE012, addAddr.Substring(0, addAddr.Length - 4));
            String crcIn = addAddr.Substring(addAddr.Length - 4);

            // A text comparison, so the reply's hex case must match the CRC helper's output.
            if (crctmp != crcIn)
            {
                error_out = ConstValues.Picopass_Error_011 + addAddr + ConstValues.Picopass_calculated_0 + crctmp;
                throw new PicoPassException(PicoPassStatus.InvalidCRC, error_out);
            }

            return addAddr.Substring(0, addAddr.Length - 4);
        }

        #endregion

        #region Public Properties
        /// <summary>
        /// Exposes the live map. UnlockMappingControl replaces this object, so callers holding an
        /// earlier reference keep the old map.
        /// </summary>
        public Chip Chip
        {
            get
            {
                return m_Chip;
            }
        }

        /// <summary>
        /// Returns the cached serial number when known. Otherwise it makes book 0 page 0 active,
        /// selecting it on the card if needed, then reads and caches the serial block. The active
        /// page therefore may change as a side effect.
        /// </summary>
        public string SerialNumber
        {
            get
            {
                if (m_serialnumber == null)
                {
                    if (m_activebook != m_Chip[0] || m_activepage != m_activebook[0])
                        Select(0, 0);
                    ReadBlock((ushort)SystemBlock.Serial, out m_serialnumber);
                }
                return m_serialnumber;
            }
        }

        /// <summary>
        /// Returns the cached e-purse or, when it is null, reads the e-wallet block from book 0
        /// page 0 after selecting it if needed. Authentication or a write to block 2 changes what
        /// is cached.
        /// </summary>
        public string Purse
        {
            get
            {
                if (m_epurse == null)
                {
                    if (m_activebook != m_Chip[0] || m_activepage != m_activebook[0])
                        Select(0, 0);
                    ReadBlock((ushort)SystemBlock.Ewallet, out m_epurse);
                }
                return m_epurse;
            }
        }

        /// <summary>
        /// The book whose pages Select last made active, or book 0 after construction or
        /// UnlockMappingControl.
        /// </summary>
        public Book ActiveBook
        {
            get
            {
                return m_activebook;
            }
        }

        /// <summary>
        /// Page whose BlockCount bounds every block index passed to read and write calls.
        /// </summary>
        public Page ActivePage
        {
            get
            {
            	return m_activepage;
            }
        }
        #endregion

        /// <summary>
        /// Sizes the active page from the configuration bits. The code treats AA bit 0x10 as the
        /// application window flag and AA bit 0x80 as the key access flag. Only the case "window
        /// set, key access clear" gives 32-block pages; then, if KeyAccessBit 0x10 is clear, seven
        /// more 32-block pages are added to the active book. For example, AA = 0x10 with
        /// KeyAccessBit = 0 on a one-page book gives eight 32-block pages. Every other combination
        /// gives one 256-block page.
        /// </summary>
        private void UpdatePage(byte bookIndex)
        {
            bool isAppWindowEnabled = (((byte)(0x10 & (byte)m_activepage.ConfigurationBlock.AA)) == 0x10);
            bool isKeyAccessEnabled = (((byte)(0x80 & (byte)m_activepage.ConfigurationBlock.AA)) == 0x80);

            if (isAppWindowEnabled && !isKeyAccessEnabled)
            {
                if (((byte)(0x10 & (byte)m_activepage.ConfigurationBlock.KeyAccessBit)) != 0x10)
                {
                    m_activepage.BlockCount = 32;
                    // Starts at 1 because the existing active page counts as the first of the
                    // eight.
                    for (byte i = 1; i < 8; i++)
                    {
                        m_activebook.AddPage(new Page(32));
                    }
                }
                else m_activepage.BlockCount = 32;
            }
            else m_activepage.BlockCount = 256;

        }

        /// <summary>
        /// Reads book 0's configuration and, when AA bit 0x20 is set, adds a second book with one
        /// 32-block page, selects it and reads its configuration too. The call order matters: the
        /// book must be in the map before Select(1, 0) passes its bound check, and each
        /// ReadConfiguration sizes whichever page is active.
        /// </summary>
        public void AnalyseConfiguration()
        {

            // After construction this is already the active pair, so Select returns without card
            // traffic.
            Select(0, 0);
            ReadConfiguration();
            if (((byte)(0x20 & (byte)m_activepage.ConfigurationBlock.AA)) == 0x20)
            {
                Book newbook = new Book(this);
                newbook.AddPage(new Page(32));
                m_Chip.AddBook(newbook);

                // It's time to verify if the second book configuration block is protected or not
                Select(1, 0);
                // Leaves book 1 page 0 active when the second book exists.
                ReadConfiguration();
            }
        }

        /// <summary>
        /// Builds a full mapping of two books with eight pages of 256 blocks each.
        /// </summary>
        public void UnlockMappingControl()
        {
            // Discards any map built by AnalyseConfiguration and resets the active pair to book 0
            // page 0 without contacting the card.
            m_Chip = new Chip();
            Book book1 = new Book(this);
            Book book2 = new Book(this);
            for (int i = 0; i < 8; i++)
            {
                book1.AddPage(new Page(256));
                book2.AddPage(new Page(256));
            }
            m_Chip.AddBook(book1);
            m_Chip.AddBook(book2);
            m_activebook = m_Chip[0];
            m_activepage = m_activebook[0];
        }

        /// <summary>
        /// Selects every page of every book in turn to print its configuration. Each Select may
        /// talk to the card, and the last page visited stays active.
        /// </summary>
        public void DisplayConfigurationAnalyse()
        {
            for (byte bookIndex = 0; bookIndex < m_Chip.BookCount; bookIndex++)
            {
                Console.WriteLine("BookIndex = " + bookIndex + " ; BookLayout = " + m_Chip[bookIndex].MemoryLayout + ".");
                for (byte pageIndex = 0; pageIndex < m_Chip[bookIndex].PageCount; pageIndex++)
                {
                    Select(bookIndex, pageIndex);
                    Console.WriteLine("Pageindex = " + pageIndex + " ; AppWindows enabled = " + (!ActivePage.IsPersonalizationMode) + ".");
                    Console.WriteLine(ConstValues.Output_ConfigurationBlock + ActivePage.ConfigurationBlock.ToString());
                }
            }
        }

        #region Timing Related Properties

        /// <summary>
        /// Anticollision sets this to zero, and no code path shown sets another value.
        /// </summary>
        public uint AntiCollisionTime
        {
            get
            {
                return m_uiAntiCollisionTime;
            }

        }

        /// <summary>
        /// Sum of the two RF frame times of the last RF authentication; the SAM path leaves it
        /// unchanged.
        /// </summary>
        public uint AuthenticationTime
        {
            get
            {
                return m_authenticationTime;
            }
        }

        /// <summary>
        /// Frame time of the last RF read command.
        /// </summary>
        public uint ReadTime
        {
            get
            {
                return m_uiReadTime;
            }
        }

        /// <summary>
        /// Total frame time of the last RF WriteBlock, including retries and read-backs.
        /// </summary>
        public uint WriteTime
        {
            get
            {
                return m_uiWriteTime;
            }
        }
        #endregion

        #region Display Methods
        /// <summary>
        /// Reading SerialNumber and Purse here may select book 0 page 0 and read the card if the
        /// values are not cached.
        /// </summary>
        public void DisplayCardInfo()
        {
            // Chip size is reported in kilobits by integer division, so fractions are dropped.
            Console.WriteLine(ConstValues.Output_ChipSize + this.Chip.SizeInBits / 1024);
            Console.WriteLine(ConstValues.Output_SerialNumber + this.SerialNumber);
            Console.WriteLine(ConstValues.Output_EPurse + this.Purse);
        }
				
        #endregion

        #region IDisposable unmanaged
        /// <summary>
        /// Runs its body once; the flag makes later calls, including the finalizer's, do nothing.
        /// Switching the protocol to None is how the field is turned off, and it is skipped on the
        /// SAM path, where m_iRFTransceive is null.
        /// </summary>
        public virtual void Dispose()
        {
            if (!m_bDisposed)
            {
                m_bDisposed = true;
                if ((this.m_iRFTransceive != null) && this.m_bTurnOffFieldDuringDispose)
                    this.m_iRFTransceive.SetProtocol(RF_Protocol.None);
            }
        }

        /// <summary>
        /// Calls Dispose on the finalizer thread, so the transceiver may be reached from there if
        /// Dispose was never called.
        /// </summary>
        ~Picopass()
        {
            this.Dispose();
        }
        #endregion
    }
}
