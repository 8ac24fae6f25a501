/*
 * Reads reader identity and settings (SAM and core firmware versions, board type and revision, the
 * SAM serial number, SNMP engine IDs, license data and many configuration items) and caches each
 * in ReaderInfo, so later calls skip the reader unless forced. Direct requests send a fixed APDU
 * array or a MessageBuilder message and decode the SAM or core response found after the
 * PayloadUtils offset; configuration items go through GetConfigurationItemValue. Board and version
 * reads also pre-mark module features as NotSupported, which short-circuits the matching HasHw
 * probes. Some methods need earlier results in ReaderInfo: the SAM version, the core version or
 * the core board info.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using System.Threading.Tasks;

using Newtonsoft.Json;

using Plugin.CommunicationChannel.Abstractions;
using Plugin.Logging.Abstractions;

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
using Code;
using QuaroFen.SDI.SnmpV3;

namespace QuaroFen.ArtemisManager.Services {
    public partial class ReaderConnectorService {
        /// <summary>
        /// Reads the SAM version once and caches it in FirmwareInfo.Sam; forced asks again. The SAM
        /// response value is wrapped in a SEQUENCE before being decoded as SamVersionInfo. No
        /// exception is caught, so a link loss or decode error reaches the caller and nothing is
        /// cached.
        /// </summary>
        public async Task<ResidentSAMVersionInfo> GetSamVersionAsync(bool forced = false)
        {
            Log.Info(LOG_SENDER, "GetSamVersionAsync");
            if (this.ReaderInfo.FirmwareInfo.Sam == null || forced)
            {

                // Each direct ExchangeWithGetResponse call in this part is preceded by this read
                // of the reader's pending command.
                await ReceiveInputFromReader();
                var response = await this.ExchangeWithGetResponse(GET_SAM_VERSION_MESSAGE);

                int offset = PayloadUtils.GetPayloadOffset(DeviceInfo.DeviceCommunicationType, response);
                Payload resultMessage = MessageBuilder.Create().DecodeAny<Payload>(response, offset, response.Length - offset);

                var samversionMessage = MessageBuilder.Create().DecodeAny<SamVersionInfo>(ASN1Util.BuildSequence(Util.ByteArrayToHexString(resultMessage.Response.SamResponse.Value)));
                this.ReaderInfo.FirmwareInfo.Sam = new ResidentSAMVersionInfo(samversionMessage);                
            }            
            return this.ReaderInfo.FirmwareInfo.Sam;
        }

        /// <summary>
        /// Needs FirmwareInfo.Sam set, for example by GetSamVersionAsync, or the first line throws.
        /// Sends GET_FEATURE_OID_MESSAGE, takes the value of the first TLV in the SAM response and
        /// decodes it as SoftwareChargingLicensePayload. Its digest, as hex, is stored in
        /// FirmwareInfo together with the license entry.
        /// </summary>
        public async Task<SoftChargingProfile> GetFeatureOIDAsync()
        {

            var residentSamVersion = this.ReaderInfo.FirmwareInfo.Sam.Version;
            var samVersionThatSupportsOID_Item = new Version("10.0.0.32");
            if (residentSamVersion.Minor <= samVersionThatSupportsOID_Item.MinorRevision)
            {
                samVersionThatSupportsOID_Item = new Version("10.0.0.31");
            }
            
            

            Log.Info(LOG_SENDER, "GetFeatureOIDAsync");

             await ReceiveInputFromReader();
            var response = await this.ExchangeWithGetResponse(GET_FEATURE_OID_MESSAGE);

            int offset = PayloadUtils.GetPayloadOffset(DeviceInfo.DeviceCommunicationType, response);
            Payload resultMessage = MessageBuilder.Create().DecodeAny<Payload>(response, offset, response.Length - offset);
            byte tag;
            int length;       

            var content = resultMessage.Response.SamResponse.Value;
            var data = ASN1Util.GetNextObject(Util.ByteArrayToHexString(content), out tag, out length);


            SoftwareChargingLicensePayload softLicensePayload = QuaroFen.Asn1.Decoder.Decode<SoftwareChargingLicensePayload>(Util.HexStringToByteArray(data));

            var softChargingProfile = new SoftChargingProfile();

            var digest = Util.ByteArrayToHexString(softLicensePayload.DigestInfo.DigestValue);
            var licenseEntry = softLicensePayload.SoftwareChargingLicenseEntry;

            var signoSoftChargingLicense = new SignoSoftChargingLicense();
            signoSoftChargingLicense.SHA1DigestInfo = digest;
            signoSoftChargingLicense.SoftwareChargingLicenseEntry = licenseEntry;

            ReaderInfo.FirmwareInfo.SignoSCLicense = signoSoftChargingLicense;

            var sofChargingCompatibilityItems = SoftChargingCompatibilityTable.GetInstance().GetSoftChargingCompatibilityTableItems();

            // The license name comes from the first compatibility table entry with the same
            // digest; no match stores an empty string. The returned SoftChargingProfile is new and
            // not filled in, so results are read from ReaderInfo.
            var licenses = sofChargingCompatibilityItems.Where(item => item.Digest == signoSoftChargingLicense.SHA1DigestInfo).ToList();
            if (licenses.Count > 0)
            {
                ReaderInfo.HardwareInfo.SoftChargingLicense = licenses.First().License;
            }
            else
            {
                ReaderInfo.HardwareInfo.SoftChargingLicense = "";
            }
            
            return softChargingProfile;
        }    

        /// <summary>
        /// True only when the cached SAM version is at least
        /// MIN_SAM_VERSION_THAT_SUPPORTS_SET_COMMANDS_OVER_INSPECTION and below
        /// MIN_SAM_VERSION_WITH_DISABLED_SET_COMMANDS_OVER_INSPECTION; false while the SAM version
        /// is unread. The reader is never asked here.
        /// </summary>
        public bool IsLegacySeosAdmin
        {
            get
            {
                if (ReaderInfo.FirmwareInfo.Sam != null)
                {
                    var samVersion = ReaderInfo.FirmwareInfo.Sam.Version;
                    if (samVersion >= Versions.MIN_SAM_VERSION_THAT_SUPPORTS_SET_COMMANDS_OVER_INSPECTION && samVersion < Versions.MIN_SAM_VERSION_WITH_DISABLED_SET_COMMANDS_OVER_INSPECTION)
                    {
                        return true;
                    }
                }
                return false;
            }
        }
        

        /// <summary>
        /// Needs FirmwareInfo.Core set, for example by GetCoreVersionAsync, and picks the link-loss
        /// resistant request when that version allows it. Failures of the exchange are logged and
        /// ignored, so the result is always true. Only a failure while reading the reader's pending
        /// command, or an unset core version, reaches the caller.
        /// </summary>
        public async Task<bool> SwitchToCoreBootloadModeUsingLegacySeosAdmin()
        {
            var coreVersion = ReaderInfo.FirmwareInfo.Core.Version;

            await ReceiveInputFromReader();
            try
            {
                if (coreVersion >= Versions.CORE_VERSION_WITH_HF_LINKLOSS_RESISTANT_UPGRADE_SUPPORT)
                {
                    Log.Info(LOG_SENDER, "Switch to corebootload (link-loss resistant) mode via Legacy SeosAdminCardApp inspection");
                    var response = await this.ExchangeWithGetResponse(SWITCH_TO_CORE_BOOTLOAD_MODE_LINKLOSS_RESISTANT);
                }
                else
                {
                    Log.Info(LOG_SENDER, "Switch to corebootload mode via mode via Legacy SeosAdminCardApp inspection");
                    var response = await this.ExchangeWithGetResponse(SWITCH_TO_CORE_BOOTLOAD_MODE);
                }
            }
            catch
            {
                Log.Warning(LOG_SENDER, "Error when switching to core bootload mode using legacy SeosAdminCardApp");
            }

            return true;
        }

        /// <summary>
        /// Reads and caches the core version the same way GetSamVersionAsync does for the SAM. For
        /// the first board type tested below, nine module features are set NotSupported, and on
        /// Util boards the OEM pinger is; the matching HasHw probes then return false without a
        /// request. This marking happens only when the reader is actually asked.
        /// </summary>
        public async Task<ResidentCoreVersionInfo> GetCoreVersionAsync(bool forceRead = false)
        {
            Log.Info(LOG_SENDER, "GetCoreVersionAsync");
            if (ReaderInfo.FirmwareInfo.Core == null || forceRead)
            {

                await ReceiveInputFromReader();
                var response = await this.ExchangeWithGetResponse(GET_CORE_VERSION_MESSAGE);

                int offset = PayloadUtils.GetPayloadOffset(DeviceInfo.DeviceCommunicationType, response);
                Payload resultMessage = MessageBuilder.Create().DecodeAny<Payload>(response, offset, response.Length - offset);

                var coreVersionMessage = MessageBuilder.Create().DecodeAny<CoreVersionInfo>(ASN1Util.BuildSequence(Util.ByteArrayToHexString(resultMessage.Response.CoreResponse.Value)));
                ReaderInfo.FirmwareInfo.Core = new ResidentCoreVersionInfo(coreVersionMessage);

                HardwareInfo hardwareInfo = ReaderInfo.HardwareInfo;
                
                if (coreVersionMessage.BoardType.Value == CoreBoardType.EnumType.BlackBerry)
                {
                    hardwareInfo.MagStripe = FeatureState.NotSupported;
                    hardwareInfo.Bio = FeatureState.NotSupported;
                    hardwareInfo.LCD = FeatureState.NotSupported;
                    hardwareInfo.Contact = FeatureState.NotSupported;
                    hardwareInfo.UHF = FeatureState.NotSupported;
                    hardwareInfo.Keypad = FeatureState.NotSupported;
                    hardwareInfo.SideCar = FeatureState.NotSupported;
                    hardwareInfo.Lm3532 = FeatureState.NotSupported;
                    hardwareInfo.Sound = FeatureState.NotSupported;
                }
                if (coreVersionMessage.BoardType.Value == CoreBoardType.EnumType.Util)
                {
                    hardwareInfo.OemPinger = FeatureState.NotSupported;
                }
            }
            return ReaderInfo.FirmwareInfo.Core;
        }

        /// <summary>
        /// SNMP is usable on UART links or when the cached SAM version reaches the threshold in
        /// Versions; the SAM version is read first if needed. On BLE the BLE probe also runs, and a
        /// module at the older address with CPU type ValO below the minimum version constant is
        /// refused. Each refusal logs a warning.
        /// </summary>
        public async Task<bool> CanUseSnmpMessage()
        {
            var samversion = await GetSamVersionAsync();
            var samVersionsupportsSnmpMessages = samversion.Version;


            if ((IsUsingUart) || (samVersionsupportsSnmpMessages >= Versions.SAM_VERSION_SUPPORTING_SNMP_MESSAGES_VIA_SEOS_ADMIN_CARD_APP))
            {
                if (this.DeviceInfo.DeviceCommunicationType == DeviceCommunicationType.BLE)
                {
                    await this.HasHwBleSupport();

                    if (
                            (ReaderInfo.HardwareInfo.BLEI2CAddress == ModuleI2CAddress.EnumType.NordicN2dicRf51822) &&
                            (ReaderInfo.HardwareInfo.BLECPUType == BLEFrontEndCPUType.EnumType.ValO) &&
                            (ReaderInfo.FirmwareInfo.Nordic < Versions.MIN_NORDIC_RF52_VERSION_SUPPORTING_I2C_SPLIT_AND_OPTIONAL_CPUTYPE_TLV)
                        )
                    {
                        Log.Warning(LOG_SENDER, "Can not use SNMP messages !");
                        return false;
                    }
                }
                return true;
            }
            Log.Warning(LOG_SENDER, "Can not use SNMP messages !");
            return false;
        }

        /// <summary>
        /// Asks the core for its board revision with a CoreCommandGetBoardRevision routed
        /// DisplaySam, Core, DisplaySam. Unlike GetCoreBoardInfoAsync, it stores nothing in
        /// ReaderInfo. The bare catch also absorbs link losses and falls back to a revision derived
        /// from the board type and CPU.
        /// </summary>
        public async Task<CoreBoardRev> GetBoardRevInfoAsync()
        {
            CoreBoardRev boardRevInfo = new CoreBoardRev();
            CoreBoardInfo boardInfo = new CoreBoardInfo();

            var coreVersionInfo = await GetCoreVersionAsync(false);
            boardInfo.BoardType = coreVersionInfo.BoardType;
            try
            {
                Payload inputPayload = new Payload();
                inputPayload.CoreCommand = new CoreCommand();
                inputPayload.CoreCommand.CoreCommandGetBoardRevision = new NoArgument();
                var message = MessageBuilder.Create().WithRoute(NodeID.EnumType.DisplaySam, NodeID.EnumType.Core, NodeID.EnumType.DisplaySam).Build<Payload>(inputPayload);

                await ReceiveInputFromReader();
                var response = await this.ExchangeWithGetResponse(Util.HexStringToByteArray(message));

                int offset = PayloadUtils.GetPayloadOffset(DeviceInfo.DeviceCommunicationType, response);
                Payload resultMessage = MessageBuilder.Create().DecodeAny<Payload>(response, offset, response.Length - offset);

                boardInfo = MessageBuilder.Create().DecodeAny<CoreBoardInfo>(ASN1Util.BuildSequence(Util.ByteArrayToHexString(resultMessage.Response.CoreResponse.Value)));
                boardRevInfo = boardInfo.BoardRev;

            }
            catch
            {
                // The fallback writes into boardInfo.BoardRev, which is the boardRevInfo that gets
                // returned.
                boardRevInfo = new CoreBoardRev();
                boardInfo.BoardRev = boardRevInfo;
                // On Util boards the CPU type picks the revision: four listed CPUs map to Rev4,
                // Rev6, Rev8 and Rev5, and any other CPU to Rev5. The second board type gets Rev1,
                // and anything else gets Unsupported.
                if (boardInfo.BoardType.Value == CoreBoardType.EnumType.Util)
                {
                    switch (coreVersionInfo.CPUType.Value)
                    {
                        case CoreCPUType.EnumType.MCF5272:
                            boardInfo.BoardRev.Value = CoreBoardRev.EnumType.Rev4;
                            break;
                        case CoreCPUType.EnumType.PIC32MX675F512:
                            boardInfo.BoardRev.Value = CoreBoardRev.EnumType.Rev6;
                            break;
                        case CoreCPUType.EnumType.XMEGAA4U:
                            boardInfo.BoardRev.Value = CoreBoardRev.EnumType.Rev8;
                            break;
                        case CoreCPUType.EnumType.MCF51QM128:
                            boardInfo.BoardRev.Value = CoreBoardRev.EnumType.Rev5;
                            break;
                        default:
                            boardInfo.BoardRev.Value = CoreBoardRev.EnumType.Rev5;
                            break;
                    }
                }
                else if (boardInfo.BoardType.Value == CoreBoardType.EnumType.BlackBerry)
                {
                    boardInfo.BoardRev.Value = CoreBoardRev.EnumType.Rev1;
                }
                else
                {
                    boardInfo.BoardRev.Value = CoreBoardRev.EnumType.Unsupported;
                }
            }

            return boardRevInfo;
        }


        /// <summary>
        /// Works out board type and revision once and caches them in HardwareInfo.CoreBoardInfo,
        /// which several methods read directly. A Util board with the CPU the fallback also maps to
        /// Rev4 is taken as Rev4 without a request; other boards are asked with
        /// GET_CORE_BOARD_INFO_MESSAGE. The core version is read first if it is not cached, and
        /// errors from that read propagate.
        /// </summary>
        public async Task<CoreBoardInfo> GetCoreBoardInfoAsync()
        {
            Log.Info(LOG_SENDER, "GetCoreBoardInfoAsync");
            if (this.ReaderInfo.HardwareInfo.CoreBoardInfo == null)
            {

                var coreVersionInfo = await GetCoreVersionAsync();
                var boardType = coreVersionInfo.BoardType.Value;

                CoreBoardInfo boardInfo;

                if ((boardType == CoreBoardType.EnumType.Util) && (coreVersionInfo.CPUType.Value == CoreCPUType.EnumType.MCF5272))
                {
                    boardInfo = new CoreBoardInfo();
                    boardInfo.BoardRev = new CoreBoardRev();
                    boardInfo.BoardRev.Value = CoreBoardRev.EnumType.Rev4;
                    boardInfo.BoardType = new CoreBoardType();
                    boardInfo.BoardType.Value = boardType;
                }
                else
                {
                    try
                    {
                        await ReceiveInputFromReader();
                        var response = await this.ExchangeWithGetResponse(GET_CORE_BOARD_INFO_MESSAGE);

                        
                        int offset = PayloadUtils.GetPayloadOffset(DeviceInfo.DeviceCommunicationType, response);
                        Payload resultMessage = MessageBuilder.Create().DecodeAny<Payload>(response, offset, response.Length - offset);

                       

                        boardInfo = MessageBuilder.Create().DecodeAny<CoreBoardInfo>(ASN1Util.BuildSequence(Util.ByteArrayToHexString(resultMessage.Response.CoreResponse.Value)));
                    }
                    catch
                    {
                        // Any failure, link loss included, falls back to deriving the revision
                        // from board type and CPU, with the same mapping as GetBoardRevInfoAsync.
                        boardInfo = new CoreBoardInfo();
                        boardInfo.BoardType = new CoreBoardType();
                        boardInfo.BoardType.Value = boardType;
                        boardInfo.BoardRev = new CoreBoardRev();
                        if (boardInfo.BoardType.Value == CoreBoardType.EnumType.Util)
                        {
                            switch (coreVersionInfo.CPUType.Value)
                            {
                                case CoreCPUType.EnumType.MCF5272:
                                    boardInfo.BoardRev.Value = CoreBoardRev.EnumType.Rev4;
                                    break;
                                case CoreCPUType.EnumType.PIC32MX675F512:
                                    boardInfo.BoardRev.Value = CoreBoardRev.EnumType.Rev6;
                                    break;
                                case CoreCPUType.EnumType.XMEGAA4U:
                                    boardInfo.BoardRev.Value = CoreBoardRev.EnumType.Rev8;
                                    break;
                                default:
                                    boardInfo.BoardRev.Value = CoreBoardRev.EnumType.Rev5;
                                    break;
                            }
                        }
                        else if (boardInfo.BoardType.Value == CoreBoardType.EnumType.BlackBerry)
                        {
                            boardInfo.BoardRev.Value = CoreBoardRev.EnumType.Rev1;
                        }
                        else
                        {
                            boardInfo.BoardRev.Value = CoreBoardRev.EnumType.Unsupported;
                        }
                    }
                }

                
                HardwareInfo hardwareInfo = ReaderInfo.HardwareInfo;

                // The same feature marking as in GetCoreVersionAsync, plus Rev1 boards of that
                // type ruling out the OEM pinger. It runs on the first call, whether the revision
                // was read or derived.
                if (boardInfo.BoardType.Value == CoreBoardType.EnumType.BlackBerry)
                {
                    if (boardInfo.BoardRev.Value == CoreBoardRev.EnumType.Rev1)
                    {
                        hardwareInfo.OemPinger = FeatureState.NotSupported;
                    }
                    hardwareInfo.MagStripe = FeatureState.NotSupported;
                    hardwareInfo.Bio = FeatureState.NotSupported;
                    hardwareInfo.LCD = FeatureState.NotSupported;
                    hardwareInfo.Contact = FeatureState.NotSupported;
                    hardwareInfo.UHF = FeatureState.NotSupported;
                    hardwareInfo.Keypad = FeatureState.NotSupported;
                    hardwareInfo.SideCar = FeatureState.NotSupported;
                    hardwareInfo.Lm3532 = FeatureState.NotSupported;
                    hardwareInfo.Sound = FeatureState.NotSupported;
                }
                if (boardInfo.BoardType.Value == CoreBoardType.EnumType.Util)
                {
                    hardwareInfo.OemPinger = FeatureState.NotSupported;
                }
                this.ReaderInfo.HardwareInfo.CoreBoardInfo = boardInfo;
            }            
            return this.ReaderInfo.HardwareInfo.CoreBoardInfo;
        }

        /// <summary>
        /// Reads the SAM serial number once and caches the raw response bytes; nothing is caught.
        /// </summary>
        public async Task<byte[]> GetSamSerialNumber()
        {
            Log.Info(LOG_SENDER, "GetSamSerialNumber");
            if (this.ReaderInfo.SamSerialNumber == null)
            {

                await ReceiveInputFromReader();
                var response = await this.ExchangeWithGetResponse(GET_SAM_SERIAL_NUMBER);
                
                int offset = PayloadUtils.GetPayloadOffset(DeviceInfo.DeviceCommunicationType, response);
                Payload resultMessage = MessageBuilder.Create().DecodeAny<Payload>(response, offset, response.Length - offset);

                this.ReaderInfo.SamSerialNumber = resultMessage.Response.SamResponse.Value;
            }
  
            return this.ReaderInfo.SamSerialNumber;
        
        }

        public async Task<string> GetComputedFinalElbetoAdminEngineId()
        {
            Log.Info(LOG_SENDER, "GetComputedFinalElbetoAdminEngineId");
            if (this.ReaderInfo.ComputedFinalElbetoAdminEngineId == null)
            {
                var serialNumberAsStringHexa = Util.ByteArrayToHexString(await GetSamSerialNumber());
                string oidStr = null;
                // Requires GetCoreBoardInfoAsync to have run. Any revision not listed leaves
                // oidStr null, and the engine ID stays null.
                if (ReaderInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == CoreBoardRev.EnumType.Rev1)
                {
                    // The serial number is read as one hexadecimal integer and appended in decimal
                    // to the dotted OID for the revision: Rev1 to Rev5 share one prefix, Rev6 and
                    // Rev7 another, and Rev8 a third. Example: serial bytes 01 00 give 256 as the
                    // last arc. OIDEncode then produces the bytes that are cached as hex.
                    oidStr = "1.3.6.1.4.1.29240.1.1.3.5.15." + new BigInteger(serialNumberAsStringHexa, 16).ToString(10);
                }
                else if (ReaderInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == CoreBoardRev.EnumType.Rev2)
                {
                    oidStr = "1.3.6.1.4.1.29240.1.1.3.5.15." + new BigInteger(serialNumberAsStringHexa, 16).ToString(10);
                }
                else if (ReaderInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == CoreBoardRev.EnumType.Rev3)
                {
                    oidStr = "1.3.6.1.4.1.29240.1.1.3.5.15." + new BigInteger(serialNumberAsStringHexa, 16).ToString(10);
                }
                else if (ReaderInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == CoreBoardRev.EnumType.Rev4)
                {
                    oidStr = "1.3.6.1.4.1.29240.1.1.3.5.15." + new BigInteger(serialNumberAsStringHexa, 16).ToString(10);
                }
                else if (ReaderInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == CoreBoardRev.EnumType.Rev5)
                {
                    oidStr = "1.3.6.1.4.1.29240.1.1.3.5.15." + new BigInteger(serialNumberAsStringHexa, 16).ToString(10);
                }
                else if (ReaderInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == CoreBoardRev.EnumType.Rev6)
                {
                    oidStr = "1.3.6.1.4.1.29240.1.1.3.5.21." + new BigInteger(serialNumberAsStringHexa, 16).ToString(10);
                }
                else if (ReaderInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == CoreBoardRev.EnumType.Rev7)
                {
                    oidStr = "1.3.6.1.4.1.29240.1.1.3.5.21." + new BigInteger(serialNumberAsStringHexa, 16).ToString(10);
                }
                else if (ReaderInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == CoreBoardRev.EnumType.Rev8)
                {
                    oidStr = "1.3.6.1.4.1.29240.1.1.3.5.30." + new BigInteger(serialNumberAsStringHexa, 16).ToString(10);
                }
                var oidByteArray = oidStr == null ? null : SnmpV3.OIDEncode(oidStr);
                // Because an unlisted revision leaves the cache null, the next call repeats the
                // computation.
                this.ReaderInfo.ComputedFinalElbetoAdminEngineId = oidByteArray?.ToHex();
            }            
            return this.ReaderInfo.ComputedFinalElbetoAdminEngineId;
        }

        /// <summary>
        /// Sends the prebuilt discovery request once and caches the ContextEngineID of the SNMP
        /// answer as hex; GetConfigurationItemSetMessages encrypts for this engine ID.
        /// </summary>
        public async Task<string> GetActiveElbetoAdminEngineId()
        {
            Log.Info(LOG_SENDER, "GetActiveElbetoAdminEngineId");
            if (this.ReaderInfo.ActiveElbetoAdminEngineId == null)
            {

                await ReceiveInputFromReader();
                // The static constructor stores this message as hex, so it is converted to bytes
                // here.
                var response = await this.ExchangeWithGetResponse(Util.HexStringToByteArray(RETRIEVE_ACTIVE_ENGINE_ID_MESSAGE));

                int offset = PayloadUtils.GetPayloadOffset(DeviceInfo.DeviceCommunicationType, response);
                Payload resultMessage = MessageBuilder.Create().DecodeAny<Payload>(response, offset, response.Length - offset);

                var snmpv3_Answer = new SnmpV3().AnalyseSnmpAnswer(Util.ByteArrayToHexString(resultMessage.Response.SamResponse.Value));               

                this.ReaderInfo.ActiveElbetoAdminEngineId = snmpv3_Answer.ContextEngineID.ToHex();
            }
            return this.ReaderInfo.ActiveElbetoAdminEngineId;
        }

        /// <summary>
        /// Looks in ReaderInfo's item cache first and asks the reader only on a miss. On BLE links
        /// the value is walked as length-prefixed entries, a length byte followed by that many
        /// bytes; the raw value is returned either way.
        /// </summary>
        public async Task<byte[]> GetOemwhiteListAsync()
        {
            Log.Info(LOG_SENDER, "GetOemwhiteListAsync");
            var output = this.ReaderInfo.GetConfigurationItem("0301070132");
            if (output == null)
            {
                output = await GetConfigurationItemValue("0301070132", true);
            }
            if (output != null)
            {
                if (DeviceInfo.DeviceCommunicationType == DeviceCommunicationType.BLE)
                {                    
                    var hexEntries = new List<string>();
                    int inputOffset = 0;
                    while ((inputOffset < output.Length))
                    {
                        byte entryLength = output[inputOffset];
                        hexEntries.Add(Util.ByteArrayToHexString(output, inputOffset + 1, entryLength).ToLowerInvariant());
                        inputOffset += (1 + entryLength);
                    }
                }

            }
            return output;
        }

        public async Task<bool> IssueSDIKeyRollSyncRequest(ISNMPEngineService microService)
        {            
            return false;
        }


        /// <summary>
        /// The value is stored only when CustomerReference.IsValidICE accepts it; an invalid or
        /// null read keeps what was cached before, possibly null.
        /// </summary>
        public async Task<CustomerReference> GetIceNumberAsync(bool forceRead)
        {
            Log.Info(LOG_SENDER, "GetIceNumberAsync");
            if (this.ReaderInfo.ICENumber == null || forceRead)
            {
                var output = await GetConfigurationItemValue("0301070138", true);
                if (CustomerReference.IsValidICE(output))
                {
                    this.ReaderInfo.ICENumber = new CustomerReference(output);
                }
            }
            return this.ReaderInfo.ICENumber;
        }

        /// <summary>
        /// Keeps the item as a hex string; forced reads it again.
        /// </summary>
        public async Task<string> GetCentralParameterDataAsync(bool forced = false)
        {
            Log.Info(LOG_SENDER, "GetCentralParameterDataAsync");
            if (ReaderInfo.CentralParameterDataOidReaderValue == null || forced)  
            {
                var rawValue = await GetConfigurationItemValue("030107030A1B", true);
                ReaderInfo.CentralParameterDataOidReaderValue = Util.ByteArrayToHexString(rawValue);
            }
            return ReaderInfo.CentralParameterDataOidReaderValue;
        }


        /// <summary>
        /// Always reads from the reader and swallows every exception, link loss included, returning
        /// null on failure.
        /// </summary>
        public async Task<byte[]> GetEV3Value(bool forced = true)
        {            
            if (Log != null) { 

                Log.Info(LOG_SENDER, "GetEV3Value");
            }
            byte[] ev3 = null;
            try
            {
                ev3 = await GetConfigurationItemValue("0301070140", true);
            }
            catch (Exception)
            {
            }
            return ev3;
        }

        /// <summary>
        /// Looks in the cache, then reads on a miss. ReadConfigItem already turns non-link-loss
        /// errors into null or an empty array, so this catch mostly sees link losses, which are
        /// rethrown; anything else is logged and gives null.
        /// </summary>
        public async Task<byte[]> GetMediaOutputAsync()
        {
            Log.Info(LOG_SENDER, "GetMediaOutputAsync");
            var output = this.ReaderInfo.GetConfigurationItem("030107012A");
            if (output == null)
            {
                try
                {
                    output = await GetConfigurationItemValue("030107012A", true);
                }
                catch (Exception ex)
                {
                    if (IsLinkLossException(ex))
                    {
                        throw ex;                        
                    }
                    Log.Exception(LOG_SENDER, ex);
                    return null;
                }
            }
            return output;
        }

        /// <summary>
        /// A value that fails to decode as SoftwareChargingLicensePayload makes the method return
        /// null, although GetConfigurationItemValue has already cached it.
        /// </summary>
        public async Task<byte[]> GetSignoSCLicenseAsync()
        {
            Log.Info(LOG_SENDER, "GetSignoSCLicenseAsync");
            var output = this.ReaderInfo.GetConfigurationItem("0301070171");
            if (output == null)
            {
                try
                {
                    output = await GetConfigurationItemValue("0301070171", true);

                    var payload = MessageBuilder.Create().DecodeAny<SoftwareChargingLicensePayload>(output);
                }
                catch (Exception ex)
                {
                    if (IsLinkLossException(ex))
                    {
                        throw ex;
                    }
                    Log.Exception(LOG_SENDER, ex);
                    return null;
                }

            }
            return output;
        }

        /// <summary>
        /// The hex copy in PropertyVersionListOidReaderValue is refreshed only when the value was
        /// read from the reader, not when it came from the cache.
        /// </summary>
        public async Task<byte[]> GetPropertyVersionListValue()
        {
            Log.Info(LOG_SENDER, "GetPropertyVersionListValue");
            var output = this.ReaderInfo.GetConfigurationItem("030107030A1E");
            if (output == null)
            {
                try
                {
                    output = await GetConfigurationItemValue("030107030A1E", true);
                    ReaderInfo.PropertyVersionListOidReaderValue = Util.ByteArrayToHexString(output);
                }
                catch (Exception ex)
                {
                    if (IsLinkLossException(ex))
                    {
                        throw ex;
                    }
                    Log.Exception(LOG_SENDER, ex);
                    return null;
                }
            }
            return output;
        }

        /// <summary>
        /// Reads the same item as GetCentralParameterDataAsync but returns the bytes, and refreshes
        /// the hex copy only on a cache miss.
        /// </summary>
        public async Task<byte[]> GetCentralParamterDataValue()
        {

            Log.Info(LOG_SENDER, "GetPropertyVersionListValue");
            var output = this.ReaderInfo.GetConfigurationItem("030107030A1B");
            if (output == null)
            {
                try
                {
                    output = await GetConfigurationItemValue("030107030A1B", true);
                    ReaderInfo.CentralParameterDataOidReaderValue = Util.ByteArrayToHexString(output);
                }
                catch (Exception ex)
                {
                    if (IsLinkLossException(ex))
                    {
                        throw ex;
                    }
                    Log.Exception(LOG_SENDER, ex);
                    return null;
                }
            }
            return output;
        }

        public async Task<byte[]> GetDeviceNameBleAsync()
        {
            Log.Info(LOG_SENDER, "GetDeviceNameBleAsync");
            var output = this.ReaderInfo.GetConfigurationItem("030107030A04");
            if (output == null)
            {
                try
                {
                    output = await GetConfigurationItemValue("030107030A04", true);
                }
                catch (Exception ex)
                {
                    if (IsLinkLossException(ex))
                    {
                        throw ex;
                    }
                    Log.Exception(LOG_SENDER, ex);
                    return null;
                }
            }
            return output;
        }

        /// <summary>
        /// Reads the item, reformats it with ToBase36Encoding and stores the text in ReaderInfo.
        /// Only a non-empty result is copied to the DeviceContext, so a failed conversion leaves
        /// the context as it was.
        /// </summary>
        public async Task<string> GetDeviceManagementUUID(bool forced = true)
        {
            if (Log != null) { 

                Log.Info(LOG_SENDER, "GetDeviceManagementUUID");
            }
            byte[] output = null;
            try
            {
                output = await GetConfigurationItemValue("0301070178", true, forced);

               
                ReaderInfo.DeviceManagementUUID = ToBase36Encoding(Util.ByteArrayToHexString(output));

                if (!string.IsNullOrEmpty(ReaderInfo.DeviceManagementUUID)) {
                    this.DeviceContext.SignoReaderUUID = ReaderInfo.DeviceManagementUUID;
                }

            }
            catch (Exception ex)
            {
                if (IsLinkLossException(ex))
                {
                    throw ex;
                }
                Log.Exception(LOG_SENDER, ex);
                return null;
            }
            return ReaderInfo.DeviceManagementUUID;
        }

        /// <summary>
        /// The stored bytes are ASCII hex text with dashes. The dashes are removed, the hex becomes
        /// bytes and then a BigInteger, which is printed in base 36 in upper case. Dashes go in at
        /// indexes 5, 11, 17 and 23, so a 25-character value comes out as five groups of five. A
        /// string too short for an insertion, or any other error, gives the empty string.
        /// </summary>
        private string ToBase36Encoding(string uuid) {


            int totalLen = 25;

            try
            {                
                BigInteger uuidNumeric = new BigInteger(Util.HexStringToByteArray(Util.HexStringToAsciiString(uuid).ToUpper().Replace("-", "")));

                var strBase36 = uuidNumeric.ToString(36);

                strBase36 = strBase36.ToUpper();

                for (int i = 5; i < totalLen; i += 6)
                {
                    strBase36 = strBase36.Insert(i, "-");
                }

                return strBase36;
            }
            catch (Exception) 
            {
                
            }
            return "";
        }


        /// <summary>
        /// On a cache miss, reads the OSDP configuration, marks OSDP present and reads the UART
        /// configuration; on Rev8 boards a second item is read and replaces the first.
        /// HardwareInfo.CoreBoardInfo must be set. The key check value of item 0501 is then stored,
        /// with isSigned false. A non-link-loss failure logs and returns null, and in the first
        /// step also marks OSDP not present.
        /// </summary>
        public async Task<byte[]> GetOsdpConfigurationAsync()
        {
            Log.Info(LOG_SENDER, "GetOsdpConfigurationAsync");
            var output = this.ReaderInfo.GetConfigurationItem("0301070151");
            if (output == null)
            {
                try
                {
                    output = await GetConfigurationItemValue("0301070151", true);

                    // OSDP counts as present as soon as the read returns, before the UART items
                    // are read.
                    ReaderInfo.OSDPInfo.IsPresent = MultiStateBoolean.Yes;
                    ReaderInfo.OSDPInfo.Configuration = output;


                    var uart = await GetConfigurationItemValue("030107014C", true);
                    if (ReaderInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == CoreBoardRev.EnumType.Rev8)
                    {
                        uart = await GetConfigurationItemValue("0301070179", true);
                    }

                    ReaderInfo.OSDPInfo.UARTConfiguration = uart;

                }
                catch (Exception ex)
                {
                    if (IsLinkLossException(ex))
                    {
                        throw ex;
                    }
                    ReaderInfo.OSDPInfo.IsPresent = MultiStateBoolean.No;
                    Log.Exception(LOG_SENDER, ex);
                    return null;
                }

                try
                {
                    // GetConfigurationItemKcv reads its own pending reader command before sending
                    // the request.
                    ReaderInfo.OSDPInfo.SCBKDefault_KCV = await GetConfigurationItemKcv("0501");
                }
                catch (Exception ex)
                {
                    if (IsLinkLossException(ex))
                    {
                        throw ex;
                    }
                    Log.Exception(LOG_SENDER, ex);
                    return null;
                }
            }
            return output;
        }
        /// <summary>
        /// Cached; forced reads it again. Non-link-loss failures give null without touching the
        /// cache.
        /// </summary>
        public async Task<byte[]> GetDataModelVsProtocolListR8Async(bool forced = false)
        {
            Log.Info(LOG_SENDER, "GetDataModelVsProtocolListR8Async");
            if (ReaderInfo.DataModelVsProtocolTable_R8 == null || forced)
            {

                try
                {
                    ReaderInfo.DataModelVsProtocolTable_R8 = await GetConfigurationItemValue("030107015F", true);
                }
                catch (Exception ex)
                {
                    if (IsLinkLossException(ex))
                    {
                        throw ex;
                    }
                    Log.Exception(LOG_SENDER, ex);
                    return null;
                }
            }
            return ReaderInfo.DataModelVsProtocolTable_R8;
        }


        /// <summary>
        /// A configuration is built for values longer than one byte or for a single zero byte; an
        /// empty value or a single non-zero byte leaves the previous configuration in place.
        /// Example: 00 is accepted, 05 is not.
        /// </summary>
        public async Task GetSeosAdminCardAppConfigurationAsync(bool forced = false)
        {
            Log.Info(LOG_SENDER, "GetSeosAdminCardAppConfigurationAsync");
            if (ReaderInfo.SeosAdminCardAppConfiguration == null || forced)
            {
                var o0301070202Data = await GetConfigurationItemValue("030107020E00", true);
                if (o0301070202Data != null)
                {
                    if (o0301070202Data.Length > 1)
                    {
                        ReaderInfo.SeosAdminCardAppConfiguration = new Configuration.SeosConfiguration("030107020E00", o0301070202Data);
                    }
                    else if (o0301070202Data.Length == 1 && o0301070202Data[0] == 0)
                    {
                        ReaderInfo.SeosAdminCardAppConfiguration = new Configuration.SeosConfiguration("030107020E00", o0301070202Data);
                    }
                }
            }
        }

        /// <summary>
        /// Same acceptance rules as the method above, for another item.
        /// </summary>
        public async Task GetSeosPACSConfigurationAsync(bool forced = false)
        {
            Log.Info(LOG_SENDER, "GetSeosPACSConfigurationAsync");
            if (ReaderInfo.SeosPACSConfiguration == null || forced)
            {
                var o0301070202Data = await GetConfigurationItemValue("030107020205", true);
                if (o0301070202Data != null)
                {
                    if (o0301070202Data.Length > 1)
                    {
                        ReaderInfo.SeosPACSConfiguration = new Configuration.SeosConfiguration("030107020205", o0301070202Data);
                    }
                    else if (o0301070202Data.Length == 1 && o0301070202Data[0] == 0)
                    {
                        ReaderInfo.SeosPACSConfiguration = new Configuration.SeosConfiguration("030107020205", o0301070202Data);
                    }
                }
            }
        }

        /// <summary>
        /// Writes to the HfBacklight node over raw I2C with an expected reply length of 0. The
        /// caller's bytes go out unchanged, and the raw response is returned.
        /// </summary>
        public async Task<byte[]> SetLM3532Registers(byte[] registersSettings)
        {
            Log.Info(LOG_SENDER, "SetLM3532Register(" + Util.ByteArrayToHexString(registersSettings) + ")");

            Payload pay = new Payload();
            pay.I2cPeripheralRawCommand = new I2CPeripheralRawCommand();
            pay.I2cPeripheralRawCommand.ExpectedReplyLength = 0;
            pay.I2cPeripheralRawCommand.Data = registersSettings;

            var message = BuildMessageForExternalDevices(pay, NodeID.EnumType.HfBacklight, ModuleI2CAddress.EnumType.LM3532, IsUsingUart);

            await ReceiveInputFromReader();
            var response = await this.ExchangeWithGetResponse(message);

            Log.Info(LOG_SENDER, "Response = " + Util.ByteArrayToHexString(response));
            return response;
        }

        public async Task<byte[]> GetHFRegistersSettingsAsync()
        {
            Log.Info(LOG_SENDER, "GetHFRegistersSettingsAsync");
            var output = this.ReaderInfo.GetConfigurationItem("0301070305");
            if (output == null)
            {
                output = await GetConfigurationItemValue("0301070305", true);
            }
            return output;
        }

        /// <summary>
        /// Marks the next message as last, so the exchange uses 9200 where it would otherwise use
        /// 9000. It then sends the core reset, waits 500 ms and returns true; exchange errors
        /// propagate.
        /// </summary>
        public async Task<bool> PerformCoreResetAsync()
        {
            Log.Info(LOG_SENDER, "Performng Dispatcher Reset ...");

            await ReceiveInputFromReader();
            SetNextMessageAsLast();
            await this.ExchangeWithGetResponse(Util.HexStringToByteArray(CORE_RESET_MESSAGE));

            await Task.Delay(500);
            return true;
        }

        /// <summary>
        /// Sends delayInMilliseconds as a CoreCommandDelayedReset routed to the core;
        /// CancelAutoResetDelayAsync sends 0.
        /// </summary>
        public async Task<byte[]> SetAutoResetDelayAsync(int delayInMilliseconds)
        {
            Log.Info(LOG_SENDER, "SetAutoResetDelayAsync(" + delayInMilliseconds.ToString() + " ms)");

            Payload pay = new Payload();
            pay.CoreCommand = new CoreCommand();
            pay.CoreCommand.CoreCommandDelayedReset = delayInMilliseconds;

            var setCoreAutoResetMessage = MessageBuilder.Create().WithRoute(NodeID.EnumType.DisplaySam, NodeID.EnumType.Core, NodeID.EnumType.DisplaySam).
                BuildAsByteArray<Payload>(pay);

            await ReceiveInputFromReader();
            return await this.ExchangeWithGetResponse(setCoreAutoResetMessage);
        }

        public async Task<byte[]> CancelAutoResetDelayAsync()
        {
            Log.Info(LOG_SENDER, "CancelAutoResetDelayAsync");
            return await SetAutoResetDelayAsync(0);
        }

        public async Task<byte[]> SuspendAutonomousModeAsync()
        {
            Log.Info(LOG_SENDER, "SuspendAutonomousModeAsync");
            await ReceiveInputFromReader();
            return await this.ExchangeWithGetResponse(SUSPEND_AUTONOMOUS_MODE_MESSAGE);
        }

        /// <summary>
        /// The auto-reset delay is set before autonomous mode is suspended; each step takes its own
        /// reader command.
        /// </summary>
        public async Task<byte[]> SuspendAutonomousModeAsync(int autoResetDelay)
        {
            await SetAutoResetDelayAsync(autoResetDelay);
            return await SuspendAutonomousModeAsync();
        }

        public async Task<byte[]> ResumeAutonomousModeAsync()
        {
            Log.Info(LOG_SENDER, "ResumeAutonomousModeAsync()");
            await ReceiveInputFromReader();
            return await this.ExchangeWithGetResponse(RESUME_AUTONOMOUS_MODE_MESSAGE);
        }

        /// <summary>
        /// Reverse of the suspend overload: the delay is set to 0 first, then autonomous mode is
        /// resumed.
        /// </summary>
        public async Task<byte[]> CancelAutoResetAndResumeAutonomousModeAsync()
        {
            await CancelAutoResetDelayAsync();
            return await ResumeAutonomousModeAsync();
        }
    }
}
