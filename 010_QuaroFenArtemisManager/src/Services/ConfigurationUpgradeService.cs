/*
 * Builds a batch of SNMP configuration messages for the connected reader and writes the whole
 * batch in one pass. RunAsync first awaits a quick read of configuration items. It then gathers
 * OID and value pairs from three helpers: mobile-access overwrite items, patched central parameter
 * data when the reader reported both required values, and a fixed DESFire SIO file setting.
 * Proximity-check key messages are fetched from the micro service, the pairs are wallet-encrypted
 * into further messages, and only then is anything written. Reader data comes from
 * m_deviceContext.ReaderInfo, except in the mobile-access helper, which reads m_currentReaderInfo.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Plugin.Logging.Abstractions;
using Plugin.CommunicationChannel.Abstractions;
using Plugin.SeosAdmin.Abstractions;
using QuaroFen.Asn1.Messaging.Artemis;
using QuaroFen.Asn1.Messaging.Artemis.Support;
using QuaroFen.Asn1.SharedTypes;
using QuaroFen.ArtemisManager.Exceptions;
using QuaroFen.ArtemisManager.Helpers;
using QuaroFen.ArtemisManager.Interfaces;
using QuaroFen.ArtemisManager.Models;
using QuaroFen.ArtemisManager.ResX;
using QuaroFen.ArtemisManager.Configuration;

namespace QuaroFen.ArtemisManager.Services
{
    public class ConfigurationUpgradeService : ConfigurationService, IFirmwareUpgradeService
    {
        /// <summary>
        /// OverrideDESFireSIOFileSettings hex-encodes this to the value "00FF".
        /// </summary>
        public static readonly byte[] DESFIRE_SIO_FILE_SETTINGS_OID_VALUE = { 0x00, 0xFF };

        /// <summary>
        /// The constructor only forwards its dependencies to ConfigurationService.
        /// </summary>
        public ConfigurationUpgradeService(ILogService logService, IReaderConnectorService readerConnectorService, ISeosSecureElement secureElement, ISNMPEngineService microService)
            : base(logService, readerConnectorService, secureElement, microService)
        {
        }

        /// <summary>
        /// Exceptions from the quick read, from the central parameter patching or from the final
        /// write are not caught here. Complete is returned even when no message was produced and
        /// nothing was written.
        /// </summary>
        public async Task<ProcessNavigation> RunAsync(bool allowIdenticalUpgrade,
            IProgress<GenericProgress> progress, CancellationToken token = default(CancellationToken))
        {
            GenericProgress progressInfo = new GenericProgress();

            // A single indeterminate progress report is sent, and progress may be null.
            progressInfo.IsDeterministic = false;
            progressInfo.MainTitle = AppResources.PreparingTheConfigurationMessages;
            progressInfo.MoreInformation = string.Empty;

            progress?.Report(progressInfo);


            List<string> snmpMessages = new List<string>();

            // Handle User Configuration -----------------

            List<OidValue> oidValues = new List<OidValue>();
            // The core board revision selects the admin username here and is passed again to the
            // encryption call below.
            string adminUsername = SNMPUtils.GetAdminUsername(m_deviceContext.ReaderInfo.HardwareInfo.CoreBoardInfo.BoardRev);
            // Awaited before the central parameter and property version values are checked.
            await QuickReadConfigurationItemsAsync(progress);

            // Mobile Access Settings ---------------------

            oidValues.AddRange(AdjustDataModelProtocolConfig());

            // AdjustCentralParameterDataConfig decodes and indexes both hex values, so it runs
            // only when both are non-empty. Otherwise those two OIDs are left out.
            if (!String.IsNullOrEmpty(m_deviceContext.ReaderInfo.CentralParameterDataOidReaderValue) &&
                !String.IsNullOrEmpty(m_deviceContext.ReaderInfo.PropertyVersionListOidReaderValue))
            {
                oidValues.AddRange(AdjustCentralParameterDataConfig());
            }

            // Added on every run, so the encryption step below always has at least one pair.
            oidValues.AddRange(OverrideDESFireSIOFileSettings());

            // --------------------------------------------

            // Mandatory for Proximity check keys --------
            try
            {
                // If fetching the proximity-check keys fails, the run stops with FatalError
                // before anything is written to the reader.
                List<string> proximityKeysSNMPMessages = await _microService.FetchDesfireEV3ProximityCheckKeysConfigurationAsync(m_deviceContext.ReaderInfo);

                // A null result counts as no messages.
                if (proximityKeysSNMPMessages != null)
                {
                    snmpMessages.AddRange(proximityKeysSNMPMessages);
                }
            }
            catch (Exception)
            {
                return ProcessNavigation.FatalError;
            }
            // ---------------------------------------------

            if (oidValues != null && oidValues.Count > 0)
            {
                try
                {
                    // Encrypts all collected pairs for the reader's computed final engine ID.
                    // These messages are appended after the proximity-key ones, which fixes the
                    // write order.
                    List<string> userConfigSNMPMessages = await _microService.WalletEncryptConfigurationAsync(m_deviceContext.ReaderInfo.ComputedFinalElbetoAdminEngineId,
                        adminUsername, oidValues, "", "", false, m_deviceContext.ReaderInfo.HardwareInfo.CoreBoardInfo.BoardRev);

                    if (userConfigSNMPMessages != null)
                    {
                        snmpMessages.AddRange(userConfigSNMPMessages);
                    }
                }
                catch (Exception)
                {
                    return ProcessNavigation.FatalError;
                }
            }

            // ---------------------------------------------

            // Write to the reader -----------------------

            if (snmpMessages != null && snmpMessages.Count > 0)
            {
                // Proximity-key messages are written first, then the encrypted configuration
                // messages, all in a single call.
                await WriteConfigurationItemsAsync(snmpMessages, progress, false);
            }

            return ProcessNavigation.Complete;
        }

        /// <summary>
        /// Creates one ELBETOMobileAccessConfiguration, takes its overwrite item list for
        /// m_currentReaderInfo, and copies each item into an OidValue in list order.
        /// </summary>
        private List<OidValue> AdjustDataModelProtocolConfig()
        {
            List<IReaderConfigurationItem> allItems = new List<IReaderConfigurationItem>();
            List<OidValue> oidValues = new List<OidValue>();

            List<IReaderConfiguration> lst = new List<IReaderConfiguration>();

            lst.Add(new ELBETOMobileAccessConfiguration());

            foreach (IReaderConfiguration i in lst)
            {
                allItems.AddRange(i.OverwriteBuildReaderConfigurationItemList(m_currentReaderInfo));
            }

            foreach (var it in allItems)
            {
                oidValues.Add(new OidValue { OID = it.OID, Value = it.Value });
            }

            return oidValues;
        }

        /// <summary>
        /// Decodes both reader values from hex and patches bytes 2, 3, 12 and 13 of the central
        /// parameter data. It then increments byte 27 of the property version list and re-encodes
        /// both arrays under their OIDs. The arrays must hold at least 14 and 28 bytes, or indexing
        /// throws.
        /// </summary>
        public List<OidValue> AdjustCentralParameterDataConfig()
        {
            List<OidValue> oidValues = new List<OidValue>();

            byte[] currCentPara = Util.HexStringToByteArray(m_deviceContext.ReaderInfo.CentralParameterDataOidReaderValue);
            byte[] currPropViersiionList = Util.HexStringToByteArray(m_deviceContext.ReaderInfo.PropertyVersionListOidReaderValue);

            // Force chuid output format to fascn
            currCentPara[ 0] = currCentPara[ 0];
            // Bytes 0, 1 and 4 to 11 are assigned to themselves, so they keep the values the
            // reader reported.
            currCentPara[ 1] = currCentPara[ 1];
            currCentPara[ 2] = 0x00;
            currCentPara[ 3] = 0xE2;

            // Don't change DAP configuration
            // -----------------------------
            currCentPara[ 4] = currCentPara[ 4];
            // -> Secure Channel Protocol  # default = ams   --------->  string oid is ECFD
            currCentPara[ 5] = currCentPara[ 5];
            // -> Pivmaxfailinginterval    # default = 0     --------->  string oid is ECFF
            currCentPara[ 6] = currCentPara[ 6];
            // -> Pin Max Failed attempts  # default = 10    --------->  string oid is ECFE
            currCentPara[ 7] = currCentPara[ 7];
            // -> Keypad Format            # default = Dorado--------->  string oid is ECF9
            currCentPara[ 8] = currCentPara[ 8];
            // -> Behaviror Flags 2        # default = 00    --------->  string oid is ECFA
            currCentPara[ 9] = currCentPara[ 9];
            // -> Behaviror Flags          # default = 12    --------->  string oid is ECF2
            currCentPara[10] = currCentPara[10];
            // -> Backlight time           # default = 05    --------->  string oid is ECF3
            currCentPara[11] = currCentPara[11];
            // -> Backlight Modes          # default = 00    --------->  string oid is ECF4
            // -----------------------------

            // -----------------------------
            currCentPara[12] = 0xD3;
            // -> x                        # default = 07    --------->  string oid is ECCF
            currCentPara[13] = 0xE2;
            // -> x                        # default = E2    --------->  string oid is ECD0
            // -----------------------------

            currPropViersiionList[27] = AdjustVersion(currPropViersiionList[27]);

            // This commands write one incremented version number for 'Central Parameter Data'-Property and with the other for General Device Capabilities-Property
            // Mandatory
            oidValues.Add(new OidValue { OID = "030107030A1B", Value = Util.ByteArrayToHexString(currCentPara) });
            // Each array is re-encoded whole, so both values keep the length that was read from
            // the reader.
            oidValues.Add(new OidValue { OID = "030107030A1E", Value = Util.ByteArrayToHexString(currPropViersiionList) });

            return oidValues;
        }

        public List<OidValue> OverrideDESFireSIOFileSettings()
        {
            List<OidValue> oidValues = new List<OidValue>();

            oidValues.Add(new OidValue { OID = "030107020F00", Value = Util.ByteArrayToHexString(DESFIRE_SIO_FILE_SETTINGS_OID_VALUE) });

            return oidValues;
        }

        /// <summary>
        /// Adds one in byte arithmetic, which wraps in the default unchecked context: 0x05 becomes
        /// 0x06, and 0xFF becomes 0x00.
        /// </summary>
        private byte AdjustVersion(byte currentValue)
        {
            byte newValue = (byte)(currentValue + (byte)1);
            return newValue;
        }
    }
}
