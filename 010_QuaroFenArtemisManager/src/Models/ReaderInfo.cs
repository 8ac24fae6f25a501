/*
 * Caches what is known about a reader's hardware and firmware, and is persisted as JSON in which
 * only members marked JsonProperty are written. The ShouldPerform methods compare a cached reader
 * version with an asset version to decide whether a module gets new firmware; they return true
 * when the cached version is null. The Reset methods set groups of cached values back to null or
 * NotDetermined so they can be read from the reader again. They write through HardwareInfo and
 * FirmwareInfo, so both must be set before any reset runs.
 */
using QuaroFen.Asn1.ConfigurationItems;
using QuaroFen.Asn1.ConfigurationItems.Artemis;
using QuaroFen.Asn1.Messaging.Artemis;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Plugin.CommunicationChannel.Abstractions;
using System;
using System.Collections.Generic;
using Helpers = QuaroFen.ArtemisManager.Helpers;
using Utilities = QuaroFen.ArtemisManager.Portable.Utilities;

#region Aliases
using ArtemisObjectId = QuaroFen.Asn1.ConfigurationItems.Artemis.ObjectId;
#endregion

namespace QuaroFen.ArtemisManager.Models
{
    /// <summary>
    /// Reader information - includes hardware and firmware information of the reader
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class ReaderInfo
    {
        public ReaderInfo()
        {
            HardwareInfo = new HardwareInfo();
            FirmwareInfo = new FirmwareInfo();
            OSDPInfo = new OSDPInfo();

            // These calls dereference HardwareInfo and FirmwareInfo, so they must come after the
            // three assignments above. Afterwards every cached version is null and every feature
            // flag is NotDetermined.
            ResetCachedCoreInfo();
            ResetCachedSamInfo();
            ResetCachedSideCarInfo();
            ResetCachedSmartModuleInfo();
            ResetCachedNordicInfo();
            // No reset method touches UHF or OemPinger, so they are initialised only here.
            HardwareInfo.UHF = FeatureState.NotDetermined;
            HardwareInfo.OemPinger = FeatureState.NotDetermined;

            SNMPConfigurationType = SNMPConfigurationType.NotDetermined;
            SeosAdminConfigurationType = SeosAdminConfigurationType.NotDetermined;
            MobAccessConfigurationType = MobAccessConfigurationType.NotDetermined;
        }

        /// <summary>
        /// The result gates the SAM upgrade. A BLE link to an NRF52 front end at Address_2E always
        /// returns false. Otherwise a missing SAM version returns true, and a known one is compared
        /// with the asset version.
        /// </summary>
        public bool ShouldPerformSAMUpgrade(bool allowIdenticalVersionUpgrade, Version assetVersion, DeviceCommunicationType commType)
        {
            if (commType == DeviceCommunicationType.BLE &&
                this.HardwareInfo.BLEI2CAddress == ModuleI2CAddress.EnumType.Address_2E &&
                this.HardwareInfo.BLECPUType == BLEFrontEndCPUType.EnumType.NRF52)
            {
                return false;
            }
            if (this.FirmwareInfo.Sam == null)
                return true; //Always Upgrade, in case we are not able to determine SAM version.
            Version readerVersion = this.FirmwareInfo.Sam.Version;
            // Example: asset 1.2.0 against reader 1.2.0 gives true only when
            // allowIdenticalVersionUpgrade is set; asset 1.3.0 gives true either way.
            return (allowIdenticalVersionUpgrade) ? (assetVersion >= readerVersion) : (assetVersion > readerVersion);
        }

        /// <summary>
        /// Follows the same steps as ShouldPerformSAMUpgrade, but compares against the Core
        /// firmware version instead of the SAM version.
        /// </summary>
        public bool ShouldPerformDispatcherUpgrade(bool allowIdenticalVersionUpgrade, Version assetVersion, DeviceCommunicationType commType)
        {
            if (commType == DeviceCommunicationType.BLE &&
                this.HardwareInfo.BLEI2CAddress == ModuleI2CAddress.EnumType.Address_2E &&
                this.HardwareInfo.BLECPUType == BLEFrontEndCPUType.EnumType.NRF52)
            {
                return false;
            }
            if (this.FirmwareInfo.Core == null)
                return true; //Always Upgrade, in case we are not able to determine version.
            Version readerVersion = this.FirmwareInfo.Core.Version;
            return (allowIdenticalVersionUpgrade) ? (assetVersion >= readerVersion) : (assetVersion > readerVersion);
        }

        /// <summary>
        /// Returns false unless the smart module is reported as supported and a Nordic version is
        /// cached. Unlike the SAM and dispatcher checks, the NRF52 at Address_2E case is blocked
        /// whatever the link type.
        /// </summary>
        public bool ShouldPerformSmartModuleUpgrade(bool allowIdenticalVersionUpgrade, Version assetVersion)
        {
            if (this.HardwareInfo.SmartModule != FeatureState.HasSupport)
                return false; //Block it.
            if (this.FirmwareInfo.Nordic == null)
                return false;
            if (this.HardwareInfo.BLEI2CAddress == ModuleI2CAddress.EnumType.Address_2E &&
                this.HardwareInfo.BLECPUType == BLEFrontEndCPUType.EnumType.NRF52)
            {
                return false;
            }

            if (this.FirmwareInfo.SmartModule == null)
                return true; //Always Upgrade, in case we are not able to determine version.
            // FirmwareInfo.SmartModule holds a Version directly, not an object with a Version
            // property.
            Version readerVersion = this.FirmwareInfo.SmartModule;
            return (allowIdenticalVersionUpgrade) ? (assetVersion >= readerVersion) : (assetVersion > readerVersion);
        }

        /// <summary>
        /// Returns false unless the reader has BLE, the link is BLE and the front end is NRF51.
        /// Once those hold, a missing Core version returns true.
        /// </summary>
        public bool ShouldPerformNordicRF51Upgrade(bool allowUpgradeOrDowngrade, Version assetVersion, DeviceCommunicationType commType)
        {
            if (this.HardwareInfo.BLE != FeatureState.HasSupport)
                return false;
            if (commType != DeviceCommunicationType.BLE)
                return false;
            if (this.HardwareInfo.BLECPUType != BLEFrontEndCPUType.EnumType.NRF51)
                return false;
            if (this.FirmwareInfo.Core == null)
                return true; //Always Upgrade, in case we are not able to determine version.

            /* SAM not updated in the case of nordic which would return nordic fw version in dispensor fw
             * detection so overwrite the values.
             */
            Version readerVersion = null;
            // The board revision decides where the comparable version is read. For R05 it is the
            // Nordic version, and for the three hp revisions it is the Core version. Any other
            // revision leaves readerVersion null.
            if (this.HardwareInfo.CoreBoardInfo.BoardRev.Value == CoreBoardRev.EnumType.R05)
            {
                readerVersion = this.FirmwareInfo.Nordic;
            }
            else if (this.HardwareInfo.CoreBoardInfo.BoardRev.Value == CoreBoardRev.EnumType.R1_05hp)
            {
                readerVersion = this.FirmwareInfo.Core.Version;
            }
            else if (this.HardwareInfo.CoreBoardInfo.BoardRev.Value == CoreBoardRev.EnumType.R1_05hp_v5)
            {
                readerVersion = this.FirmwareInfo.Core.Version;
            }
            else if (this.HardwareInfo.CoreBoardInfo.BoardRev.Value == CoreBoardRev.EnumType.R2_00hp)
            {
                readerVersion = this.FirmwareInfo.Core.Version;
            }

            // With allowUpgradeOrDowngrade set, every reader that passed the gates returns true,
            // including downgrades and equal versions. Without it, only a strictly newer asset
            // returns true.
            return (allowUpgradeOrDowngrade) ? true : (assetVersion > readerVersion); //Irrespective of identical version, rather than just downgrade based on >, we are downgrading irrespective of versions being >, < or ==
        }

        /// <summary>
        /// Same as the RF51 check, but it requires an NRF52 front end and returns true early when
        /// the Nordic version, not the Core version, is missing. The null-conditional reads leave
        /// readerVersion null when CoreBoardInfo or Core is absent.
        /// </summary>
        public bool ShouldPerformNordicRF52Upgrade(bool allowUpgradeOrDowngrade, Version assetVersion, DeviceCommunicationType commType)
        {
            if (this.HardwareInfo.BLE != FeatureState.HasSupport)
                return false;
            if (commType != DeviceCommunicationType.BLE)
                return false;
            if (this.HardwareInfo.BLECPUType != BLEFrontEndCPUType.EnumType.NRF52)
                return false;
            if (this.FirmwareInfo.Nordic == null)
                return true; //Always Upgrade, in case we are not able to determine version.

            /* SAM not updated in the case of nordic which would return nordic fw version in dispensor fw
             * detection so overwrite the values.
             */
            Version readerVersion = null;
            if (this.HardwareInfo.CoreBoardInfo?.BoardRev.Value == CoreBoardRev.EnumType.R05)
            {
                readerVersion = this.FirmwareInfo.Nordic;
            }
            else if (this.HardwareInfo.CoreBoardInfo?.BoardRev.Value == CoreBoardRev.EnumType.R1_05hp)
            {
                readerVersion = this.FirmwareInfo.Core?.Version;
            }
            else if (this.HardwareInfo.CoreBoardInfo?.BoardRev.Value == CoreBoardRev.EnumType.R1_05hp_v5)
            {
                readerVersion = this.FirmwareInfo.Core?.Version;
            }
            else if (this.HardwareInfo.CoreBoardInfo?.BoardRev.Value == CoreBoardRev.EnumType.R2_00hp)
            {
                readerVersion = this.FirmwareInfo.Core?.Version;
            }

            return (allowUpgradeOrDowngrade) ? true : (assetVersion > readerVersion); //Irrespective of identical version, rather than just downgrade based on >, we are downgrading irrespective of versions being >, < or ==
        }

        /// <summary>
        /// True only when all five conditions hold. A null CoreBoardInfo makes the first comparison
        /// false, so a reader whose core info was reset never matches.
        /// </summary>
        public bool IsJingdeBoard()
        {
            if ((this.HardwareInfo.CoreBoardInfo?.BoardType.Value == CoreBoardType.EnumType.v1) &&
                (this.HardwareInfo.BLE == FeatureState.HasSupport) &&
                (this.HardwareInfo.BLECPUType == BLEFrontEndCPUType.EnumType.NRF52) &&
                (this.HardwareInfo.BLEI2CAddress == ModuleI2CAddress.EnumType.Address_2E) &&
                (this.HardwareInfo.Lm3532 == FeatureState.HasSupport))
            {
                return true;
            }
            return false;

        }

        /// <summary>
        /// Returns the raw bytes stored for an OID key. It returns null both when no items are
        /// cached, for example after ResetCachedSamInfo, and when the key is absent, so callers
        /// cannot tell these two cases apart.
        /// </summary>
        public byte[] GetConfigurationItem(string oid)
        {
            if (this.ConfigurationItems == null)
                return null; //No ConfigurationItem(s)
            if (!this.ConfigurationItems.ContainsKey(oid))
                return null; //No ConfigurationItem for that OID
            return this.ConfigurationItems[oid].Value;
        }

        /// <summary>
        /// A constant written into every serialized copy. It has no setter, so JSON input cannot
        /// change it.
        /// </summary>
        [JsonProperty]
        // ReSharper disable once UnusedMember.Global
        public int Version { get { return 3; } }

        [JsonProperty]
        public HardwareInfo HardwareInfo { get; set; }

        [JsonProperty]
        public FirmwareInfo FirmwareInfo { get; set; }

        [JsonProperty]
        public OSDPInfo OSDPInfo { get; set; }

        /// <summary>
        /// StringEnumConverter writes and reads these enums by member name rather than by numeric
        /// value.
        /// </summary>
        [JsonProperty]
        [JsonConverter(typeof(StringEnumConverter))]
        public StandardKeysetVersion standardKeysetVersion { get; set; }

        [JsonProperty]
        [JsonConverter(typeof(StringEnumConverter))]
        public SNMPConfigurationType SNMPConfigurationType { get; set; }

        [JsonProperty]
        [JsonConverter(typeof(StringEnumConverter))]
        public MobAccessConfigurationType MobAccessConfigurationType { get; set; }

        [JsonProperty]
        [JsonConverter(typeof(StringEnumConverter))]
        public SeosAdminConfigurationType SeosAdminConfigurationType { get; set; }

        [JsonProperty]
        [JsonConverter(typeof(StringEnumConverter))]
        public UpgradeAuthorization UpgradeAuthorization { get; set; }

        /// <summary>
        /// Keyed by OID string. GetConfigurationItem reads it and ResetCachedSamInfo sets it to
        /// null.
        /// </summary>
        [JsonProperty]
        public SortedDictionary<string, ResidentOidEntry> ConfigurationItems { get; set; }

        /// <summary>
        /// Contains information if the External Components like UHF and Lock Counters are supported in the Firmware Image of the Reader
        /// </summary>
        [JsonProperty]
        [JsonConverter(typeof(StringEnumConverter))]
        public FeatureState ExternalComponentsSupport { get; set; }

        [JsonProperty]
        [JsonConverter(typeof(Helpers.JsonConverters.CustomerReferenceConverter))]
        public CustomerReference ICENumber { get; set; }

        /// <summary>
        /// Properties without JsonProperty, such as this one, are left out of the JSON and are lost
        /// on a serialize and deserialize round trip.
        /// </summary>
        public string CentralParameterData { get; set; }

        public byte[] SamSerialNumber { get; set; }

        public string ProductSerialNumber { get; set; }

        public string SeosKeySetReferenceR8Value { get; set; }

        public string PropertyVersionListOidReaderValue { get; set; }

        public string CentralParameterDataOidReaderValue { get; set; }

        /// <summary>
        /// Stored in JSON under the name "FinalEngineId". ActiveElbetoAdminEngineId below is not
        /// serialized.
        /// </summary>
        [JsonProperty("FinalEngineId")]
        public string ComputedFinalElbetoAdminEngineId { get; set; }
        public string ActiveElbetoAdminEngineId { get; set; }

        [JsonProperty]
        [JsonConverter(typeof(Helpers.JsonConverters.ByteArrayToHexStringConverter))]
        public byte[] DataModelVsProtocolTable_R8 { get; set; }

        [JsonProperty]
        public List<ResidentAssemblyInfo> ResidentAssemblies { get; set; }
        public Configuration.SeosConfiguration SeosAdminCardAppConfiguration { get; set; }
        public Configuration.SeosConfiguration SeosPACSConfiguration { get; set; }
        public Configuration.AidOrderListconfiguration aidOrderListconfiguration { get; set; }

        public CustomerReference SelectedKeyReference { get; set; }

        [JsonProperty]
        public bool IsUpgrading { get; set; }

        [JsonProperty]
        [JsonConverter(typeof(StringEnumConverter))]
        public MultiStateBoolean IsSeosAVDistinct { get; set; }

        public bool RequiresFirmwareUpdate { get; set; }

        public bool CanBeConfigured { get; set; }

        public bool UserAllowedToUpgrade { get; set; }

        [JsonProperty]
        public string ReaderUUID { get; set; }

        public string ReaderModel { get; set; }

        [JsonProperty]
        public string DeviceManagementUUID { get; set; }

        public bool IsFreeSpaceAvailableFwUpgrade { get; set; }

        public KeyStoreConfiguration allowedKeyConfiguration { get; set; }

        /// <summary>
        /// Whether the reader supports provisioning with authentication.
        /// </summary>
        public bool SupportAuthProvisioning { get; set; }

        public PersistentStoreInfo persistentStoreInfo { get; set; }
        /// <summary>
        /// Clears everything derived from the SAM. ExternalComponentsSupport is also reset by
        /// ResetCachedCoreInfo, so either reset marks it NotDetermined.
        /// </summary>
        public void ResetCachedSamInfo()
        {
            this.FirmwareInfo.Sam = null;
            this.ActiveElbetoAdminEngineId = null;
            this.SamSerialNumber = null;
            this.ICENumber = null;
            this.ConfigurationItems = null;
            this.SeosPACSConfiguration = null;
            this.SeosAdminCardAppConfiguration = null;
            this.ExternalComponentsSupport = FeatureState.NotDetermined;
            this.ResidentAssemblies = null;
        }

        /// <summary>
        /// Sets BLEI2CAddress to NotPresent, as ResetCachedSmartModuleInfo also does. After either
        /// reset, the Address_2E checks in the upgrade methods stop matching until the values are
        /// read again.
        /// </summary>
        public void ResetCachedNordicInfo()
        {
            this.FirmwareInfo.Nordic = null;
            this.HardwareInfo.BLECPUType = QuaroFen.Asn1.Messaging.Artemis.BLEFrontEndCPUType.EnumType.NotSet;
            this.HardwareInfo.BLE = FeatureState.NotDetermined;
            this.HardwareInfo.BLEI2CAddress = ModuleI2CAddress.EnumType.NotPresent;
        }

        /// <summary>
        /// Also clears BLE, which the Nordic upgrade checks require to be HasSupport. After this
        /// reset those checks return false until BLE is determined again.
        /// </summary>
        public void ResetCachedSmartModuleInfo()
        {
            this.FirmwareInfo.SmartModule = null;
            this.HardwareInfo.SmartModule = FeatureState.NotDetermined;
            this.HardwareInfo.OSDP = FeatureState.NotDetermined;
            this.HardwareInfo.BLE = FeatureState.NotDetermined;
            this.HardwareInfo.BLEI2CAddress = ModuleI2CAddress.EnumType.NotPresent;
        }

        public void ResetCachedSideCarInfo()
        {
            this.FirmwareInfo.SideCar = null;
            this.HardwareInfo.SideCar = FeatureState.NotDetermined;
            this.HardwareInfo.Bio = FeatureState.NotDetermined;
            this.HardwareInfo.Contact = FeatureState.NotDetermined;
            this.HardwareInfo.LCD = FeatureState.NotDetermined;
        }

        /// <summary>
        /// Sets CoreBoardInfo to null, so IsJingdeBoard returns false until new core info is read.
        /// The RF51 and dispatcher checks return true early because Core is null.
        /// </summary>
        public void ResetCachedCoreInfo()
        {
            this.FirmwareInfo.Core = null;
            this.HardwareInfo.CoreBoardInfo = null;
            this.HardwareInfo.LF = FeatureState.NotDetermined;
            this.HardwareInfo.Keypad = FeatureState.NotDetermined;
            this.HardwareInfo.Lm3532 = FeatureState.NotDetermined;
            this.HardwareInfo.Sound = FeatureState.NotDetermined;
            this.ExternalComponentsSupport = FeatureState.NotDetermined;
        }

        public string ProductSerialNumberOidReaderValue { get; set; }

        public int CustomerId { get; set; }

        /// <summary>
        /// Derived from ProductSerialNumberOidReaderValue. A null or empty value yields null.
        /// </summary>
        public string ProductOrderableString
        {
            get
            {
                if (!string.IsNullOrEmpty(ProductSerialNumberOidReaderValue))
                {
                    // The pattern matches two digits, an optional K, and then three to five
                    // uppercase letters at the start of the string. For example, "12KABCD-9" gives
                    // "12KABCD".
                    var productResult = new System.Text.RegularExpressions.Regex("^[0-9]{2}[K]{0,1}[A-Z]{3,5}").Match(ProductSerialNumberOidReaderValue);
                    if (productResult.Success)
                        return productResult.Value;

                    // Used when the pattern fails; it returns the text after the first "WO".
                    // Without any "WO", IndexOf gives -1, so the start index is 1 and only the
                    // first character is dropped.
                    return ProductSerialNumberOidReaderValue.Substring(ProductSerialNumberOidReaderValue.IndexOf("WO") + 2);
                }
                return null;
            }
        }
    }
}
