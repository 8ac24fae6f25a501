/*
 * Installs the SLE88 main firmware updater applet in a single call. It totals the non-null records
 * stored under the card id and builds install parameters with that size and the offset-array size.
 * It then calls Init and Setup. Next it sends the SNMP keys, the diversifier and the master keys.
 * Only after the keys does it send the firmware records, followed by one table of their sizes.
 */
using System.Reflection;
using QuaroFen;
using QuaroFen.Smartcard.GlobalPlatform;
using log4net;

namespace QuaroFen.Smartcard.Reader.Artemis.Updater
{
	/// <summary>
	/// Class to Install the SLE88 Firmware Updater
	/// </summary>
	public class Sle88FirmwareUpdateInstaller : BaseInstaller
	{
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		public Sle88FirmwareUpdateInstaller()
		{
		}
		
		/// <summary>
		/// Appended with its length to the install parameters.
		/// </summary>
		private const string FirmwareOID = "03010100";

		/// <summary> Installs the Firmware Updater applet.
		/// </summary>
		public void Install(IUpdaterCryptoProvider cp, QuaroFen.ITransmit reader, SLE88FirmwareUpdaterSettings settings)
		{
            log.Info("Installing SLE88Firmware Updater ...");
            log.DebugFormat(settings.ToString());

            var records = settings.Records[settings.CardId];
			// KeyOid is set before any GetOidValue call below.
			cp.KeyOid = settings.JCOPTransportKeyOID;

			//Calculate total Size of Store
			int totalSizeOfDataInApplet = 0;
			int noOfRecords = 0;
			foreach (string record in records)
			{
				if (record != null)
				{
					totalSizeOfDataInApplet += record.Length/2;
					noOfRecords++;
				}
			}
            log.InfoFormat("Total Size of Store in applet {0}", totalSizeOfDataInApplet.ToString("X4"));
			// Reserves 2 bytes per non-null record, matching the 4-hex-digit entries sent at the
			// end.
			log.InfoFormat("Total Size of Store offset array in applet {0}", (noOfRecords*2).ToString("X4"));

			var iData = new InstallParams(settings.CardId, Firmware.CARD_TYPE_SLE88_MAIN, Firmware.WRITE_FLASH_START_BLOCK,
			                              settings.Version);
			iData.AppendTotalSize(totalSizeOfDataInApplet);
			iData.Append((noOfRecords*2).ToString("X4"));
            iData.AppendWithLength(FirmwareOID);
			// A fixed trailing field after the OID.
			iData.Append("0101");

            // Communicate with the applet
            Init(reader, settings.Applet);
            // The install parameters are built before Init, but Setup must follow Init.
            Setup(settings.AID, iData);

			//Get the SNMP Security Keys
			UpdaterKeyValue snmpAuthKey = cp.GetOidValue(settings.SnmpMasterAuthKeyOID);
			// Each key is sent as its unencrypted length in two hex digits, followed by its value.
			Send((snmpAuthKey.UnencryptedLen.ToString("X2") + snmpAuthKey.Value), Firmware.INS_SET_SNMP_AUTH_KEY, 0x00);
			UpdaterKeyValue snmpPrivKey = cp.GetOidValue(settings.SnmpMasterPrivKeyOID);
			Send((snmpPrivKey.UnencryptedLen.ToString("X2") + snmpPrivKey.Value), Firmware.INS_SET_SNMP_PRIV_KEY, 0x00);

			Send(DIVERSIFIER_NONE, Firmware.INS_SET_DIVERSIFIER, 0x00);

			UpdaterKeyValue encrMasterAuthKey = cp.GetOidValue(settings.MasterAuthKeyOID);
			Send((encrMasterAuthKey.UnencryptedLen.ToString("X2") + encrMasterAuthKey.Value), Firmware.INS_SET_MASTER_AUTH_KEY, 0x00);
			UpdaterKeyValue encrMasterPrivKey = cp.GetOidValue(settings.MasterPrivKeyOID);
			Send((encrMasterPrivKey.UnencryptedLen.ToString("X2") + encrMasterPrivKey.Value), Firmware.INS_SET_MASTER_PRIV_KEY, 0x00);
				
			string sizeStr = string.Empty;
            log.Info("Sending the firmware records ..");

            int totalDataSent = 0; 
            var noOfRecordsSent = 0;

			foreach (string record in records)
			{
                
				if (record != null)
				{
                    noOfRecordsSent++;
                    // records.Count includes null entries, so the logged total can be higher than
                    // the last record number sent.
                    log.InfoFormat("Send record {0} / {1}", noOfRecordsSent, records.Count);
					Send(record, Firmware.INS_STORE_IMAGE_DATA, 0x00);
                    totalDataSent += record.Length/2;
                    log.DebugFormat("Sent till now :{0}", totalDataSent);
					// Builds the size table in send order, for example "0100" for a 256-byte
					// record.
					sizeStr += (record.Length/2).ToString("X4");
				}
			}
            log.Info("Sending the sizes of all records to the applet ..");
            log.Info("Send records size info");
            // Sent once, after all records.
            Send(sizeStr, Firmware.INS_SET_IMAGE_OFFSET, 0x00);
            log.Info("Complete");
		}

               
    }
}
