/*
 * Sends one request to the reader and, when a reply is expected, collects it through
 * GetCompleteResponse. Serial-port links get a plain length and CRC frame and a raw read. Other
 * links send the request as a reply ending in a status word, add UART framing when IsUsingUart
 * holds, and split frames longer than m_maxDeviceToReaderPduLength into chained chunks.
 */
using System;
using Newtonsoft.Json;
using Plugin.CommunicationChannel.Abstractions;
using Plugin.Logging.Abstractions;
using System.Threading.Tasks;
using Plugin.BLE.Abstractions.EventArgs;
using Plugin.BLE.Abstractions.Exceptions;
using QuaroFen.SDI.SnmpV3;
using QuaroFen.Asn1.Messaging.Artemis;
using QuaroFen.Asn1.Messaging.Artemis.Support;
using QuaroFen.Asn1;
using QuaroFen.Asn1.ConfigurationItems;
using QuaroFen.ArtemisManager.Models;
using QuaroFen.ArtemisManager.Interfaces;
using QuaroFen.ArtemisManager.Extensions;
using QuaroFen.ArtemisManager.Helpers;
using QuaroFen.ArtemisManager.Resources;
using QuaroFen.Asn1.Messaging.Artemis.GeneratedFiles;
using QuaroFen.SDI.SnmpV3.Helpers;

namespace QuaroFen.ArtemisManager.Services
{
    public partial class ReaderConnectorService : IReaderConnectorService
    {
        /// <summary>
        /// Decides whether an answer is expected, frames the command for the link type and sends
        /// it. A null command is sent as an empty one. The returned bytes come from
        /// ReceiveDataAsync on serial links and from GetCompleteResponse elsewhere.
        /// </summary>
        public async Task<byte[]> ExchangeWithGetResponse(byte[] commandToSAM, bool skipGetResponse = false)
        {
            byte[] response = null;
            // be pessimistic by default
            bool expectAnswer = true;

            if (commandToSAM == null)
            {
                commandToSAM = new byte[0];
            }
            // Only messages in the fixed APDU layout (longer than 8 bytes, first byte 0x44, bytes
            // 3 to 5 zero, with byte 4 also allowed to be 0xFF) decide from P1, where non-zero
            // means a reply is expected. All other messages keep the default. skipGetResponse
            // overrides both.
            if ((commandToSAM.Length > 8) && (commandToSAM[3] == 0)
                && ((commandToSAM[4] == 0) || (commandToSAM[4] == 255)) && (commandToSAM[5] == 0) && (commandToSAM[0] == 0x44)){

                expectAnswer = (commandToSAM[2] != 0);
            }
            if (skipGetResponse)
            {
                expectAnswer = false;
            }

            // Serial frame: the command length as two big-endian bytes, the command, then a CRC16
            // over both. No status word is added and the reply is returned unprocessed. A 10-byte
            // command becomes a 14-byte frame starting 00 0A.
            if (DeviceInfo.DeviceCommunicationType == DeviceCommunicationType.SERIALPORT)
            {
                var output = new byte[2 + commandToSAM.Length + 2];

                output[0] = (byte)(commandToSAM.Length >> 8);
                output[1] = (byte)commandToSAM.Length;
                Array.Copy(commandToSAM, 0, output, 2, commandToSAM.Length);

                var crc16 = Crc16.Compute(0, output, 0, 2 + commandToSAM.Length);
                
                Util.SetUInt16(output, 2 + commandToSAM.Length, crc16);

                await Commchannel.SendDataAsync(output);

                if (expectAnswer)
                {
                    response = await Commchannel.ReceiveDataAsync();
                }
                return response;
            }
            else
            {
                try
                {   

                    // The status word closes the frame: 9200 only when no reply is expected and
                    // SetNextMessageAsLast was called, 9000 otherwise.
                    ushort statusWordToSAM = 0x9000;
                    int statusWordSize = 2;
                    if (expectAnswer)
                    {
                        statusWordToSAM = 0x9000;
                    }
                    else
                    {
                        if (this.m_nextOutgoingMessageIsLast)
                        {
                            statusWordToSAM = 0x9200;
                        }
                        else
                        {
                            statusWordToSAM = 0x9000;
                        }
                    }


                    // depending on answer expectation we would use either 90 00 or 92 00
                    byte[] preparedCommandToSAM;
                    // UART framing mirrors what GetCompleteResponse checks in replies: length
                    // prefix, command and a CRC16 over both, with the status word placed after the
                    // CRC and outside it.
                    if (IsUsingUart)
                    {
                        preparedCommandToSAM = new byte[2 + commandToSAM.Length + 2 + statusWordSize]; // first word for length + last word for crc + last word for statusWord
                        preparedCommandToSAM[0] = (byte)(commandToSAM.Length >> 8);
                        preparedCommandToSAM[1] = (byte)commandToSAM.Length;
                        Array.Copy(commandToSAM, 0, preparedCommandToSAM, 2, commandToSAM.Length);

                        var crc16 = Crc16.Compute(0, preparedCommandToSAM, 0, 2 + commandToSAM.Length);

                        Util.SetUInt16(preparedCommandToSAM, 2 + commandToSAM.Length, crc16);
                    }
                    else
                    {
                        preparedCommandToSAM = new byte[commandToSAM.Length + statusWordSize];
                        Array.Copy(commandToSAM, 0, preparedCommandToSAM, 0, commandToSAM.Length);
                    }
                    Util.SetUInt16(preparedCommandToSAM, preparedCommandToSAM.Length - 2, statusWordToSAM); 

                    if (preparedCommandToSAM.Length <= m_maxDeviceToReaderPduLength) // no command chaining
                    {
                        if (expectAnswer)
                        {
                            await Commchannel.SendDataAsync(preparedCommandToSAM);
                            response = await GetCompleteResponse();
                            Log.DebugCom(LOG_SENDER, "response = {0}", response);
                        }
                        else
                        {
                            await Commchannel.SendDataAsync(preparedCommandToSAM);
                        }
                    }
                    else // command chaining
                    {

                        // handle mobile chaining

                        int startOffset = 0;

                        // remainingLen leaves out the final status word. Each full chunk carries
                        // max minus 2 bytes of the frame plus 6100, and the reader must answer
                        // each one with a command whose INS is C0 before the next goes out.
                        // Example: max 1024 and a 2500-byte frame give bytes 0 to 1021 and 1022 to
                        // 2043, each with 6100, then a last chunk of the 456 bytes from 2044,
                        // status word included.
                        int remainingLen = preparedCommandToSAM.Length - statusWordSize;

                        while (remainingLen + statusWordSize > m_maxDeviceToReaderPduLength)
                        {
                            byte[] commandChunkToSAMwithCommands = new byte[m_maxDeviceToReaderPduLength];
                            Array.Copy(preparedCommandToSAM, startOffset, commandChunkToSAMwithCommands, 0, m_maxDeviceToReaderPduLength - statusWordSize);

                            Util.SetUInt16(commandChunkToSAMwithCommands, m_maxDeviceToReaderPduLength - statusWordSize, 0x6100);

                            startOffset += m_maxDeviceToReaderPduLength - statusWordSize;
                            remainingLen -= m_maxDeviceToReaderPduLength - statusWordSize;

                            await Commchannel.SendDataAsync(commandChunkToSAMwithCommands);

                            response = await ReceiveInputFromReader();
                            if (response == null || response.Length < 2 || response[1] != 0xC0)
                            {
                                // ExchangeSnmpMessage matches this exact message text to report
                                // INVALID_GET_RESPONSE, so changing the text breaks that mapping.
                                throw new Exception("Invalid get response");
                            }
                        }

                        // then send the remaining
                        var commandLastChunkToSAM = new byte[remainingLen + statusWordSize];
                        Array.Copy(preparedCommandToSAM, startOffset, commandLastChunkToSAM, 0, remainingLen + statusWordSize);
                        remainingLen = 0;

                        if (expectAnswer)
                        {
                            await Commchannel.SendDataAsync(commandLastChunkToSAM);
                            response = await GetCompleteResponse();
                            Log.DebugCom(LOG_SENDER, "response = {0}", response);
                        }
                        else
                        {
                            await Commchannel.SendDataAsync(commandLastChunkToSAM);
                        }
                    }
                    return response;
                }
                finally
                {
                    // Runs even when sending or reading throws, so the last-message choice never
                    // reaches the next exchange.
                    this.m_nextOutgoingMessageIsLast = false;
                }
            }
        }
    }
}
