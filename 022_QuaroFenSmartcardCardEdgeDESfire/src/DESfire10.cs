/*
 * Provides the DESfire 1.0 command set on top of the base DESfire class. Each method builds a hex
 * command string, sends it through SendISOWrap or SendSimpleISOWrap, and turns any unexpected
 * status into a DESfireException. The crypto provider's AuthenticationMode is shared state: it
 * decides whether SetConfiguration, ReadData and WriteData encrypt or MAC data as a session, or
 * cover the command header as well. AuthenticateISO and AuthenticateAES run the two-step handshake
 * that hands the card's replies to that provider. On Artemis readers, ReadData and
 * AuthenticateISOUsingOID send an encoded message through m_iPCSCTransmit and decode a Payload
 * instead.
 */
using System;
using System.Collections.Generic;

using QuaroFen.Exceptions;
using QuaroFen.Smartcard.Reader;
using QuaroFen.Smartcard.Reader.Artemis;
using QuaroFen.Smartcard.Discovery;
using QuaroFen.Asn1.Messaging.Artemis;
using QuaroFen.Asn1.Messaging.Artemis.Support;

namespace QuaroFen.Smartcard.CardEdge.DESfire
{
    /// <summary>
    /// DESfire 1.0 implementation
    /// </summary>
    public class DESfire10 : DESfire
    {
        public DESfire10(RF_IReader iRFTransceive, IDESfireCryptoProvider cryptoProvider) : base(iRFTransceive, cryptoProvider) { }
        public DESfire10(RF_IReader iRFTransceive, IDESfireCryptoProvider cryptoProvider, PICCInfo piccInfo) : base(iRFTransceive, cryptoProvider, piccInfo) { }
        public DESfire10(ITransmit pcsc, IDESfireCryptoProvider cryptoProvider) : base(pcsc, cryptoProvider) { }
        public DESfire10(string readerName, IDESfireCryptoProvider cryptoProvider) : base(readerName, cryptoProvider) { }

        /// <summary>
        /// Chains to the overload below with serialNumberOfPiccToSelect set to null.
        /// </summary>
        public DESfire10(IReader iTransmit, IDESfireCryptoProvider cryptoProvider) : this(iTransmit, cryptoProvider, null) { }
        public DESfire10(IReader iTransmit, IDESfireCryptoProvider cryptoProvider, string serialNumberOfPiccToSelect) : base(iTransmit, cryptoProvider, serialNumberOfPiccToSelect) { }

        #region Create Recipe
		/// <summary>
		/// Passes null for isoFileID and dfName, so neither optional field is appended to the
		/// command.
		/// </summary>
		public void CreateApplication(string aid, byte keySettings, byte numberOfKeys, bool fidSupported, DESfireCryptoMethod cryptoMethod)
        {
            CreateApplication(aid, keySettings, numberOfKeys, fidSupported, cryptoMethod, null, null);
        }

        /// <summary>
        /// Uses DES keys and no optional ISO fields.
        /// </summary>
        public void CreateApplication(string aid, byte keySettings, byte numberOfKeys, bool fidSupported)
        {
            CreateApplication(aid, keySettings, numberOfKeys, fidSupported, DESfireCryptoMethod.KEY_DES, null, null);
        }

        public void CreateApplication(string aid, byte keySettings, byte numberOfKeys, bool fidSupported, DESfireCryptoMethod cryptoMethod, string isoFileID, string dfName)
        {
            // The second settings byte starts from the key count, then adds 0x20 for ISO file ID
            // support, 0x40 for 3K3DES or 0x80 for AES; DES adds nothing. Example: 3 keys,
            // fidSupported, AES gives 0x03 + 0x20 + 0x80 = 0xA3. A key count with bits above the
            // low five set mixes into these flag bits.
            byte key16Bytes = numberOfKeys;
            if (fidSupported) key16Bytes += 0x20;
            if (cryptoMethod == DESfireCryptoMethod.KEY_3K3DES) key16Bytes += 0x40;
            else if (cryptoMethod == DESfireCryptoMethod.KEY_AES) key16Bytes += 0x80;
            // The AID goes through Util.Swap3, then both settings bytes follow as two hex digits
            // each.
            string cmdData = Util.Swap3(aid) + keySettings.ToString("X2") + key16Bytes.ToString("X2");
            if (!string.IsNullOrEmpty(isoFileID))
            {
                // The ISO file ID must be exactly 4 hex characters (2 bytes); null or empty simply
                // omits it.
                if (isoFileID.Length != 4)
                    throw new ArgumentException("isoFileID length", "isoFileID");
                cmdData += isoFileID;
            }
            if (!string.IsNullOrEmpty(dfName))
            {
                // The DF name must be 2 to 32 hex characters, so 1 to 16 bytes.
                if ((dfName.Length < 2) || (dfName.Length > 32))
                    throw new ArgumentException("dfName length", "dfName");
                cmdData += dfName;
            }
            DESfireStatus desfireStatus = SendISOWrap(DESFireCommandCode.CreateApplication, cmdData);
            if (desfireStatus != DESfireStatus.Success)
                throw new DESfireException(desfireStatus);
        }

		/// <summary>
		/// Sends GetDFNames once, then NextFrame while the card answers AdditionalFrame, adding one
		/// entry per frame. Any other status ends the loop and returns the entries gathered so far
		/// without throwing.
		/// </summary>
		public void GetDFNames(out List<DESfireDFName> dfNames)
        {
            string result = string.Empty;
            dfNames = new List<DESfireDFName>();
            DESfireStatus desfireStatus; 
            DESFireCommandCode getDFNamesCommand = DESFireCommandCode.GetDFNames;
            do
            {
                desfireStatus = SendSimpleISOWrap(getDFNamesCommand, out result);
                if ((desfireStatus == DESfireStatus.AdditionalFrame) || (desfireStatus == DESfireStatus.Success))
                {
                    DESfireDFName dFName = default(DESfireDFName);
                    // Each frame holds 6 hex characters of AID (passed through Swap3), 4 of FID,
                    // and the rest is the name.
                    dFName.AID = Util.Swap3(result.Substring(0, 6));
                    dFName.FID = result.Substring(6, 4);
                    dFName.Name = result.Substring(10);
                    dfNames.Add(dFName);
                }

                // Every request after the first asks for the next frame rather than restarting the
                // listing.
                getDFNamesCommand = DESFireCommandCode.NextFrame;
            } while (desfireStatus == DESfireStatus.AdditionalFrame);
        }

		/// <summary>
		/// Each read of this property sends a command to the card and throws on a non-Success
		/// status.
		/// </summary>
		public int FreeMemory
        {
            get
            {
                string result;
                DESfireStatus desfireStatus = SendISOWrap(DESFireCommandCode.FreeMemory, out result);
                if (desfireStatus != DESfireStatus.Success)
                    throw new DESfireException(desfireStatus);
                // The response goes through Util.Swap3 and is then parsed as a hexadecimal
                // integer.
                return int.Parse(Util.Swap3(result), System.Globalization.NumberStyles.HexNumber);
            }
        }

		/// <summary>
		/// The response is a run of 4-hex-character IDs. For example, "E103E104" yields "E103" and
		/// "E104". A length that is not a multiple of 4 makes Substring throw on the last piece.
		/// </summary>
		public void GetISOFileIds(out List<string> isoFilesIds)
        {
            string result;
            DESfireStatus desfireStatus = SendISOWrap(DESFireCommandCode.GetISOFileIds, out result);
            if (desfireStatus != DESfireStatus.Success)
                throw new DESfireException(desfireStatus);
            isoFilesIds = new List<string>();
            while (result.Length > 0)
            {
                isoFilesIds.Add(result.Substring(0, 4));
                result = result.Remove(0, 4);
            }
        }

        /// <summary>
        /// DESfire 1.0 SetConfiguration command function
        /// </summary>
        /// <param name="option">SetConfiguration option code</param>
        /// <param name="configurationData">Configuration data as necessary</param>
        public void SetConfiguration(DESfireSetConfigOption option, byte[] configurationData)
        {
            // The mode is read once here and decides below how the configuration data is
            // enciphered.
            bool isAuthenticated = (m_cryptoProvider.AuthenticationMode == DESfireAuthenticationMode.Authenticate);
            string configData, options;
            switch (option)
            {
                case DESfireSetConfigOption.Configuration: // Enable/Disable RandomID
                    {
                        // Parameter Validation
                        if (configurationData.Length != 1)
                            throw new ArgumentException(Resources.ERR_ARG_RANDIMID, "configurationData");
                        // Only bits 0 and 1 may be set. 0x02 passes, while 0x04 fails because 0x04
                        // & 0xFC is non-zero.
                        if ((configurationData[0] & 0xFC) != 0)
                            throw new ArgumentException("Only the two lowest bits of the configuration byte may be set.", "configurationData");

                        options = ((byte)option).ToString("X2");
                        configData = Util.ByteArrayToHexString(configurationData);
                        break;
                    }
                case DESfireSetConfigOption.Personalize:
                    {
                        // Parameter Validation
                        if ((configurationData.Length != 17) && (configurationData.Length != 25))
                            throw new ArgumentException(Resources.ERR_ARG_PERSONALIZEUIDUSAGE, "configurationData");

                        options = ((byte)option).ToString("X2");
                        configData = Util.ByteArrayToHexString(configurationData);
                        break;
                    }
                // UserDefineATS and every other option are rejected before anything is sent.
                case DESfireSetConfigOption.UserDefineATS:
                    throw new ArgumentException(Resources.ERRMSG_UNSUP_IN_DESFIRE10, "DESfireSetConfigOption");
                default:
                    throw new ArgumentException(Resources.ERRMSG_UNSUP_IN_DESFIRE10, "DESfireSetConfigOption");
            }

            if (isAuthenticated)        // Authenticated Cases
            {
                // In Authenticate mode the provider enciphers the payload alone. Otherwise it also
                // receives the command code and option byte as a second argument.
                configData = m_cryptoProvider.EncryptDataToSend(configData);
            }
            else                        // Non-Authenticated Cases
            {
                // Cipher the data together with the command header
                configData = m_cryptoProvider.EncryptDataToSend(configData, ((byte)DESFireCommandCode.SetConfiguration).ToString("X2") + options);
            }
            string result;
            // The option byte travels unenciphered in front of the enciphered configuration data.
            DESfireStatus desfireStatus = SendISOWrap(DESFireCommandCode.SetConfiguration, options + configData, out result);
            if (desfireStatus != DESfireStatus.Success)
                throw new DESfireException(desfireStatus);
        }

        /// <summary>
        /// DESfire 1.0 EnableRandomUID command function
        /// </summary>
        public void EnableRandomUID()
        {
            // 0x02 sets bit 1 of the configuration byte, which passes the 0xFC check in
            // SetConfiguration.
            byte[] configData = { 0x02 };
            SetConfiguration(DESfireSetConfigOption.Configuration, configData);
        }

		/// <summary>
		/// The command is built in this order: file number, optional ISO file ID, communication
		/// settings, access rights through Swap2 as 4 hex digits, and file size through Swap3 as 6
		/// hex digits.
		/// </summary>
		public void CreateStandardDataFile(DESfireFileId fileNumber, DESfireCommunicationSettings communicationSettings, DESfireAccessRights accessRights, uint fileSize, string isoFileID)
        {
            DESfireStatus desfireStatus;
            string createStdDataFileCommand;
            string cmdHeaderDataFields;

            cmdHeaderDataFields = ((byte)fileNumber).ToString("X2");

            if (!string.IsNullOrEmpty(isoFileID))
            {
                if (isoFileID.Length != 4)
                    throw new ArgumentException(Resources.ERR_ARG_ISOFILEID, "isoFileID");
                cmdHeaderDataFields += isoFileID;
            }
            createStdDataFileCommand = cmdHeaderDataFields + ((byte)communicationSettings).ToString("X2") +
                Util.Swap2(accessRights.EncodedValue).ToString("X4") +
                Util.Swap3(fileSize).ToString("X6");
            desfireStatus = SendISOWrap(DESFireCommandCode.CreateStdDataFile, createStdDataFileCommand);
            if (desfireStatus != DESfireStatus.Success)
                throw new DESfireException(desfireStatus);
        }
        #endregion

        #region Authenticate Recipe

		/// <summary>
		/// Step 1 must return AdditionalFrame with the card's challenge. The provider turns that
		/// challenge into a cryptogram, which is sent with NextFrame, and the Success reply is
		/// handed to AuthenticatePICC for checking.
		/// </summary>
		public void AuthenticateISO(DESfireKeyId keyId, DESfireAuthenticationMode authMode)
        {
            string getChallengeResult;
            DESfireStatus desfireStatus;
            // The timeout is saved before step 1 so that step 2 can run with the same value.
            uint previousTimeOut = m_nextTimeOut;

            // Send 1st part (step 1) of authentication procedure
            desfireStatus = SendSimpleISOWrap(DESFireCommandCode.AuthenticateISO, ((byte)keyId).ToString("X2"), out getChallengeResult);
            if (desfireStatus != DESfireStatus.AdditionalFrame)
                throw new DESfireException(Resources.ERRMSG_STEP1_AUTHENTICATION + desfireStatus);
            // Copies the frame time entries present after step 1; they are appended back to the
            // list after step 2 succeeds.
            List<uint> frameNumber = new List<uint>(m_frameTimeList);
            string authCryptogram = m_cryptoProvider.GetCryptogram(keyId, Util.HexStringToByteArray(getChallengeResult), authMode);

            // Restores the timeout saved before step 1 ahead of sending the cryptogram.
            m_nextTimeOut = previousTimeOut;

            // Send 2nd part (step 2) of authentication procedure
            string result;
            desfireStatus = SendSimpleISOWrap(DESFireCommandCode.NextFrame, authCryptogram, out result);
            if (desfireStatus != DESfireStatus.Success)
                throw new DESfireException(Resources.ERRMSG_STEP2_AUTHENTICATION + desfireStatus);

            // The copied step-1 entries are added only after step 2 has returned Success.
            foreach (uint frame in frameNumber)
                m_frameTimeList.Add(frame);

            // Check the result of the authentication
            m_cryptoProvider.AuthenticatePICC(keyId, Util.HexStringToByteArray(result), authMode);
        }

		/// <summary>
		/// Works only on Artemis readers; any other reader throws. NonCipheredData and Authenticate
		/// modes are refused. The key is named by OID, with axida fixed at 0.
		/// </summary>
		public void AuthenticateISOUsingOID(DESfireKeyId keyId, string keyOID, DESfireAuthenticationMode authMode)
        {
            if (m_isArtemisReader)
            {
                if (authMode == DESfireAuthenticationMode.NonCipheredData || authMode == DESfireAuthenticationMode.Authenticate)
                    throw new DESfireException(String.Format(Resources.ERRMSG_UNSUPPORTED_OPERATION, authMode));

                byte axida = 0;
                string apdu = BuildAuthenticateIsoMessage(axida, keyOID, (byte)authMode);
                string sData;
                m_iPCSCTransmit.Transmit(apdu, out sData);

                // A decoded error response throws ArtemisMessageException. A successful reply must
                // carry an empty SAM response; any bytes in it count as unexpected.
                Payload errorPayload = MessageBuilder.Create().Decode<Payload>(sData);
                if (errorPayload.isErrorResponseSelected())
                    throw new ArtemisMessageException(errorPayload);

                if (errorPayload.Response.SamResponse.Value.Length != 0)
                    throw new InvalidResponseException(Resources.ERRMSG_UNEXPECTED_RESPONSE + sData);
            }
            else
                throw new Exception(Resources.ERRMSG_APDU_UNSUP_ERR);
        }

		/// <summary>
		/// Follows the same two-step flow as AuthenticateISO, but uses the AES command code and
		/// always passes AuthenticateAES to the provider.
		/// </summary>
		public void AuthenticateAES(DESfireKeyId keyId)
        {
            string getChallengeResult;
            DESfireStatus desfireStatus;
            uint previousTimeOut = m_nextTimeOut;

            // Send 1st part (step 1) of authentication procedure
            desfireStatus = SendSimpleISOWrap(DESFireCommandCode.AuthenticateAES, ((byte)keyId).ToString("X2"), out getChallengeResult);
            if (desfireStatus != DESfireStatus.AdditionalFrame)
                throw new DESfireException(Resources.ERRMSG_STEP1_AUTHENTICATION + desfireStatus);
            List<uint> frameNumber = new List<uint>(m_frameTimeList);
            string authCryptogram = m_cryptoProvider.GetCryptogram(keyId, Util.HexStringToByteArray(getChallengeResult), DESfireAuthenticationMode.AuthenticateAES);

            m_nextTimeOut = previousTimeOut;

            // Send 2nd part (step 2) of authentication procedure
            string result;
            desfireStatus = SendSimpleISOWrap(DESFireCommandCode.NextFrame, authCryptogram, out result);
            if (desfireStatus != DESfireStatus.Success)
                throw new DESfireException(Resources.ERRMSG_STEP2_AUTHENTICATION + desfireStatus);

            foreach (uint frame in frameNumber)
                m_frameTimeList.Add(frame);

            // Check the result of the authentication
            m_cryptoProvider.AuthenticatePICC(keyId, Util.HexStringToByteArray(result), DESfireAuthenticationMode.AuthenticateAES);
        }
        #endregion

        #region Data Exchange Recipe

		public override void ReadData(DESfireFileId fileNumber, uint offset, uint length, DESfireCommunicationSettings commSettings, out string data)
        {
            // On Artemis readers the SAM response bytes are returned as hex, and the DESfire
            // status, MAC and decipher steps below are skipped.
            if (m_isArtemisReader)
            {
                string apdu = BuildReadDataMessage((byte)fileNumber, (int)offset, (int)length, commSettings);
                string sData;
                m_iPCSCTransmit.Transmit(apdu, out sData);

                Payload payload = MessageBuilder.Create().Decode<Payload>(sData);
                if (payload.isErrorResponseSelected())
                    throw new ArtemisMessageException(payload);

                data = Util.ByteArrayToHexString(payload.Response.SamResponse.Value);
                return;
            }
            // Build the command
            string readDataCommand;
            // The command data is the file number followed by offset and length, each through
            // Swap3 as 6 hex digits.
            readDataCommand = ((byte)fileNumber).ToString("X2") + Util.Swap3(offset).ToString("X6") + Util.Swap3(length).ToString("X6");

            // Generate CMAC if necessary
            if ((commSettings == DESfireCommunicationSettings.MAC) ||
                ((m_cryptoProvider.AuthenticationMode != DESfireAuthenticationMode.Authenticate) && ((byte)m_cryptoProvider.AuthenticationMode != 0)))
            {
                string toBeMaced;
                toBeMaced = ((byte)DESFireCommandCode.ReadData).ToString("X2") + readDataCommand;
                // The MAC covers the command code plus the header. It is computed when MAC
                // settings are requested, or when the mode is neither Authenticate nor 0.
                m_cryptoProvider.ComputeMac(toBeMaced);
            }

            // Send the command
            DESfireStatus desfireStatus = SendISOWrap(DESFireCommandCode.ReadData, readDataCommand, out data);
            if (desfireStatus != DESfireStatus.Success)
                throw new DESfireException(desfireStatus);

            // Decipher or Check the CMAC if necessary
            if (commSettings == DESfireCommunicationSettings.Ciphered)
            {
                // Ciphered data is deciphered with the requested length as the expected plain
                // size.
                data = m_cryptoProvider.DecryptReceivedData(data, (int)length);
            }
            else if ((commSettings == DESfireCommunicationSettings.MAC) ||
                ((m_cryptoProvider.AuthenticationMode != DESfireAuthenticationMode.Authenticate) && ((byte)m_cryptoProvider.AuthenticationMode != 0)))
            {
                // Uses the same condition as the pre-send MAC. VerifyMac's return value replaces
                // data; Plain reads in Authenticate mode or mode 0 come back raw.
                data = m_cryptoProvider.VerifyMac(data);
            }
        }

		public override void WriteData(DESfireFileId fileNumber, uint offset, string data, DESfireCommunicationSettings commSettings)
        {
            DESfireStatus desfireStatus;

            // Build the command
            uint length = (uint)data.Length / 2;
            string cmdDataHeader = ((byte)fileNumber).ToString("X2") + Util.Swap3(offset).ToString("X6") + Util.Swap3(length).ToString("X6");

            bool isAuthenticated = (m_cryptoProvider.AuthenticationMode == DESfireAuthenticationMode.Authenticate);
            // Generate CMAC if necessary
            switch (commSettings)
            {
                case DESfireCommunicationSettings.Plain: // Send CMAC
                    // When not in Authenticate mode, Plain writes still feed the command code,
                    // header and data through ComputeMac, but nothing is appended.
                    if (!isAuthenticated)
                    {
                        string toBeMaced;
                        toBeMaced = ((byte)DESFireCommandCode.WriteData).ToString("X2") + cmdDataHeader + data;
                        m_cryptoProvider.ComputeMac(toBeMaced);
                    }
                    break;

                case DESfireCommunicationSettings.MAC: // Compute CMAC and Append it to the command
                    string mac;
                    if (!isAuthenticated)
                    {
                        string toBeMaced;
                        toBeMaced = ((byte)DESFireCommandCode.WriteData).ToString("X2") + cmdDataHeader + data;
                        mac = m_cryptoProvider.ComputeMac(toBeMaced);
                    }
                    else
                    {
                        // In Authenticate mode the MAC covers only the data and is appended to it.
                        mac = m_cryptoProvider.ComputeMac(data);
                        data = data + mac;
                    }
                    break;
                case DESfireCommunicationSettings.Ciphered: // Cipher the data
                    if (isAuthenticated)
                    {
                        // In Authenticate mode only the data is enciphered. Otherwise the command
                        // code and header are passed as well.
                        data = m_cryptoProvider.EncryptDataToSend(data);
                    }
                    else
                    {
                        data = m_cryptoProvider.EncryptDataToSend(data, ((byte)DESFireCommandCode.WriteData).ToString("X2") + cmdDataHeader);
                    }
                    break;
            }

            string result;
            // Send the command
            desfireStatus = SendISOWrap(DESFireCommandCode.WriteData, cmdDataHeader + data, out result);
            if (desfireStatus != DESfireStatus.Success)
                throw new DESfireException(desfireStatus);

            // Check the CMAC if necessary
            if (!isAuthenticated)
            {
                // When not in Authenticate mode, the response goes through VerifyMac after a
                // Success status.
                m_cryptoProvider.VerifyMac(result);
            }
        }
        #endregion
    }
}
