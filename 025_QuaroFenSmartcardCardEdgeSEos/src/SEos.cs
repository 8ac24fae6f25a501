/*
 * Runs an SEos card application through either a PC/SC reader or an Artemis RFID reader: selecting
 * the application and its files, two-pass authentication, application management, and reading and
 * writing data objects. Public commands build a hex header and data string and pass it to the
 * header-plus-data Transmit. That method wraps the data through the crypto provider when a session
 * is established, splits payloads over 255 bytes into chained pieces, and unwraps the reply. The
 * raw Transmit then dispatches to the reader type and splits off the status word. Any status other
 * than 9000 goes to CheckResponse, which always throws SEosException. The transmit interface and
 * the crypto provider's session state are shared by every command, and Dispose ends the PC/SC
 * transaction begun in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Org.BouncyCastle.Utilities.Encoders;
using QuaroFen.Asn1.Messaging.Artemis;
using QuaroFen.Asn1.Messaging.Artemis.Support;
using QuaroFen.Smartcard.Discovery;
using QuaroFen.Smartcard.PCSC;
using QuaroFen.Smartcard.Reader;
using QuaroFen.Smartcard.Reader.Artemis;
using System.Diagnostics;

namespace QuaroFen.Smartcard.CardEdge.SEos
{
    /// <summary>
    /// Holds one reader connection for its lifetime; for PC/SC the card stays inside a transaction
    /// from construction until Dispose.
    /// </summary>
    public class SEos : IDisposable
    {
        #region Constants

        public const string RID = "A000000440";
        public const string PIX = "0001010001";
        /// <summary>
        /// The 5-byte RID and 5-byte PIX make a 10-byte AID of 20 hex characters.
        /// </summary>
        public const string AID = RID + PIX;
        /// <summary>
        /// SELECT by name with P1=04: the Lc is the AID byte count, 20/2 = 10, giving "0A",
        /// followed by the AID and a trailing Le of 00.
        /// </summary>
        private static readonly string SELECT_AID_APDU = "00A40400" + (AID.Length / 2).ToString("X2") + AID + "00";

        #endregion

        #region Fields

        /// <summary>
        /// The transmit interface.
        /// </summary>
        private ITransmit m_transmitInterface;
        /// <summary>
        /// Indicates wether we created the transmit interface.
        /// </summary>
        private bool m_iOwnTheTransmitInterface;
        /// <summary>
        /// The protocol of the selected PICC (RFID Reader only: ISO14/ISO15).
        /// </summary>
        private Asn1.Messaging.Artemis.FrameProtocol.EnumType m_protocol;
        /// <summary>
        /// Indicates wether we are disposed.
        /// </summary>
        private bool m_isDisposed;

        /// <summary>
        /// The crypto provider.
        /// </summary>
        private ISEosCryptoProvider m_cryptoProvider;

        #endregion

        #region Constructors

        private SEos()
        {
        }

        /// <summary>
        /// The main constructor that the others chain to; any transmit type other than PCSC or
        /// ArtemisReader is rejected with NotSupportedException before the object can be used.
        /// </summary>
        public SEos(ITransmit transmitInterface, PICCInfo selectedPICC)
            : this()
        {
            m_transmitInterface = transmitInterface;
            if (selectedPICC != null)
            {
                // The PICC protocol byte is mapped to the Artemis frame protocol enum by its tag
                // value.
                m_protocol = MessageBuilder.GetEnumFromTag<Asn1.Messaging.Artemis.FrameProtocol.EnumType>((byte)selectedPICC.Protocol);
            }
            else
            {
                // With no PICC given, the protocol defaults to ISO15.
                m_protocol = Asn1.Messaging.Artemis.FrameProtocol.EnumType.ISO15;
            }

            // A PC/SC connection starts a transaction here, which Dispose later ends by unpowering
            // the card.
            if (m_transmitInterface is PCSC.PCSC)
            {
                // begin pcsc transaction
                ((PCSC.PCSC)m_transmitInterface).BeginCommunicationTransaction();
            }
            else if (m_transmitInterface is ArtemisReader)
            {
                // nothing to do here
            }
            else
            {
                throw new NotSupportedException();
            }
        }

        public SEos(ArtemisReader reader, PICCInfo selectedPICC)
            : this((ITransmit)reader, selectedPICC)
        {
        }

        public SEos(ArtemisReader reader)
            : this(reader, null)
        {
        }

        /// <summary>
        /// Opens its own exclusive T=1 PC/SC connection to the named reader, so this instance is
        /// responsible for disposing it.
        /// </summary>
        public SEos(string reader)
            : this(new PCSC.PCSC(reader, PCSC.ShareMode.SCARD_SHARE_EXCLUSIVE, PCSC.ProtocolType.SCARD_PROTOCOL_T1))
        {
            // Set after the chained constructor has already begun the transaction, so if that
            // constructor throws, the flag is never set.
            m_iOwnTheTransmitInterface = true;
        }

        public SEos(PCSC.PCSC pcsc)
            : this(pcsc, null)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Optional; when null, commands go out unprotected. Authenticate and the first
        /// ApplicationManagementRequest overload require it to be assigned.
        /// </summary>
        public ISEosCryptoProvider CryptoProvider
        {
            get { return m_cryptoProvider; }
            set { m_cryptoProvider = value; }
        }

        #endregion

        #region Private setters/getters

        /// <summary>
        /// Check if response has an error.
        /// </summary>
        /// <param name="statusWord"></param>
        /// <exception cref="SEosException" />
        private void CheckResponse(string statusWord)
        {
            ushort swValue;
            // The status word is parsed as hex, for example "6A82" becomes 0x6A82. If parsing
            // fails, swValue stays 0 and is looked up like any other value.
            ushort.TryParse(statusWord, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out swValue);
            // A value defined in SEosStatus throws the typed exception, which carries the enum's
            // description. Any other value throws with the raw status text. Either way the method
            // never returns normally.
            if (Enum.IsDefined(typeof(SEosStatus), swValue))
            {
                throw new SEosException((SEosStatus) swValue);
            }

            throw new SEosException(String.Format("SEosException with StatusWord: ({0})", statusWord));
        }

        #endregion

        #region Card Edge SEOS Commands

        /// <summary>
        /// Select By AID
        /// </summary>
        /// <returns></returns>
        public string SelectByAID()
        {
#pragma warning disable 219
            // Bug #5510: mifare desfire bug workaround starts here
            string selectResponse;
            string sw;
            string recoveryResponse;
            // Recovery cycle: when SELECT answers 6F00, the version is read and a SET PARAMETERS
            // command is sent. The cycle repeats as long as SELECT keeps returning 6F00 and both
            // recovery commands return 9000.
            do
            {
                sw = Transmit(SELECT_AID_APDU, out selectResponse);
                if (sw == "9000")
                {
                    // Success returns the select response data with the status word already
                    // removed.
                    return selectResponse;
                }

                if (sw != "6F00")
                {
                    // Any status other than 9000 or 6F00 leaves the loop and is raised by
                    // CheckResponse.
                    break;
                }

                // get the sw from GET DATA (PICC version)
                string picc;
                sw = Transmit("9060000000", out picc);
                if (sw != "9000")
                {
                    break;
                }

                // The version response must hold at least two bytes, or this indexing throws.
                byte hardwareType = Util.HexStringToByteArray(picc)[1];

                // try to recover card using SET PARAMETERS
                const string specificSetParameters = "0200000001000000";
                // Lc is the 8-byte parameter block, so the length field becomes "08".
                string specificSetParametersAPDU = "9060000000" + (specificSetParameters.Length / 2).ToString("X2") + specificSetParameters;
                sw = Transmit(specificSetParametersAPDU, out recoveryResponse);
                Debug.WriteLine(string.Format("SET PARAMETERS {0}", sw));
            }
            while (sw == "9000");
            // Bug #5510: mifare desfire bug workaround ends here

            CheckResponse(sw);
            // Reached only when the loop ends on 9000, and the loop only ends that way through the
            // early return above. CheckResponse throws in every other case.
            return selectResponse;
        }

        /// <summary>
        /// Select the global DF without performing selection cryptogram computation
        /// </summary>
        public void SelectGlobalDF()
        {
            // Sends the same SELECT as SelectByAID but without the 6F00 recovery cycle, and does
            // not pass the response to the crypto provider.
            string sw = Transmit(SELECT_AID_APDU);
            if (sw != "9000")
            {
                CheckResponse(sw);
            }
        }

        /// <summary>
        /// Select GDF (Global DF)
        /// </summary>
        /// <param name="referenceDataQualifier"></param>
        /// <exception cref="SEosException"></exception>
        public string SelectGDF(SEosKeyID referenceDataQualifier)
        {
            string GDFMetadata;
            // The key reference byte is written as two hex digits; for example, a key id of 0x01
            // becomes "01".
            string sw = Transmit("00A4000400" + ((byte)referenceDataQualifier).ToString("X2") + "00",
                                 out GDFMetadata);
            if (sw != "9000")
            {
                CheckResponse(sw);
            }

            if (CryptoProvider != null)
            {
                // The GDF has no OID, so the provider receives an empty OID along with the
                // returned metadata.
                CryptoProvider.ProcessSelectWithPrivacyResponse(referenceDataQualifier, String.Empty, GDFMetadata);
            }

            return GDFMetadata;
        }

        /// <summary>
        /// Select ADF (Application DF)
        /// </summary>
        /// <param name="referenceDataQualifier"></param>
        /// <param name="oids"></param>
        /// <exception cref="SEosException"></exception>
        public string SelectADF(SEosKeyID referenceDataQualifier, params string[] oids)
        {
            string oid = String.Empty;

            // Multiple OIDs are sent as one concatenated hex string. An empty params array gives
            // an empty OID and an Lc of "00".
            foreach (string item in oids)
            {
                oid += item;
            }

            string ADFMetaData;
            // Lc is the combined OID byte count; for example, one 8-byte OID (16 hex characters)
            // gives "08".
            string sw = Transmit("00A40004" + ((byte)referenceDataQualifier).ToString("X2") +
                                   (oid.Length / 2).ToString("X2") + oid + "00",
                                 out ADFMetaData);
            if (sw != "9000")
            {
                CheckResponse(sw);
            }

            if (CryptoProvider != null)
            {
                // The concatenated OID and the returned metadata go to the provider so it can
                // process the selection for later secure messaging.
                CryptoProvider.ProcessSelectWithPrivacyResponse(referenceDataQualifier, oid, ADFMetaData);
            }

            return ADFMetaData;
        }

        public void ApplicationManagementRequest(string ADFOid, string diversifier, bool isNistSP800_108, string getDataAccessList, string putDataAccessList, List<SEosPrivacyKeyObject> privacykeyObjects, List<SEosAuthenticationKeyObject> authenticationkeyObjects, string ADFMetaData, params string[] userDataObjects)
        {
            // Both checks run before anything is sent, so no partial request reaches the card
            // without a session.
            if (CryptoProvider == null)
            {
                throw new InvalidOperationException(@"A SEos crypto provider must be assigned.");
            }
            if (!CryptoProvider.IsSessionEstablished)
            {
                throw new InvalidOperationException(@"A SEos session must be established previously.");
            }

            string AMR;
            string secureMessagingHeader = "E2E00000";
            // The provider builds the protected request body and may rewrite the header through
            // the ref argument; the chaining loop and the final send both use the updated header.
            string AMRapdu = CryptoProvider.PreparSecureAMR(ADFOid, diversifier, isNistSP800_108, getDataAccessList, putDataAccessList, privacykeyObjects, authenticationkeyObjects, ADFMetaData, ref secureMessagingHeader, userDataObjects);

            // AMRs that exceed 255 bytes must use INS’E2’ and then be chained to the final AMR which must use INS’E0’.
            while (AMRapdu.Length / 2 > 255)
            {
                // INS, for Application Management Request chaining to be continued, it shall be equal to "E2"
                byte[] header = Util.HexStringToByteArray(secureMessagingHeader);
                // Setting 0x10 in the first header byte marks every piece except the last as a
                // chained piece.
                header[0] |= 0x10;
                string secureMessagingHeaderE2 = Util.ByteArrayToHexString(header);

                // Each chained piece is exactly 255 bytes: 510 hex characters with an Lc of FF.
                // This goes through the raw Transmit, so no second Wrap is applied to the body the
                // provider already built.
                string sw = Transmit(secureMessagingHeaderE2 + "FF" + AMRapdu.Substring(0, 510));
                if (sw == "9000")
                {
                    // For example, a 600-byte body is sent as two 255-byte chained pieces, and the
                    // remaining 90 bytes go in the final command below.
                    AMRapdu = AMRapdu.Remove(0, 510);
                }
                else
                {
                    AMR = String.Empty;
                    if (sw != "9000")
                    {
                        CheckResponse(sw);
                    }
                }
            }

            string statusWord;
            if (AMRapdu.Length / 2 > 0)
            {
                // The final piece uses the unmodified header, an Lc of its byte count (90 bytes
                // gives "5A") and an Le of 00.
                statusWord = Transmit(secureMessagingHeader + (AMRapdu.Length / 2).ToString("X2") + AMRapdu + "00", out AMR);
            }
            else
            {
                statusWord = Transmit(secureMessagingHeader + "00", out AMR);
            }
            // An error status with no body cannot be unwrapped, so it is raised directly. An error
            // status that comes with a body is still unwrapped, and the status word inside it is
            // the one checked.
            if (statusWord != "9000" && AMR.Length == 0)
            {
                CheckResponse(statusWord);
            }

            // The status word that decides success comes from the unwrapped response, not from the
            // transport.
            statusWord = CryptoProvider.UnWrap(AMR, out AMR);
            if (statusWord != "9000")
            {
                CheckResponse(statusWord);
            }
        }

        /// <summary>
        /// Wrapper for Application Management Request without PIN authentication, for backward compatibility
        /// </summary>
        /// <param name="ADFOid"></param>
        /// <param name="diversifier"></param>
        /// <param name="getDataAccessList"></param>
        /// <param name="putDataAccessList"></param>
        /// <param name="keyObjects"></param>
        /// <param name="ADFMetaData"></param>
        /// <param name="userDataObjects"></param>
        /// <exception cref="SEosException"></exception>
        public void ApplicationManagementRequest(string ADFOid, string diversifier, string getDataAccessList, string putDataAccessList, List<string> keyObjects, string ADFMetaData, params string[] userDataObjects)
        {
            // Forwards with the NIST SP800-108 flag set to false.
            ApplicationManagementRequest(ADFOid, diversifier, false, getDataAccessList, putDataAccessList, keyObjects, ADFMetaData, userDataObjects);
        }

        /// <summary>
        /// Wrapper for Application Management Request without PIN authentication
        /// </summary>
        /// <param name="ADFOid"></param>
        /// <param name="diversifier"></param>
        /// <param name="isNistSP800_108">indicates if the NIST_SP800_108 diversifier is used</param>
        /// <param name="getDataAccessList"></param>
        /// <param name="putDataAccessList"></param>
        /// <param name="keyObjects"></param>
        /// <param name="ADFMetaData"></param>
        /// <param name="userDataObjects"></param>
        /// <exception cref="SEosException"></exception>
        public void ApplicationManagementRequest(string ADFOid, string diversifier, bool isNistSP800_108, string getDataAccessList, string putDataAccessList, List<string> keyObjects, string ADFMetaData, params string[] userDataObjects)
        {
            string AMR;
            string data = String.Empty;
            // The OID and diversifier objects are always added, in this order, before the optional
            // objects.
            data += ASN1Util.Build(SEosPrivacyKeyObject.TagOID, ADFOid);
            data += ASN1Util.Build(SEosPrivacyKeyObject.TagDiversifier, diversifier);
            if (isNistSP800_108)
            {
                // The NIST SP800-108 choice is signalled by an object with tag 7C81 built with
                // null content.
                data += ASN1Util.Build("7C81", null);
            }
            if (!String.IsNullOrEmpty(getDataAccessList))
            {
                data += ASN1Util.Build("7C1D", getDataAccessList);
            }
            if (!String.IsNullOrEmpty(putDataAccessList))
            {
                data += ASN1Util.Build("7C1F", putDataAccessList);
            }
            if (keyObjects != null)
            {
                foreach (string kobj in keyObjects)
                {
                    // Key objects are appended as given, so they must already be complete TLV hex
                    // strings.
                    data += kobj;
                }
            }
            if (!String.IsNullOrEmpty(ADFMetaData))
            {
                data += ASN1Util.Build("5F43", ADFMetaData);
            }
            if (userDataObjects != null)
            {
                foreach (string uobj in userDataObjects)
                {
                    data += uobj;
                }
            }

            // UseMaxDERLength is a static ASN1Util switch. It is turned on only while building the
            // outer 4F object and turned off right after, so other builds use the default length
            // encoding.
            ASN1Util.UseMaxDERLength = true;
            data = ASN1Util.Build("4F", data);
            ASN1Util.UseMaxDERLength = false;

            // E00075 serves as the command header for this request. A body over 255 bytes is split
            // into chained pieces inside Transmit.
            string sw = Transmit("E00075", data, out AMR);
            if (sw != "9000")
            {
                CheckResponse(sw);
            }
        }

        /// <summary>
        /// Wraps the concatenated user objects in one 4F object, in the same way as the legacy
        /// application management request, and sends it with header E0109F. With no objects, an
        /// empty 4F object is sent.
        /// </summary>
        public void PutData(params string[] userDataObjects)
        {
            string PutDataResponse;            
            string data = String.Empty;
            if (userDataObjects != null)
            {
                foreach (string uobj in userDataObjects)
                {
                    data += uobj;
                }
            }
            
            ASN1Util.UseMaxDERLength = true;
            data = ASN1Util.Build("4F", data);
            ASN1Util.UseMaxDERLength = false;

            string sw = Transmit("E0109F", data, out PutDataResponse);
            if (sw != "9000")
            {
                CheckResponse(sw);
            }
        }

        /// <summary>
        /// Update data
        /// </summary>
        /// <param name="userDataObject"></param>
        public void UpdateData(string userDataObject)
        {
            string UpdateDataResponse;

            // Same header as PutData, but the object is sent exactly as given, without the outer
            // 4F wrapper.
            string sw = Transmit("E0109F", userDataObject, out UpdateDataResponse);
            if (sw != "9000")
            {
                CheckResponse(sw);
            }

        }

        public string  GetData(string tag)
        {
            return GetDataWithTagList(tag);
        }

        /// <summary>
        /// Type "00" sends a plain tag list.
        /// </summary>
        public string GetDataWithTagList(string tagList) 
        {
            return GetData(tagList, "00");
        }

        public string GetDataUsingExtendedHeaderList(string extendedList) 
        {
            // Type "80" sends an extended header list.
            return GetData(extendedList, "80");
        }

        public string GetData(string data, string type)
        {
            string response;
            // The data field is a type byte, a one-byte length and the request. For example, tag
            // "7F60" gives "00027F60".
            string secureMessagingHeader = type + (data.Length / 2).ToString("X2") + data;
            string sw = Transmit("60", secureMessagingHeader, out response);
            if (sw != "9000")
            {
                CheckResponse(sw);
            }
            // The card must echo the request at the start of its answer, or the response is
            // rejected.
            if (!response.StartsWith(data))
            {
                throw new SEosException("Invalid GET DATA response for request "+secureMessagingHeader+" - expected: "
                    +response+" instead of: ");
            }
            // return only the response
            response = response.Substring(data.Length+2);
            return response;
        }

        /// <summary>
        /// Get SNMP parameters
        /// </summary>
        /// <exception cref="SEosException"></exception>
        public SEosSnmpParameters GetSnmpParameters()
        {
            // Reads tag 7F60 and hands the value to SEosSnmpParameters for parsing.
            return new SEosSnmpParameters(GetData("7F60"));
        }

        /// <summary>
        /// Authenticate
        /// </summary>
        /// <param name="referenceQualifier"></param>
        /// <exception cref="SEosException"></exception>
        public void Authenticate(SEosKeyID referenceQualifier)
        {
            // Two-pass authentication: the provider turns the card's first answer into a
            // cryptogram, then checks the card's second answer. CryptoProvider must be assigned
            // before this call.
            string GeneralAuthenticate1Response = GeneralAuthenticate1(referenceQualifier);
            string cryptogram = CryptoProvider.GetCryptogram(referenceQualifier, GeneralAuthenticate1Response);
            string GeneralAuthenticate2Response = GeneralAuthenticate2(referenceQualifier, cryptogram);
            CryptoProvider.VerifyCryptogram(GeneralAuthenticate2Response);
        }

        /// <summary>
        /// Remove ADF
        /// </summary>
        /// <param name="oid"></param>
        /// <exception cref="SEosException"></exception>
        public void RemoveADF(string oid)
        {
            string response;
            // The OID is sent unchanged as the data of an E0A2 command, through the same wrapping
            // and chaining as the other commands.
            string sw = Transmit("E0A2", oid, out response);
            if (sw != "9000")
            {
                CheckResponse(sw);
            }
        }
        
        /// <summary>
        /// General authenticate 1
        /// </summary>
        /// <param name="referenceQualifier"></param>
        /// <returns></returns>
        private string GeneralAuthenticate1(SEosKeyID referenceQualifier)
        {
            string GeneralAuthenticate1Response;

            string sw = Transmit("00870" + ((byte)referenceQualifier).ToString("X2") + "00", out GeneralAuthenticate1Response);
            if (sw != "9000")
            {
                CheckResponse(sw);
            }

            // The answer must be a dynamic-authentication template with tag 7C.
            if (!GeneralAuthenticate1Response.StartsWith("7C"))
            {
                throw new SEosException("GPO / GENERAL AUTHENTICATE 1 - Invalid response. Expected TLV starting with 7C. Got " + GeneralAuthenticate1Response);
            }

            // Remove "7C" and length.
            GeneralAuthenticate1Response = GeneralAuthenticate1Response.Substring(8);

            return GeneralAuthenticate1Response;
        }

        /// <summary>
        /// General authenticate 2
        /// </summary>
        /// <param name="referenceQualifier"></param>
        /// <param name="cryptogram"></param>
        /// <returns></returns>
        private string GeneralAuthenticate2(SEosKeyID referenceQualifier, string cryptogram)
        {
            // Nests the cryptogram in an 80 object inside a 7C object. For example, a 16-byte
            // cryptogram becomes "8010" plus 32 hex characters, then "7C12" plus those 18 bytes.
            cryptogram = "80" + (cryptogram.Length / 2).ToString("X2") + cryptogram;
            cryptogram = "7C" + (cryptogram.Length / 2).ToString("X2") + cryptogram;

            string GeneralAuthenticate2Response;
            string sw = Transmit("00870" + ((byte)referenceQualifier).ToString("X2") + (cryptogram.Length / 2).ToString("X2") + cryptogram + "00", out GeneralAuthenticate2Response);
            if (sw != "9000")
            {
                CheckResponse(sw);
            }

            // Tag 80 is expected at hex offset 4, which holds only when the outer 7C length fits
            // in one byte.
            if (GeneralAuthenticate2Response.Substring(0, 2) != "7C" || GeneralAuthenticate2Response.Substring(4, 2) != "80")
            {
                throw new SEosException("GPO / GENERAL AUTHENTICATE 2 - Invalid response. Expected TLV starting with 7C80. Got " + GeneralAuthenticate2Response);
            }

            // Remove "7C80" and length.
            GeneralAuthenticate2Response = GeneralAuthenticate2Response.Substring(8);

            return GeneralAuthenticate2Response;
        }

        #endregion

        #region Transmit

        /// <summary>
        /// Despite the parameter names, the first argument is the command header and the second is
        /// the data field.
        /// </summary>
        private string Transmit(string referenceQualifier, string cryptogram, out string response)
        {
            // wrap apdu
            if (CryptoProvider != null && CryptoProvider.IsSessionEstablished)
            {
                // Wrap may also change the header through the ref argument, so the chaining loop
                // below uses the wrapped header.
                cryptogram = CryptoProvider.Wrap(ref referenceQualifier, cryptogram);
            }

            // split in chunks of 255 bytes
            while (cryptogram.Length / 2 > 255)
            {
                // set chaining bit
                byte[] temp = Util.HexStringToByteArray(referenceQualifier);
                // Each chained piece sets 0x10 in the first header byte, the same as in
                // ApplicationManagementRequest.
                temp[0] |= 0x10;
                string referenceQualifierE2 = Util.ByteArrayToHexString(temp);

                string sw = Transmit(referenceQualifierE2 + "FF" + cryptogram.Substring(0, 510));
                if (sw == "9000")
                {
                    cryptogram = cryptogram.Remove(0, 510);
                }
                else
                {
                    // If a chained piece fails, the method stops and returns that status with an
                    // empty response. The remaining pieces are not sent and nothing is unwrapped.
                    response = string.Empty;
                    return sw;
                }
            }
            
            string statusWord;
            // Without data, only the header and an Le of 00 are sent, with no Lc.
            if (cryptogram.Length/2 > 0)
            {
                statusWord = Transmit(referenceQualifier + (cryptogram.Length/2).ToString("X2") + cryptogram +
                                      "00", out response);
            } 
            else
            {
                statusWord = Transmit(referenceQualifier + "00", out response);
            }
            // unwrap apdu
            if (CryptoProvider != null && CryptoProvider.IsSessionEstablished)
            {
                // An error with an empty body is raised here because there is nothing to unwrap.
                // Otherwise the unwrapped status replaces the transport status.
                if (statusWord != "9000" && response.Length == 0)
                {
                    CheckResponse(statusWord);
                }

                statusWord = CryptoProvider.UnWrap(response, out response);
            }
            return statusWord;
        }

        /// <summary>
        /// Returns the four-hex-character status word separately from the response data for both
        /// reader types.
        /// </summary>
        private string Transmit(string apdu, out string response)
        {
            if (m_transmitInterface is PCSC.PCSC)
            {
                return m_transmitInterface.Transmit(apdu, out response);
            }
            if (m_transmitInterface is ArtemisReader)
            {
                // On the Artemis path, the APDU is sent as a T=CL exchange with the ISO15 frame
                // protocol.
                Asn1.Messaging.Artemis.RfStatus rfStatus = ((ArtemisReader) m_transmitInterface).TclTranceive(
                    Asn1.Messaging.Artemis.FrameProtocol.EnumType.ISO15, apdu, out response);

                // An RF status other than OK throws a plain Exception, not SEosException.
                if (Util.ByteArrayToHexString(rfStatus.Value) != PcdTclResponse.StatusCodes.OK)
                {
                    throw new Exception(@"Error: " + Util.ByteArrayToHexString(rfStatus.Value));
                }

                // The last four hex characters are the status word. A response shorter than four
                // characters makes this Substring throw.
                string statusWord = response.Substring(response.Length - 4, 4);
                response = response.Substring(0, response.Length - 4);
                return statusWord;
            }

            throw new NotSupportedException();
        }

        #endregion

        private string Transmit(string apdu)
        {
            string response;
            return Transmit(apdu, out response);
        }

        #region Dispose
        /// <summary>
        /// Runs at most once. The PC/SC transaction is ended and the card unpowered, and errors
        /// from that step are swallowed so disposal continues.
        /// </summary>
        public void Dispose()
        {
            if (!m_isDisposed)
            {
                m_isDisposed = true;

                if (m_transmitInterface is PCSC.PCSC)
                {
                    try
                    {
                        // end pcsc transaction and unpower the card
                        ((PCSC.PCSC)m_transmitInterface).EndCommunicationTransaction(PCSC.CardDispositionMode.SCARD_UNPOWER_CARD);
                    }
                    catch
                    {
                    }
                }
                // dispose of our own transmit interface
                if (m_iOwnTheTransmitInterface && m_transmitInterface is PCSC.PCSC)
                {
                    ((PCSC.PCSC) m_transmitInterface).Dispose();
                }
            }
        }

        #endregion

        /// <summary>
        /// Calls the same Dispose, so an instance that was never disposed still ends its PC/SC
        /// transaction when collected.
        /// </summary>
        ~SEos()
        {
            Dispose();
        }
    }


    /// <summary>
    /// Raised for card status words and invalid responses. SEosStatus is set only by the two status
    /// constructors and otherwise keeps the enum's default value.
    /// </summary>
    public class SEosException : Exception
    {
        private SEosStatus m_sEosStatus;

        public SEosException()
        {
        }

        public SEosException(SEosStatus status)
            : base(Util.GetEnumDescription(status))
        {
            m_sEosStatus = status;
        }

        public SEosException(SEosStatus status, Exception inner)
            : base(Util.GetEnumDescription(status), inner)
        {
            m_sEosStatus = status;
        }

        public SEosException(string message)
            : base(message)
        {
        }

        public SEosException(string message, Exception inner)
            : base(message, inner)
        {
        }

        public SEosStatus SEosStatus
        {
            get { return m_sEosStatus; }
        }
    }
}
