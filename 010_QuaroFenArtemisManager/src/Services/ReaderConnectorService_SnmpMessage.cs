/*
 * Sends an SNMP request, already wrapped as a routed hex message, through ExchangeWithGetResponse
 * and turns the decoded reply into the SAM's response bytes or an exception, mapping
 * authentication and chaining failures to ConfigurationServiceException.
 */
using System;
using System.Security;
using System.Threading.Tasks;

using Newtonsoft.Json;
using Plugin.CommunicationChannel.Abstractions;
using Plugin.Logging.Abstractions;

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
using QuaroFen.SDI.SnmpV3.Helpers;
using QuaroFen.ArtemisManager.Exceptions;
using QuaroFen.Asn1.Messaging.Artemis.GeneratedFiles;

namespace QuaroFen.ArtemisManager.Services
{
    public partial class ReaderConnectorService : IReaderConnectorService
    {
        /// <summary>
        /// Byte 2 of msg (hex characters 4 and 5) equal to 00 means no reply is expected, and null
        /// is returned. With expectErrorResponse the caller wants a SAM error and gets its Data
        /// when the code equals expectedErrorCode; any other code throws.
        /// </summary>
        public async Task<byte[]> ExchangeSnmpMessage(string msg, bool expectErrorResponse = false, ErrorCode.EnumType expectedErrorCode = ErrorCode.EnumType.NonspecificError)
        {

            var expectAnswer = msg.Substring(4, 2) != "00";

            await ReceiveInputFromReader();

            byte[] response;
            try
            {
                response = await ExchangeWithGetResponse(Util.HexStringToByteArray(msg), false);
            }
            catch (SecurityException)
            {
                // The SecurityException comes from GetCompleteResponse when the SAM rejects the
                // command for failed SNMP authentication.
                throw new ConfigurationServiceException(ConfigurationServiceStatus.AUTHENTICATION_FAILED);
            }
            catch (Exception ex)
            {
                if (ex.Message == "Invalid get response")
                {
                    throw new ConfigurationServiceException(ConfigurationServiceStatus.INVALID_GET_RESPONSE);
                }
                else 
                {
                    throw ex;
                }                           
            }
            if (expectAnswer)
            {

                // Decoded through BuildArtemisMessage, so from the payload offset with six zero
                // bytes in front.
                Payload receivedArtemisPayload = MessageBuilder.Create().Decode<Payload>(this.BuildArtemisMessage(response));

                if (!expectErrorResponse)
                {
                    if (receivedArtemisPayload.isErrorResponseSelected())
                    {

                        var errorCode = receivedArtemisPayload.ErrorResponse.ErrorCode.Value;

                        Log.Error(LOG_SENDER, "Failed exchange of SNMP message with errorCode : " + errorCode.GetDescription());

                       
                        // This SecurityException is thrown outside the try above, so callers
                        // receive it as is rather than as a ConfigurationServiceException.
                        if (errorCode == ErrorCode.EnumType.AuthenticationFailed) {
                            throw new SecurityException(string.Format("Invalid Snmp Authentication", new Object[] { }));
                        }
                        else {
                            throw new Exception(errorCode.GetDescription());    
                        }
                                                
                    }
                    else
                    {
                        return receivedArtemisPayload.Response.SamResponse.Value;
                    }
                }
                else
                {
                    if (receivedArtemisPayload.ErrorResponse.ErrorCode.Value == expectedErrorCode )
                    {
                        return receivedArtemisPayload.ErrorResponse.Data;
                    }
                    else
                    {
                        var msgError = string.Format("Unexpected error {0} - {1}", receivedArtemisPayload.ErrorResponse.ErrorCode.Value, Util.ByteArrayToHexString(receivedArtemisPayload.ErrorResponse.Data));
                        Log.Error(LOG_SENDER, msgError);
                        throw new Exception(msgError);
                    }
                }
            }
            else
            {
                return null;
            }
        }
    }
}
