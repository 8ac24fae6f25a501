/*
 * Readerinfo holds a JSON-serializable snapshot of a reader's hardware, firmware and configuration
 * state, and decides from that snapshot whether each firmware component should be upgraded. The
 * constructor creates the hardware, firmware and OSDP sub-objects first, then calls the reset
 * methods, which return each component's cached fields to null or NotDetermined. The reset methods
 * write into HardwareInfo and FirmwareInfo, so those objects must exist before any reset runs. The
 * ShouldPerform methods read the same cached fields and compare the reader's current version with
 * an asset version. ProductOrderableString derives a short product string from the cached product
 * serial value.
 */
using QuaroFen.ArtemisManager.Configuration;
using QuaroFen.ArtemisManager.Exceptions;
using QuaroFen.ArtemisManager.Helpers.JsonConverters;
using QuaroFen.Asn1.Messaging.Artemis;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Plugin.CommunicationChannel.Abstractions;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using QuaroFen.ArtemisManager.Helpers;

namespace QuaroFen.ArtemisManager.Models
{
    /// <summary>
    /// OptOut serializes every public property unless it is marked JsonIgnore, so unmarked
    /// properties such as CentralParameterData are written too. The JsonProperty attributes here
    /// mostly rename a property or attach a converter.
    /// </summary>
    [JsonObject(MemberSerialization.OptOut)]
    public class Readerinfo
    {
        public Readerinfo()
        {
            // These three objects must be created before the reset calls below, because each reset
            // assigns members of HardwareInfo or FirmwareInfo directly.
            HardwareInfo = new HardwareInfo();
            FirmwareInfo = new FirmwareInfo();
            OSDPInfo = new OSDPInfo();
            // Several resets touch the same fields: the smart module and Nordic resets both set
            // BLE and BLEI2CAddress to NotDetermined, and the core and SAM resets both clear
            // ExternalComponentsSupport. The end state is therefore the same whatever the order.
            ResetCachedCoreInfo();
            ResetCachedSamInfo();
            ResetCachedSideCarInfo();
            ResetCachedSmartModuleInfo();
            ResetCachedNordicInfo();
            // No reset method covers UHF or OemPinger, so this is the only place they are
            // initialised.
            HardwareInfo.UHF = FeatureState.NotDetermined;
            HardwareInfo.OemPinger = FeatureState.NotDetermined;
            SNMPConfigurationType = SNMPConfigurationType.NotDetermined;
            SeosAdminConfigurationType = SeosAdminConfigurationType.NotDetermined;
            MobAccessConfigurationType = MobAccessConfigurationType.NotDetermined;
        }
        [JsonProperty]
        public int Version => 3;
        [JsonProperty]
        public HardwareInfo HardwareInfo { get; set; }
        [JsonProperty]
        public FirmwareInfo FirmwareInfo { get; set; }
        [JsonProperty]
        public OSDPInfo OSDPInfo { get; set; }
        /// <summary>
        /// StringEnumConverter writes the enum member name rather than its number, here and on the
        /// other enum properties.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        [JsonProperty]
        public StandardKeysetVersion standardKeysetVersion { get; set; }
        [JsonConverter(typeof(StringEnumConverter))]
        [JsonProperty]
        public SNMPConfigurationType SNMPConfigurationType { get; set; }
        [JsonConverter(typeof(StringEnumConverter))]
        [JsonProperty]
        public MobAccessConfigurationType MobAccessConfigurationType { get; set; }
        [JsonProperty]
        [JsonConverter(typeof(StringEnumConverter))]
        public SeosAdminConfigurationType SeosAdminConfigurationType { get; set; }
        [JsonProperty]
        [JsonConverter(typeof(StringEnumConverter))]
        public UpgradeAuthorization UpgradeAuthorization { get; set; }
        [JsonProperty]
        public SortedDictionary<string, ResidentOidEntry> ConfigurationItems { get; set; }
        [JsonProperty]
        [JsonConverter(typeof(StringEnumConverter))]
        public FeatureState ExternalComponentsSupport { get; set; }
        [JsonProperty]
        [JsonConverter(typeof(CustomerReferenceConverter))]
        public CustomerReference ICENumber { get; set; }
        public string CentralParameterData { get; set; }
        public byte[] SamSerialNumber { get; set; }
        public string ProductSerialNumber { get; set; }
        public string SeosKeySetReferenceR8Value { get; set; }
        public string PropertyVersionListOidReaderValue { get; set; }
        public string CentralParameterDataOidReaderValue { get; set; }
        /// <summary>
        /// Serialized under the JSON name "FinalEngineId". None of the reset methods clears it, nor
        /// ComputedUserName below.
        /// </summary>
        [JsonProperty("FinalEngineId")]
        public string ComputedFinalElbetoAdminEngineId { get; set; }
        [JsonProperty("UserName")]
        public string ComputedUserName { get; set; }
        public string ActiveElbetoAdminEngineId { get; set; }
        /// <summary>
        /// The converter stores this byte array as a hex string in JSON instead of the default
        /// base64.
        /// </summary>
        [JsonConverter(typeof(ByteArrayToHexStringConverter))]
        [JsonProperty]
        public byte[] DataModelVsProtocolTable_R8 { get; set; }
        [JsonProperty]
        public List<ResidentAssemblyInfo> ResidentAssemblies { get; set; }
        public SeosConfiguration SeosAdminCardAppConfiguration { get; set; }
        public SeosConfiguration SeosPACSConfiguration { get; set; }
        public AidOrderListconfiguration aidOrderListconfiguration { get; set; }
        public CustomerReference SelectedKeyReference { get; set; }
        [JsonProperty]
        public bool IsUpgrading { get; set; }
        [JsonProperty]
        public bool IsCoreUpgrading { get; set; }
        [JsonProperty]
        public bool IsSAMUpgrading { get; set; }
        [JsonProperty]
        public bool IsAssemblyUpgrading { get; set; }
        [JsonConverter(typeof(StringEnumConverter))]
        [JsonProperty]
        public MultiStateBoolean IsSeosAVDistinct { get; set; }
        public SnmpLoaderInfo snmpLoaderInfo { get; set; }
        public bool RequiresFirmwareUpdate { get; set; }
        public bool CanBeConfigured { get; set; }
        public bool UserAllowedToUpgrade { get; set; }
        [JsonProperty]
        public string ReaderUUID { get; set; }
        public string ReaderModel { get; set; }
        [JsonProperty]
        public string DeviceManagementUUID { get; set; }
        public bool IsFreeSpaceAvailableFwUpgrade { get; set; }
        public bool IsTransparentModeEnabled { get; set; }
        public bool IsConfigCardReadEnabled { get; set; }
        public KeyStoreConfiguration allowedKeyConfiguration { get; set; }
        public PersistentStoreInfo persistentStoreInfo { get; set; }

        /// <summary>
        /// The method returns false for a BLE link when the front end sits at I2C address 0x20 with
        /// the EX250KAPRIL CPU. It returns true when no SAM firmware is cached. Otherwise it
        /// compares versions: with asset 2.1 and SAM 2.1 it returns true only when
        /// allowIdenticalVersionUpgrade is set.
        /// </summary>
        public bool ShouldPerformSAMUpgrade(bool allowIdenticalVersionUpgrade, Version assetVersion, DeviceCommunicationType commType)
        {
            Version SAMVersion = default;

            if (commType == DeviceCommunicationType.BLE &&
              HardwareInfo.BLEI2CAddress == ModuleI2CAddress.EnumType._0x20 &&
              HardwareInfo.BLECPUType == BLEFrontEndCPUType.EnumType.EX250KAPRIL)
            {
                return false;
            }

            if (FirmwareInfo.Sam == null)
                return true;

            SAMVersion = FirmwareInfo.Sam.Version;

            if (allowIdenticalVersionUpgrade)
            {
                return assetVersion >= SAMVersion;
            }

            return assetVersion > SAMVersion;
        }

        /// <summary>
        /// This follows the same rules as the SAM check, but it compares the asset against the
        /// cached core firmware version.
        /// </summary>
        public bool ShouldPerformDispatcherUpgrade(bool allowIdenticalVersionUpgrade, Version assetVersion, DeviceCommunicationType commType)
        {
            Version redeemDispatcherVersion = default;

            if (commType == DeviceCommunicationType.BLE &&
              HardwareInfo.BLEI2CAddress == ModuleI2CAddress.EnumType._0x20 &&
              HardwareInfo.BLECPUType == BLEFrontEndCPUType.EnumType.EX250KAPRIL)
            {
                return false;
            }

            if (FirmwareInfo.Core == null)
                return true;

            redeemDispatcherVersion = FirmwareInfo.Core.Version;

            if (allowIdenticalVersionUpgrade)
            {
                return assetVersion >= redeemDispatcherVersion;
            }
            else
            {
                return assetVersion > redeemDispatcherVersion;
            }
        }

        /// <summary>
        /// The method returns false unless smart module support is confirmed and Nordic firmware
        /// info is cached. Here the 0x20/EX250KAPRIL exclusion applies whatever the communication
        /// type. A missing SmartModule version then means an upgrade is wanted.
        /// </summary>
        public bool ShouldPerformSmartModuleUpgrade(bool allowIdenticalVersionUpgrade, Version assetVersion)
        {
            Version smartModuleVersion = default;

            if (HardwareInfo.SmartModule != FeatureState.HasSupport)
                return false;

            if (FirmwareInfo.Nordic == null)
                return false;

            if (HardwareInfo.BLEI2CAddress == ModuleI2CAddress.EnumType._0x20 &&
              HardwareInfo.BLECPUType == BLEFrontEndCPUType.EnumType.EX250KAPRIL)
                return false;

            if (FirmwareInfo.SmartModule == null)
                return true;

            smartModuleVersion = FirmwareInfo.SmartModule;

            if (allowIdenticalVersionUpgrade)
            {
                return assetVersion >= smartModuleVersion;
            }
            else
            {
                return assetVersion > smartModuleVersion;
            }
        }

        /// <summary>
        /// The method requires confirmed BLE support and a BLE link, and returns true when no core
        /// firmware is cached. The board revision decides which version counts as current.
        /// </summary>
        public bool ShouldPerformNordicRF51Upgrade(bool allowUpgradeOrDowngrade, Version assetVersion, DeviceCommunicationType commType)
        {
            Version nordicVersion = default;

            if (HardwareInfo.BLE != FeatureState.HasSupport)
                return false;

            if (commType != DeviceCommunicationType.BLE)
                return false;

            if (FirmwareInfo.Core == null)
                return true;

            // For st25r3916 the Nordic version is used; for the three nRF52 controller revisions
            // it is the core version. Any other revision leaves nordicVersion at its default
            // before the comparison.
            switch (HardwareInfo.CoreBoardInfo.BoardRev.Value)
            {
                case CoreBoardRev.EnumType.st25r3916:
                    {
                        nordicVersion = FirmwareInfo.Nordic;
                        break;
                    }
                case CoreBoardRev.EnumType.amsControllerNrf52:
                case CoreBoardRev.EnumType.amsControllerNrf52UWB:
                case CoreBoardRev.EnumType.amsControllerNrf52UWB2EV2:
                    {
                        nordicVersion = FirmwareInfo.Core.Version;
                        break;
                    }
            }

            // When upgrade or downgrade is allowed, the method returns true without comparing, so
            // equal or older assets are also accepted.
            if (allowUpgradeOrDowngrade)
            {
                return true;
            }
            else
            {
                return assetVersion > nordicVersion;
            }
        }

        /// <summary>
        /// This has the same structure as the RF51 check, but it also requires the EX250KAPRIL CPU.
        /// It returns true when no Nordic firmware is cached rather than when core info is missing.
        /// </summary>
        public bool ShouldPerformNordicRF52Upgrade(bool allowUpgradeOrDowngrade, Version assetVersion, DeviceCommunicationType commType)
        {
            Version nordicVersion = default;

            if (HardwareInfo.BLE != FeatureState.HasSupport)
                return false;

            if (commType != DeviceCommunicationType.BLE)
                return false;

            if (HardwareInfo.BLECPUType != BLEFrontEndCPUType.EnumType.EX250KAPRIL)
                return false;

            if (FirmwareInfo.Nordic == null)
                return true;

            // If CoreBoardInfo is null, the conditional access yields null, so no case matches and
            // nordicVersion stays at its default.
            switch (HardwareInfo.CoreBoardInfo?.BoardRev.Value)
            {
                case CoreBoardRev.EnumType.st25r3916:
                    {
                        nordicVersion = FirmwareInfo.Nordic;
                        break;
                    }
                case CoreBoardRev.EnumType.amsControllerNrf52:
                case CoreBoardRev.EnumType.amsControllerNrf52UWB:
                case CoreBoardRev.EnumType.amsControllerNrf52UWB2EV2:
                    {
                        nordicVersion = FirmwareInfo.Core?.Version;
                        break;
                    }
            }

            if (allowUpgradeOrDowngrade)
            {
                return true;
            }
            else
            {
                return assetVersion > nordicVersion;
            }
        }

        /// <summary>
        /// The method returns true only for a print board type that also has BLE support, the
        /// EX250KAPRIL CPU at address 0x20, and LM3532 support. A null CoreBoardInfo compares as
        /// not equal, so it yields false.
        /// </summary>
        public bool IsJingdeBoard()
        {
            if (HardwareInfo.CoreBoardInfo?.BoardType.Value == CoreBoardType.EnumType.print)
            {
                if (HardwareInfo.BLE == FeatureState.HasSupport &&
                    HardwareInfo.BLECPUType == BLEFrontEndCPUType.EnumType.EX250KAPRIL &&
                    HardwareInfo.BLEI2CAddress == ModuleI2CAddress.EnumType._0x20 &&
                    HardwareInfo.Lm3532 == FeatureState.HasSupport)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// The method returns null both when nothing is cached and when the OID is absent, so
        /// callers cannot tell these cases apart. A hit returns the entry's Value array itself.
        /// </summary>
        public byte[] GetConfigurationItem(string oid)
        {
            if (ConfigurationItems == null)
                return null;

            if (!ConfigurationItems.ContainsKey(oid))
                return null;

            return ConfigurationItems[oid].Value;
        }
        public string ProductSerialNumberOidReaderValue { get; set; }
        /// <summary>
        /// This reset clears the SAM firmware along with the engine ID, serial number, ICE number,
        /// configuration items, both Seos configurations, resident assemblies and external
        /// component support.
        /// </summary>
        public void ResetCachedSamInfo()
        {
            FirmwareInfo.Sam = null;
            ActiveElbetoAdminEngineId = null;
            SamSerialNumber = null;
            ICENumber = null;
            ConfigurationItems = null;
            SeosPACSConfiguration = null;
            SeosAdminCardAppConfiguration = null;
            ExternalComponentsSupport = FeatureState.NotDetermined;
            ResidentAssemblies = null;
        }
        /// <summary>
        /// BLECPUType is reset to NotImplemented rather than NotDetermined. That value never
        /// matches EX250KAPRIL, so the RF52 check returns false until the field is set again.
        /// </summary>
        public void ResetCachedNordicInfo()
        {
            FirmwareInfo.Nordic = null;
            HardwareInfo.BLECPUType = BLEFrontEndCPUType.EnumType.NotImplemented;
            HardwareInfo.BLE = FeatureState.NotDetermined;
            HardwareInfo.BLEI2CAddress = ModuleI2CAddress.EnumType.NotDetermined;
        }

        /// <summary>
        /// Besides the smart module state, this reset clears the OSDP feature flag and the BLE
        /// fields also cleared by the Nordic reset.
        /// </summary>
        public void ResetCachedSmartModuleInfo()
        {
            FirmwareInfo.SmartModule = null;
            HardwareInfo.SmartModule = FeatureState.NotDetermined;
            HardwareInfo.OSDP = FeatureState.NotDetermined;
            HardwareInfo.BLE = FeatureState.NotDetermined;
            HardwareInfo.BLEI2CAddress = ModuleI2CAddress.EnumType.NotDetermined;
        }
        public void ResetCachedSideCarInfo()
        {
            FirmwareInfo.SideCar = null;
            HardwareInfo.SideCar = FeatureState.NotDetermined;
            HardwareInfo.Bio = FeatureState.NotDetermined;
            HardwareInfo.Contact = FeatureState.NotDetermined;
            HardwareInfo.LCD = FeatureState.NotDetermined;
        }
        /// <summary>
        /// Nulling CoreBoardInfo makes IsJingdeBoard return false until board info is cached again.
        /// </summary>
        public void ResetCachedCoreInfo()
        {
            FirmwareInfo.Core = null;
            HardwareInfo.CoreBoardInfo = null;
            HardwareInfo.LF = FeatureState.NotDetermined;
            HardwareInfo.Keypad = FeatureState.NotDetermined;
            HardwareInfo.Lm3532 = FeatureState.NotDetermined;
            HardwareInfo.Sound = FeatureState.NotDetermined;
            ExternalComponentsSupport = FeatureState.NotDetermined;
        }

        public int CustomerId { get; set; }

        /// <summary>
        /// A null or empty serial value returns null, and a known hardware version or a value
        /// starting with "V20" is returned whole. Otherwise the regex takes a leading match, e.g.
        /// "12KABCDE99" gives "12KABCDE". Failing that, the result is the text after the first
        /// "WO": "XYWO123" gives "123". If no "WO" is present, IndexOf returns -1, so the result
        /// starts at index 1.
        /// </summary>
        public string ProductOrderableString
        {
            get
            {
                if (String.IsNullOrEmpty(ProductSerialNumberOidReaderValue))
                {
                    return null;
                }
                else if (Constants.VentoHWModelVersion.HWVersions.Contains(ProductSerialNumberOidReaderValue) || ProductSerialNumberOidReaderValue.StartsWith("V20"))
                {
                    return ProductSerialNumberOidReaderValue;
                }
                else
                {
                    // The pattern is two digits, an optional K, then three to five uppercase
                    // letters at the start. The letter run is greedy, so it takes up to five
                    // letters.
                    Regex reProductOrderable = new Regex("^[0-9]{2}[K]{0,1}[A-Z]{3,5}");
                    Match match = reProductOrderable.Match(ProductSerialNumberOidReaderValue);
                    if (match.Success)
                        return match.Value;
                }
                return ProductSerialNumberOidReaderValue.Substring(ProductSerialNumberOidReaderValue.IndexOf("WO") + 2);
            }
        }

        /// <summary>
        /// This flag is serialized but is not set or cleared by the constructor or any reset
        /// method.
        /// </summary>
        [JsonProperty]
        public bool IsNonBLE_Reader {get;set; }
    }
}
