/*
 * Drives an RF reader by wrapping ASN.1 payloads in messages routed Host→HF→Host, sending them
 * through the injected ITransmit and BER-decoding the hex reply. Field-off and card scanning
 * travel over that message path. Raw frames go through the Transceive overloads, which all funnel
 * into the overload that takes an rx offset. The _protocol field is the shared state: SetProtocol
 * and PerformAnticollision write it, and Halt reads it to pick one of three halt routines.
 */
using System;
using QuaroFen.Asn1.Messaging.Artemis;
using QuaroFen.Asn1.Messaging.Artemis.Support;
using QuaroFen.Smartcard.Reader;
using org.bn.coders;
using org.bn;
using System.IO;

namespace QuaroFen.Smartcard.Reader.Artemis.Modules
{
    public partial class ArtemisFrontEnd : RF_IReader
    {
        /// <summary>
        /// Halt1 converts this text with HexStringToByteArray and sends the resulting bytes as its
        /// frame.
        /// </summary>
        private const String HaltCommand = "HALT_COMMAND";

        /// <summary>
        /// Written by SetProtocol and PerformAnticollision; Halt switches on this value after
        /// refreshing it from the card info.
        /// </summary>
        protected RF_Protocol _protocol;
        /// <summary>
        /// These three fields are only ever assigned here, by SetSpeed.
        /// </summary>
        protected RF_Speed _txSpeed;
        protected RF_Speed _rxSpeed;
        protected bool _disableFraming;

        /// <summary>
        /// Carries each encoded message out and returns the reader's reply as a hex string.
        /// </summary>
        protected ITransmit transmitter;

        public ArtemisFrontEnd(ITransmit transmitter)
        {
            this.transmitter = transmitter;
        }

        public void SetProtocol(RF_Protocol protocol)
        {
            // Only None causes an exchange with the reader: it sends field-off and demands an ack.
            // Any other protocol is just recorded.
            if (protocol == RF_Protocol.None)
            {
                Payload payload = new Payload();
                payload.HfCommand = new HFCommand();
                payload.HfCommand.HfCommandSetFieldOff = new HFCommandSetFieldOff();

                String encoded = MessageBuilder.Create()
                    .WithRoute(NodeID.EnumType.Host, NodeID.EnumType.HF, NodeID.EnumType.Host)
                    .Build(payload);

                String response = String.Empty;
                transmitter.Transmit(encoded, out response);

                payload = DecodeResponse(response);

                // The reply must be a Response holding an HfResponse whose selected choice is the
                // ack; any other shape throws.
                if (!payload.isResponseSelected() || !payload.Response.isHfResponseSelected() || !payload.Response.HfResponse.isHfCommandResponseAckSelected())
                {
                    throw new Exception("Unexpected response received");
                }
            }

            // For None this is reached only after the ack, so a failed field-off leaves the
            // previous protocol in place.
            _protocol = protocol;
        }

        public void SetSpeed(RF_Speed txSpeed, RF_Speed rxSpeed, Boolean disableFraming)
        {
            _txSpeed = txSpeed;
            _rxSpeed = rxSpeed;
            _disableFraming = disableFraming;
        }

        public RxData Transceive(TxData txData, Int32 maxRxSize = 256)
        {
            // The buffer holds maxRxSize bytes, and received bytes are written into it starting at
            // its Offset.
            RxData rxData = new RxData(maxRxSize);
            UInt16 numRxBytesU16;
            Byte numRxBitsU8;
            RF_RxStatus rxStatus;
            UInt32 rxFrameTime;

            Transceive(txData.Data, txData.NumBytes, txData.NumBits, txData.Flags, rxData.Data, rxData.Offset, out numRxBytesU16, out numRxBitsU8, out rxStatus, txData.Timeout, txData.GuardTime, out rxFrameTime);

            // The out values are copied into the RxData so the caller gets one result object.
            rxData.NumBytes = numRxBytesU16;
            rxData.NumBits = numRxBitsU8;
            rxData.Status = rxStatus;
            rxData.FrameTime = rxFrameTime;

            return rxData;
        }

        public void Transceive(Byte[] txData, UInt16 numTxBytes, Byte numRxTxBits, RF_Flags flags, Byte[] rxData, out UInt16 numRxBytes, out Byte numRxBits, out RF_RxStatus rxStatus, UInt32 timeOut, UInt32 guardTime, out UInt32 rxFrameTime)
        {
            // Writes received bytes from the start of rxData.
            Transceive(txData, numTxBytes, numRxTxBits, flags, rxData, 0, out numRxBytes, out numRxBits, out rxStatus, timeOut, guardTime, out rxFrameTime);
        }

        public void PerformAnticollision(RF_Protocol protocol, RF_Speed txSpeed, RF_Speed rxSpeed)
        {
            Byte[] uid;
            Byte[] RATS;
            PerformAnticollision(protocol, txSpeed, rxSpeed, out uid, out RATS);
        }

        /// <summary>
        /// Drops the SAK and anticollision time.
        /// </summary>
        public void PerformAnticollision(RF_Protocol protocol, RF_Speed txSpeed, RF_Speed rxSpeed, out Byte[] uid, out Byte[] RATS)
        {
            UInt32 anticollisionTime;
            Byte sak;
            PerformAnticollision(protocol, txSpeed, rxSpeed, out uid, out sak, out anticollisionTime, out RATS);
        }

        /// <summary>
        /// Drops the SAK and RATS.
        /// </summary>
        public void PerformAnticollision(RF_Protocol protocol, RF_Speed txSpeed, RF_Speed rxSpeed, out Byte[] uid, out UInt32 anticollisionTime)
        {
            Byte sak;
            Byte[] RATS;
            PerformAnticollision(protocol, txSpeed, rxSpeed, out uid, out sak, out anticollisionTime, out RATS);
        }

        private Payload DecodeResponse(String response)
        {
            IDecoder decoder = CoderFactory.getInstance().newDecoder("BER");

            // Skips the first 12 hex characters (six bytes) and decodes the rest as a Payload.
            var responseBytes = Util.HexStringToByteArray(response.Substring(12));
            var responseStream = new MemoryStream();
            responseStream.Write(responseBytes, 0, responseBytes.Length);
            // Write leaves the position at the end, so the stream must be rewound or the decoder
            // starts with no bytes left to read.
            responseStream.Position = 0;

            return decoder.decode<Payload>(responseStream);
        }

        public void PerformAnticollision(RF_Protocol protocol, RF_Speed txSpeed, RF_Speed rxSpeed, out Byte[] uid, out Byte sak, out UInt32 anticollisionTime, out Byte[] RATS)
        {
            // Set before any exchange, so it keeps the new value even if the scan throws.
            _protocol = protocol;

            Payload payload = new Payload();
            payload.HfCommand = new HFCommand();

            HFScanParameters scanParameters = new HFScanParameters();
            scanParameters.FrameProtocolList = new FrameProtocolList();
            // The scan list holds one entry: the protocol enum's value as a byte.
            scanParameters.FrameProtocolList.Value = new Byte[] { (Byte)protocol };

            payload.HfCommand.selectHfCommandScanFieldForCard(scanParameters);

            String encoded = MessageBuilder.Create()
                .WithRoute(NodeID.EnumType.Host, NodeID.EnumType.HF, NodeID.EnumType.Host)
                .Build(payload);

            String response = String.Empty;
            transmitter.Transmit(encoded, out response);

            payload = DecodeResponse(response);

            // The card's CSN is read straight from the selected-card-info branch of the response.
            CardInfo cardInfo = payload.Response.HfResponse.HfCommandResponseSelectedCardInfo.CardPresence.CardInfo;
            uid = cardInfo.Csn;

            if (cardInfo.Sak != null)
            {
                // Only the first SAK byte is kept; an absent SAK is reported as 0.
                sak = cardInfo.Sak[0];
            }
            else
            {
                sak = 0x00;
            }

            // The scan response provides no timing, so this is always 0.
            anticollisionTime = 0;

            if (cardInfo.AtsOrAtqbOrAtr != null)
            {
                // Builds a length-prefixed copy. For example, a 5-byte ATS gives a 6-byte RATS
                // with RATS[0] = 6 and the ATS in bytes 1 to 5; an absent ATS gives an empty
                // array.
                RATS = new Byte[cardInfo.AtsOrAtqbOrAtr.Length + 1];
                Array.Copy(cardInfo.AtsOrAtqbOrAtr, 0, RATS, 1, cardInfo.AtsOrAtqbOrAtr.Length);
                RATS[0] = (Byte)(cardInfo.AtsOrAtqbOrAtr.Length + 1);
            }
            else
            {
                RATS = new Byte[0];
            }
        }

        private void Halt1(CardInfo cardInfo)
        {
            byte[] haltBytes = Util.HexStringToByteArray(HaltCommand);
            byte[] rxBytes = new Byte[100];
            UInt16 numRxBytesU16;
            UInt32 frameTime;

            // A single exchange whose status and reply are not examined.
            Transceive(haltBytes, (UInt16)haltBytes.Length, 0x00, (RF_Flags)0x2C0,
                            rxBytes, out numRxBytesU16, out byte numRxBitsU8,
                            out RF_RxStatus rxStatus,
                            1000, 0, out frameTime);
        }

        private void Halt2(CardInfo cardInfo)
        {
            byte[] HLTbBytes = new byte[2];
            byte[] HLTbResponseBytes = new byte[2];

            UInt16 txLength;
            int retries = 1;

            // With retries starting at 1 this runs at most twice: the first failure decrements it
            // to 0, and the second failure breaks out to the throw.
            while (true)
            {
                txLength = 1;
                HLTbBytes[0] = 0xC2;
                // When a CID is present with bit 0x80 set, 0x08 is ORed into the first byte and
                // the CID's low seven bits go in a second byte. For example, Cid 0x85 gives the
                // frame 0xCA 0x05 with length 2.
                if (cardInfo.isCidPresent() && ((cardInfo.Cid[0] & 0x80) == 0x80))
                {
                    HLTbBytes[0] = (byte)(HLTbBytes[0] | 0x08);
                    HLTbBytes[1] = (byte)(cardInfo.Cid[0] & 0x7F);
                    ++txLength;
                }

                UInt16 numRxBytesU16;
                UInt32 frameTime;

                Transceive(HLTbBytes, txLength, 0, RF_Flags.ON | RF_Flags.OFF | RF_Flags.TX,
                                HLTbResponseBytes, out numRxBytesU16, out byte numRxBitsU8,
                                out RF_RxStatus rxStatus,
                                4833, 0, out frameTime);

                // Success needs no receive error and a reply exactly as long as the frame that was
                // sent.
                if (rxStatus == RF_RxStatus.NoError && numRxBytesU16 == txLength)
                {
                    return;
                }

                if (retries <= 0)
                {
                    break;
                }
                retries--;
            }

            throw new Exception("Halt command failed");
        }

        private void Halt3(CardInfo cardInfo)
        {
            byte[] command = new byte[1];
            command[0] = 0x00;

            // The zero-length receive buffer keeps no reply bytes, and the outcome is not checked.
            byte[] rx = new byte[0];
            UInt16 numRxBytes;
            UInt32 frameTime;
            Transceive(command, 1, 0x00, 0,
                            rx, out numRxBytes, out byte numRxBitsU8,
                            out RF_RxStatus rxStatus,
                            330, 0, out frameTime);
        }

        public void Halt(CardInfo cardInfo)
        {
            // The second byte of the card's Protocol value is used as the RF protocol. If it maps
            // to None, SetProtocol switches the field off and the switch below then throws
            // NotSupportedException.
            SetProtocol((RF_Protocol)cardInfo.Protocol.Value[1]);

            switch (_protocol)
            {
                case RF_Protocol.Topaz:
                    Halt1(cardInfo);
                    break;
                case RF_Protocol.Type4_A:
                    // A Type4_A card with no ATS is halted like Topaz and Felica; one with an ATS
                    // goes through the Halt2 retry path.
                    if (cardInfo.AtsOrAtqbOrAtr == null || cardInfo.AtsOrAtqbOrAtr.Length == 0)
                    {
                        Halt1(cardInfo);
                    }
                    else
                    {
                        Halt2(cardInfo);
                    }
                    break;
                case RF_Protocol.Type4_B:
                case RF_Protocol.Type4_P:
                    Halt3(cardInfo);
                    break;
                // Picopass cards get no halt frame at all.
                case RF_Protocol.Picopass:
                    break;
                case RF_Protocol.Felica:
                    Halt1(cardInfo);
                    break;
                default:
                    throw new NotSupportedException();
            }
        }
    }
}
