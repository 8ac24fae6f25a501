using System;
using System.Collections.Generic;
using System.IO;
using log4net;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;
using QuaroFen.Asn1.Messaging.Artemis;
using QuaroFen.Asn1.Messaging.Artemis.Support;
using QuaroFen.Smartcard.CardEdge.Artemis;
using QuaroFen.Smartcard.CardEdge.DESfire;
using QuaroFen.Smartcard.Cryptography.Core;
using QuaroFen.Smartcard.Reader.Artemis;
using QuaroFen.Smartcard.Reader.Artemis.Configuration;
using QuaroFen.Smartcard.Reader.Artemis.Exceptions;
using QuaroFen.UniversalEncoder.Stubs.BaseProgrammer;


namespace QuaroFen.UniversalEncoder.Stubs.DESFireProgrammer
{
	public partial class DESFireProgrammer : BaseProgrammer.BaseProgrammer, IDisposable
	{
		public DESFireProgrammer(ArtemisSam artemisSAM) : base(artemisSAM) { }
		
        /// <summary>
        /// Show application ID of a target media (Exclusive to DESFire family tags ).
        /// </summary>
        public const int SIO_DESFIRE_EV1_APP_AID = 0x00D3494F;

        private static readonly ILog _log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Supported communication interfaces for this programmer.
        /// </summary>
		public static FrameProtocol.EnumType[] SupportedProtocols
		{
			get { return new FrameProtocol.EnumType[] { FrameProtocol.EnumType.DesfireMf3ICD40RF }; }	
		}

        public CardInfo ScanFieldForCard()
		{
            return base.ScanFieldForCard(FrameProtocol.EnumType.DesfireMf3ICD40RF);
		}
        
		protected const string DEFAULT_APPDOMAIN_NAME = "DESFireProgrammerApp_app";
		
		/// <summary>
		/// Appdomain name to use with this programmer.
		/// </summary>
		public override string AppDomainName
		{
			get { return DEFAULT_APPDOMAIN_NAME; }
		}

		/// <summary>
        /// Interpret an SAM command. Sync.
        /// </summary>
        /// <param name="cmd">The command to execute.</param>
        /// <returns>The response to the command.</returns>
        private byte[] SyncInterpretCommand(byte[] cmd)
        {
	        // The SAM must be told this session's secure channel before the request is sent.
	        // Otherwise the response may be bound to another client's channel.
	        var payload = base.PrepareInterpreterCommand(cmd);

	        //Hack - make SAM forget about all other client secure channels.
	        artemisSAM.CurrentClientSecureChannel = this.secClient;
	        // A response is routed by this session's secure channel UID, so secClient must be open
	        // before any command runs.
	        var responsePayload = base.GetResponse(NodeID.EnumType.SamToApplication, payload, secClient.secureChannelUID);

            if (responsePayload.isErrorResponseSelected())
            {
	            // The error becomes a DESFireProgrammerException only when its data is exactly two
	            // bytes and matches a defined DESFireProgrammerStatus. Any other error surfaces as
	            // ArtemisMessageException.
	            if (responsePayload.ErrorResponse.ErrorCode.Value == ErrorCode.EnumType.INTERPRETER_ERROR &&
		            responsePayload.ErrorResponse.Data.Length == sizeof(ushort) && Enum.IsDefined(typeof (DESFireProgrammerStatus), Util.GetUInt16(responsePayload.ErrorResponse.Data)))
		            throw new DESFireProgrammerException((DESFireProgrammerStatus)Util.GetUInt16(responsePayload.ErrorResponse.Data));

	            throw new ArtemisMessageException(responsePayload);
            }

           // Every caller skips the first two bytes of this payload and reads its data from index
           // 2 onward.
           InterpreterResponse intResp = responsePayload.Response.SamResponse2.ResponseInterpreter;
           return intResp.CommandResponse;
        }

	    public void SelectApp(int aid)
	    {
		    _log.Info(string.Format("Calling SIOuSelectApp.  Application AID is '{0}'.", aid.ToString("X")));

			// The layout is the opcode at byte 0, then the 4-byte AID at bytes 1-4.
			var parameter = new byte[5];

			parameter[0] = (byte)DESFireOperation.SelectApp;
			Util.SetUInt32(parameter, 1, (uint)aid);

            //Execute Command
            SyncInterpretCommand(parameter);
		}

		public void Authenticate(DESFireAuthenticationKind authKind, DESfireKeyId authKeyNumber, string authKeyOid, DESFireKeyDiversificationAlgorithm divAlgo)
		{
			_log.Info(String.Format("Calling SIOuAuthenticate. Key number: '{0}'", authKeyNumber.ToString()));

			var authKeyOidBytes = Util.HexStringToByteArray(authKeyOid);
			// The layout is opcode, auth kind, key number, diversification algorithm, one OID
			// length byte, then the OID bytes. The length is cast to a byte, so OIDs over 255
			// bytes do not fit the prefix.
			var parameter = new byte[5 + authKeyOidBytes.Length];

			parameter[0] = (byte)DESFireOperation.Authenticate;
			parameter[1] = (byte)authKind;
			parameter[2] = (byte)authKeyNumber;
			parameter[3] = (byte)divAlgo;
			parameter[4] = (byte)authKeyOidBytes.Length;
			authKeyOidBytes.CopyTo(parameter, 5);

            //Execute Command
    		SyncInterpretCommand(parameter);
		}

		public void ChangeKey(DESFireKeyChangeParameters parameters)
		{
			_log.Info(String.Format("Calling SIOuChangeKey. Key number: '{0}'", parameters.KeyNum.ToString()));
	
            var parameter = parameters.GetBytes();

			//Execute Command
            SyncInterpretCommand(parameter);			
		}

		public void CreateApplication(DESFireCreateApplicationParameters parameters)
		{
			_log.Info(String.Format("Calling SIOuCreateApplication.  Application AID is '{0}'.", parameters.Aid.ToString("X")));

			var appParams = parameters.GetBytes();

			//Execute Command
            SyncInterpretCommand(appParams);
		}

		/// <summary>
		/// Create a PACS application, which consists of an application, three files, and the appropriate keys. 
		/// 	One file contains PAC bits, another contains Signed Object, and a third contains Custom Data.  
		/// 	Typically called as a MFPE command for DESFire media, but can also be called as a method on the Programmer class.
		/// </summary>
		/// <param name="parameters">The parameter struct.</param>
		public void CreatePACSOApplication(DESFireCreateSOApplicationParameters parameters)
		{
			_log.Info("Calling SIOuCreatePACSOApplication");

            Guard.NullArgument(parameters, "parameters");

			//Override the AID, if it wasn't set... 
            if (parameters.AID == 0)
				parameters.AID = DESFireProgrammer.SIO_DESFIRE_EV1_APP_AID;

			var createSoParams = parameters.GetBytes();

			//Execute Command
            SyncInterpretCommand(createSoParams);
        }

		/// <summary>
		/// Formats the picc.  Erases all apps on the card.
		/// </summary>
		public void FormatPicc()
		{
			_log.Info("Calling SIOuFormatPICC");
						
			byte[] parameter = { (byte)DESFireOperation.FormatPicc };
			
			//Execute Command
            SyncInterpretCommand(parameter);			
		}		

		public void CreateStandardDataFile(DESfireFileId fileNum, int isoFileId, DESfireCommunicationSettings commSettings,
                                            DESfireAccessRights accessRights, int fileSize)
		{
			_log.Info(String.Format("Calling SIOuCreateStandardDataFile.  File Id is '{0}'.", fileNum.ToString()));

			// The layout is opcode (0), file number (1), ISO file id (2-3), comm settings (4),
			// access rights (5-6) and size (7-10). The size is cut to 24 bits, so 0x01000010 is
			// sent as 0x000010.
			var parameter = new byte[11];
			
			parameter[0] = (byte)DESFireOperation.CreateStandardDataFile;
			parameter[1] = (byte)fileNum;
			// Only the low 16 bits of isoFileId are sent.
			Util.SetUInt16(parameter, 2, (ushort) (isoFileId & 0xffff));
			parameter[4] = (byte)commSettings;
			Util.SetUInt16(parameter, 5, accessRights.EncodedValue);
			Util.SetUInt32(parameter, 7, (UInt32)(fileSize & 0x00ffffff));
			
			//Execute Command
            SyncInterpretCommand(parameter);			
		}

		public void ChangeFileSettings(DESfireFileId fileNum, DESfireCommunicationSettings commSettings, DESfireAccessRights accessRights)
		{
			_log.Info(String.Format("Calling SIOuChangeFileSettings. File number: '{0}'", fileNum.ToString()));

			// Unlike CreateStandardDataFile, the access rights (2-3) come before the comm settings
			// (4) here.
			var parameter = new byte[5];

			parameter[0] = (byte)DESFireOperation.ChangeFileSettings;
			parameter[1] = (byte)fileNum;
			Util.SetUInt16(parameter, 2, accessRights.EncodedValue);
			parameter[4] = (byte)commSettings;
			
			//Execute Command
            SyncInterpretCommand(parameter);			
		}

		/// <summary>
		/// Method to change PICC master key settings
		/// </summary>
		/// <param name="keySettings"></param>
		private void ChangeKeySettings(byte keySettings)
		{
			_log.Info("Calling " + " ChangeKeySettings");

			var parameter = new byte[2];

			// PICC and application key settings share this opcode and differ only in the settings
			// byte passed in.
			parameter[0] = (byte)DESFireOperation.ChangePiccMasterKeySettings;
			parameter[1] = keySettings;
			
			//Execute Command
	        SyncInterpretCommand(parameter);
		}

		public void ChangePICCMasterKeySettings(DESfirePiccMasterKeySettings keySettings)
		{
			_log.Info("Calling SIOuChangePICCMasterKeySettings");

			// The settings are packed into one byte by ToByte before sending.
			ChangeKeySettings(keySettings.ToByte());
	    }

		public void ChangeApplicationMasterKeySettings(DESfireAppMasterKeySettings keySettings)
		{
			_log.Info("Calling SIOuChangeApplicationMasterKeySettings");

			ChangeKeySettings(keySettings.ToByte());
        }
		
		public void WriteData(DESfireFileId fileNum, int fileOffset, byte[] data, int dataOffset, int dataLength,
		                      DESfireCommunicationSettings commMode)
		{
			_log.Info(String.Format("Calling SIOuWriteData. WriteData {0} bytes to File Number: '{1}'", dataLength,
			                        fileNum.ToString()));

			// The header takes 11 bytes and the data follows from index 11. Array.Copy throws if
			// dataOffset + dataLength runs past the end of data.
			var parameter = new byte[dataLength + 11];
			
			parameter[0] = (byte)DESFireOperation.WriteData;
			parameter[1] = (byte)commMode;
            parameter[2] = (byte)fileNum;
			// Offset and length are cut to 24 bits, as in CreateStandardDataFile.
			Util.SetUInt32(parameter, 3, (UInt32)(fileOffset & 0x00ffffff));
			Util.SetUInt32(parameter, 7, (UInt32)(dataLength & 0x00ffffff));
			
			System.Array.Copy(data, dataOffset, parameter, 11, dataLength);
			
			//Execute Command
            SyncInterpretCommand(parameter);			
		}
		
		/// <summary>
		/// Delete DESFire File.  File Number must be within current application, which is selected using command SIOuSelectApp.
		/// </summary>
		/// <param name="fileNum">The file num.</param>
		public void DeleteFile(DESfireFileId fileNum)
		{
			_log.Info(String.Format("Calling SIOuReadData.  File Id is '{0}'.", fileNum.ToString()));

			var parameter = new byte[2];

			parameter[0] = (byte)DESFireOperation.DeleteFile;
			parameter[1] = (byte)fileNum;
			
            //Execute Command
            SyncInterpretCommand(parameter);			
		}
		
		/// <summary>
		/// Read data from filenum in the selected application.
		/// </summary>
		/// <param name="fileNum">The file num.</param>
		/// <param name="fileOffset">The file offset.</param>
		/// <param name="requestedLength">Length of the requested.</param>
		/// <param name="commMode">The comm mode.</param>
		/// <returns></returns>
		public byte[] ReadData(DESfireFileId fileNum, int fileOffset, int requestedLength, DESfireCommunicationSettings commMode)
		{
			_log.Info(String.Format("Calling SIOuReadData. Read up to {2} bytes, offset {1}, from File Number: '{0}'",
			                        fileNum, fileOffset, requestedLength));

			var parameter = new byte[11];
			
			parameter[0] = (byte)DESFireOperation.ReadData;
            parameter[1] = (byte)commMode;
			parameter[2] = (byte)fileNum;
			// Unlike WriteData, the offset and length are sent without a 24-bit mask.
			Util.SetUInt32(parameter, 3, (UInt32)fileOffset);
			Util.SetUInt32(parameter, 7, (UInt32)requestedLength);

			//Execute Command
            var resp = SyncInterpretCommand(parameter);
			// The two leading response bytes are dropped. A response shorter than two bytes gives
			// a negative array size and throws.
			var dataBytes = new byte[resp.Length - 2];
			Array.Copy(resp, 2, dataBytes, 0, resp.Length - 2);

			return dataBytes;
		}

		/// <summary>
		/// Retrieve a list of application IDs in the CUR mode.
		/// </summary>
		/// <returns>The app ids.</returns>
		public List<Int32> GetAppIds()
		{
			_log.Info("Calling " + "SIOuListApplications");

			byte[] parameter = {(byte)DESFireOperation.ListApplications};

			var resp = SyncInterpretCommand(parameter);
			var aids = new List<Int32>();

			// Each AID takes 4 bytes, starting after the two leading response bytes. For example,
			// a 10-byte response yields two AIDs.
			for (int i = 2; i < resp.Length; i += sizeof(UInt32))
				aids.Add((int)Util.GetUInt32(resp, i));

			return aids;
		}

		/// <summary>
		/// Retrieves a list of file ids in the currently selected application.
		/// </summary>
		/// <returns>A list of all file ids.</returns>
		public List<DESfireFileId> GetFileIds()
		{
			_log.Info("Calling " + "SIOuListFiles");

			byte[] parameter = {(byte)DESFireOperation.ListFiles};
			
            var resp = SyncInterpretCommand(parameter);
			var fids = new List<DESfireFileId>();
			
			// Each file id takes one byte after the two leading response bytes.
			for (int i = 2; i < resp.Length; ++i)
				fids.Add((DESfireFileId)resp[i]);

			return fids;
		}

		/// <summary>
		/// Method to get ELBETO Prox ID
		/// </summary>
		/// <returns></returns>
		public string GetUid()
		{
			_log.Info("Calling " + "SIOuGetFormattedUid");

			byte[] parameter = { (byte)DESFireOperation.GetFormattedUid };

			var resp = SyncInterpretCommand(parameter);

			// The UID is returned as hex text of the bytes after the two leading ones.
			return Util.ByteArrayToHexString(resp, 2, resp.Length - 2);			
		}

		/// <summary>
		/// Get the picc master key settings.
		/// </summary>
		/// <param name="numKeys">Number of keys for the PICC.</param>
		/// <param name="keyAlgo">Which algorithm the PICC uses: 1K TDES, 2K TDES, or AES.</param>
		/// <returns></returns>
        public DESfirePiccMasterKeySettings GetPICCMasterKeySettings(out byte numKeys, out DESfireKeyAlgorithm keyAlgo)
		{
			_log.Info("Calling " + "SIOuGetPICCMasterKeySettings");

            // The same query backs the PICC and application variants. Only the mapping onto the
            // result type differs.
            var settings = GetKeySettings(out numKeys, out keyAlgo);

            var retVal = new DESfirePiccMasterKeySettings();
            retVal.AllowCreateOrDeleteAppWithoutPiccMasterAuth= settings.FreeCreateDelete;
            retVal.AllowDirListAccessWithoutAuth = settings.FreeDirectoryList;
			retVal.IsPiccMasterKeyChangeable = settings.AllowChangeMasterKey;
			retVal.IsThisConfigChangeable = settings.ConfigurationChangeable;

			return retVal;
		}

        public DESfireAppMasterKeySettings GetApplicationMasterKeySettings(out byte numKeys, out DESfireKeyAlgorithm keyAlgo)
		{
			_log.Info("Calling " + "SIOuGetApplicationMasterKeySettings");
            
			var settings = GetKeySettings(out numKeys, out keyAlgo);

			var retVal = new DESfireAppMasterKeySettings();
            retVal.AllowCreateOrDeleteFilesWithoutAuth = settings.FreeCreateDelete;
            retVal.AllowDirListAccessWithoutAuth = settings.FreeDirectoryList;
			retVal.IsAppMasterChangeable = settings.AllowChangeMasterKey;
			retVal.IsThisConfigChangeable = settings.ConfigurationChangeable;
			// The change-key access right is used as a key id.
			retVal.ChangeKey = (DESfireKeyId)settings.ChangeKeyAccessRights;

			return retVal;
		}
		
		public DESfireVersion GetCardVersion()
		{
			_log.Info("Calling " + "SIOuGetVersion");

			byte[] parameter = { (byte)DESFireOperation.GetVersion };

			var resp = SyncInterpretCommand(parameter);

			var capabilities = new DESfireVersion(Util.ByteArrayToHexString(resp, 2, resp.Length - 2));

			return capabilities;
		}
		
		public int FreeMem()
		{
			_log.Info("Calling " + "SIOuFreeMem");

			byte[] parameter = { (byte)DESFireOperation.FreeMem };

			var resp = SyncInterpretCommand(parameter);

			// The free memory is read as a 32-bit value at offset 2.
			return (int)Util.GetUInt32(resp, 2);
		}
		
		public void CommitTransaction()
		{
			_log.Info("Calling " + "SIOuCommitTransaction");

			byte[] parameter = { (byte)DESFireOperation.CommitTransaction };

			SyncInterpretCommand(parameter);
		}

		public void AbortTransaction()
		{
			_log.Info("Calling " + "SIOuAbortTransaction");

			byte[] parameter = { (byte)DESFireOperation.AbortTransaction };

			SyncInterpretCommand(parameter);
		}
				
		public Dictionary<CounterType, Int32> GetRemainingCredentials()
		{
			_log.Info("Calling GetRemainingCredentials");

			Dictionary<CounterType, Int32> retVal;
			// The manager is disposed when this block ends, so the counters are copied into retVal
			// inside it.
			using (ConfigurationManager configManager = new ConfigurationManager(this.artemisSAM, "<artemis-ws>"))
			{
				// The counters are read in development mode.
				configManager.ConfigurationMode = ConfigurationMode.DevelopmentMode;
				retVal = configManager.GetCounters(new List<CounterType> 
				{
					CounterType.DESFIRE_CUSTOM_DATA,
					CounterType.DESFIRE_SO,
					CounterType.DESFIRE_KEY_ROLLING,
					CounterType.DESFIRE_CUSTOM_DATA_GENUINE,
					CounterType.DESFIRE_SO_GENUINE,
					CounterType.DESFIRE_SO_ELITE,
					CounterType.DESFIRE_SO_ELITE_GENUINE
				});
			}
			return retVal;
		}
		
		/// <summary>
		/// Perform Key Rolling.
		/// </summary>
		/// <param name="parameters">The key Rolling parameters.</param>
		public void PeformKeyRolling(DESFireKeyRollingParameters parameters)
		{
			_log.Info("Calling " + "SIOuKeyRolling");

            Guard.NullArgument(parameters, "parameters");

			//Append the selected app to the payload; Application domain might not have selected application as of yet...
            if (parameters.AID == 0)
			    parameters.AID = SIO_DESFIRE_EV1_APP_AID;
			
            //Override the parameter with the current card contents.			
			parameters.SetRollingBitfield(ReadSOCredentials(parameters.AID, parameters.CurrentMediaAppKey1OID));

			//Convert parameter to bytes...
		    var kr = parameters.GetBytes();
            SyncInterpretCommand(kr);
		}

        /// <summary>
		/// Write credentials to a single AID.
		/// </summary>
		/// <param name="parameters">Paramter structure.</param>
		public void PersonalizeMedia(DESFireWriteSOParameters parameters)
		{
		    _log.Info("Calling " + "PersonalizeMedia");

            Guard.NullArgument(parameters, "parameters");

			//Append the selected app to the payload; Application domain might not have selected application as of yet...
            if (parameters.AID == 0)
			    parameters.AID = SIO_DESFIRE_EV1_APP_AID;

			//Convert parameter to bytes...
            SyncInterpretCommand(parameters.ConvertToBytes());
        }

		/// <summary>
		/// Reads the so credentials.
		/// </summary>
		/// <param name="aid">The aid.</param>
		/// <param name="authKeyOid">The auth key oid.</param>
		/// <returns></returns>
		public bool[] ReadSOCredentials(int aid, string authKeyOid)
		{
			_log.InfoFormat("Calling SIOuReadSOCredentials. Application AID is '{0}'.", aid.ToString("X"));

			byte[] authKidBytes = Util.HexStringToByteArray(authKeyOid);

			var parameter = new byte[6 + authKidBytes.Length];
			parameter[0] = (byte)DESFireOperation.ReadSOCredentials;
			Util.SetUInt32(parameter, 1, (uint)aid);
			parameter[5] = (byte)authKidBytes.Length;
			authKidBytes.CopyTo(parameter, 6);
			
            //Execute Command
			var resp = SyncInterpretCommand(parameter);

			// Byte 2 holds the number of trailing padding bits, and the PAC bits start at byte 3.
			var paddingBits = resp[2];
		    var pacHex = Util.ByteArrayToBinaryString(resp, 3, resp.Length - 3);
            // The padding bits are dropped from the end. For example, 3 PAC bytes give 24 bits,
            // and a padding of 2 leaves 22 bits.
            var pacBits = new bool[pacHex.Length - paddingBits];
            
            for (int i = 0; i < pacBits.Length; ++i)
                pacBits[i] = pacHex[i] == '1';

            return pacBits;
		}

        /// <summary>
		/// Reads the so credentials.
		/// </summary>
		/// <param name="authKeyOid">The auth key oid.</param>
		/// <returns></returns>
		public bool[] ReadSOCredentials(string authKeyOid)
		{
			// This overload always reads from the default AID 0x00D3494F.
			return ReadSOCredentials(SIO_DESFIRE_EV1_APP_AID, authKeyOid);
        }

		/// <summary>
		/// Get the settings for the indicated file number in the currently selected application.
		/// </summary>
		/// <param name="fileNum">The file number to query.</param>
		/// <returns>The settings for this file.</returns>
		public DESfireFileSettings GetFileSettings(DESfireFileId fileNum)
		{
			_log.Info("Calling SIOuGetFileSettings");

			var parameter = new byte[2];
		    parameter[0] = (byte)DESFireOperation.GetFileSettings;
		    parameter[1] = (byte)fileNum;

			//Execute Command
			var resp = SyncInterpretCommand(parameter);

			var fileSettings = new DESfireFileSettings(Util.ByteArrayToHexString(resp, 2, resp.Length - 2));
			return fileSettings;
		}

		/// <summary>
		/// remove an app from the SAM's memory of the card currently selected.
		/// </summary>
		/// <param name="aid">The select application id.</param>
		public void DeleteApplication(int aid)
		{
			_log.Info("Calling " + "SIOuDeleteApp");

			var parameter = new byte[5];

			parameter[0] = (byte)DESFireOperation.DeleteApp;
			// The layout is the opcode, then the 4-byte AID, as in SelectApp.
			Util.SetUInt32(parameter, 1, (uint)aid);
			
            //Execute Command
			SyncInterpretCommand(parameter); 
        }
		
		public bool IsGenuineELBETOCard()
		{
            _log.Info("Calling " + "SIOuIsGenuineElbetoCard");

            byte[] parameter = { (byte)DESFireOperation.IsGenuineElbetoCard };

			//Execute Command
			var resp = SyncInterpretCommand(parameter);

			// Only a value of exactly 1 counts as genuine.
			return resp[2] == 1;
		}

        /// <summary>
        /// Closes the open secure session.
        /// </summary>
		public void Dispose()
		{
			// Disposing without an open session does nothing beyond logging.
			_log.Info("Calling " + "SIOuDispose");

			//Delete the opened session...
			if(secClient != null)
				CloseSecureSession();
		}
	}
}
