/*
 * Handles the device side of a link to a reader over an ICommunicationChannel. It probes which
 * hardware modules are fitted, reads configuration items over SNMPv3 and works out the reader's
 * mode from its first select command. Requests go out through ExchangeWithGetResponse, and replies
 * come back through GetCompleteResponse, which rebuilds chained fragments in a shared 4096-byte
 * buffer and strips UART length and CRC framing. Results are cached in ReaderInfo, mostly as
 * FeatureState values that stay NotDetermined until a probe ends without a link loss. Exchanges
 * first take one pending reader command with ReceiveInputFromReader and then send their own
 * message, and two one-shot flags change the status word of the next acknowledgement.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using System.Threading;
using System.Threading.Tasks;
using QuaroFen.SDI.SnmpV3;
using Plugin.Logging.Abstractions;
using Code;
using QuaroFen.Asn1.Messaging.Artemis;
using QuaroFen.Asn1.Messaging.Artemis.Support;
using QuaroFen.Asn1;
using QuaroFen.Asn1.ConfigurationItems;
using QuaroFen.ArtemisManager.Models;
using QuaroFen.ArtemisManager.Interfaces;
using QuaroFen.ArtemisManager.Extensions;
using QuaroFen.ArtemisManager.Helpers;
using QuaroFen.Asn1.Messaging.Artemis.GeneratedFiles;
using System.Security.Cryptography;
using QuaroFen.ArtemisManager.Resources.Configuration.EnumDefinitions;
using QuaroFen.SDI.SnmpV3.Helpers;
using System.Text;
using Plugin.CommunicationChannel.Abstractions;
using Plugin.BLE.Abstractions.Exceptions;
using Plugin.BLE.Abstractions.EventArgs;
using QuaroFen.ArtemisManager.Resources;
using QuaroFen.ArtemisManager.Resources.Configuration;
using QuaroFen.ArtemisManager.Exceptions;
using System.Diagnostics;

namespace QuaroFen.ArtemisManager.Services
{
    // Note this file was too long to be edited by Visual Studio Code so had to be split between :
    // ReaderConnectorService.cs
    // ReaderConnectorService_generated.cs
    // ReaderConnectorService_SendViaCmod.cs
    // ReaderConnectorService_SnmpMessage.cs
    public partial class ReaderConnectorService : IReaderConnectorService
    {     

        const string LOG_SENDER = "ReaderConnectorService";

        /// <summary>
        /// Largest frame, status word included, that ExchangeWithGetResponse sends in one piece;
        /// anything longer is split by command chaining. ResetMaxDeviceToReaderPduLength takes it
        /// from the channel, or uses MAX_PDU_LENGTH (1024) when there is no channel.
        /// OverrideMaxDeviceToReaderPduLength replaces it until the next reset.
        /// </summary>
        private int m_maxDeviceToReaderPduLength;

        /// <summary>
        /// Collects the payloads of a chained reply, meaning the 0xDA 0x74 fragments and the
        /// closing 0xDA 0x75 one, until GetCompleteResponse rebuilds a single APDU from them. It is
        /// allocated once at 4096 bytes and never grown, so AppendToAccumulationBuffer rejects a
        /// reply that would go past that size.
        /// </summary>
        private byte[] m_accumulationBuffer;
        /// <summary>
        /// Count of valid bytes in m_accumulationBuffer. GetCompleteResponse sets it back to 0
        /// after a finished reassembly, on any non-chained reply and on length errors, and
        /// AppendToAccumulationBuffer does the same on overflow. This keeps fragments from a failed
        /// exchange from being joined onto the next reply.
        /// </summary>
        private int m_accumulationBufferOffset;

        /// <summary>
        /// Set by SetNegativeAcknowledgeIfSamErrorOnNextCommand. When GetCompleteResponse receives
        /// a SAM error report or rejection, it then acknowledges with 9200 instead of 9000. The
        /// finally block there clears the flag after each received APDU, so it only applies to the
        /// first APDU read after it is set.
        /// </summary>
        private bool m_negativeAcknowledgeOnSamError;
        /// <summary>
        /// Set by SetNextMessageAsLast. While it is set, ExchangeWithGetResponse ends a request
        /// that expects no answer with 9200, and GetCompleteResponse acknowledges replies and SAM
        /// errors with 9200, both in place of 9000. The finally in ExchangeWithGetResponse clears
        /// it on non-serial links; the serial path neither reads nor clears it.
        /// </summary>
        private bool m_nextOutgoingMessageIsLast;

        private ILogService Log
        {
            get;
        }

        /// <summary>
        /// Cache for what has been learned about the reader: firmware versions, hardware
        /// FeatureStates, configuration items and identifiers. Most public methods look here before
        /// asking the reader and write their results back.
        /// </summary>
        private ReaderInfo ReaderInfo
        {
            get;
        }

        /// <summary>
        /// Its DeviceCommunicationType chooses the behaviour. Serial ports get their own framing in
        /// ExchangeWithGetResponse, legacy links get the select-by-AID check in
        /// ReceiveInputFromReader, BLE feeds IsUsingUart, and PayloadUtils uses the type to find
        /// where a payload starts.
        /// </summary>
        private IDeviceInfo DeviceInfo
        {
            get;
        }
        
        /// <summary>
        /// Transport to the reader, taken from the DeviceContext; every send, receive, connect and
        /// release in the class goes through it.
        /// </summary>
        private ICommunicationChannel Commchannel
        {
            get;
        }

        /// <summary>
        /// Kept so GetDeviceManagementUUID can copy the reader UUID into it.
        /// </summary>
        public DeviceContext DeviceContext { get; }

        /// <summary>
        /// Encoded once, with the extra parameter None, for eight AdminOperation values.
        /// SendOperationSelectionResponse returns these arrays for the matching operations, so any
        /// extraOperationInfo passed with one of them is ignored.
        /// </summary>
        private static byte[] ADMIN_OPERATION_ENABLE_NATIVE_PASSTHROUGH = BuildOperationSelectionResponse(AdminOperation.EnableNativePassthrough);
        private static byte[] ADMIN_OPERATION_ENABLE_INSPECTION = BuildOperationSelectionResponse(AdminOperation.EnableInspection);
        private static byte[] ADMIN_OPERATION_INTERPRETED_PASSTHROUGH = BuildOperationSelectionResponse(AdminOperation.EnableInterpretedPassthrough);
        private static byte[] ADMIN_OPERATION_ENABLE_CORE_BOOTLOAD_MODE = BuildOperationSelectionResponse(AdminOperation.EnterCoreBootloadMode);
        private static byte[] ADMIN_OPERATION_ENABLE_BLE_SPECIAL_MODE = BuildOperationSelectionResponse(AdminOperation.EnterBLESpecialMode);
        private static byte[] ADMIN_OPERATION_ILLEGAL = BuildOperationSelectionResponse(AdminOperation.Illegal);
        private static byte[] ADMIN_OPERATION_RESET_SYSTEM = BuildOperationSelectionResponse(AdminOperation.ResetSystem);
        private static byte[] ADMIN_OPERATION_ENABLE_MODULE_BOOTLOAD = BuildOperationSelectionResponse(AdminOperation.EnterModuleBootloadMode);

        

        /// <summary>
        /// Fixed request APDUs. ExchangeWithGetResponse recognises this layout (longer than 8
        /// bytes, first byte 0x44, bytes 3 to 5 zero) and expects an answer because P1, the third
        /// byte, is non-zero. Setting P1 to 0 would send the request without a reply being read.
        /// </summary>
        public static readonly byte[] GET_KEYPAD_VERSION_MESSAGE = { 
            0x44, // CLA
            0x2A, // INS
            0x44, // P1
            0x00, // P2
            0x00, // LC
            0x00, // LC
            0xAC, // AID

            0x02, // ID
            0x81, // GET_VERSION
            0x00  // Le
        };

        /// <summary>
        /// Sent by GetSamVersionAsync, which decodes the SAM response as SamVersionInfo.
        /// </summary>
        public static readonly byte[] GET_SAM_VERSION_MESSAGE = { 
            0x44, // CLA
            0x0A, // INS = "Exchange with reader"
            0x44, // P1 means send an answer
            0x00, 
            0x00, 
            0x00,            
            0xA0, // AID
            
            0x02, // ID
            0x82, // GET_VERSION
            0x00  // LE
        };

        /// <summary>
        /// Shares its first seven bytes with GET_SAM_VERSION_MESSAGE and differs only in what
        /// follows; GetFeatureOIDAsync decodes the answer as a software charging license payload.
        /// </summary>
        public static readonly byte[] GET_FEATURE_OID_MESSAGE = {
            0x44,
            0x0A, 
            0x44,
            0x00, 
            0x00, 
            0x00,            
            0xA0, 
            
            0x03, // ID
            0x9F,
            0x37, 
            0x00  // LE
        };

        public static readonly byte[] GET_SAM_VERSION_MESSAGE_WITH_TERMINATION = {
            0x44, // CLA
            0x0A, // INS = "Exchange with reader"
            0x44, // P1 means send an answer
            0x00,
            0x00,
            0x00,
            0xA0, // AID
            0x02, // ID
            0x82, // GET_VERSION
            0x00,  // LE
            0x93,   // tag for terminator
            0x00
        };

        /// <summary>
        /// Its raw answer is cached as ReaderInfo.SamSerialNumber, from which the computed engine
        /// ID is derived.
        /// </summary>
        private static readonly byte[] GET_SAM_SERIAL_NUMBER = { 
            0x44, // CLA
            0x0A, // INS = "Exchange with reader"
            0x44, // P1 means send an answer
            0x00, 
            0x00, 
            0x00,       
            0xA0, // AID
            0x02, // ID
            0x96, // GET_VERSION
            0x00  // LE
        };

        /// <summary>
        /// Core requests use INS 0x01 and their own AID byte but pass the same header checks in
        /// ExchangeWithGetResponse, so they also expect an answer. GetCoreVersionAsync decodes the
        /// reply as CoreVersionInfo.
        /// </summary>
        private static readonly byte[] GET_CORE_VERSION_MESSAGE = { 
            0x44, // CLA
            0x01, // INS = "Exchange with reader"
            0x44, // P1 means send an answer
            0x00, 
            0x00, 
            0x00,           
            0xA5, // AID
            0x02, // ID
            0x86, // GET_VERSION
            0x00  // LE
        };

        /// <summary>
        /// Sent by GetCoreBoardInfoAsync unless the board type and CPU already fix the revision.
        /// </summary>
        private static readonly byte[] GET_CORE_BOARD_INFO_MESSAGE = { 
            0x44, // CLA
            0x01, // INS = "Exchange with reader"
            0x44, // P1 means send an answer
            0x00, 
            0x00, 
            0x00,           
            0xA5, // AID
            0x02, // ID
            0x97, // GET_CORE_VERSION_EX
            0x00  // LE
        };

        private static readonly byte[] SWITCH_TO_CORE_BOOTLOAD_MODE = { 
            0x44, // CLA
            0x01, // INS = "Exchange with reader"
            0x44, // P1 means send an answer
            0x00, 
            0x00, 
            0x00,                 
            0xA5, // AID : mobileSeosAdminApp
            0x02, // ID
            0x83, // SWITCH_TO_CORE_BOOTLOAD_MODE
            0x00  // LE : we expect an answer
        };

        /// <summary>
        /// Chosen instead of SWITCH_TO_CORE_BOOTLOAD_MODE when the core version is at least
        /// CORE_VERSION_WITH_HF_LINKLOSS_RESISTANT_UPGRADE_SUPPORT.
        /// </summary>
        private static readonly byte[] SWITCH_TO_CORE_BOOTLOAD_MODE_LINKLOSS_RESISTANT = {
            0x44, // CLA
            0x01, // INS = "Exchange with reader"
            0x44, // P1 means send an answer
            0x00,
            0x00,
            0x00,
            0xA5, // AID : mobileSeosAdminApp
            0x02, // ID
            0x99, // SWITCH_TO_CORE_BOOTLOAD_MODE_MODE_LINKLOSS_RESISTANT
            0x00  // LE : we expect an answer
        };

        /// <summary>
        /// Sent by HasHwLfSupport; the answer is read as SdrResponseGetVersion.
        /// </summary>
        public static readonly byte[] GET_LF_VERSION_MESSAGE = {
            0x44, // CLA
            0x16, // INS
            0x44, // P1 means send an answer
            0x00,
            0x00,
            0x00,
            0xAB, // AID
            0x02, // ID
            0x82, // GET_VERSION
            0x00  // LE
        };

        /// <summary>
        /// Assigned in the static constructor because they are encoded through MessageBuilder
        /// rather than written as literals. The two byte arrays are sent as they are. The two
        /// strings are hex and are converted with HexStringToByteArray each time they are used.
        /// </summary>
        private static readonly byte[] SUSPEND_AUTONOMOUS_MODE_MESSAGE;

        private static readonly byte[] RESUME_AUTONOMOUS_MODE_MESSAGE;

        private static readonly string RETRIEVE_ACTIVE_ENGINE_ID_MESSAGE;

        private static readonly string CORE_RESET_MESSAGE;

        /// <summary>
        /// Runs once before the class is first used and after the static field initializers above,
        /// so the ADMIN_OPERATION arrays already exist. Suspend, resume and engine-ID requests are
        /// routed DisplaySam, Mobile, DisplaySam; the core reset is routed DisplaySam, Core,
        /// Display.
        /// </summary>
        static ReaderConnectorService()
        {
            // Each message starts from a new Payload and SAMCommand, so no command chosen for one
            // message is encoded into the next.
            Payload msg = new Payload();
            msg.SamCommand = new SAMCommand();
            msg.SamCommand.SamCommandSuspendAutonomousMode = new NoArgument();

            SUSPEND_AUTONOMOUS_MODE_MESSAGE = MessageBuilder.Create().WithRoute(NodeID.EnumType.DisplaySam, NodeID.EnumType.Mobile, NodeID.EnumType.DisplaySam).
                BuildAsByteArray<Payload>(msg);

            msg = new Payload();
            msg.SamCommand = new SAMCommand();
            msg.SamCommand.SamCommandResumeAutonomousMode = new NoArgument();

            RESUME_AUTONOMOUS_MODE_MESSAGE = MessageBuilder.Create().WithRoute(NodeID.EnumType.DisplaySam, NodeID.EnumType.Mobile, NodeID.EnumType.DisplaySam).
                BuildAsByteArray<Payload>(msg);

            msg = new Payload();
            msg.SamCommand = new SAMCommand();
            // The SNMP discovery request is built as hex and carried as raw bytes inside the SAM
            // command; the engine ID lookup later reads ContextEngineID from the SAM's answer.
            string msgStr = SNMPUtils.BuildSnmpDiscoveryRequest(257);
            msg.SamCommand.SamCommandProcessSNMPMessage = Util.HexStringToByteArray(msgStr);

            RETRIEVE_ACTIVE_ENGINE_ID_MESSAGE = MessageBuilder.Create().WithRoute(NodeID.EnumType.DisplaySam, NodeID.EnumType.Mobile, NodeID.EnumType.DisplaySam).
                Build<Payload>(msg);

            msg = new Payload();
            msg.CoreCommand = new CoreCommand();
            msg.CoreCommand.CoreCommandReset = new NoArgument();

            CORE_RESET_MESSAGE = MessageBuilder.Create().WithRoute(NodeID.EnumType.DisplaySam, NodeID.EnumType.Core, NodeID.EnumType.Display).
               Build<Payload>(msg);
        }


        public const int MAX_PDU_LENGTH = 1024;
        
        /// <summary>
        /// Copies the channel, reader info and device info out of deviceContext once, so replacing
        /// them on the context later has no effect here. The PDU limit is set last because
        /// ResetMaxDeviceToReaderPduLength reads Commchannel.
        /// </summary>
        public ReaderConnectorService(ILogService log, DeviceContext deviceContext)
        {
            m_accumulationBuffer = new byte[4096];
            m_accumulationBufferOffset = 0;

            Commchannel = deviceContext.CommunicationChannel;
            ReaderInfo = deviceContext.ReaderInfo;
            DeviceInfo = deviceContext.DeviceInfo;
            this.DeviceContext = deviceContext;
            this.Log = log;

            ResetMaxDeviceToReaderPduLength();
        }

        /// <summary>
        /// True on serial ports, and on BLE once WaitForReaderStateNotificationAsync has picked a
        /// pass-through state. It decides whether ExchangeWithGetResponse adds length and CRC
        /// framing and whether GetCompleteResponse looks for that framing in replies. It is
        /// computed on each read, so it follows later changes to IsUsingPassThrough.
        /// </summary>
        public bool IsUsingUart
        {
            get
            {
                return (DeviceInfo.DeviceCommunicationType == DeviceCommunicationType.BLE) && (IsUsingPassThrough)
                    || (DeviceInfo.DeviceCommunicationType == DeviceCommunicationType.SERIALPORT);
            }
        }

        /// <summary>
        /// Written only by WaitForReaderStateNotificationAsync from the detected reader state;
        /// false before that.
        /// </summary>
        public bool IsUsingPassThrough
        {
            get;
            private set;
        }

        /// <summary>
        /// Written by WaitForReaderStateNotificationAsync: true only for BleUartLegacyPassThrough,
        /// and left as it was for the two boot-load states.
        /// </summary>
        public bool IsLegacyReader
        {
            get;
            private set;
        }

        public void SetNegativeAcknowledgeIfSamErrorOnNextCommand()
        {
            m_negativeAcknowledgeOnSamError = true;
        }

        /// <summary>
        /// Affects only the exchange that follows. PerformCoreResetAsync calls it right before
        /// sending the core reset.
        /// </summary>
        public void SetNextMessageAsLast()
        {
            m_nextOutgoingMessageIsLast = true;
        }

        /// <summary>
        /// Reads APDUs from the reader until one carries the whole reply, acknowledging each with a
        /// status word so the reader keeps going. Bytes 1 and 2 choose the case: D1 99 and DA 76
        /// are SAM errors that are acknowledged and then thrown, DA 74 fragments are buffered, and
        /// DA 75 closes a fragment run so the buffer becomes one APDU headed 00 DA 73. CA 00 is
        /// returned as it is, and anything else is a single reply. Only ExchangeWithGetResponse
        /// calls this, after sending the request.
        /// </summary>
        private async Task<byte[]> GetCompleteResponse()
        {            
            byte[] completeResponse;
            while (true)
            {
                try
                {
                    // throwOnSelectByAid is true so that, on legacy links, a select-by-AID
                    // arriving mid-exchange drops the connection rather than being taken for a
                    // reply.
                    var apdu = await ReceiveInputFromReader(throwOnSelectByAid: true);

                    // Three bytes are the minimum needed to read the selector bytes at indexes 1
                    // and 2. The buffer is cleared so a broken run cannot carry into the next
                    // reply.
                    if (apdu == null || apdu.Length < 3)
                    {
                        m_accumulationBufferOffset = 0;
                        throw new Exception("Invalid response length");
                    }

                    // 0xD1 0x99 Command indicates that the SAM replied with an error on a previous command
                    if (apdu[1] == 0xD1 && apdu[2] == 0x99)
                    {
                        // The fields read below end at index 11, so a report needs at least 12
                        // bytes.
                        if (apdu.Length < 12)
                        {
                            throw new Exception("Invalid response length");
                        }
                        // Layout of the error report: 16-bit error status at 5, status word at 7,
                        // exception type at 9 and exception status at 10. All four go into the
                        // exception message as hex.
                        var errorStatus = Util.GetUInt16(apdu, 5);
                        var statusWord = Util.GetUInt16(apdu, 7);
                        var exceptionType = apdu[9];
                        var exceptionStatus = Util.GetUInt16(apdu, 10);

                        // The error is acknowledged before throwing so the reader is not left
                        // waiting for an answer. 9200 goes out when the caller asked for a
                        // negative acknowledgement or marked the message as last; otherwise 9000.
                        if (m_negativeAcknowledgeOnSamError)
                        {
                            await Commchannel.SendDataAsync(Constants.ISO7816.RESPONSE_9200);
                        }
                        else if (m_nextOutgoingMessageIsLast)
                        {
                            await Commchannel.SendDataAsync(Constants.ISO7816.RESPONSE_9200);
                        }
                        else
                        {
                            await Commchannel.SendDataAsync(Constants.ISO7816.RESPONSE_9000);
                        }

                        // A plain Exception, so probe methods that only rethrow link losses record
                        // the feature as NotSupported.
                        throw new Exception(string.Format("Error - errorStatus=0x{0} statusWord=0x{1} exceptionType=0x{2} exceptionStatus=0x{3}", errorStatus.ToString("X4"), statusWord.ToString("X4"), exceptionType.ToString("X2"), exceptionStatus.ToString("X4")));
                    }
                    // 0xDA 0x76 Command indicate that the SAM rejected the incoming command
                    else if (apdu[1] == 0xDA && apdu[2] == 0x76)
                    {
                        if (m_negativeAcknowledgeOnSamError)
                        {
                            await Commchannel.SendDataAsync(Constants.ISO7816.RESPONSE_9200);
                        }
                        else if (m_nextOutgoingMessageIsLast)
                        {
                            await Commchannel.SendDataAsync(Constants.ISO7816.RESPONSE_9200);
                        }
                        else
                        {
                            await Commchannel.SendDataAsync(Constants.ISO7816.RESPONSE_9000);
                        }

                        // Byte 3 equal to 0x19 marks a failed SNMP authentication;
                        // ExchangeSnmpMessage turns this SecurityException into
                        // ConfigurationServiceStatus.AUTHENTICATION_FAILED. Every other rejection
                        // ends as a plain Exception.
                        if (apdu.Length > 3 && apdu[3] == 0x19)
                        {
                            throw new SecurityException(string.Format("Invalid Snmp Authentication", new Object[] { }));                   
                        }

                        throw new Exception(string.Format("Sam rejected the command", new Object[] { }));
                        
                        
                    }                
                    else if (apdu[1] == 0xDA && apdu[2] == 0x74)
                    {
                        // Middle fragment: its payload is appended, 9000 asks the reader for the
                        // next piece, and the loop reads again. The last-message flag is not
                        // applied to these acknowledgements, only to the one after the final
                        // fragment.
                        Log.DebugCom(LOG_SENDER, "apdu to accumulate : {0}", apdu);

                        AppendToAccumulationBuffer(apdu);

                        await Commchannel.SendDataAsync(Constants.ISO7816.RESPONSE_9000);
                    }
                    else if (apdu[1] == 0xDA && apdu[2] == 0x75)
                    {
                        // Final fragment: it is appended like the others. The whole buffer is then
                        // rebuilt into one APDU with a seven-byte header: 00 DA 73 00 00 followed
                        // by the data length in two bytes.
                        Log.DebugCom(LOG_SENDER, "final apdu of accumulation : {0}", apdu);
                        
                        var isUARTEncapsulationPresent = false;

                        AppendToAccumulationBuffer(apdu);

                        // On UART links the buffer may begin with a 16-bit length, followed by
                        // that much data and a CRC16 over length plus data. The CRC is only
                        // computed when more than four bytes are held and the stated length fits,
                        // so a buffer without this framing just leaves crcOk false.
                        if (IsUsingUart)
                        {
                            var innerDataLength = 0;
                            var crcOk = false;
                            if (m_accumulationBufferOffset > 4)
                            {
                                innerDataLength = Util.GetUInt16(m_accumulationBuffer, 0);
                                if ((2 + innerDataLength + 2) <= m_accumulationBufferOffset)
                                {
                                    if (Crc16.Compute(0, m_accumulationBuffer, 0, 2 + innerDataLength) == Util.GetUInt16(m_accumulationBuffer, 2 + innerDataLength))
                                    {
                                        crcOk = true;
                                    }
                                }
                            }
                            // Both forms drop six leading data bytes, so fewer than six would give
                            // a negative length. The buffer is emptied before throwing.
                            if ((crcOk && innerDataLength < 6) || (!crcOk && m_accumulationBufferOffset < 6))
                            {
                                m_accumulationBufferOffset = 0;
                                throw new Exception("Invalid response length");
                            }
                            if (crcOk)
                            {
                                isUARTEncapsulationPresent = true;
                                Log.Debug(LOG_SENDER, "Uart encoding detected");
                                // Example: 40 buffered bytes starting 00 24, with a matching CRC
                                // in bytes 38 and 39, give innerDataLength 36. The result is a
                                // 37-byte APDU whose 30 data bytes are buffer bytes 8 to 37: the
                                // inner data after its first six bytes and before the CRC.
                                apdu = new byte[7 + innerDataLength - 6];
                            }
                            else
                            {
                                Log.Debug(LOG_SENDER, "No Uart encoding detected");
                                // Without valid framing, the first six buffered bytes are dropped,
                                // the rest are kept and nothing is trimmed at the end.
                                apdu = new byte[7 + m_accumulationBufferOffset - 6];
                            }
                        }
                        else
                        {
                            // Non-UART links keep the whole buffer as data.
                            apdu = new byte[7 + m_accumulationBufferOffset];
                        }

                        apdu[0] = (byte)0x00;
                        apdu[1] = (byte)0xDA;
                        apdu[2] = (byte)0x73;

                        apdu[3] = (byte)0x00;
                        apdu[4] = (byte)0x00;

                        // Big-endian data length; for example, 30 data bytes give 00 1E.
                        apdu[5] = (byte)((apdu.Length - 7) >> 8);
                        apdu[6] = (byte)((apdu.Length - 7));

                        if (IsUsingUart)
                        {
                            if (isUARTEncapsulationPresent)
                            {
                                // Index 8 skips the two length bytes and the six dropped data
                                // bytes; the copy length stops before the CRC.
                                Array.Copy(m_accumulationBuffer, 8, apdu, 7, apdu.Length - 7);
                            }
                            else
                            {
                                Array.Copy(m_accumulationBuffer, 6, apdu, 7, m_accumulationBufferOffset - 6);
                            }
                        }
                        else
                        {
                            Array.Copy(m_accumulationBuffer, 0, apdu, 7, m_accumulationBufferOffset);
                        }

                        // prepare accumulation buffer for next accumulation process
                        m_accumulationBufferOffset = 0;

                        // Only the last-message flag picks this acknowledgement; the
                        // negative-acknowledge flag applies to errors, not to a completed reply.
                        if (m_nextOutgoingMessageIsLast)
                        {
                            await Commchannel.SendDataAsync(Constants.ISO7816.RESPONSE_9200);
                        }
                        else
                        {
                            await Commchannel.SendDataAsync(Constants.ISO7816.RESPONSE_9000);
                        }

                        completeResponse = apdu;
                        break;
                    }
                    else if (apdu[1] == 0xCA && apdu[2] == 0x00) // GET_RESPONSE
                    {
                        // A GET RESPONSE APDU is acknowledged with 9000 whatever the last-message
                        // flag says. It is returned untouched, without UART unwrapping and without
                        // touching the accumulation buffer.
                        await Commchannel.SendDataAsync(Constants.ISO7816.RESPONSE_9000);
            
                        completeResponse = apdu;
              
                        break;

                    }
                    else
                    {
                        Log.DebugCom(LOG_SENDER, "simple apdu (no accumulation) : {0}", apdu);

                        // not part of an accumulation (i.e. a command chaining response)

                        m_accumulationBufferOffset = 0;

                        // this is the response we are looking for, but we must remove the uart length and CRC if present
                        if (IsUsingUart)
                        {
                            // Same framing test as for a rebuilt reply, applied here to this
                            // APDU's payload, which starts at the offset PayloadUtils gives for
                            // the link type. payloadLen counts the bytes from there to the end.
                            var payloadLen = apdu.Length - PayloadUtils.GetPayloadOffset(DeviceInfo.DeviceCommunicationType, apdu);
                            var innerDataLength = 0;
                            var crcOk = false;
                            if (payloadLen > 4)
                            {
                                innerDataLength = Util.GetUInt16(apdu, PayloadUtils.GetPayloadOffset(DeviceInfo.DeviceCommunicationType, apdu));
                                if ((2 + innerDataLength + 2) <= payloadLen)
                                {
                                    if (Crc16.Compute(0, apdu, PayloadUtils.GetPayloadOffset(DeviceInfo.DeviceCommunicationType, apdu), 2 + innerDataLength) == Util.GetUInt16(apdu, PayloadUtils.GetPayloadOffset(DeviceInfo.DeviceCommunicationType, apdu) + 2 + innerDataLength))
                                    {
                                        crcOk = true;
                                    }
                                }
                            }
                            // Six data bytes are dropped below, so shorter content is rejected;
                            // the accumulation buffer was already cleared above.
                            if ((crcOk && innerDataLength < 6) || (!crcOk && payloadLen < 6))
                            {
                                throw new Exception("Invalid response length");
                            }
                            if (crcOk)
                            {
                                Log.Debug(LOG_SENDER, "Uart encoding detected");
                                // uart enveloppe : content + crc + 00 9000
                                var newapduLen = innerDataLength - 6;
                                // The rebuilt APDU keeps CLA, INS, P1 and P2, then a zero byte,
                                // the 16-bit data length and the data. Example: a 20-byte payload
                                // whose length field is 14 and whose CRC matches gives 8 data
                                // bytes, payload bytes 8 to 15.
                                var newapdu = new byte[7 + newapduLen];
                                // put the first 4 bytes (Class, Instruction, P1, P2)
                                Array.Copy(apdu, 0, newapdu, 0, 4);

                                // put Lc : 0
                                newapdu[4] = 0;
                                Util.SetUInt16(newapdu, 5, (ushort)newapduLen);

                                Array.Copy(apdu, PayloadUtils.GetPayloadOffset(DeviceInfo.DeviceCommunicationType, apdu) + 2 + 6, newapdu, 7, newapduLen);

                                completeResponse = newapdu;
                            }
                            else
                            {
                                Log.Debug(LOG_SENDER, "No Uart encoding detected");

                                var newapduLen = payloadLen - 6;
                                var newapdu = new byte[7 + newapduLen];
                                // put the first 4 bytes (Class, Instruction, P1, P2)
                                Array.Copy(apdu, 0, newapdu, 0, 4);

                                // put Lc + data
                                newapdu[4] = 0;
                                Util.SetUInt16(newapdu, 5, (ushort)newapduLen);

                                // Payload offset plus 6 skips only the dropped data bytes, since
                                // no length prefix was recognised; for example, a 20-byte payload
                                // yields 14 data bytes.
                                Array.Copy(apdu, PayloadUtils.GetPayloadOffset(DeviceInfo.DeviceCommunicationType, apdu) + 6, newapdu, 7, newapduLen);
                                completeResponse = newapdu;
                            }
                        }
                        else
                        {
                            // Non-UART replies are returned exactly as received.
                            completeResponse = apdu;
                        }

                        if (m_nextOutgoingMessageIsLast)
                        {
                            await Commchannel.SendDataAsync(Constants.ISO7816.RESPONSE_9200);
                        }
                        else
                        {
                            await Commchannel.SendDataAsync(Constants.ISO7816.RESPONSE_9000);
                        }

                        break;

                    }
                }
                finally
                {
                    // Runs after every received APDU, including buffered fragments and ones that
                    // throw, so the negative-acknowledge request never lasts beyond the first APDU
                    // read.
                    m_negativeAcknowledgeOnSamError = false;

                }
            }
            return completeResponse;
        }

        /// <summary>
        /// Appends the payload part of a fragment, from the PayloadUtils offset to the end, to
        /// m_accumulationBuffer. A negative offset, or a payload larger than the space left, clears
        /// the buffer and throws. For example, with 4000 bytes held only 96 more fit, so a 200-byte
        /// payload fails.
        /// </summary>
        private void AppendToAccumulationBuffer(byte[] apdu)
        {
            var payloadOffset = PayloadUtils.GetPayloadOffset(DeviceInfo.DeviceCommunicationType, apdu);
            var payloadLength = apdu.Length - payloadOffset;
            if (payloadOffset < 0 || payloadLength < 0 || payloadLength > m_accumulationBuffer.Length - m_accumulationBufferOffset)
            {
                m_accumulationBufferOffset = 0;
                throw new Exception("Accumulated response exceeds buffer capacity");
            }
            Array.Copy(apdu, payloadOffset, m_accumulationBuffer, m_accumulationBufferOffset, payloadLength);
            m_accumulationBufferOffset += payloadLength;
        }

        /// <summary>
        /// Builds the hex string handed to MessageBuilder.Decode: six zero bytes followed by the
        /// reply bytes from the PayloadUtils offset onward. The Decode paths use this, while the
        /// DecodeAny paths pass the offset and length directly.
        /// </summary>
        private string BuildArtemisMessage(byte[] message)
        {
            var index = PayloadUtils.GetPayloadOffset(DeviceInfo.DeviceCommunicationType, message);
            var samAnswerHexPayload = "000000000000" + Util.ByteArrayToHexString(message, index, message.Length - index);
            return samAnswerHexPayload;
        }
        
        /// <summary>
        /// Waits for the next command from the reader. Most exchanges call this and drop the
        /// result: their request is then sent back as a reply ending in a status word, so the
        /// reader's pending command has to be taken off the channel first. The token only cancels
        /// this wait.
        /// </summary>
        public async Task<byte[]> ReceiveInputFromReader(bool throwOnSelectByAid = true, CancellationToken token = default(CancellationToken))
        {
            var output = await Commchannel.GetNextCommandAsync(token);

            if (DeviceInfo.DeviceCommunicationType == DeviceCommunicationType.LEGACY)
            {
                // Legacy links only: a 10 to 37 byte command starting 00 A4 04 00, the ISO 7816
                // SELECT-by-name header, releases the link at once and throws LinkLossException.
                // IsLinkLossException recognises it, so probing methods rethrow it instead of
                // recording a failure.
                if ((throwOnSelectByAid) && (output.Length >= 10) && (output.Length <= 37) && (Util.GetUInt32(output, 0) == 0x00A40400))
                {
                    // we check only the 4 first bytes of the command which are indicative of a "select".

                    Log.Debug(LOG_SENDER, "Forcibly disconnect upon reception of unexpected select-by-aid");

                    // force release connection (i.e. close the reader side)
                    // note that while it is a real forced release, we force it anyway to draw attention and make sure no sensitive information would be stolen by an
                    // attackerwho would be able to get a transaction share-run.
                    await ReleaseConnection(true);

                    throw new LinkLossException(LinkLossStatus.UNEXPECTED_SELECT_BY_AID, "LinkLoss exception generated from Forcibly disconnected due to invalid select-by-aid");

                }
            }
            return output;
        }



        /// <summary>
        /// Encodes the operation and the extra parameter as two integers inside a TLV tagged 85,
        /// wraps that in a TLV tagged 6F and appends the 9000 status word, all in hex before
        /// conversion to bytes. It is static so the ADMIN_OPERATION field initializers can call it.
        /// </summary>
        protected static byte[] BuildOperationSelectionResponse(AdminOperation operation, SamBootloadAdditionalParameter extraOperationInfo = SamBootloadAdditionalParameter.None)
        {          

            byte[] operationSelectionResponseContent = Util.HexStringToByteArray(
                   ASN1Util.Build("6F", ASN1Util.Build("85", ASN1Util.BuildInteger((UInt32)operation, false) + ASN1Util.BuildInteger((UInt32)extraOperationInfo, false), false), false) + "9000"
           );
             
            return operationSelectionResponseContent;
        }


        /// <summary>
        /// Sends the selection as a plain reply with no framing or chaining; the Task carries
        /// whatever SendDataAsync reports. Only operations without a cached array are encoded with
        /// extraOperationInfo.
        /// </summary>
        public Task<bool> SendOperationSelectionResponse(AdminOperation operation, SamBootloadAdditionalParameter extraOperationInfo = SamBootloadAdditionalParameter.None)
        {
            Log.Info(LOG_SENDER, "Requesting SeosAdmin operation : {0}", operation);

            byte[] operationSelectionResponse = null;

            switch (operation)
            {
                case AdminOperation.EnableNativePassthrough:
                    operationSelectionResponse = ADMIN_OPERATION_ENABLE_NATIVE_PASSTHROUGH;
                    break;
                case AdminOperation.EnableInspection:
                    operationSelectionResponse = ADMIN_OPERATION_ENABLE_INSPECTION;
                    break;
                case AdminOperation.EnableInterpretedPassthrough:
                    operationSelectionResponse = ADMIN_OPERATION_INTERPRETED_PASSTHROUGH;
                    break;
                case AdminOperation.EnterCoreBootloadMode:
                    operationSelectionResponse = ADMIN_OPERATION_ENABLE_CORE_BOOTLOAD_MODE;
                    break;
                case AdminOperation.EnterBLESpecialMode:
                    operationSelectionResponse = ADMIN_OPERATION_ENABLE_BLE_SPECIAL_MODE;
                    break;
                case AdminOperation.EnterModuleBootloadMode:
                    operationSelectionResponse = ADMIN_OPERATION_ENABLE_MODULE_BOOTLOAD;
                    break;
                case AdminOperation.Illegal:
                    operationSelectionResponse = ADMIN_OPERATION_ILLEGAL;
                    break;
                case AdminOperation.ResetSystem:
                    operationSelectionResponse = ADMIN_OPERATION_RESET_SYSTEM;
                    break;
                default:
                    operationSelectionResponse = BuildOperationSelectionResponse(operation, extraOperationInfo);
                    break;
            }

            return Commchannel.SendDataAsync(operationSelectionResponse);
        }

        /// <summary>
        /// Passes the bytes straight to the channel, with no status word, UART framing or chaining,
        /// unlike ExchangeWithGetResponse.
        /// </summary>
        public async Task<bool> SendResponse(byte[] commandToSAM)
        {
            return await Commchannel.SendDataAsync(commandToSAM);
        }

        /// <summary>
        /// Takes effect on the next ExchangeWithGetResponse and lasts until
        /// ResetMaxDeviceToReaderPduLength.
        /// </summary>
        public void OverrideMaxDeviceToReaderPduLength(int newMaxDeviceToReaderPduLength)
        {
            m_maxDeviceToReaderPduLength = newMaxDeviceToReaderPduLength;
        }

        public void ResetMaxDeviceToReaderPduLength()
        {
            if (Commchannel != null)
            {
                m_maxDeviceToReaderPduLength = Commchannel.GetMaxDeviceToReaderPduLength();
            }
            else
            {
                m_maxDeviceToReaderPduLength = MAX_PDU_LENGTH;
            }
        }

        /// <summary>
        /// Wraps a module command in an I2C command for i2cAddress, routed DisplaySam, I2CExternal,
        /// DisplaySam. The inner six-byte header puts the target node's tag in byte 1 and one node
        /// tag in both bytes 0 and 2: DisplaySam on UART, Mobile otherwise. Bytes 3 to 5 stay zero,
        /// and the starting values of bytes 0 to 2 are always overwritten.
        /// </summary>
        public static byte[] BuildMessageForExternalDevices(Payload inputPayload, NodeID.EnumType targetNodeId, ModuleI2CAddress.EnumType i2cAddress, bool isUsingUart)
        {
            var targetHeader = new byte[] { 0x44, 0x00, 0x44, 0x00, 0x00, 0x00 };

            // Route MSG
            if (isUsingUart)
            {
                targetHeader[0] = (byte)(MessageBuilder.GetEnumTag(NodeID.EnumType.DisplaySam));
            }
            else
            {
                targetHeader[0] = (byte)(MessageBuilder.GetEnumTag(NodeID.EnumType.Mobile));
            }
            targetHeader[1] = (byte)(MessageBuilder.GetEnumTag(targetNodeId));
            if (isUsingUart)
            {
                targetHeader[2] = (byte)(MessageBuilder.GetEnumTag(NodeID.EnumType.DisplaySam));
            }
            else
            {
                targetHeader[2] = (byte)(MessageBuilder.GetEnumTag(NodeID.EnumType.Mobile));
            }

            Payload i2cCommand = new Payload();
            i2cCommand.I2cCommand = new I2CCommand();
            i2cCommand.I2cCommand.BusAddress = (long)MessageBuilder.GetEnumTag(i2cAddress);
            i2cCommand.I2cCommand.Header = new Header(targetHeader);
            i2cCommand.I2cCommand.Payload = inputPayload;

            return MessageBuilder.Create().WithRoute(NodeID.EnumType.DisplaySam, NodeID.EnumType.I2CExternal, NodeID.EnumType.DisplaySam).BuildAsByteArray<Payload>(i2cCommand);
        }

        /// <summary>
        /// Like the other HasHw probes, it asks the reader only while the feature is NotDetermined
        /// and then stores the outcome. A link loss is rethrown before anything is stored, so the
        /// state stays NotDetermined and the next call probes again. Any other failure records
        /// NotSupported.
        /// </summary>
        public async Task<bool> HasHwLfSupport()
        {
            Log.Info(LOG_SENDER, "HasHwLfSupport");
            if (this.ReaderInfo.HardwareInfo.LF == FeatureState.NotDetermined)
            {
                bool result;

                try
                {                    
                    // The returned command is discarded; see ReceiveInputFromReader for why each
                    // exchange begins this way.
                    await ReceiveInputFromReader();
                    var response = await this.ExchangeWithGetResponse(GET_LF_VERSION_MESSAGE);

                    var message = MessageBuilder.Create().Decode<Payload>(BuildArtemisMessage(response));
                    var tlvValue = message.Response.SdrResponse.SdrResponseGetVersion;

                    // The version arrives as ASCII text. If Version cannot parse it, the exception
                    // is caught below and LF is recorded as NotSupported even though the reader
                    // answered.
                    if (tlvValue != null)
                    {
                        var hex = Util.ByteArrayToHexString(tlvValue);
                        hex = Util.HexStringToAsciiString(hex);
                        this.ReaderInfo.FirmwareInfo.LF = new Version(hex);
                    }

                    // Support means the decoded Payload is not an error response.
                    result = !message.isErrorResponseSelected();
                }
                catch (Exception ex)
                {
                    if (IsLinkLossException(ex))
                    {
                        throw ex;
                    }
                    result = false;
                }
                this.ReaderInfo.HardwareInfo.LF = result ? FeatureState.HasSupport : FeatureState.NotSupported;
                return result;
            }
            else
            {
                return this.ReaderInfo.HardwareInfo.LF == FeatureState.HasSupport;
            }
        }

        /// <summary>
        /// Sends the fixed keypad APDU and stores the ASCII version in FirmwareInfo.KeyPad, with
        /// the same caching and failure rules as HasHwLfSupport.
        /// </summary>
        public async Task<bool> HasHwKeypadSupport()
        {
            Log.Info(LOG_SENDER, "HasHwKeypadSupport");
            if (this.ReaderInfo.HardwareInfo.Keypad == FeatureState.NotDetermined)
            {
                bool result;
                try
                {
                   
                    Payload pay = new Payload();
                    pay.KeypadCommand = new KeypadCommand();
                    pay.KeypadCommand.KeypadCommandGetVersion = new KeypadCommandGetVersion();

                    
                    await ReceiveInputFromReader();
                    var response = await this.ExchangeWithGetResponse(GET_KEYPAD_VERSION_MESSAGE);

                    var message = MessageBuilder.Create().Decode<Payload>(BuildArtemisMessage(response));
                    var tlvValue = message.Response.KeypadResponse.KeypadResponseVersion.Value;

                    if (tlvValue != null)
                    {
                        var hex = Util.ByteArrayToHexString(tlvValue);
                        hex = Util.HexStringToAsciiString(hex);
                        this.ReaderInfo.FirmwareInfo.KeyPad = new Version(hex);
                    }

                    result = (!message.isErrorResponseSelected());
                }
                catch (Exception ex)
                {
                    if (IsLinkLossException(ex))
                    {
                        throw ex;
                    }
                    result = false;
                }

                this.ReaderInfo.HardwareInfo.Keypad = result ? FeatureState.HasSupport : FeatureState.NotSupported;
                return result;
                
            }
            else
            {
                return this.ReaderInfo.HardwareInfo.Keypad == FeatureState.HasSupport;
            }
        }


        /// <summary>
        /// Probes with a side-car version request to the SmartModule node at its I2C address; on
        /// success the reported version goes to FirmwareInfo.SmartModule.
        /// </summary>
        public async Task<bool> HasHwSmartModuleSupport()
        {
            Log.Info(LOG_SENDER, "HasHwSmartModuleSupport");
            if (this.ReaderInfo.HardwareInfo.SmartModule == FeatureState.NotDetermined)
            {
                bool result;
                try
                {                    
                    Payload pay = new Payload();
                    pay.SideCarCommand = new SideCarCommand();
                    pay.SideCarCommand.SideCarCommandGetVersion = new SideCarCommandGetVersion();
                    // IsUsingUart is read at call time, so on BLE a probe run before the reader
                    // state is known uses the Mobile form of the inner header.
                    var message = BuildMessageForExternalDevices(pay, NodeID.EnumType.SmartModule, ModuleI2CAddress.EnumType.NordicN2dic, IsUsingUart);
                    
                    await ReceiveInputFromReader();
                    var response = await this.ExchangeWithGetResponse(message);

                    var messages = MessageBuilder.Create().Decode<Payload>(BuildArtemisMessage(response));
                   
                    result = (!messages.isErrorResponseSelected());
                    if (result)
                    {
                        this.ReaderInfo.FirmwareInfo.SmartModule = messages.Response.SideCarResponse.SideCarResponseVersion.Value.Version();
                    }
                }
                catch (Exception ex)
                {
                    if (IsLinkLossException(ex))
                    {
                        throw ex;
                    }
                    result = false;
                }
                this.ReaderInfo.HardwareInfo.SmartModule = result ? FeatureState.HasSupport : FeatureState.NotSupported;

                // A failed probe on a Util board also rules out OSDP, so HasHwOsdpSupport returns
                // false without asking. This line needs HardwareInfo.CoreBoardInfo to be set
                // already, for example by GetCoreBoardInfoAsync, whenever the probe fails.
                if ((!result) && (ReaderInfo.HardwareInfo.CoreBoardInfo.BoardType.Value == CoreBoardType.EnumType.Util))
                {
                    ReaderInfo.HardwareInfo.OSDP = FeatureState.NotSupported;
                }
                return result;
            }
            else
            {
                return this.ReaderInfo.HardwareInfo.SmartModule == FeatureState.HasSupport;
            }
        }


        /// <summary>
        /// Sends the same request to the same SmartModule node as HasHwSmartModuleSupport, but at a
        /// different I2C address; the version goes to FirmwareInfo.SideCar.
        /// </summary>
        public async Task<bool> HasHwSideCarSupport()
        {
            Log.Info(LOG_SENDER, "HasHwSideCarSupport");
            if (ReaderInfo.HardwareInfo.SideCar == FeatureState.NotDetermined)
            {
                bool result;
                try
                {                    
                    Payload pay = new Payload();
                    pay.SideCarCommand = new SideCarCommand();
                    pay.SideCarCommand.SideCarCommandGetVersion = new SideCarCommandGetVersion();
                    var message = BuildMessageForExternalDevices(pay, NodeID.EnumType.SmartModule, ModuleI2CAddress.EnumType.NXP_A1006, IsUsingUart);
 
                    await ReceiveInputFromReader();
                    var response = await this.ExchangeWithGetResponse(message);

                    var messages = MessageBuilder.Create().Decode<Payload>(BuildArtemisMessage(response));
                
                    result = (!messages.isErrorResponseSelected());
                    if (result)
                    {
                        this.ReaderInfo.FirmwareInfo.SideCar = messages.Response.SideCarResponse.SideCarResponseVersion.Value.Version();
                    }
                }
                catch (Exception ex)
                {
                    if (IsLinkLossException(ex))
                    {
                        throw ex;
                    }
                    result = false;
                }
                this.ReaderInfo.HardwareInfo.SideCar = result ? FeatureState.HasSupport : FeatureState.NotSupported;


                // Without a side car, the LCD, magnetic stripe, contact and biometric features are
                // marked NotSupported, so their probes return false at once.
                if (!result)
                {
                    ReaderInfo.HardwareInfo.LCD = FeatureState.NotSupported;
                    ReaderInfo.HardwareInfo.MagStripe = FeatureState.NotSupported;
                    ReaderInfo.HardwareInfo.Contact = FeatureState.NotSupported;
                    ReaderInfo.HardwareInfo.Bio = FeatureState.NotSupported;
                }
                return result;
            }
            else
            {
                return this.ReaderInfo.HardwareInfo.SideCar == FeatureState.HasSupport;
            }
        }

        /// <summary>
        /// Asks the BLE module at i2cAddress for memory information and stores the RAM size in
        /// FirmwareInfo as hex. Nothing is caught here, so every failure reaches the caller. On an
        /// error response, the value stored earlier (possibly null) is returned.
        /// </summary>
        public async Task<string> BleModuleCommandGetnRF51Info(ModuleI2CAddress.EnumType i2cAddress)
        {
            Payload pay = new Payload();

            pay.BleModuleCommand = new BLEModuleCommand();
            pay.BleModuleCommand.BleModuleCommandGetnRF51Info = new NoArgument();

            var message = BuildMessageForExternalDevices(pay, NodeID.EnumType.SecurityAndCommunication, i2cAddress, IsUsingUart);

            await ReceiveInputFromReader();
            var response = await this.ExchangeWithGetResponse(message);

            var payload = MessageBuilder.Create().Decode<Payload>(BuildArtemisMessage(response));

            // BLE_MODULE_CMD_GET_NRF_RAM_INFO
            
            if (!payload.isErrorResponseSelected())
            {
 
                ReaderInfo.FirmwareInfo.NordicMemory = Util.ByteArrayToHexString(payload.Response.BleModuleResponse.BleModuleResponseGetnRF51Info.RamSizekB);
            }
            return ReaderInfo.FirmwareInfo.NordicMemory;
        }

        /// <summary>
        /// Reads the BLE module version into FirmwareInfo and derives BLECPUType. The CPU type
        /// field wins when present. Otherwise, the older address (the one HasHwBleSupport tries
        /// second) below the minimum version gives ValO. At the primary address, major 14, 15 or 16
        /// gives ValO, 2 or 19 gives the other CPU type, and other majors leave BLECPUType
        /// unchanged. Any other address gives that other type. Example: primary address, version
        /// 15.x and no CPU field gives ValO.
        /// </summary>
        public async Task<bool> BLENodeGetVersion2Command(ModuleI2CAddress.EnumType i2cAddress)
        {

            Payload pay = new Payload();

            pay.BleModuleCommand = new BLEModuleCommand();
            pay.BleModuleCommand.BleModuleCommandGetVersion2 = new BLEModuleCommandGetVersion2();

            var message = BuildMessageForExternalDevices(pay, NodeID.EnumType.SecurityAndCommunication, i2cAddress, IsUsingUart);

            await ReceiveInputFromReader();
            var response = await this.ExchangeWithGetResponse(message);

            Payload resultPayload = MessageBuilder.Create().Decode<Payload>(BuildArtemisMessage(response));

            var result = !resultPayload.isErrorResponseSelected();
            if (result)
            {
                Version version = resultPayload.Response.BleModuleResponse.BleModuleResponseVersion2.Version.Version();
                this.ReaderInfo.FirmwareInfo.Nordic = version;

                if (resultPayload.Response.BleModuleResponse.BleModuleResponseVersion2.isCpuTypePresent())
                {
                    this.ReaderInfo.HardwareInfo.BLECPUType = resultPayload.Response.BleModuleResponse.BleModuleResponseVersion2.CpuType.Value;
                }
                else if (
                        (i2cAddress == ModuleI2CAddress.EnumType.NordicN2dicRf51822) &&
                        (ReaderInfo.FirmwareInfo.Nordic < Versions.MIN_NORDIC_RF52_VERSION_SUPPORTING_I2C_SPLIT_AND_OPTIONAL_CPUTYPE_TLV)
                    )
                {
                    this.ReaderInfo.HardwareInfo.BLECPUType = BLEFrontEndCPUType.EnumType.ValO;
                }
                else if (i2cAddress == ModuleI2CAddress.EnumType.NordicN2dic) {

                    var moduleVersion = resultPayload.Response.BleModuleResponse.BleModuleResponseVersion2.Version.Version();
                    
                    if (
                            (version.Major.Equals(14) || version.Major.Equals(15) || version.Major.Equals(16)) 
                        )
                    {
                        this.ReaderInfo.HardwareInfo.BLECPUType = BLEFrontEndCPUType.EnumType.ValO;
                    }
                    else if (
                       (version.Major.Equals(2) || version.Major.Equals(19))
                       )
                    {
                        this.ReaderInfo.HardwareInfo.BLECPUType = BLEFrontEndCPUType.EnumType.NRF52;
                    }

                }
                else
                {
                    this.ReaderInfo.HardwareInfo.BLECPUType = BLEFrontEndCPUType.EnumType.NRF52;
                }
            }
            return result;
           
        }


        /// <summary>
        /// Joins dot-separated parts into one string, padding each one-character part with a zero,
        /// so "1.2.10" becomes "010210". A string without a dot is returned unchanged, and parts of
        /// two or more characters are kept whole.
        /// </summary>
        static string GetFWVersionFromHexString(string firmware)
        {

            String[] arrayStr = null; 
            if (firmware.Contains(".")) {
                arrayStr = firmware.Split('.');
            }

            string converted = "";


            if (arrayStr != null) {
                foreach (var str in arrayStr) {
                    if ((str != null) && (str.Length < 2))
                    {
                        converted += "0" + str;
                    }
                    else
                    {
                        converted += str;
                    }
                }
            } else {
                converted = firmware;
            }

            return converted;
        }



        /// <summary>
        /// Reads the first two bytes of that string as hex and uses them as Major and Minor, so
        /// each part counts as hexadecimal: "1.2" gives 1.2 but "1.10" gives 1.16. Fewer than two
        /// bytes makes the indexing throw.
        /// </summary>
        static Version GetVersionFromHexString(string firmwareVersion)
        {
            byte[] versionByteArray = Util.HexStringToByteArray(ReaderConnectorService.GetFWVersionFromHexString(firmwareVersion));
            return new Version(versionByteArray[0], versionByteArray[1]);
        }

        /// <summary>
        /// Reads the BLE module version straight from Commchannel, without the select-by-AID check
        /// or a cancellation token. A first frame starting E3 01 is answered with 8C 00, and the
        /// next frame longer than two bytes is taken as the version body. The version fills
        /// FirmwareInfo, the core board info and BLECPUType. Every exception, link loss included,
        /// is swallowed, and 2.0 is returned whatever happened.
        /// </summary>
        public async Task<Version> ResumeUpgrade_BLENodeGetVersion2Command(ModuleI2CAddress.EnumType i2cAddress)
        {

            byte[] responseGetBleVersion2 = { 0x8c, 0x00};
            byte[] unprocessedSelectCommand = { 0x84, 0x00 };

            byte[] input = null; 
            byte[] inputBLE = null;
            var cancellationToken = default(CancellationToken);
            try
            {
                input = await Commchannel.GetNextCommandAsync(cancellationToken);
                if ((input[0] == 0xE3) && (input[1] == 0x01))
                {
                    try
                    {
                        await this.SendResponse(responseGetBleVersion2);
                    }
                    catch (Exception ex)
                    {
                        if (IsLinkLossException(ex))
                        {
                            throw ex;
                        }
                    }

                }
                byte[] responseBLE = null;
                inputBLE = await Commchannel.GetNextCommandAsync(cancellationToken);
                // A frame of two bytes or fewer is ignored and ReaderInfo stays unchanged.
                if ((inputBLE != null) && (inputBLE.Length > 2))
                {
                    responseBLE = inputBLE;

                }

                if (responseBLE != null)
                {
                    var responseBLE_Hex = Util.ByteArrayToHexString(responseBLE);
                    // The fixed prefix begins with the same 00 DA 73 bytes that
                    // GetCompleteResponse puts on rebuilt replies, so the frame can go through
                    // BuildArtemisMessage and Decode like one.
                    responseBLE_Hex = "00DA7300000036BD820032B682002E" + responseBLE_Hex;

                    var responseBLE_ByteArray = Util.HexStringToByteArray(responseBLE_Hex);

                    var resultBLEVersion = MessageBuilder.Create().Decode<Payload>(BuildArtemisMessage(responseBLE_ByteArray));
                    resultBLEVersion.isErrorResponseSelected();

                    ReaderInfo.FirmwareInfo.Nordic = resultBLEVersion.Response.BleModuleResponse.BleModuleResponseVersion2.Version.Version();
                    Version bleVersion = resultBLEVersion.Response.BleModuleResponse.BleModuleResponseVersion2.Version.Version();

                    CoreBoardRev resumeUpgradeBoardRev = new CoreBoardRev();
                    CoreBoardInfo resumeUpgradeBoardInfo = new CoreBoardInfo();
                    CoreBoardType coreBoardType = new CoreBoardType();

                    // The major version picks the board, always Util: 14 gives Rev6, 2 or 19 gives
                    // Rev5, 16 gives Rev7 and 15 gives Rev8. For any other major, the new rev and
                    // type objects get no value, yet they still replace HardwareInfo.CoreBoardInfo
                    // below.
                    if (bleVersion.Major.Equals(14))
                    {
                        resumeUpgradeBoardRev.Value = CoreBoardRev.EnumType.Rev6;
                        coreBoardType.Value = CoreBoardType.EnumType.Util;
                        this.ReaderInfo.HardwareInfo.BLECPUType = BLEFrontEndCPUType.EnumType.ValO;
                    }
                    else if (bleVersion.Major.Equals(2) || bleVersion.Major.Equals(19))
                    {
                        resumeUpgradeBoardRev.Value = CoreBoardRev.EnumType.Rev5;
                        coreBoardType.Value = CoreBoardType.EnumType.Util;
                        this.ReaderInfo.HardwareInfo.BLECPUType = BLEFrontEndCPUType.EnumType.NRF52;
                    }
                    else if (bleVersion.Major.Equals(16))
                    {
                        resumeUpgradeBoardRev.Value = CoreBoardRev.EnumType.Rev7;
                        coreBoardType.Value = CoreBoardType.EnumType.Util;
                        this.ReaderInfo.HardwareInfo.BLECPUType = BLEFrontEndCPUType.EnumType.ValO;
                    }
                    else if (bleVersion.Major.Equals(15))
                    {
                        resumeUpgradeBoardRev.Value = CoreBoardRev.EnumType.Rev8;
                        coreBoardType.Value = CoreBoardType.EnumType.Util;
                        this.ReaderInfo.HardwareInfo.BLECPUType = BLEFrontEndCPUType.EnumType.ValO;
                    }

                    resumeUpgradeBoardInfo.BoardRev = resumeUpgradeBoardRev;
                    resumeUpgradeBoardInfo.BoardType = coreBoardType;
                    this.ReaderInfo.HardwareInfo.CoreBoardInfo = resumeUpgradeBoardInfo;

                    // The CPU type field or the older-address rule can override the choice above.
                    // Otherwise the other CPU type is set, unless the module is at the primary
                    // address with major 14, 15 or 16.
                    if (resultBLEVersion.Response.BleModuleResponse.BleModuleResponseVersion2.isCpuTypePresent())
                    {   
                        this.ReaderInfo.HardwareInfo.BLECPUType = resultBLEVersion.Response.BleModuleResponse.BleModuleResponseVersion2.CpuType.Value;

                    }
                    else if (i2cAddress == ModuleI2CAddress.EnumType.NordicN2dicRf51822 &&
                        ReaderInfo.FirmwareInfo.Nordic < Versions.MIN_NORDIC_RF52_VERSION_SUPPORTING_I2C_SPLIT_AND_OPTIONAL_CPUTYPE_TLV)
                    {
                        this.ReaderInfo.HardwareInfo.BLECPUType = BLEFrontEndCPUType.EnumType.ValO;
                    }
                    else if (!(i2cAddress == ModuleI2CAddress.EnumType.NordicN2dic &&
                        (bleVersion.Major == 14 || bleVersion.Major == 15 || bleVersion.Major == 16)))
                    {
                        this.ReaderInfo.HardwareInfo.BLECPUType = BLEFrontEndCPUType.EnumType.NRF52;
                    }

                   

                }
            }
            catch (Exception)
            {

            }
            return new Version(2, 0);
        }

        /// <summary>
        /// forced probes again even when the state is already known. The primary address is tried
        /// first, and the older one only if that fails. BLEI2CAddress records the address that
        /// answered, or Unknown if neither did, and CanUseSnmpMessage depends on it.
        /// </summary>
        public async Task<bool> HasHwBleSupport(bool forced = false)
        {
            Log.Info(LOG_SENDER, "HasHwBleSupport");
            if (this.ReaderInfo.HardwareInfo.BLE == FeatureState.NotDetermined || forced)
            {
                var I2CMode = ModuleI2CAddress.EnumType.Unknown;
                bool result;
                try
                {

                    // This attempt has its own try, so a non-link-loss failure here still lets the
                    // older address be tried.
                    result = await BLENodeGetVersion2Command(ModuleI2CAddress.EnumType.NordicN2dic);

                    // IVV part 2 : backward compatibility support for very early pre H&F development revision
                    if (result)
                    {
                        I2CMode = ModuleI2CAddress.EnumType.NordicN2dic;
                    }
                }
                catch(Exception ex)
                {
                    if (IsLinkLossException(ex))
                    {
                        throw ex;
                    }
                    result = false;
                }

                if (!result)
                {
                    // IVV part 1 : backward compatibility support for valo-o BLE modules prior to 14.x
                    try
                    {
                        
                        result = await BLENodeGetVersion2Command(ModuleI2CAddress.EnumType.NordicN2dicRf51822);

                        if (result)
                        {
                            I2CMode = ModuleI2CAddress.EnumType.NordicN2dicRf51822;
                        }

                    }
                    catch (Exception ex)
                    {
                        if (IsLinkLossException(ex))
                        {
                            throw ex;
                        }
                        result = false;
                    }
                }

                // State and address are written together and only after both attempts; a link loss
                // in either attempt skips both writes.
                this.ReaderInfo.HardwareInfo.BLE = result ? FeatureState.HasSupport : FeatureState.NotSupported;
                this.ReaderInfo.HardwareInfo.BLEI2CAddress = I2CMode;
                return result;
            }
            else
            {
                return this.ReaderInfo.HardwareInfo.BLE == FeatureState.HasSupport;
            }
        }

        /// <summary>
        /// Probes the OSDP module node; success only means the reply is not an error.
        /// HasHwSmartModuleSupport or HasExternalComponentsSupport may already have set
        /// NotSupported, in which case no request is sent.
        /// </summary>
        public async Task<bool> HasHwOsdpSupport()
        {
            Log.Info(LOG_SENDER, "HasHwOsdpSupport");
            if (this.ReaderInfo.HardwareInfo.OSDP == FeatureState.NotDetermined)
            {
                bool result;
                try
                {
                    Payload pay = new Payload();
                    pay.OsdpModuleCommand = new OsdpModuleCommand();
                    pay.OsdpModuleCommand.OsdpModuleCommandGetVersion = new NoArgument();
                    var message = BuildMessageForExternalDevices(pay, NodeID.EnumType.OsdpModule, ModuleI2CAddress.EnumType.NordicN2dic, IsUsingUart);

                    await ReceiveInputFromReader();
                    var reply = await this.ExchangeWithGetResponse(message);

                    var replyMessage = MessageBuilder.Create().Decode<Payload>(BuildArtemisMessage(reply));

                    result = (!replyMessage.isErrorResponseSelected());
                }
                catch (Exception ex)
                {
                    if (IsLinkLossException(ex))
                    {
                        throw ex;
                    }
                    result = false;
                }
                this.ReaderInfo.HardwareInfo.OSDP = result ? FeatureState.HasSupport : FeatureState.NotSupported;
                return result;
            }
            else
            {
                return this.ReaderInfo.HardwareInfo.OSDP == FeatureState.HasSupport;
            }
        }

        /// <summary>
        /// Probes the OEM pinger node at its own I2C address. On Util boards, GetCoreVersionAsync
        /// and GetCoreBoardInfoAsync have already set NotSupported, which skips the request.
        /// </summary>
        public async Task<bool> HasHwOemPingerSupport()
        {
            Log.Info(LOG_SENDER, "HasHwOemPingerSupport");
            if (this.ReaderInfo.HardwareInfo.OemPinger == FeatureState.NotDetermined)
            {
                bool result;
                try
                {
                    Payload pay = new Payload();
                    pay.OemPingerCommand = new OEMPingerCommand();
                    pay.OemPingerCommand.OemPingerCommandGetVersion = new OEMPingerCommandGetVersion();
                    var message = BuildMessageForExternalDevices(pay, NodeID.EnumType.OemPinger, ModuleI2CAddress.EnumType.NordicN2dicRf52810, IsUsingUart);
           
                    await ReceiveInputFromReader();
                    var reply = await this.ExchangeWithGetResponse(message);

                    var replyMessage = MessageBuilder.Create().Decode<Payload>(BuildArtemisMessage(reply));

                    result = (!replyMessage.isErrorResponseSelected());
                }
                catch (Exception ex)
                {
                    if (IsLinkLossException(ex))
                    {
                        throw ex;
                    }
                    result = false;
                }
                this.ReaderInfo.HardwareInfo.OemPinger = result ? FeatureState.HasSupport : FeatureState.NotSupported;
                return result;
            }
            else
            {
                return this.ReaderInfo.HardwareInfo.OemPinger == FeatureState.HasSupport;
            }
        }

        /// <summary>
        /// Probes the UHF module node at its own I2C address; for one board type,
        /// GetCoreVersionAsync marks it NotSupported beforehand.
        /// </summary>
        public async Task<bool> HasHwUhfSupport()
        {
            Log.Info(LOG_SENDER, "HasHwUhfSupport");
            if (this.ReaderInfo.HardwareInfo.UHF == FeatureState.NotDetermined)
            {
                bool result;
                try
                {
                    Payload pay = new Payload();
                    pay.UhfModuleCommand = new UHFModuleCommand();
                    pay.UhfModuleCommand.UhfModuleCommandGetVersion = new UHFModuleCommandGetVersion();
                    var message = BuildMessageForExternalDevices(pay, NodeID.EnumType.UhfModule, ModuleI2CAddress.EnumType.NordicN2dicRf52840, IsUsingUart);
 
                    await ReceiveInputFromReader();
                    var reply = await this.ExchangeWithGetResponse(message);
                    var replyMessage = MessageBuilder.Create().Decode<Payload>(BuildArtemisMessage(reply));

                    result = (!replyMessage.isErrorResponseSelected());
                }
                catch (Exception ex)
                {
                    if (IsLinkLossException(ex))
                    {
                        throw ex;
                    }
                    result = false;
                }
                this.ReaderInfo.HardwareInfo.UHF = result ? FeatureState.HasSupport : FeatureState.NotSupported;
                return result;
            }
            else
            {
                return this.ReaderInfo.HardwareInfo.UHF == FeatureState.HasSupport;
            }
        }

        /// <summary>
        /// No request is sent. The NotSupportedException is not a link loss, so the first call
        /// records NotSupported and returns false, and later calls return that stored state.
        /// </summary>
        public async Task<bool> HasHwBioSupport()
        {
            Log.Info(LOG_SENDER, "HasHwBioSupport");
            if (this.ReaderInfo.HardwareInfo.Bio == FeatureState.NotDetermined)
            {
                bool result;
                try
                {
                    await Task.Delay(1);
                    throw new NotSupportedException();
                }
                catch (Exception ex)
                {
                    if (IsLinkLossException(ex))
                    {
                        throw ex;
                    }
                    result = false;
                }
                this.ReaderInfo.HardwareInfo.Bio = result ? FeatureState.HasSupport : FeatureState.NotSupported;
                return result;
            }
            else
            {
                return this.ReaderInfo.HardwareInfo.Bio == FeatureState.HasSupport;
            }
        }

        /// <summary>
        /// Same fixed outcome as HasHwBioSupport: no request, and NotSupported on the first call.
        /// </summary>
        public async Task<bool> HasHwLcdSupport()
        {
            Log.Info(LOG_SENDER, "HasHwLcdSupport");
            if (this.ReaderInfo.HardwareInfo.LCD == FeatureState.NotDetermined)
            {
                bool result;
                try
                {
                    await Task.Delay(1);
                    throw new NotSupportedException();
                }
                catch (Exception ex)
                {
                    if (IsLinkLossException(ex))
                    {
                        throw ex;
                    }
                    result = false;
                }
                this.ReaderInfo.HardwareInfo.LCD = result ? FeatureState.HasSupport : FeatureState.NotSupported;
                return result;
            }
            else
            {
                return this.ReaderInfo.HardwareInfo.LCD == FeatureState.HasSupport;
            }
        }

        /// <summary>
        /// Same as HasHwLcdSupport, for MagStripe.
        /// </summary>
        public async Task<bool> HasHwMagSupport()
        {
            Log.Info(LOG_SENDER, "HasHwMagSupport");
            if (this.ReaderInfo.HardwareInfo.MagStripe == FeatureState.NotDetermined)
            {
                bool result;
                try
                {
                    await Task.Delay(1);
                    throw new NotSupportedException();
                }
                catch (Exception ex)
                {
                    if (IsLinkLossException(ex))
                    {
                        throw ex;
                    }
                    result = false;
                }
                this.ReaderInfo.HardwareInfo.MagStripe = result ? FeatureState.HasSupport : FeatureState.NotSupported;
                return result;
            }
            else
            {
                return this.ReaderInfo.HardwareInfo.MagStripe == FeatureState.HasSupport;
            }
        }

        /// <summary>
        /// Same as HasHwLcdSupport, for Contact.
        /// </summary>
        public async Task<bool> HasHwContactSupport()
        {
            Log.Info(LOG_SENDER, "HasHwContactSupport");
            if (this.ReaderInfo.HardwareInfo.Contact == FeatureState.NotDetermined)
            {
                bool result;
                try
                {
                    await Task.Delay(1);
                    throw new NotSupportedException();
                }
                catch (Exception ex)
                {
                    if (IsLinkLossException(ex))
                    {
                        throw ex;
                    }
                    result = false;
                }
                this.ReaderInfo.HardwareInfo.Contact = result ? FeatureState.HasSupport : FeatureState.NotSupported;
                return result;
            }
            else
            {
                return this.ReaderInfo.HardwareInfo.Contact == FeatureState.HasSupport;
            }
        }

        /// <summary>
        /// Reads from the HfBacklight node over raw I2C, sending the single byte 0x10 with an
        /// expected reply length of 1; any non-error reply counts as present.
        /// </summary>
        public async Task<bool> HasHwLm3532Support()
        {
            Log.Info(LOG_SENDER, "HasHwLm3532Support");
            if (this.ReaderInfo.HardwareInfo.Lm3532 == FeatureState.NotDetermined)
            {
                bool result;
                try
                {
                    Payload pay = new Payload();

                    pay.I2cPeripheralRawCommand = new I2CPeripheralRawCommand();
                    pay.I2cPeripheralRawCommand.ExpectedReplyLength = 1;
                    pay.I2cPeripheralRawCommand.Data = new byte[] { 0x10 };

                    // read HFREGEN register
                    var message = BuildMessageForExternalDevices(pay, NodeID.EnumType.HfBacklight, ModuleI2CAddress.EnumType.LM3532, IsUsingUart);
                    
                    await ReceiveInputFromReader();
                    var reply = await this.ExchangeWithGetResponse(message);
                    var replyMessage = MessageBuilder.Create().Decode<Payload>(BuildArtemisMessage(reply));

                    result = (!replyMessage.isErrorResponseSelected());
                }
                catch (Exception ex)
                {
                    if (IsLinkLossException(ex))
                    {
                        throw ex;
                    }
                    result = false;
                }
                this.ReaderInfo.HardwareInfo.Lm3532 = result ? FeatureState.HasSupport : FeatureState.NotSupported;
                return result;
            }
            else
            {
                return this.ReaderInfo.HardwareInfo.Lm3532 == FeatureState.HasSupport;
            }
        }

        /// <summary>
        /// Probes the sound module through the VisualIndicator node at its I2C address; any
        /// non-error reply counts as support.
        /// </summary>
        public async Task<bool> HasHwSoundSupport()
        {
            Log.Info(LOG_SENDER, "HasHwSoundSupport");
            if (this.ReaderInfo.HardwareInfo.Sound == FeatureState.NotDetermined)
            {
                bool result;
                try
                {
                    Payload pay = new Payload();
                    pay.SoundModuleCommand = new SoundModuleCommand();
                    pay.SoundModuleCommand.SoundModuleCommandGetVersion = new SoundModuleCommandGetVersion();

                    var message = BuildMessageForExternalDevices(pay, NodeID.EnumType.VisualIndicator, ModuleI2CAddress.EnumType.NordicN2dicRf51822, IsUsingUart);
             
                    await ReceiveInputFromReader();
                    var reply = await this.ExchangeWithGetResponse(message);
                    var replyMessage = MessageBuilder.Create().Decode<Payload>(BuildArtemisMessage(reply));

                    result = (!replyMessage.isErrorResponseSelected());
                }
                catch (Exception ex)
                {
                    if (IsLinkLossException(ex))
                    {
                        throw ex;
                    }
                    result = false;
                }
                this.ReaderInfo.HardwareInfo.Sound = result ? FeatureState.HasSupport : FeatureState.NotSupported;
                return result;
            }
            else
            {
                return this.ReaderInfo.HardwareInfo.Sound == FeatureState.HasSupport;
            }
        }

        /// <summary>
        /// Decides from the core board whether external modules can exist and caches the answer in
        /// ReaderInfo.ExternalComponentsSupport. Util boards always can. For the second board type
        /// checked, Rev2 always can and other revisions can only when the slot table lists an
        /// occupied slot with modules. Any other type cannot. Link losses propagate; other failures
        /// count as no support.
        /// </summary>
        public async Task<bool> HasExternalComponentsSupport()
        {
            Log.Info(LOG_SENDER, "HasExternalComponentsSupport");
            if (this.ReaderInfo.ExternalComponentsSupport == FeatureState.NotDetermined)
            {
                bool hasExternalComponentsSupport;
                try
                {
                    var coreBoardInfo = await this.GetCoreBoardInfoAsync();

                    switch (coreBoardInfo.BoardType.Value)
                    {
                        case CoreBoardType.EnumType.Util:
                            hasExternalComponentsSupport = true;
                            break;
                        case CoreBoardType.EnumType.BlackBerry:
                            if (
                                (coreBoardInfo.BoardRev.Value == CoreBoardRev.EnumType.Rev2) 
                             )
                            {
                                hasExternalComponentsSupport = true;
                            }
                            else
                            {
                                hasExternalComponentsSupport = false;
                                
                                // The slot item is read as byte pairs: a slot type, then a byte
                                // whose top bit marks the slot occupied and whose low seven bits
                                // count connected modules. Types 3F, FE and FF are skipped.
                                // Example: 01 82 is an occupied slot with two modules and enables
                                // support, while 3F 82 does not.
                                var slotsInfoConfigurationItemData = await GetConfigurationItemValue("030107016D", true);
                                if (slotsInfoConfigurationItemData != null)
                                {
                                    for (int i = 0; i < slotsInfoConfigurationItemData.Length; i += 2)
                                    {
                                        var slotType = slotsInfoConfigurationItemData[i];
                                        var isOccupied = (slotsInfoConfigurationItemData[i + 1] & 0x80) == 0x80;
                                        var slotNbrConnectedModules = (slotsInfoConfigurationItemData[i + 1] & 0x7F);
                                        if ((slotType != 0x3F) && (slotType != 0xFE) && (slotType != 0xFF))
                                        {
                                            if ((isOccupied) && (slotNbrConnectedModules > 0))
                                            {
                                                hasExternalComponentsSupport = true;
                                            }
                                        }
                                    }
                                }
                               
                                // With no usable slot, SmartModule, BLE and OSDP are ruled out, so
                                // their probes do not contact the reader.
                                if (!hasExternalComponentsSupport)
                                {
                                    ReaderInfo.HardwareInfo.SmartModule = FeatureState.NotSupported;
                                    ReaderInfo.HardwareInfo.BLE = FeatureState.NotSupported;
                                    ReaderInfo.HardwareInfo.OSDP = FeatureState.NotSupported;
                                }
                               
                            }
                            break;
                        default:
                            hasExternalComponentsSupport = false;
                            break;
                    }
                }
                catch (Exception ex)
                {
                    if (IsLinkLossException(ex))
                    {
                        throw ex;
                    }
                    hasExternalComponentsSupport = false;
                }

                this.ReaderInfo.ExternalComponentsSupport = hasExternalComponentsSupport ? FeatureState.HasSupport : FeatureState.NotSupported;
                return hasExternalComponentsSupport;
            }
            else
            {
                return this.ReaderInfo.ExternalComponentsSupport == FeatureState.HasSupport;
            }

        }

        /// <summary>
        /// Reads one configuration item with SNMPv3 GET requests using AuthPriv, 128 bytes at a
        /// time. Each request carries the byte offset, and pages are appended until one is shorter
        /// than 128 bytes. Example: a 300-byte item takes pages of 128, 128 and 44 bytes at offsets
        /// 0, 128 and 256. One SnmpV3 object and one Payload are reused for every page.
        /// </summary>
        private async Task<byte[]> ReadConfigItem(string engineId, string username, string oid, bool isKnownToBePublicRead)
        {

            var snmpV3Read = new SnmpV3();
            snmpV3Read.EngineId = engineId;       
            snmpV3Read.Username = username;

            Payload inputPayload = new Payload();
            inputPayload.SamCommand = new SAMCommand();
            try
            {
                string result = string.Empty;
                var offset = 0;
                while (true)
                {
                   
                    // Each request is a SEQUENCE of the OID, the start offset and the page size.
                    string dataToSend = ASN1Util.BuildSequence(
                          SnmpV3.BuildOID(oid),
                          ASN1Util.BuildInteger((uint)offset),
                          ASN1Util.BuildInteger(128) // ask for 128 bytes from the offset
                    );

                    string msg = snmpV3Read.buildSnmpMessage(PDUType.GetRequest, "03000306", dataToSend, ProtocolFlags.AuthPriv);
                    inputPayload.SamCommand.SamCommandProcessSNMPMessage = Util.HexStringToByteArray(msg);

                    var commandToSAM = MessageBuilder.Create().WithRoute(NodeID.EnumType.DisplaySam, NodeID.EnumType.Mobile, NodeID.EnumType.DisplaySam).
                        Build<Payload>(inputPayload);

                    // expectErrorResponse is false, so a SAM error reply throws inside
                    // ExchangeSnmpMessage and ends in the catch below.
                    byte[] answerToSnmpMessage = await ExchangeSnmpMessage(commandToSAM, false, ErrorCode.EnumType.NonspecificError);

                    var rcvSnmpMsg = snmpV3Read.AnalyseSnmpAnswer(Util.ByteArrayToHexString(answerToSnmpMessage));

                    // this would mean there isn't anymore conf item to retrieve.
                    if ((rcvSnmpMsg.ErrorStatus != ErrorStatus.NoError) || rcvSnmpMsg.VarBinds == null || rcvSnmpMsg.VarBinds.Count == 0)
                    {
                        // On the first page this returns null, which GetConfigurationItemValue
                        // treats as no value; on later pages it returns the data gathered so far.
                        return offset > 0 ? Util.HexStringToByteArray(result) : null;
                    }
                    foreach (var vb in rcvSnmpMsg.VarBinds)
                    {
                        // Only the varbind for the requested OID is used. The match is an ordinal
                        // string comparison, so oid must use the same hex letter case that
                        // ByteArrayToHexString produces.
                        if (Util.ByteArrayToHexString(vb.Oid) == oid)
                        {
                            result += Util.ByteArrayToHexString(vb.Value);
                            // An item of exactly 128·n bytes makes one more request, which returns
                            // an empty or error page and ends the read with the data gathered.
                            if (vb.Value.Length < 128)
                            {
                                return Util.HexStringToByteArray(result);
                            }
                            // The next page starts right after the bytes received, and break
                            // ignores any further varbinds in this reply.
                            offset += vb.Value.Length;
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Link loss is rethrown. Other failures return null for items marked public-read
                // and an empty array otherwise. GetConfigurationItemValue drops a null from its
                // cache but stores an empty array.
                if (IsLinkLossException(ex))
                {
                    throw ex;
                }

                if (isKnownToBePublicRead)
                {
                    return null;
                }
                return new byte[]{ };
            }
        }

        /// <summary>
        /// Finds LinkLossException as the exception itself, as its direct inner exception, or among
        /// the flattened inner exceptions of an AggregateException and their direct inner
        /// exceptions; deeper nesting is not found. A match logs a warning and anything else logs
        /// an error, so every non-link-loss failure checked here leaves an error line.
        /// </summary>
        public bool IsLinkLossException(Exception ex)
        {
            if (ex is LinkLossException)
            {
                Log.Warning(LOG_SENDER, "Link loss");
                return true;
            }
            else if ((ex.InnerException != null) && (ex.InnerException) is LinkLossException)
            {
                Log.Warning(LOG_SENDER, "Link loss");
                return true;
            }
            else if (ex is AggregateException)
            {
                foreach (var innerEx in (ex as AggregateException).Flatten().InnerExceptions)
                {
                    if (innerEx is LinkLossException)
                    {
                        Log.Warning(LOG_SENDER, "Link loss wrapped in AggregateException");
                        return true;                        
                    }
                    else if ((innerEx.InnerException != null) && (innerEx.InnerException) is LinkLossException)
                    {
                        Log.Warning(LOG_SENDER, "Link loss wrapped in AggregateException");
                        return true;
                    }
                }
            }
            Log.Error(LOG_SENDER, "Not a linkloss exception");
            return false;
        }

        /// <summary>
        /// Asks the SAM for the key check value of the item named by the hex oid. isSigned sets the
        /// top bit of the first byte, so "0501" becomes 85 01. The pending-command read is outside
        /// the try, so its errors propagate, while exchange failures other than link loss return
        /// null.
        /// </summary>
        public async Task<byte[]> GetConfigurationItemKcv(string oid, bool isSigned = false)
        {          


            var oidByteArray = Util.HexStringToByteArray(oid);
            if (isSigned)
            {
                oidByteArray[0] = (byte)(oidByteArray[0] | 0x80);
            }

            Payload inputPayload = new Payload();
            inputPayload.SamCommand = new SAMCommand();
            inputPayload.SamCommand.SamCommandGetItemKCV = oidByteArray;

            var commandToSAM = MessageBuilder.Create().WithRoute(NodeID.EnumType.DisplaySam, NodeID.EnumType.Mobile, NodeID.EnumType.DisplaySam).
                Build<Payload>(inputPayload);
            await ReceiveInputFromReader();

            try
            {
                var answerToSnmpMessage = await ExchangeWithGetResponse(Util.HexStringToByteArray(commandToSAM));

                int offset = PayloadUtils.GetPayloadOffset(DeviceInfo.DeviceCommunicationType, answerToSnmpMessage);
                // DecodeAny reads the Payload straight from the reply bytes after the payload
                // offset, without the six-byte prefix that BuildArtemisMessage adds.
                var answer = MessageBuilder.Create().DecodeAny<Payload>(answerToSnmpMessage, offset, answerToSnmpMessage.Length - offset);

                return answer.Response.SamResponse.Value;
            }
            catch (Exception ex)
            {
                if (IsLinkLossException(ex))
                {
                    throw ex;
                }
            }
            return null;


        }

        /// <summary>
        /// Reads an item through ReadConfigItem and keeps ReaderInfo.ConfigurationItems in step: a
        /// non-null value is added or replaced, and a null one removes the key. forceRead defaults
        /// to true, so a stored value is reused only when the caller passes false. Returns the
        /// value just handled, which may be an empty array.
        /// </summary>
        public async Task<byte[]> GetConfigurationItemValue(string oid, bool isKnowntoBePublicRead, bool forceRead = true)
        {
            // The dictionary is created on first use so the lookups below never meet null;
            // SendConfigurationItemSnmpMessages does the same.
            if (this.ReaderInfo.ConfigurationItems == null)
            {
                this.ReaderInfo.ConfigurationItems = new SortedDictionary<string, ResidentOidEntry>();
            }

            ResidentOidEntry oidEntry;
            if (this.ReaderInfo.ConfigurationItems.ContainsKey(oid))
            {
                oidEntry = this.ReaderInfo.ConfigurationItems[oid];
            }
            else
            {
                oidEntry = new ResidentOidEntry(oid);
            }

            if (oidEntry.Value == null || forceRead)
            {
                oidEntry.Value = await ReadConfigItem("03010705", "03010704", oidEntry.Oid, isKnowntoBePublicRead);
            }


            if (oidEntry.Value == null)
            {
                // access denied OR operation impossible due to failure
                if (this.ReaderInfo.ConfigurationItems.ContainsKey(oid))
                {
                    this.ReaderInfo.ConfigurationItems.Remove(oid);
                }
            }
            else
            {
                if (this.ReaderInfo.ConfigurationItems.ContainsKey(oid))
                {
                    this.ReaderInfo.ConfigurationItems[oid] = oidEntry;
                }
                else
                {
                    this.ReaderInfo.ConfigurationItems.Add(oid, oidEntry);
                }

            }
            return oidEntry.Value;
        }

        /// <summary>
        /// Has the SNMP engine service encrypt the OID and value list into SNMP set messages for
        /// the reader's active engine ID, which is fetched and cached first. The suffix depends on
        /// the board revision: Rev5 and unlisted revisions share one value, Rev6 and Rev7 another,
        /// and Rev8 a third. HardwareInfo.CoreBoardInfo must already be set.
        /// </summary>
        public async Task<List<string>> GetConfigurationItemSetMessages(ISNMPEngineService microService, 
            List<OidValue> oidValueList)
        {

            var activeElbetoAdminEngineId = await this.GetActiveElbetoAdminEngineId();

            var elbetoAdminSuffix = "2B0601040181E438010104080F";
            if (ReaderInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == CoreBoardRev.EnumType.Rev5)
            {
                elbetoAdminSuffix = "2B0601040181E438010104080F";
            }
            else if (ReaderInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == CoreBoardRev.EnumType.Rev6)
            {
                elbetoAdminSuffix = "2B0601040181E4380101040814";
            }
            else if (ReaderInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == CoreBoardRev.EnumType.Rev7)
            {
                elbetoAdminSuffix = "2B0601040181E4380101040814";
            }
            else if (ReaderInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == CoreBoardRev.EnumType.Rev8)
            {
                elbetoAdminSuffix = "2B0601040181E4380101040816";
            }

            var snmpMessages =  await microService.EncryptConfigurationAsync(activeElbetoAdminEngineId, elbetoAdminSuffix, oidValueList);
            return snmpMessages;
        }

        /// <summary>
        /// Sends each SNMP message in order through ExchangeSnmpMessage; a message that fails
        /// throws, and the rest are not sent. With readBack, each item is read again and compared
        /// with its expected value over that value's length, and the first mismatch gives false.
        /// Without readBack, the written values go into the cache as if they had been read. A null
        /// message list returns false without sending.
        /// </summary>
        public async Task<bool> SendConfigurationItemSnmpMessages(List<OidValue> oidValueList, List<string> snmpMessages, bool readBack)
        {



            if (snmpMessages != null)
            {
                Log.Debug(LOG_SENDER, "SetConfigurationItemValues() => " + snmpMessages.Count.ToString() + " snmp messages received");

                foreach (var snmpMsg in snmpMessages)
                {
                    Payload inputPayload = new Payload();
                    inputPayload.SamCommand = new SAMCommand();
                    inputPayload.SamCommand.SamCommandProcessSNMPMessage = Util.HexStringToByteArray(snmpMsg);

                    var commandToSAM = MessageBuilder.Create().WithRoute(NodeID.EnumType.DisplaySam, NodeID.EnumType.Mobile, NodeID.EnumType.DisplaySam).
                        Build<Payload>(inputPayload);


                    var snmpOut = await ExchangeSnmpMessage(commandToSAM, false, ErrorCode.EnumType.NonspecificError);
                    Log.Debug(LOG_SENDER, "snmp output message:" + Util.ByteArrayToHexString(snmpOut));
                }


                bool errorFree = true;

                if (readBack)
                {
                    foreach (var oidValue in oidValueList)
                    {
                        var valueToMatch = Util.HexStringToByteArray(oidValue.Value);
                        var outputValue = await GetConfigurationItemValue(oidValue.OID, true);
                        if (!Util.Compare(valueToMatch, 0, outputValue, 0, valueToMatch.Length))
                        {
                            errorFree = false;
                            break;
                        }
                    }
                }
                else
                {
                    if (this.ReaderInfo.ConfigurationItems == null)
                    {
                        this.ReaderInfo.ConfigurationItems = new SortedDictionary<string, ResidentOidEntry>();

                    }

                    foreach (var oidValue in oidValueList)
                    {

                        if (this.ReaderInfo.ConfigurationItems.ContainsKey(oidValue.OID))
                        {
                            var dicValue = this.ReaderInfo.ConfigurationItems[oidValue.OID];
                            dicValue.Value = Util.HexStringToByteArray(oidValue.Value);
                            this.ReaderInfo.ConfigurationItems[oidValue.OID] = dicValue;
                        }
                        else
                        {
                            var dicValue = new ResidentOidEntry(oidValue.OID);
                            dicValue.Value = Util.HexStringToByteArray(oidValue.Value);
                            this.ReaderInfo.ConfigurationItems.Add(oidValue.OID, dicValue);

                        }

                    }
                }

                return errorFree;
            }
            else
            {
                return false;
            }
        }

        public Task<bool> EstablishConnection()
        {
            return Commchannel.EstablishConnectionAsync(DeviceInfo);
        }

        public Task<bool> EstablishConnection(bool IsReadBLEModuleVersion)
        {
            // Updated for code for BLE Read Module Version
            return Commchannel.EstablishConnectionAsync(DeviceInfo, IsReadBLEModuleVersion);
        }

        /// <summary>
        /// immediate is passed to the channel; ReceiveInputFromReader passes true when it drops a
        /// legacy link.
        /// </summary>
        public Task<bool> ReleaseConnection(bool immediate = false)
        {
            return Commchannel.ReleaseConnectionAsync(immediate);
        }

        public Task<bool> WaitForSelfDisconnect()
        {
            return Commchannel.WaitForSelfDisconnect(DeviceInfo);
        }

        /// <summary>
        /// Connects and reads the reader's opening command to learn its mode, retrying until a
        /// recognised state is found. Serial ports return ReadyForSerialAccess as soon as they
        /// connect. Otherwise the first command must be E3 02, taken as BLE special mode, or a
        /// select whose AID ReaderStateAnalyzer recognises. Other commands are answered with 6F00
        /// or 6A82 and the loop waits again. The state found sets IsUsingPassThrough and
        /// IsLegacyReader.
        /// </summary>
        public async Task<ReaderState> WaitForReaderStateNotificationAsync(CancellationToken token)
        {
            // The 30-second limit and the caller's token are combined but checked only at the top
            // of each attempt, so a wait already in progress is not cut short. The resulting
            // OperationCanceledException then leaves the method.
            var timeoutCancellationTokenSource = new CancellationTokenSource(30000);
            using (var linkedTokenSource = CancellationTokenSource.CreateLinkedTokenSource(token, timeoutCancellationTokenSource.Token)) 
            {
                while (true)
                {
                    linkedTokenSource.Token.ThrowIfCancellationRequested();

                    try
                    {
                        // A failed connect is released quietly and retried at once; only the check
                        // at the top of the loop bounds these retries.
                        var link = await EstablishConnection();
                        if (!link)
                        {
                            await ReleaseConnection(); // release silently
                            continue;
                        }

                        // Serial links are not checked for an opening command, and the mode flags
                        // stay as they were.
                        if (DeviceInfo.DeviceCommunicationType == DeviceCommunicationType.SERIALPORT)
                        {
                            return ReaderState.ReadyForSerialAccess;

                        }

                        Log.Info(LOG_SENDER, "connection established, let's wait for input data from reader");
                        byte[] inputFromReader = null;

                        // Each attempt waits at most 6 seconds for the first command. On timeout
                        // the connection is released, inputFromReader stays null and a new attempt
                        // starts.
                        var tokenSource = new CancellationTokenSource(6000);
                        try
                        {

                            // throwOnSelectByAid is false because a select is exactly what is
                            // expected here.
                            var getInputFromReaderTask = ReceiveInputFromReader(false, tokenSource.Token);

                            await getInputFromReaderTask;

                            Log.Debug(LOG_SENDER, "getInputFromReaderTask state change");
                            if (!getInputFromReaderTask.IsCompleted)
                            {
                                Log.Warning(LOG_SENDER, "getInputFromReaderTask is not completed");
                                continue;
                            }
                            Log.Debug(LOG_SENDER, "getInputFromReaderTask state completed");

                            if (getInputFromReaderTask.IsFaulted)
                            {
                                Log.Warning(LOG_SENDER, "getInputFromReaderTask => FAULTED");
                                continue;
                            }

                            // An empty command cannot be classified, so the loop waits again.
                            if (getInputFromReaderTask.Result.Length == 0)
                            {
                                Log.Warning(LOG_SENDER, "getInputFromReaderTask => getInputFromReaderTask =>  inputByteArrayFromReader.Length is EMPTY so retrying again");
                                continue;
                            }
                            inputFromReader = getInputFromReaderTask.Result;

                        }
                        catch (OperationCanceledException)
                        {
                            Log.Warning(LOG_SENDER, "ReceiveInputFromReader timed out !");
                            await ReleaseConnection();
                        }
                        finally
                        {
                            tokenSource.Dispose();
                        }
                        
                        if (inputFromReader == null)
                        {
                            Log.Warning(LOG_SENDER, "getInputFromReaderTask => empty result or failed !");
                            continue;
                        }

                        ReaderState readerState = ReaderState.UnknownAID;
                        if (inputFromReader[0] == 0xE3 && inputFromReader[1] == 0x02)
                        { //case D0 : Special case when BLE Core enters an inspection mode... no select is sent by mobile
                            readerState = ReaderState.BLEExtInBleSpecilMode;
                        }
                        else
                        {
                            // Byte 1 is INS; only 0xA4, SELECT, is accepted as an opening command.
                            if (inputFromReader[1] != 0xA4)
                            {
                                Log.Warning(LOG_SENDER, "getInputFromReaderTask => NOT select received");
                                await SendResponse(Constants.ISO7816.RESPONSE_6F00);
                                continue;
                            }

                            Log.Info(LOG_SENDER, "getInputFromReaderTask => select received");

                            // The AID is taken from offset 5, with its length from byte 4, the Lc
                            // of the select.
                            readerState = ReaderStateAnalyzer.AnalyseAID(DeviceInfo.DeviceCommunicationType, inputFromReader, 5, inputFromReader[4]);
                        }

                        if (readerState == ReaderState.UnknownAID)
                        {
                            Log.Warning(LOG_SENDER, "AID not recognized !");
                            await SendResponse(Constants.ISO7816.RESPONSE_6A82); // file not found
                            continue;
                        }

                        // The two boot-load states turn pass-through on but keep IsLegacyReader as
                        // it was; states not listed leave both flags unchanged.
                        switch (readerState)
                        {
                            case ReaderState.BleCoreBootloadMode:
                                IsUsingPassThrough = true;
                                break;

                            case ReaderState.SamBootloadMode:
                                IsUsingPassThrough = true;
                                break;

                            case ReaderState.BleUartLegacyPassThrough:
                                IsLegacyReader = true; // really nowdays refers to pre S10
                                IsUsingPassThrough = true;
                                break;

                            case ReaderState.BleUartPassThrough:
                                IsLegacyReader = false;
                                IsUsingPassThrough = true;
                                break;

                            case ReaderState.NfcPassThrough:
                                IsLegacyReader = false;
                                IsUsingPassThrough = true;
                                break;

                            case ReaderState.MobileSeosAdminCardOperation:
                                IsLegacyReader = false;
                                IsUsingPassThrough = false;
                                break;

                            case ReaderState.MobileSeosAdminCardOperationPostReset:
                                IsLegacyReader = false;
                                IsUsingPassThrough = false;
                                break;
                            case ReaderState.MobileSeosAdminCardAuthentication:
                            case ReaderState.StandardSeosAuthentication:
                            case ReaderState.BLEExtInBleSpecilMode:
                                IsLegacyReader = false;
                                IsUsingPassThrough = false;
                                break;


                        }

                        Log.Info(LOG_SENDER, "Identified reader state: {0}", readerState);
                        return readerState;
                    }
                    catch (Exception ex)
                    {
                        // Link losses are swallowed and the loop reconnects; any other exception
                        // is logged and rethrown.
                        if (!IsLinkLossException(ex))
                        {
                            Log.Exception(LOG_SENDER, ex);
                            throw ex;
                        }
                    }
                }
            }
          
        }

        /// <summary>
        /// Reads the product serial number item once and caches it as UTF-8 text; force only
        /// matters for that first read. A null read makes the decoding line throw instead of
        /// caching anything.
        /// </summary>
        async public Task<String> GetProductSerialNumberAsync(bool force = true)
        {
            if (Log != null ) { 
                Log.Info(LOG_SENDER, "GetProductSerialNumberAsync");
            }
            if (ReaderInfo.ProductSerialNumberOidReaderValue == null ) 
            {                
                var output = await GetConfigurationItemValue("0301070109", true, force);
                ReaderInfo.ProductSerialNumberOidReaderValue = Encoding.UTF8.GetString(output, 0, output.Length);
            }

            return ReaderInfo.ProductSerialNumberOidReaderValue;
        }

 
    }
}
