/*
 * Installs firmware-updater applets for the keypad, SDR, core LPC, side car, BT Smart and smart
 * module through the BaseInstaller helpers. Install calls Init once. Then, for each settings
 * object that is not null, it installs one applet and reselects the GlobalPlatform applet before
 * the next one. LPC-style applets get a record stream followed by an offset table. Keypad and SDR
 * get catalog records followed by binary records. Every applet is finished with the diversifier
 * and the two master keys from the crypto provider, after KeyOid is set.
 */
using System;
using System.Reflection;
using QuaroFen.Smartcard.GlobalPlatform;
using log4net;

namespace QuaroFen.Smartcard.Reader.Artemis.Updater
{
	public class ComponentFirmwareUpdateInstaller : BaseInstaller
	{
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		#region Core CM LPC Methods

        /// <summary>
        /// Uses only the records stored under info.CardId; null entries are skipped both when sizes
        /// are counted and when data is sent, so the two passes always agree.
        /// </summary>
        public void InstallLPC(IUpdaterCryptoProvider cp, LpcFirmwareUpdaterSettings info, QuaroFen.Smartcard.AID aid)
		{
            log.Info("Installing LPCFirmware Updater ...");
            log.DebugFormat(info.ToString());

            var records = info.Records[info.CardId];
			int totalSizeOfDataInApplet = 0;
			int noOfRecords = 0;
			foreach (string record in records)
			{
				if (record != null)
				{
					// Records are hex strings, so Length/2 is the byte count.
					totalSizeOfDataInApplet += record.Length / 2;
					noOfRecords++;
				}
			}
            log.InfoFormat("Total Size of Store in applet {0}", totalSizeOfDataInApplet.ToString("X4"));
			// The offset array reserves ARRAY_ELEMENT_LENGTH for each non-null record.
			log.InfoFormat("Total Size of Store offset array in applet {0}", (noOfRecords * Firmware.ARRAY_ELEMENT_LENGTH).ToString("X4"));
			var iData = new InstallParams(info.CardId, Firmware.CARD_TYPE_CM_LPC, Firmware.WRITE_FLASH_START_BLOCK, info.Version, "00", "00");
			iData.AppendTotalSize(totalSizeOfDataInApplet);
			// The offset-array size follows the total data size in the install parameters.
			iData.Append((noOfRecords * Firmware.ARRAY_ELEMENT_LENGTH).ToString("X4"));

            Setup(aid, iData);

            // Collects one 4-hex-digit byte length per sent record, in send order, and sends them
            // together after all data; for example, records of 256 and 100 bytes give "01000064".
            var sizeStr = "";
			foreach (string record in records)
			{
				if (record != null)
				{
					Send(record, Firmware.INS_STORE_IMAGE_DATA, 0x00);
					sizeStr += (record.Length / 2).ToString("X4");
				}

			}
			Send(sizeStr, Firmware.INS_SET_IMAGE_OFFSET, 0x00);

            // The keys go last, and KeyOid must be set before GetOidValue is called.
            Send(DIVERSIFIER_NONE, Firmware.INS_SET_DIVERSIFIER, 0x00);

            cp.KeyOid = info.JCOPTransportKeyOID;
            UpdaterKeyValue encrMasterAuthKey = cp.GetOidValue(info.MasterAuthKeyOID);
            Send((encrMasterAuthKey.UnencryptedLen.ToString("X2") + encrMasterAuthKey.Value), Firmware.INS_SET_MASTER_AUTH_KEY, 0x00);
            UpdaterKeyValue encrMasterPrivKey = cp.GetOidValue(info.MasterPrivKeyOID);
            Send((encrMasterPrivKey.UnencryptedLen.ToString("X2") + encrMasterPrivKey.Value), Firmware.INS_SET_MASTER_PRIV_KEY, 0x00);
		}

		#endregion

        #region KeyPad/SDR Methods

        /// <summary>
        /// Sends catalog records before binary records. The install parameters, however, list the
        /// firmware size before the catalog size.
        /// </summary>
        private void InstallCatAndBin(IUpdaterCryptoProvider cp, int cardType, PeripheralFirmwareUpdateSettings info, QuaroFen.Smartcard.AID aid)
        {
            int totalSizeOfCatalog = 0;
            int totalSizeOfFW = 0;

            foreach (var record in info.CatalogRecords)
            {
                if (record != null)
                {
                    totalSizeOfCatalog += record.Length/2;
                }
            }
            foreach (var record in info.BinaryRecords)
            {
                if (record != null)
                {
                    totalSizeOfFW += record.Length/2;
                }
            }
            log.InfoFormat("Total Size of Catalog in applet {0}", totalSizeOfCatalog.ToString("X4"));
            log.InfoFormat("Total Size of Firmware in applet {0}", totalSizeOfFW.ToString("X4"));
            var iData = new InstallParams(ApduParams.P1_UNUSED, cardType, Firmware.WRITE_FLASH_START_BLOCK, info.Version);
            iData.Append(totalSizeOfFW.ToString("X4"));
            iData.Append(totalSizeOfCatalog.ToString("X4"));

            Setup(aid, iData);

            // Null records are skipped here, just as they were when the totals were counted.
            foreach (var record in info.CatalogRecords)
            {
                if (record != null)
                {
                    Send(record, Firmware.INS_STORE_CATALOG, 0x00);
                }
            }
            foreach (var record in info.BinaryRecords)
            {
                if (record != null)
                {
                    Send(record, Firmware.INS_STORE_IMAGE_DATA, 0x00);
                }
            }

            // Same closing steps as InstallLPC: the diversifier command, then both master keys,
            // each prefixed with its unencrypted length.
            Send(DIVERSIFIER_NONE, Firmware.INS_SET_DIVERSIFIER, 0x00);

            cp.KeyOid = info.JCOPTransportKeyOID;
            UpdaterKeyValue encrMasterAuthKey = cp.GetOidValue(info.MasterAuthKeyOID);
            Send((encrMasterAuthKey.UnencryptedLen.ToString("X2") + encrMasterAuthKey.Value), Firmware.INS_SET_MASTER_AUTH_KEY, 0x00);
            UpdaterKeyValue encrMasterPrivKey = cp.GetOidValue(info.MasterPrivKeyOID);
            Send((encrMasterPrivKey.UnencryptedLen.ToString("X2") + encrMasterPrivKey.Value), Firmware.INS_SET_MASTER_PRIV_KEY, 0x00);

        }

        #endregion

        /// <summary>
        /// Init runs once for all applets, and a null settings argument skips that applet. The
        /// installs run in a fixed order: keypad, SDR, core LPC, side car, BT Smart, smart module.
        /// </summary>
        public void Install(IUpdaterCryptoProvider cp, QuaroFen.ITransmit reader, QuaroFen.Smartcard.GlobalPlatform.Applet applet,
            PeripheralFirmwareUpdateSettings keyPadInfo, PeripheralFirmwareUpdateSettings sdrInfo, LpcFirmwareUpdaterSettings lpcInfo,
            LpcFirmwareUpdaterSettings sideCarInfo, LpcFirmwareUpdaterSettings btSmartInfo, LpcFirmwareUpdaterSettings smartModuleInfo)
		{
			Init(reader, applet);
			if (keyPadInfo != null)
			{
				log.Info("Installing Keypad Updater ...");
				InstallCatAndBin(cp, Firmware.CARD_TYPE_KEYPAD, keyPadInfo,
				                 AIDs.KeypadFirmwareUpdater);
                // Reselects the GlobalPlatform applet before the next installation.
                SelectGpApplet();
			}
			if (sdrInfo != null)
			{
				log.Info("Installing SDR Updater ...");
				InstallCatAndBin(cp, Firmware.CARD_TYPE_SDR, sdrInfo,
				                 AIDs.SdrFirmwareUpdater);
                SelectGpApplet();
			}
			if (lpcInfo != null)
			{
                // The core LPC AID depends on the hardware configuration. An unsupported value
                // throws here, after any keypad or SDR installs have already run.
                InstallLPC(cp, lpcInfo, FindLpcAid(lpcInfo.HWConfig));
                SelectGpApplet();
			}
            if (sideCarInfo != null)
            {
                InstallLPC(cp, sideCarInfo, AIDs.SideCarUpdater);
                SelectGpApplet();
            }
            if (btSmartInfo != null)
            {
                log.Info("Installing BT Smart Updater ...");
                InstallLPC(cp, btSmartInfo, AIDs.BtSmartUpdater);
                SelectGpApplet();
            }
            if (smartModuleInfo != null)
            {
                log.Info("Installing BT Smart Updater ...");
                InstallLPC(cp, smartModuleInfo, AIDs.SmartModuleUpdater);
                SelectGpApplet();
            }
		}

        /// <summary>
        /// Maps RevD, RevE and RevEOem to their core LPC updater AIDs; any other value throws
        /// NotSupportedException.
        /// </summary>
        public static QuaroFen.Smartcard.AID FindLpcAid(HwType hwType) {
            switch (hwType) {
                case HwType.RevD:
                    return AIDs.CoreLpc1114Updater;
                case HwType.RevE:
                    return AIDs.CoreLpc1227Updater;
                case HwType.RevEOem:
                    return AIDs.CoreLpc1227OemUpdater;
                default:
                    throw new NotSupportedException("Configuration not supported : " + hwType);
            }
        }

	}
}
