/*
 * Parses raw OSDP frames, given as bytes or hex strings, into typed OSDPMessage objects, and
 * answers quick questions about a frame, such as its reply code or whether it is a NAK. Every
 * public entry first passes the frame through CleanOSDPMessage, which drops leading 0xFF bytes and
 * checks the length against the CTRL flags, so indexes like MSG_INDEX_CTRL count from the SOM
 * byte. Decode with a crypto provider validates the CRC or checksum, verifies the MAC, decrypts
 * SCS_18 payloads and fills in the security block. The provider-less Decode parses the same layout
 * without MAC or decryption work. GetMessage, GetCommand and GetReply map the code byte to a
 * concrete message class.
 */
using System;
using QuaroFen.Smartcard.Cryptography;
using log4net;

namespace QuaroFen.OSDP
{
    public class OSDPDecoder
    {
        static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        public OSDPDecoder()
        { }

        /// <summary>
        /// Hex-string overload: it converts with Util.HexStringToByteArray and defers to the byte
        /// version.
        /// </summary>
        public static bool IsSecuredMessage(string message)
        {
            return IsSecuredMessage(Util.HexStringToByteArray(message));
        }

        public static bool IsSecuredMessage(byte[] message)
        {
            message = CleanOSDPMessage(message);

            // Bit 0x08 of CTRL flags a security control block. When it is set, the command or
            // reply code shifts right by the SCB length byte at index 5.
            bool hasScbPresent = ((message[OSDPConstants.MSG_INDEX_CTRL]
                & OSDPConstants.SCB_PRESENT_MASK) == OSDPConstants.SCB_PRESENT_MASK);

            return hasScbPresent;
        }

        /// <summary>
        /// Does not check the CRC or checksum; it only reads the code byte through GetReplyCode.
        /// </summary>
        public static bool IsBusyReply(byte[] message)
        {
            message = CleanOSDPMessage(message);

            ReplyCode replyCode = GetReplyCode(message);

            if (replyCode == ReplyCode.BUSY)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns true only when the code byte is NEG_ACK. Both out values are reset first, so a
        /// false return leaves errorCode 0 and possibleCksumErrorCode false.
        /// </summary>
        public static bool IsNegativeAcknowlege(byte[] message,
                                                out byte errorCode,
                                                out bool possibleCksumErrorCode)
        {
            errorCode = 0;
            possibleCksumErrorCode = false;

            message = CleanOSDPMessage(message);

            ReplyCode replyCode = GetReplyCode(message);

            if (replyCode == ReplyCode.NEG_ACK)
            {
                if (IsSecuredMessage(message))
                {
                    // In an SCS_18 frame the bytes after the code are encrypted, so no error byte
                    // is read; the caller is told a checksum error is possible instead.
                    if (message[OSDPConstants.MSG_INDEX_SCBTYPE] == (byte)SecurityBlockType.SCS_18)
                    {
                        possibleCksumErrorCode = true;
                    }
                    else
                    {
                        // The error byte sits right after the reply code. With an SCB length of 2,
                        // the code is at 5 + 2 = 7 and the error at 8.
                        errorCode = message[OSDPConstants.MSG_INDEX_RPLY + message[OSDPConstants.MSG_INDEX_SCBLEN] + 1];
                    }
                }
                else
                {
                    // Plain frame: the code is at 5, and the first data byte, at 6, holds the
                    // error.
                    errorCode = message[OSDPConstants.MSG_INDEX_DATA];
                }

                return true;
            }

            return false;
        }

        public static ReplyCode GetReplyCode(string message)
        {
            return GetReplyCode(Util.HexStringToByteArray(message));
        }

        public static ReplyCode GetReplyCode(byte[] message)
        {
            message = CleanOSDPMessage(message);

            if (IsSecuredMessage(message))
            {
                // The SCB fills bytes from index 5 for its stated length, so with length 2 the
                // reply code is read from index 7.
                return (ReplyCode)message[OSDPConstants.MSG_INDEX_RPLY + message[OSDPConstants.MSG_INDEX_SCBLEN]];
            }

            return (ReplyCode)message[OSDPConstants.MSG_INDEX_RPLY];
        }

        public static CommandCode GetCommandCode(string message)
        {
            return GetCommandCode(Util.HexStringToByteArray(message));
        }

        public static CommandCode GetCommandCode(byte[] message)
        {
            message = CleanOSDPMessage(message);

            if (IsSecuredMessage(message))
            {
                // Uses the same offset rule as GetReplyCode; both read the same position and
                // differ only in the enum they cast to.
                return (CommandCode)message[OSDPConstants.MSG_INDEX_CMD + message[OSDPConstants.MSG_INDEX_SCBLEN]];
            }

            return (CommandCode)message[OSDPConstants.MSG_INDEX_CMD];
        }

        /// <summary>
        /// Throws OSDPException with CRCError or CheckSumError when the trailer does not match, and
        /// returns normally otherwise. CTRL bit 0x04 selects a 2-byte CRC trailer; without it the
        /// trailer is a 1-byte checksum.
        /// </summary>
        public static void ValidateIntegrity(byte[] message, bool reverseCrcEnabled = false)
        {
            message = CleanOSDPMessage(message);

            //CRC or Checksum
            if ((message[OSDPConstants.MSG_INDEX_CTRL] & OSDPConstants.CRC16_MASK) == OSDPConstants.CRC16_MASK)
            {
                // CRC-16/CCITT seeded with 0x1D0F, computed over every byte except the 2-byte
                // trailer, which is read little-endian below.
                ushort computedCrc = Crc16CCITT.Compute(0x1D0F, message, 0, message.Length - 2);

                if (reverseCrcEnabled)
                {
                    // When reverseCrcEnabled is set, the computed value goes through Util.Swap2
                    // before it is compared with the received trailer.
                    computedCrc = Util.Swap2(computedCrc);
                }

                if (computedCrc != LittleEndian.GetUInt16(message, message.Length - 2))
                {
                    throw new OSDPException(OSDPStatus.CRCError);
                }
            }
            else
            {
                // The checksum covers every byte except the last one, which holds the received
                // value.
                byte checksum = CheckSum.Compute(message, 0, message.Length - 1);

                if (checksum != message[message.Length - 1])
                {
                    throw new OSDPException(OSDPStatus.CheckSumError);
                }
            }
        }

        public static OSDPMessage Decode(IOSDPCryptoProvider cryptoProvider, string message, bool reverseCrcEnabled = false)
        {
            return Decode(cryptoProvider, Util.HexStringToByteArray(message), reverseCrcEnabled);
        }

        /// <summary>
        /// Secured decode path. A BUSY reply is handed to the plain Decode, so it skips MAC
        /// verification. Otherwise the order is fixed: clean, integrity check, NAK inspection,
        /// trailer removal, MAC verification, then payload extraction. The MAC is verified over the
        /// frame without its CRC or checksum.
        /// </summary>
        public static OSDPMessage Decode(IOSDPCryptoProvider cryptoProvider, byte[] message, bool reverseCrcEnabled = false)
        {
            if (IsBusyReply(message))
            {
                return Decode(message, reverseCrcEnabled);
            }

            // The full frame is logged only at debug level; info level logs a placeholder line
            // instead.
            if (log.IsDebugEnabled)
            {
                log.DebugFormat("Encoded 'secured' message = {0}", Util.ByteArrayToHexString(message));
            }
            else
            {
                log.Info("Encoded 'secured' message = [ENABLE DEBUG for display]");
            }

            message = CleanOSDPMessage(message);
            ValidateIntegrity(message, reverseCrcEnabled);

            byte errorCode = 0;
            bool possibleCksumErrorCode = false;

            // Only the out values are used and the boolean result is ignored, so non-NAK frames
            // continue with errorCode 0.
            IsNegativeAcknowlege(message, out errorCode, out possibleCksumErrorCode);

            byte[] msgWOCrcOrChecksum = null;

            // Sizes the copy to drop the 2-byte CRC or 1-byte checksum; from here on the message
            // ends with the 4-byte MAC.
            if ((message[OSDPConstants.MSG_INDEX_CTRL] & OSDPConstants.CRC16_MASK) == OSDPConstants.CRC16_MASK)
            {
                msgWOCrcOrChecksum = new byte[message.Length - 2];
            }
            else
            {
                msgWOCrcOrChecksum = new byte[message.Length - 1];
            }

            //Copy the byte array without the crc/checksum, used later for mac verification. Do this copy here instead of doing for
            //each NAK case.
            Array.Copy(message, 0, msgWOCrcOrChecksum, 0, msgWOCrcOrChecksum.Length);
            message = msgWOCrcOrChecksum;

            // There must be room for the header, SCB, code byte and 4-byte MAC. With SCB length 2
            // that is 5 + 2 + 1 + 4 = 12 bytes.
            if (message.Length < OSDPConstants.MSG_INDEX_CMD + message[OSDPConstants.MSG_INDEX_SCBLEN] + 1 + 4)
            {
                throw new OSDPException("Message too short for security block, code and MAC");
            }

            // An SCS_18 NAK has no readable error byte, so it is treated as a format-or-checksum
            // error for the rollback test below.
            if (possibleCksumErrorCode)
            {
                errorCode = OSDPConstants.OSDP_ERR_FORMAT_OR_CHECKSUM;
            }

            // On a MAC mismatch, RollBackCMac is called only for a format-or-checksum NAK.
            // VerifyMAC then runs a second time in every case, and only a second failure throws
            // OSDPSecurityInvalidMacException.
            if (!cryptoProvider.VerifyMAC(message))
            {
                if (errorCode == OSDPConstants.OSDP_ERR_FORMAT_OR_CHECKSUM)
                {
                    log.Info("Negative ACK: MAC failed and CRC or cksum OSDPConstants.OSDP_ERR_FORMAT_OR_CHECKSUM error...rollback R-MAC I");

                    cryptoProvider.RollBackCMac();
                }

                if (!cryptoProvider.VerifyMAC(message))
                {
                    log.Error("throwing OSDPSecurityInvalidMacException since MAC still failed");

                    throw new OSDPSecurityInvalidMacException();
                }
            }

            byte[] data = null;

            // idxCmd points at the code byte after the SCB and is then moved to the first payload
            // byte; dataLen excludes the trailing 4-byte MAC. Example: a 14-byte frame without
            // trailer and with SCB length 2 has its code at 7 and data from 8, so dataLen = 14 - 4
            // - 8 = 2.
            int idxCmd = OSDPConstants.MSG_INDEX_CMD + message[OSDPConstants.MSG_INDEX_SCBLEN];
            byte cmdReplyCode = message[idxCmd];
            idxCmd++;
            int dataLen = message.Length - 4 - idxCmd;

            // Only SCS_16 and SCS_18 blocks are accepted after MAC verification; any other type
            // byte throws OSDPSecurityException with the type in hex.
            if ((message[OSDPConstants.MSG_INDEX_SCBTYPE] != (byte)SecurityBlockType.SCS_16)
                && (message[OSDPConstants.MSG_INDEX_SCBTYPE] != (byte)SecurityBlockType.SCS_18))
            {
                throw new OSDPSecurityException("Non server to PD messages not yet handled: "
                    + message[OSDPConstants.MSG_INDEX_SCBTYPE].ToString("X2"));
            }

            //if data present in request
            if (dataLen > 0)
            {
                //decrypt?
                if (message[OSDPConstants.MSG_INDEX_SCBTYPE] == (byte)SecurityBlockType.SCS_18)
                {
                    log.Info("Decrypting request...");

                    // SCS_18 payloads are decrypted by the provider, reading dataLen bytes from
                    // idxCmd, and SCS_16 payloads are copied as they are. With dataLen 0, data
                    // stays null rather than empty.
                    data = cryptoProvider.Decrypt(message, idxCmd, dataLen);
                }
                else
                {
                    data = new byte[dataLen];

                    Array.Copy(message, idxCmd, data, 0, data.Length);
                }
            }

            // The message class comes from the code byte and address. Address and CTRL are copied
            // from the frame, so SecurityBlockPresent below reflects the received CTRL flags.
            OSDPMessage osdpMessage = GetMessage(cmdReplyCode, message[OSDPConstants.MSG_INDEX_ADDR]);
            osdpMessage.Address = message[OSDPConstants.MSG_INDEX_ADDR];
            osdpMessage.CTRL = message[OSDPConstants.MSG_INDEX_CTRL];
            osdpMessage.Data = data;

            if (osdpMessage.SecurityBlockPresent)
            {
                idxCmd = OSDPConstants.MSG_INDEX_SCBLEN;
                byte scbLen = message[idxCmd++];
                SecurityBlockType scbType = (SecurityBlockType)message[idxCmd++];
                // The SCB length byte counts itself and the type byte, so the block data is scbLen
                // - 2 bytes starting at index 7.
                byte[] scbData = new byte[scbLen - 2];
                Array.Copy(message, idxCmd, scbData, 0, scbData.Length);

                osdpMessage.SetSecurityBlock(scbType, scbData);
            }

            return osdpMessage;
        }

        public static OSDPMessage Decode(string message, bool reverseCrcEnabled = false)
        {
            return Decode(Util.HexStringToByteArray(message), reverseCrcEnabled);
        }

        /// <summary>
        /// Plain decode: parses the header, optional security block and payload without verifying a
        /// MAC or decrypting. For SCS_16 or SCS_18 blocks, the last 4 bytes before the trailer are
        /// left out of Data as the MAC.
        /// </summary>
        public static OSDPMessage Decode(byte[] message, bool reverseCrcEnabled = false)
        {
            int scbLen = 0;

            if (log.IsDebugEnabled)
	        {
                log.DebugFormat("Encoded 'plain' message = {0}", Util.ByteArrayToHexString(message));
	        }
            else
            {
                log.Info("Encoded 'plain' message = [ENABLE DEBUG for display]");
            }
            
            message = CleanOSDPMessage(message);
            ValidateIntegrity(message, reverseCrcEnabled);

            int idxData = OSDPConstants.MSG_INDEX_CMD;

            byte msgCode = 0;

            // msgCode holds the SCB length byte here; it is used only to step idxData past the
            // block to the code byte.
            if ((message[OSDPConstants.MSG_INDEX_CTRL] & OSDPConstants.SCB_PRESENT_MASK) == OSDPConstants.SCB_PRESENT_MASK)
            {
                msgCode = message[OSDPConstants.MSG_INDEX_SCBLEN];
                idxData += msgCode;
            }

            byte cmd = message[idxData];

            OSDPMessage osdpMessage = GetMessage(cmd, message[OSDPConstants.MSG_INDEX_ADDR]);
            osdpMessage.Address = message[OSDPConstants.MSG_INDEX_ADDR];
            osdpMessage.CTRL = message[OSDPConstants.MSG_INDEX_CTRL];

            // Restarts at index 5 to walk the security block field by field.
            idxData = OSDPConstants.MSG_INDEX_CMD;

            if (osdpMessage.SecurityBlockPresent)
            {
                log.Debug("CreateFromMessage = [SecurityBlockPresent]");

                byte scbLength = message[idxData++];
                SecurityBlockType scbType = (SecurityBlockType)message[idxData++];
                byte[] scbData = new byte[scbLength - 2];
                Array.Copy(message, idxData, scbData, 0, scbData.Length);
                idxData += scbData.Length;

                osdpMessage.SetSecurityBlock(scbType, scbData);

                if (scbType == SecurityBlockType.SCS_16
                    || scbType == SecurityBlockType.SCS_18)
                {
                    // scbLen holds the MAC size to trim, not the SCB length; other SCB types leave
                    // it 0.
                    scbLen = 4;
                }
            }

            //advance past the rply/cmd byte
            idxData++;

            // Guards against a negative Data length. Example: a 16-byte CRC frame with an SCS_16
            // block of length 2 has its code at 7 and idxData 8, so Data is 16 - 8 - 2 - 4 = 2
            // bytes.
            if (message.Length - idxData - (osdpMessage.IsCRC ? 2 : 1) - scbLen < 0)
            {
                throw new OSDPException("Message too short for its security block");
            }

            if (osdpMessage.IsCRC)
            {
                osdpMessage.Data = new byte[message.Length - idxData - 2 - scbLen];
            }
            else
            {
                osdpMessage.Data = new byte[message.Length - idxData - 1 - scbLen];
            }

            Array.Copy(message, idxData, osdpMessage.Data, 0, osdpMessage.Data.Length);

            return osdpMessage;
        }

        /// <summary>
        /// If the address has bit 0x80 set, the code is first tried as a reply. Any exception from
        /// GetReply is swallowed and the code is then tried as a command, so an unknown reply code
        /// can still come back as a command with that byte value. NotSupportedException reaches the
        /// caller only when both lookups fail.
        /// </summary>
        private static OSDPMessage GetMessage(byte cmdOrReplyCode, byte address)
        {
            //try to interpret as a reply
            try
            {
                if ((address & 0x80) == 0x80)
                {
                    return GetReply(cmdOrReplyCode);
                }
            }
            catch (Exception)
            {
            }

            //try to interpret as a command
            try
            {
                return GetCommand(cmdOrReplyCode);
            }
            catch (Exception)
            {
            }

            throw new NotSupportedException("Message not supported by OSDP library");
        }

        /// <summary>
        /// Maps a command code to a new, empty message object. Codes listed without a class, and
        /// any unlisted code, leave cmd null and end in a logged NotSupportedException.
        /// </summary>
        private static OSDPMessage GetCommand(byte cmdCode)
        {
            OSDPMessage cmd = null;

            switch ((CommandCode)cmdCode)
            {
                case CommandCode.CHLNG:
                    cmd = new ChallengeCommand();
                    break;

                case CommandCode.DIAGNOSTIC_FUNCTION:
                    break;

                case CommandCode.READER_STATUS_REPORT:
                    break;

                case CommandCode.COMMUNICATION_CFG:
                    cmd = new CommunicationCfgCommand();
                    break;

                case CommandCode.TIME_DATE_SET:
                    break;

                case CommandCode.DATA_TRANSFER:
                    break;

                case CommandCode.EXTENDED_WRITE:
                    cmd = new ExtendedWriteCommand();
                    break;

                case CommandCode.ID_REPORT:
                    cmd = new DeviceIDCommand();
                    break;

                case CommandCode.INPUT_STATUS_REPORT:
                    cmd = new InputStatusReportRequest();
                    break;

                case CommandCode.KEY_SET:
                    cmd = new KeySetCommand();
                    break;

                case CommandCode.LOCAL_STATUS_REPORT:
                    cmd = new LocalStatusReportRequest();
                    break;

                case CommandCode.MANUFACTURER_SPECIFIC:
                    cmd = new ManufacturerSpecificCommand();
                    break;

                case CommandCode.OUTPUT_CONTROL:
                    cmd = new OutputControlCommand();
                    break;

                case CommandCode.OUTPUT_STATUS_REPORT:
                    cmd = new OutputStatusReportRequest();
                    break;

                case CommandCode.PD_CAPABILITY:
                    cmd = new DeviceCapCommand();
                    break;

                case CommandCode.POLL:
                    cmd = new PollCommand();
                    break;

                case CommandCode.PROMPT_SET:
                    break;

                case CommandCode.READER_BUZZER_CONTROL:
                    cmd = new BuzzerControlCommand();
                    break;

                case CommandCode.READER_LED_CONTROL:
                    cmd = new LEDControlCommand();
                    break;

                case CommandCode.READMODE_CONTROL:
                    cmd = new ReaderModeControlCommand();
                    break;

                case CommandCode.TRANSMIT_TO_CARD:
                    break;

                case CommandCode.SC_DONE:
                    cmd = new SCDoneCommand();
                    break;

                case CommandCode.SCRYPT:
                    cmd = new ServerCryptCommand();
                    break;

                case CommandCode.SECURE_PIN_ENTRY:
                    break;

                case CommandCode.TEXT_OUTPUT:
                    cmd = new TextOutputCommand();
                    break;

                case CommandCode.BIO_READ:
                    cmd = new BioReadCommand();
                    break;

                case CommandCode.BIO_MATCH:
                    cmd = new BioMatchCommand();
                    break;

                case CommandCode.MESSAGE_CONT:
                    break;

                default:
                    break;
            }

            if (cmd == null)
            {
                log.ErrorFormat("Command '{0}' not supported by OSDP library", cmdCode.ToString("X2"));

                throw new NotSupportedException("Command not supported by OSDP library");
            }

            return cmd;
        }

        /// <summary>
        /// Reply counterpart of GetCommand: any code without a case leaves reply null, which is
        /// logged and thrown as NotSupportedException.
        /// </summary>
        private static OSDPMessage GetReply(byte replyCode)
        {
            OSDPMessage reply = null;

            switch ((ReplyCode)replyCode)
            {
                case ReplyCode.GENERAL_ACK:
                    reply = new GeneralAcknowledgeReply();
                    break;

                case ReplyCode.MANUFACTURER_SPECIFIC:
                    reply = new ManufacturerSpecificReply();
                    break;

                case ReplyCode.TAMPER_STATUS_REPORT:
                    reply = new ReaderTamperStatusReport();
                    break;

                case ReplyCode.LOCAL_STATUS_REPORT:
                    reply = new LocalStatusReport();
                    break;

                case ReplyCode.COMMUNICATION_CFG_REPORT:
                    reply = new CommunicationCfgReport();
                    break;

                case ReplyCode.CLIENT_CRYPT:
                    reply = new ClientCryptReply();
                    break;

                case ReplyCode.RMAC_I:
                    reply = new RMACIReply();
                    break;

                case ReplyCode.NEG_ACK:
                    reply = new NegativeAcknowledgeReply();
                    break;

                case ReplyCode.CARD_DATA_REPORT:
                    reply = new RawBitArrayCardDataReport();
                    break;

                case ReplyCode.DEVICE_ID_REPORT:
                    reply = new DeviceIDReport();
                    break;

                case ReplyCode.BIO_READ_REPORT:
                    reply = new BioReadReport();
                    break;

                case ReplyCode.BIO_MATCH_REPORT:
                    reply = new BioMatchReport();
                    break;

                case ReplyCode.EXTENDED_READ:
                    reply = new ExtendedReadReply();
                    break;

                case ReplyCode.BUSY:
                    reply = new PDBusyReply();
                    break;

                case ReplyCode.KEYPAD_DATA_REPORT:
                    reply = new KeyPadDataReport();
                    break;

                case ReplyCode.INPUT_STATUS_REPORT:
                    reply = new InputStatusReport();
                    break;

                case ReplyCode.OUTPUT_STATUS_REPORT:
                    reply = new OutputStatusReport();
                    break;

                case ReplyCode.DEVICE_CAP_REPORT:
                    reply = new DeviceCapReport();
                    break;
            }

            if (reply == null)
            {
                log.ErrorFormat("Reply '{0}' not supported by OSDP library", replyCode.ToString("X2"));

                throw new NotSupportedException("Reply not supported by OSDP library");
            }

            return reply;
        }

        /// <summary>
        /// Skips every leading 0xFF byte and returns a new array from the first other byte; FF FF
        /// 53 ... gives an array starting at 53. An empty or all-0xFF input yields an empty array,
        /// which CheckFrameBounds rejects.
        /// </summary>
        private static byte[] CleanOSDPMessage(byte[] message)
        {
            int i = 0;

            for (; i < message.Length && message[i] == 0xFF; i += 1);

            byte[] buffer = new byte[message.Length - i];

            Array.Copy(message, i, buffer, 0, buffer.Length);

            CheckFrameBounds(buffer);

            return buffer;
        }

        private static void CheckFrameBounds(byte[] message)
        {
            // CTRL at index 4 must exist before its flags can be read.
            if (message.Length <= OSDPConstants.MSG_INDEX_CTRL)
            {
                throw new OSDPException("Message too short");
            }

            int trailerLen = ((message[OSDPConstants.MSG_INDEX_CTRL] & OSDPConstants.CRC16_MASK) == OSDPConstants.CRC16_MASK) ? 2 : 1;
            // The minimum frame is 5 header bytes, one code byte and the trailer: 7 bytes with a
            // checksum, 8 with a CRC.
            int minLength = OSDPConstants.HEADER_SIZE + 1 + trailerLen;

            if ((message[OSDPConstants.MSG_INDEX_CTRL] & OSDPConstants.SCB_PRESENT_MASK) == OSDPConstants.SCB_PRESENT_MASK)
            {
                // An SCB length below 2 cannot hold its own length and type bytes. The length is
                // then added to the minimum, so a CRC frame with SCB length 2 needs at least 10
                // bytes.
                if (message.Length <= OSDPConstants.MSG_INDEX_SCBLEN || message[OSDPConstants.MSG_INDEX_SCBLEN] < 2)
                {
                    throw new OSDPException("Invalid security block length");
                }

                minLength += message[OSDPConstants.MSG_INDEX_SCBLEN];
            }

            if (message.Length < minLength)
            {
                throw new OSDPException("Message too short");
            }
        }
    }
}
