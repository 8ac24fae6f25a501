/*
 * Builds analytics events for reader operations (inspect, configuration, firmware upgrade, key
 * management, config card and credential changes) and sends them to Mixpanel. Each public method
 * fills a new string dictionary from the DeviceContext, the shared AppState, the phone battery and
 * the connectivity service, then passes it to Track under a fixed event name. Several methods also
 * build a second dictionary of reader identity values (UUID, core board revision and type,
 * hardware serial, model) and register it as super properties just before tracking.
 * SendPropertyData and SendFirmwarePropertyData fill the common keys for the key-management and
 * firmware events, and every event gets its ReaderType key from ReaderTypeUserProperties last.
 * Keys are added with Dictionary.Add, which throws ArgumentException on a duplicate key, so the
 * order of helper calls and later additions decides whether an event can be built at all.
 */
using QuaroFen.ArtemisManager.Interfaces;
using QuaroFen.ArtemisManager.Mvvm;
using QuaroFen.ArtemisManager.Portable.Interfaces;
using QuaroFen.ArtemisManager.Portable.ResX;
using QuaroFen.ArtemisManager.Portable.Messaging;
using QuaroFen.ArtemisManager.Portable.Messaging.Command;
using QuaroFen.ArtemisManager.Portable.Models;
using QuaroFen.ArtemisManager.Portable.ViewModels;
using QuaroFen.ArtemisManager.Portable.ViewModels.Details;
using QuaroFen.ArtemisManager.Models;
using QuaroFen.Asn1.Messaging.Artemis;
using Plugin.CommunicationChannel.Abstractions;
using Plugin.Logging.Abstractions;
using Plugin.SeosAdmin.Abstractions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace QuaroFen.ArtemisManager.Portable.Services
{
    /// <summary>
    /// Holds no per-event state between calls; every method builds its dictionaries from scratch,
    /// so the only values carried from one event to the next are the super properties registered on
    /// the Mixpanel client.
    /// </summary>
    public class MixpanelReportService : IMixpanelReportService
    {
        #region Private Variables
        /// <summary>
        /// Mixpanel client that receives both Track calls and RegisterSuperProperties calls from
        /// every event method.
        /// </summary>
        IMixPanelApi mixpanel;
        /// <summary>
        /// Shared application state; only SeosAdminInfo.EndpointInfo is read, and either may be
        /// null, in which case the SDK version key is left out.
        /// </summary>
        AppState _appState;
        /// <summary>
        /// Awaited once per event to report whether a network is available when the event is built.
        /// </summary>
        IConnectivityService _connectivityService;
        #endregion

        /// <summary>
        /// Dependencies are resolved from the IoC container when the service is constructed, so all
        /// three types must already be registered before the first instance is created.
        /// </summary>
        public MixpanelReportService()
        {
            mixpanel = IoC.Get<IMixPanelApi>();
            _appState = IoC.Get<AppState>();
            _connectivityService = IoC.Get<IConnectivityService>();
        }
        #region Public Methods

        // Reader inspect Start Event 
        public async Task SendInspectStartEvent(DeviceContext deviceContext)
        {
            // Only the communication type is registered as a super property here, and it is
            // registered before Track so it is already in place when inspect_start is sent.
            Dictionary<string, string> superProperties = new Dictionary<string, string>();
            superProperties.Add("Communication Type", deviceContext.DeviceInfo.DeviceCommunicationType.ToString());
            mixpanel.RegisterSuperProperties(superProperties);

            Dictionary<string, string> properties = new Dictionary<string, string>();
            properties.Add("Device Type", "reader");

            // RSSI is only meaningful for a BLE link; any other communication type reports the
            // fixed text instead.
            if (deviceContext.DeviceInfo.DeviceCommunicationType == DeviceCommunicationType.BLE)
            {
                properties.Add("RSSI", deviceContext.RSSI.ToString());
            }
            else
            {
                properties.Add("RSSI", "Not Applicable");
            }
            // Only a null engine id is replaced with "Not Determined"; an empty string is sent as
            // it is.
            properties.Add("Final Engine Id", deviceContext.ReaderInfo.ComputedFinalElbetoAdminEngineId != null ? deviceContext.ReaderInfo.ComputedFinalElbetoAdminEngineId : "Not Determined");

            // When the SDK endpoint info is missing, the "Seos SDK Version" key is left out
            // entirely rather than given a placeholder.
            if (_appState.SeosAdminInfo != null && _appState.SeosAdminInfo.EndpointInfo != null)
            {
                properties.Add("Seos SDK Version", _appState.SeosAdminInfo.EndpointInfo.APIVersion);
            }

            // ChargeLevel is a fraction and the cast truncates, so a level of 0.537 becomes 53.7
            // and is sent as "53".
            var batteryPercentage = (int)(Battery.ChargeLevel * 100);
            properties.Add("Battery Percentage", batteryPercentage.ToString());
            // The event is not tracked until this check completes, so a slow connectivity check
            // delays inspect_start.
            bool networkAvailable = await _connectivityService.IsNetworkAvailable();
            properties.Add("Network Available", networkAvailable.ToString());
          
            // Inspect start sends fixed placeholders for the reader identity keys; the real values
            // are gathered only by the inspect-end, config-card and credential methods and
            // registered as super properties.
            properties.Add("Reader UUID", "Not Applicable");
            properties.Add("Hardware", "Not Determined");
            properties.Add("Reader Model", "Not Determined");
            properties.Add("CoreBoard Revision", "Not Determined");
            properties.Add("CoreBoard Type", "Not Determined");

            // Called after every other key is added; it adds ReaderType only if the key is not
            // already present.
            ReaderTypeUserProperties(properties, deviceContext);

            mixpanel.Track("inspect_start", properties);
        }
        //Reader Inspect End Event
        public async Task SendInspectEndEvent(DeviceContext deviceContext)
        {
            var readerInfo = deviceContext.ReaderInfo;

            Dictionary<string, string> properties = new Dictionary<string, string>();
            properties.Add("Device Type", "reader");
            if (deviceContext != null)
            {
                // Firmware Version is left out when no release name is loaded, so consumers must
                // allow the key to be absent.
                if (!string.IsNullOrEmpty(deviceContext.LoadedReaderFWReleaseName))
                {
                    properties.Add("Firmware Version", deviceContext.LoadedReaderFWReleaseName);
                }
               
            }
            // RSSI follows the same rule as inspect start: the real value for BLE, "Not
            // Applicable" otherwise.
            if (deviceContext.DeviceInfo.DeviceCommunicationType == DeviceCommunicationType.BLE)
            {
                properties.Add("RSSI", deviceContext.RSSI.ToString());
            }
            else
            {
                properties.Add("RSSI", "Not Applicable");
            }

            if (_appState.SeosAdminInfo != null && _appState.SeosAdminInfo.EndpointInfo != null)
            {
                properties.Add("Seos SDK Version", _appState.SeosAdminInfo.EndpointInfo.APIVersion);
            }

            var batteryPercentage = (int)(Battery.ChargeLevel * 100);
            properties.Add("Battery Percentage", batteryPercentage.ToString());
            bool networkAvailable = await _connectivityService.IsNetworkAvailable();
            properties.Add("Network Available", networkAvailable.ToString());

            // Identity values go into a separate dictionary that is registered as super
            // properties, not into the inspect_end event properties.
            var readerUUID = new Dictionary<string, string>();
            // With no core board info, the else branch reports all three board-related keys with
            // placeholders.
            if (readerInfo.HardwareInfo.CoreBoardInfo != null)
            {
                // Only an MRDR3 board reports a reader UUID; an empty DeviceManagementUUID on such
                // a board falls back to AppResources.DefaultUuid.
                if (readerInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value != CoreBoardRev.EnumType.MRDR3)
                {

                    readerUUID.Add("Reader UUID", "Not Applicable");

                }
                else
                {
                    readerUUID.Add("Reader UUID", string.IsNullOrEmpty(
                    readerInfo.DeviceManagementUUID)
                    ? AppResources.DefaultUuid : readerInfo.DeviceManagementUUID);
                }

                // Revision and type are sent as their enum value names.
                readerUUID.Add("CoreBoard Revision", string.IsNullOrEmpty(readerInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value.ToString()) ? "Not Determined" : readerInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value.ToString());
                readerUUID.Add("CoreBoard Type", string.IsNullOrEmpty(readerInfo.HardwareInfo.CoreBoardInfo.BoardType.Value.ToString()) ? "Not Determined" : readerInfo.HardwareInfo.CoreBoardInfo.BoardType.Value.ToString());
            }
            else
            {
                // Fills the same three keys as the branch above, with placeholder text, so the
                // registered identity set has the same keys whichever branch runs.
                readerUUID.Add("Reader UUID", "Not Applicable");
                readerUUID.Remove("CoreBoard Revision");
                readerUUID.Add("CoreBoard Revision", "Not Determined");
                readerUUID.Remove("CoreBoard Type");
                readerUUID.Add("CoreBoard Type", "Not Determined");

            }

            // Hardware is the product serial number read from the reader, or "Not Determined" when
            // it is null or empty.
            readerUUID.Add("Hardware", !string.IsNullOrEmpty(readerInfo.ProductSerialNumberOidReaderValue) ? readerInfo.ProductSerialNumberOidReaderValue : "Not Determined");
            readerUUID.Add("Reader Model", !string.IsNullOrEmpty(readerInfo.ReaderModel) ? readerInfo.ReaderModel : "Not Determined");


            // Registered before Track so the identity values from this inspection are in place for
            // inspect_end.
            mixpanel.RegisterSuperProperties(readerUUID);
            properties.Add("Final Engine Id", deviceContext.ReaderInfo.ComputedFinalElbetoAdminEngineId != null ? deviceContext.ReaderInfo.ComputedFinalElbetoAdminEngineId : "Not Determined");
            ReaderTypeUserProperties(properties, deviceContext);


            mixpanel.Track("inspect_end", properties);
        }
        // Devicespace config start 
        public async Task SendConfigStartEventAsync(DeviceContext deviceContext)
        {
            Dictionary<string, string> properties = new Dictionary<string, string>();
            // RSSI rule as in the inspect events: the real value only over BLE.
            if (deviceContext.DeviceInfo.DeviceCommunicationType == DeviceCommunicationType.BLE) { properties.Add("RSSI", deviceContext.RSSI.ToString()); } else { properties.Add("RSSI", "Not Applicable"); }
            // Unlike the inspect events, battery is reported only when the platform is known;
            // otherwise the key is absent.
            if (Xamarin.Essentials.DeviceInfo.Platform != DevicePlatform.Unknown)
            {
                var batteryPercentage = (int)(Battery.ChargeLevel * 100);
                properties.Add("Battery Percentage", batteryPercentage.ToString());
            }
            bool networkAvailable = await _connectivityService.IsNetworkAvailable();
            properties.Add("Network Available", networkAvailable.ToString());
            if (_appState.SeosAdminInfo != null && _appState.SeosAdminInfo.EndpointInfo != null) { properties.Add("Seos SDK Version", _appState.SeosAdminInfo.EndpointInfo.APIVersion); }
            var config_method = string.Empty;
            // The config method is "Template" when the configuration is being applied from a
            // template and "Custom" otherwise.
            if (deviceContext.IsConfigApplyingByTemplate) { config_method = "Template"; } else { config_method = "Custom"; }
            properties.Add("Config Method", config_method);
            properties.Add("Final Engine Id", deviceContext.ReaderInfo.ComputedFinalElbetoAdminEngineId != null ? deviceContext.ReaderInfo.ComputedFinalElbetoAdminEngineId : "Not Determined");

            // ReaderType is added last; config_start carries no firmware version or identity super
            // properties.
            ReaderTypeUserProperties(properties, deviceContext);
            mixpanel.Track("config_start", properties);
        }
        //Device Space Config end
        public async Task SendConfigEndEventAsync(DeviceContext deviceContext)
        {
            Dictionary<string, string> properties = new Dictionary<string, string>();
            // Builds the same keys in the same order as SendConfigStartEventAsync; only the event
            // name config_end differs.
            if (deviceContext.DeviceInfo.DeviceCommunicationType == DeviceCommunicationType.BLE) { properties.Add("RSSI", deviceContext.RSSI.ToString()); } else { properties.Add("RSSI", "Not Applicable"); }
            if (Xamarin.Essentials.DeviceInfo.Platform != DevicePlatform.Unknown)
            {
                var batteryPercentage = (int)(Battery.ChargeLevel * 100);
                properties.Add("Battery Percentage", batteryPercentage.ToString());
            }
            bool networkAvailable = await _connectivityService.IsNetworkAvailable();
            properties.Add("Network Available", networkAvailable.ToString());
            if (_appState.SeosAdminInfo != null && _appState.SeosAdminInfo.EndpointInfo != null) { properties.Add("Seos SDK Version", _appState.SeosAdminInfo.EndpointInfo.APIVersion); }
            var config_method = string.Empty;
            if (deviceContext.IsConfigApplyingByTemplate) { config_method = "Template"; } else { config_method = "Custom"; }
            properties.Add("Config Method", config_method);
            properties.Add("Final Engine Id", deviceContext.ReaderInfo.ComputedFinalElbetoAdminEngineId != null ? deviceContext.ReaderInfo.ComputedFinalElbetoAdminEngineId : "Not Determined");
            ReaderTypeUserProperties(properties, deviceContext);
            mixpanel.Track("config_end", properties);
        }

        // Firmware Upgrade Events
        public async Task SendFirmwareUpgradeStartEvent(DeviceContext deviceContext)
        {
          

            // IsResumeFW selects the event name only: a resumed upgrade is tracked as
            // fw_update_resume and a fresh one as fw_update_start, with identical property sets.
            if (!deviceContext.IsResumeFW)
            {
                Dictionary<string, string> batteryProperties = new Dictionary<string, string>();
                await SendFirmwarePropertyData(deviceContext, batteryProperties);
                mixpanel.Track("fw_update_start", batteryProperties);
            }
            else
            {
                Dictionary<string, string> batteryResumeProperties = new Dictionary<string, string>();
                await SendFirmwarePropertyData(deviceContext, batteryResumeProperties);
                mixpanel.Track("fw_update_resume", batteryResumeProperties);
            }
        }

        /// <summary>
        /// The timing arguments are strings that are passed through unchanged; the host device info
        /// service and the log are supplied by the caller rather than taken from fields.
        /// </summary>
        public async Task SendFirmwareUpgradeEndEvent(DeviceContext deviceContext, bool success, string dispatcherUpgradeTime, string samUpgradeTime, string assembliesUpgradeTime, string smartModuleUpgradeTime, string nordicUpgradeTime, string slowDeviceAdjustmentTime, string totalUpgradeTime, string totalProcessingTime, IHostDeviceInfoService _hostDeviceInfoService, ILogService _log)
        {


            Dictionary<string, string> properties = new Dictionary<string, string>();

            // The shared firmware keys are added first, so none of the keys added below may repeat
            // one of them or Add will throw.
            await SendFirmwarePropertyData(deviceContext, properties);
            // Sent as "True" or "False" from bool.ToString.
            properties.Add("Is Success", success.ToString());


            // Core and SmartModule processing times are reported for MRDR2 core boards
            if (deviceContext.ReaderInfo.HardwareInfo.CoreBoardInfo?.BoardRev.Value == CoreBoardRev.EnumType.MRDR2)
            {
                properties.Add("Processing time Core", dispatcherUpgradeTime);
                properties.Add("Processing time SmartModule", smartModuleUpgradeTime);
            }
            properties.Add("Processing time Sam", samUpgradeTime);
            properties.Add("Processing time Assemblies", assembliesUpgradeTime);

            // Nordic processing time is reported for every core board except MRDR1
            if (deviceContext.ReaderInfo.HardwareInfo.CoreBoardInfo?.BoardRev.Value != CoreBoardRev.EnumType.MRDR1)
            {
                properties.Add("Processing time Nordic", nordicUpgradeTime);
            }
            else
            {
                properties.Add("Processing time Core", dispatcherUpgradeTime);
            }

            // Host devices with slow bluetooth connections get a time adjustment
            if (deviceContext.DeviceInfo.DeviceCommunicationType == DeviceCommunicationType.BLE && _hostDeviceInfoService.Model.Contains("Nexus 7"))
            {
                properties.Add("Slow BLE Device Adjust-time", slowDeviceAdjustmentTime);
                _log.Info("ReaderFwUpgradeViewModel", "UPGRADE METRICS - Adjust - {0}", slowDeviceAdjustmentTime);

            }

            if (!properties.ContainsKey("Final Engine Id"))
            {
                properties.Add("Final Engine Id", deviceContext.ReaderInfo.ComputedFinalElbetoAdminEngineId != null ? deviceContext.ReaderInfo.ComputedFinalElbetoAdminEngineId : "Not Determined");
            }

            // Total processing time is the last key added before fw_update_end is tracked.
            properties.Add("Total FW upgrade Processing time", totalProcessingTime);


            mixpanel.Track("fw_update_end", properties);
        }

        // Key Managemet Events Start 
        public async Task SendKeyManagementStartEvent(DeviceContext deviceContext)
        {
            // The start event is made up only of the common keys filled by SendPropertyData.
            Dictionary<string, string> keyManagementStartProperties = new Dictionary<string, string>();
            await SendPropertyData(deviceContext, keyManagementStartProperties);
            mixpanel.Track("key_management_start", keyManagementStartProperties);
        }
        //Key Managemet Events end
        public async Task SendKeyManagementEndEvent(DeviceContext deviceContext, string readerAdmin, string mobileAdmin, string mobileAccess)
        {
            Dictionary<string, string> properties = new Dictionary<string, string>();

            // SendPropertyData already adds ReaderAdmin, MobileAdmin and MobileAccess from the
            // DeviceContext.
            await SendPropertyData(deviceContext, properties);

            // The indexer replaces those values with the caller's arguments; using Add here would
            // throw because the keys already exist.
            properties["ReaderAdmin"] = readerAdmin;
            properties["MobileAdmin"] = mobileAdmin;
            properties["MobileAccess"] = mobileAccess;


            mixpanel.Track("key_management_end", properties);
        }

        /// <summary>
        /// Builds the same event properties and identity super properties as SendInspectEndEvent
        /// and tracks them as configcard_enable.
        /// </summary>
        public async Task SendConfigcardEnableEvent(DeviceContext deviceContext)
        {
            var readerInfo = deviceContext.ReaderInfo;

            Dictionary<string, string> properties = new Dictionary<string, string>();
            properties.Add("Device Type", "reader");
            if (deviceContext != null)
            {
                if (!string.IsNullOrEmpty(deviceContext.LoadedReaderFWReleaseName))
                {
                    properties.Add("Firmware Version", deviceContext.LoadedReaderFWReleaseName);
                }
            }
            if (deviceContext.DeviceInfo.DeviceCommunicationType == DeviceCommunicationType.BLE) { properties.Add("RSSI", deviceContext.RSSI.ToString()); } else { properties.Add("RSSI", "Not Applicable"); }
            if (_appState.SeosAdminInfo != null && _appState.SeosAdminInfo.EndpointInfo != null) { properties.Add("Seos SDK Version", _appState.SeosAdminInfo.EndpointInfo.APIVersion); }
            var batteryPercentage = (int)(Battery.ChargeLevel * 100);
            properties.Add("Battery Percentage", batteryPercentage.ToString());
            bool networkAvailable = await _connectivityService.IsNetworkAvailable();
            properties.Add("Network Available", networkAvailable.ToString());

            // Identity values are built the same way as in the inspect-end event and registered as
            // super properties before tracking.
            var readerUUID = new Dictionary<string, string>();
            if (readerInfo.HardwareInfo.CoreBoardInfo != null)
            {
                if (readerInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value != CoreBoardRev.EnumType.MRDR3)
                {

                    readerUUID.Add("Reader UUID", "Not Applicable");

                }
                else
                {
                    readerUUID.Add("Reader UUID", string.IsNullOrEmpty(
                    readerInfo.DeviceManagementUUID)
                    ? AppResources.DefaultUuid : readerInfo.DeviceManagementUUID);
                }

                readerUUID.Add("CoreBoard Revision", string.IsNullOrEmpty(readerInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value.ToString()) ? "Not Determined" : readerInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value.ToString());
                readerUUID.Add("CoreBoard Type", string.IsNullOrEmpty(readerInfo.HardwareInfo.CoreBoardInfo.BoardType.Value.ToString()) ? "Not Determined" : readerInfo.HardwareInfo.CoreBoardInfo.BoardType.Value.ToString());
            }
            else
            {
                readerUUID.Add("Reader UUID", "Not Applicable");
                readerUUID.Remove("CoreBoard Revision");
                readerUUID.Add("CoreBoard Revision", "Not Determined");
                readerUUID.Remove("CoreBoard Type");
                readerUUID.Add("CoreBoard Type", "Not Determined");

            }

            readerUUID.Add("Hardware", !string.IsNullOrEmpty(readerInfo.ProductSerialNumberOidReaderValue) ? readerInfo.ProductSerialNumberOidReaderValue : "Not Determined");
            readerUUID.Add("Reader Model", !string.IsNullOrEmpty(readerInfo.ReaderModel) ? readerInfo.ReaderModel : "Not Determined");


            // Registered before Track so the reader identity is in place for configcard_enable.
            mixpanel.RegisterSuperProperties(readerUUID);
            properties.Add("Final Engine Id", deviceContext.ReaderInfo.ComputedFinalElbetoAdminEngineId != null ? deviceContext.ReaderInfo.ComputedFinalElbetoAdminEngineId : "Not Determined");
            ReaderTypeUserProperties(properties, deviceContext);
            mixpanel.Track("configcard_enable", properties);
        }

        /// <summary>
        /// Same layout as SendConfigcardEnableEvent; only the event name configcard_disable
        /// differs.
        /// </summary>
        public async Task SendConfigcardDisableEvent(DeviceContext deviceContext)
        {
            var readerInfo = deviceContext.ReaderInfo;

            Dictionary<string, string> properties = new Dictionary<string, string>();
            properties.Add("Device Type", "reader");
            if (deviceContext != null)
            {
                if (!string.IsNullOrEmpty(deviceContext.LoadedReaderFWReleaseName))
                {
                    properties.Add("Firmware Version", deviceContext.LoadedReaderFWReleaseName);
                }
            }
            if (deviceContext.DeviceInfo.DeviceCommunicationType == DeviceCommunicationType.BLE) { properties.Add("RSSI", deviceContext.RSSI.ToString()); } else { properties.Add("RSSI", "Not Applicable"); }
            if (_appState.SeosAdminInfo != null && _appState.SeosAdminInfo.EndpointInfo != null) { properties.Add("Seos SDK Version", _appState.SeosAdminInfo.EndpointInfo.APIVersion); }
            var batteryPercentage = (int)(Battery.ChargeLevel * 100);
            properties.Add("Battery Percentage", batteryPercentage.ToString());
            bool networkAvailable = await _connectivityService.IsNetworkAvailable();
            properties.Add("Network Available", networkAvailable.ToString());

            // Identity super properties are rebuilt from the current reader info, so registering
            // them again here refreshes the values with what this reader reports now.
            var readerUUID = new Dictionary<string, string>();
            if (readerInfo.HardwareInfo.CoreBoardInfo != null)
            {
                if (readerInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value != CoreBoardRev.EnumType.MRDR3)
                {

                    readerUUID.Add("Reader UUID", "Not Applicable");

                }
                else
                {
                    readerUUID.Add("Reader UUID", string.IsNullOrEmpty(
                    readerInfo.DeviceManagementUUID)
                    ? AppResources.DefaultUuid : readerInfo.DeviceManagementUUID);
                }

                readerUUID.Add("CoreBoard Revision", string.IsNullOrEmpty(readerInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value.ToString()) ? "Not Determined" : readerInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value.ToString());
                readerUUID.Add("CoreBoard Type", string.IsNullOrEmpty(readerInfo.HardwareInfo.CoreBoardInfo.BoardType.Value.ToString()) ? "Not Determined" : readerInfo.HardwareInfo.CoreBoardInfo.BoardType.Value.ToString());
            }
            else
            {
                readerUUID.Add("Reader UUID", "Not Applicable");
                readerUUID.Remove("CoreBoard Revision");
                readerUUID.Add("CoreBoard Revision", "Not Determined");
                readerUUID.Remove("CoreBoard Type");
                readerUUID.Add("CoreBoard Type", "Not Determined");

            }

            readerUUID.Add("Hardware", !string.IsNullOrEmpty(readerInfo.ProductSerialNumberOidReaderValue) ? readerInfo.ProductSerialNumberOidReaderValue : "Not Determined");
            readerUUID.Add("Reader Model", !string.IsNullOrEmpty(readerInfo.ReaderModel) ? readerInfo.ReaderModel : "Not Determined");


            mixpanel.RegisterSuperProperties(readerUUID);
            properties.Add("Final Engine Id", deviceContext.ReaderInfo.ComputedFinalElbetoAdminEngineId != null ? deviceContext.ReaderInfo.ComputedFinalElbetoAdminEngineId : "Not Determined");
            ReaderTypeUserProperties(properties, deviceContext);
            mixpanel.Track("configcard_disable", properties);
        }

        /// <summary>
        /// Reports which credentials were enabled and which were disabled, together with the usual
        /// reader, battery, network and identity values, as credential_disable.
        /// </summary>
        public async Task SendCredentialDisableEvent(DeviceContext deviceContext, UserInfo userInfo, string unsafeCredentials, string removedUnsafeCredentials)
        {
            var readerInfo = deviceContext.ReaderInfo;

            Dictionary<string, string> properties = new Dictionary<string, string>();
            properties.Add("Device Type", "reader");
            // A null or empty credential string is reported as "No"; any other value is sent
            // unchanged.
            properties.Add("Credentials Enabled", string.IsNullOrEmpty(unsafeCredentials) ? "No" : unsafeCredentials);
            properties.Add("Credentials Disabled", string.IsNullOrEmpty(removedUnsafeCredentials) ? "No" : removedUnsafeCredentials);
            if (deviceContext != null)
            {
                if (!string.IsNullOrEmpty(deviceContext.LoadedReaderFWReleaseName))
                {
                    properties.Add("Firmware Version", deviceContext.LoadedReaderFWReleaseName);
                }
            }
            if (deviceContext.DeviceInfo.DeviceCommunicationType == DeviceCommunicationType.BLE) { properties.Add("RSSI", deviceContext.RSSI.ToString()); } else { properties.Add("RSSI", "Not Applicable"); }
            if (_appState.SeosAdminInfo != null && _appState.SeosAdminInfo.EndpointInfo != null) { properties.Add("Seos SDK Version", _appState.SeosAdminInfo.EndpointInfo.APIVersion); }
            var batteryPercentage = (int)(Battery.ChargeLevel * 100);
            properties.Add("Battery Percentage", batteryPercentage.ToString());
            bool networkAvailable = await _connectivityService.IsNetworkAvailable();
            properties.Add("Network Available", networkAvailable.ToString());

            var readerUUID = new Dictionary<string, string>();
            // Identity handling matches the config-card events: the UUID only for MRDR3 boards and
            // placeholders when board info is missing.
            if (readerInfo.HardwareInfo.CoreBoardInfo != null)
            {
                if (readerInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value != CoreBoardRev.EnumType.MRDR3)
                {

                    readerUUID.Add("Reader UUID", "Not Applicable");

                }
                else
                {
                    readerUUID.Add("Reader UUID", string.IsNullOrEmpty(
                    readerInfo.DeviceManagementUUID)
                    ? AppResources.DefaultUuid : readerInfo.DeviceManagementUUID);
                }

                readerUUID.Add("CoreBoard Revision", string.IsNullOrEmpty(readerInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value.ToString()) ? "Not Determined" : readerInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value.ToString());
                readerUUID.Add("CoreBoard Type", string.IsNullOrEmpty(readerInfo.HardwareInfo.CoreBoardInfo.BoardType.Value.ToString()) ? "Not Determined" : readerInfo.HardwareInfo.CoreBoardInfo.BoardType.Value.ToString());
            }
            else
            {
                readerUUID.Add("Reader UUID", "Not Applicable");
                readerUUID.Remove("CoreBoard Revision");
                readerUUID.Add("CoreBoard Revision", "Not Determined");
                readerUUID.Remove("CoreBoard Type");
                readerUUID.Add("CoreBoard Type", "Not Determined");

            }

            readerUUID.Add("Hardware", !string.IsNullOrEmpty(readerInfo.ProductSerialNumberOidReaderValue) ? readerInfo.ProductSerialNumberOidReaderValue : "Not Determined");
            readerUUID.Add("Reader Model", !string.IsNullOrEmpty(readerInfo.ReaderModel) ? readerInfo.ReaderModel : "Not Determined");


            // Registered before Track so the identity values are in place for credential_disable.
            mixpanel.RegisterSuperProperties(readerUUID);
            properties.Add("Final Engine Id", deviceContext.ReaderInfo.ComputedFinalElbetoAdminEngineId != null ? deviceContext.ReaderInfo.ComputedFinalElbetoAdminEngineId : "Not Determined");
            ReaderTypeUserProperties(properties, deviceContext);
            mixpanel.Track("credential_disable", properties);
        }
        #endregion

        #region Common Methods

        /// <summary>
        /// Fills the common key-management keys into the caller's dictionary; the caller must pass
        /// a dictionary that does not yet hold any of these keys, or Add will throw.
        /// </summary>
        async Task SendPropertyData(DeviceContext deviceContext, Dictionary<string, string> properties)
        {
            if (_appState.SeosAdminInfo != null && _appState.SeosAdminInfo.EndpointInfo != null)
            {
                properties.Add("Seos SDK Version", _appState.SeosAdminInfo.EndpointInfo.APIVersion);
            }

            // Battery is guarded by the platform check here, as in the config events, so the key
            // can be missing.
            if (Xamarin.Essentials.DeviceInfo.Platform != DevicePlatform.Unknown)
            {
                var batteryPercentage = (int)(Battery.ChargeLevel * 100);
                properties.Add("Battery Percentage", batteryPercentage.ToString());
            }
            bool networkAvailable = await _connectivityService.IsNetworkAvailable();
            properties.Add("Network Available", networkAvailable.ToString());

            properties.Add("Final Engine Id", deviceContext.ReaderInfo.ComputedFinalElbetoAdminEngineId != null ? deviceContext.ReaderInfo.ComputedFinalElbetoAdminEngineId : "Not Determined");
            // The three admin and access types are copied from the DeviceContext as they are; a
            // null value is stored as null, since Dictionary allows null values.
            properties.Add("ReaderAdmin", deviceContext.ReaderAdminType);
            properties.Add("MobileAdmin", deviceContext.MobileAdminType);
            properties.Add("MobileAccess", deviceContext.MobileAccessType);
            // Adds ReaderType here, so callers that go through this helper get it without calling
            // ReaderTypeUserProperties themselves.
            ReaderTypeUserProperties(properties, deviceContext);

        }

        /// <summary>
        /// Fills the firmware upgrade keys shared by the start, resume and end events into the
        /// caller's dictionary; battery is reported without a platform check.
        /// </summary>
        async Task SendFirmwarePropertyData(DeviceContext deviceContext, Dictionary<string, string> properties)
        {
            // Old Firmware Version is the currently loaded release and New Firmware Version the
            // available one; each is left out when its name is null or empty.
            if (!string.IsNullOrEmpty(deviceContext.LoadedReaderFWReleaseName))
            {
                properties.Add("Old Firmware Version", deviceContext.LoadedReaderFWReleaseName);
            }
            if (!string.IsNullOrEmpty(deviceContext.AvailableReaderFWReleaseName))
            {
                properties.Add("New Firmware Version", deviceContext.AvailableReaderFWReleaseName);
            }

            if (deviceContext.DeviceInfo.DeviceCommunicationType == DeviceCommunicationType.BLE)
            {
                properties.Add("RSSI", deviceContext.RSSI.ToString());
            }
            else
            {
                properties.Add("RSSI", "Not Applicable");
            }

            if (_appState.SeosAdminInfo != null && _appState.SeosAdminInfo.EndpointInfo != null)
            {
                properties.Add("Seos SDK Version", _appState.SeosAdminInfo.EndpointInfo.APIVersion);
            }

            var batteryPercentage = (int)(Battery.ChargeLevel * 100);
            properties.Add("Battery Percentage", batteryPercentage.ToString());
            bool networkAvailable = await _connectivityService.IsNetworkAvailable();
            properties.Add("Network Available", networkAvailable.ToString());

            properties.Add("Final Engine Id", deviceContext.ReaderInfo.ComputedFinalElbetoAdminEngineId != null ? deviceContext.ReaderInfo.ComputedFinalElbetoAdminEngineId : "Not Determined");

            // Session ID falls back to "Not Applicable" when the DeviceContext has no session id,
            // so the key is always present.
            if (string.IsNullOrEmpty(deviceContext.MixPanelSessionID))
            {
                properties.Add("Session ID", "Not Applicable");
            }
            else
            {
                properties.Add("Session ID", deviceContext.MixPanelSessionID);
            }

            // Adds ReaderType last, so the firmware events carry it before any key the caller adds
            // afterward.
            ReaderTypeUserProperties(properties, deviceContext);
        }

        /// <summary>
        /// Maps the reader's mobile access configuration type to the ReaderType label; this is the
        /// single place where that key is set for every event.
        /// </summary>
        private void ReaderTypeUserProperties(Dictionary<string, string> properties, DeviceContext _deviceContext)
        {
            // Returning early when ReaderType is already present keeps a second call on the same
            // dictionary from throwing on a duplicate Add.
            if (properties.ContainsKey("ReaderType"))
            {
                return;
            }

            // Each listed value adds one label; a value not listed in this switch leaves
            // ReaderType out of the event.
            switch (_deviceContext.ReaderInfo.MobAccessConfigurationType)
            {
                case MobAccessConfigurationType.NotDetermined:
                    properties.Add("ReaderType", "NotDetermined");
                    break;
                case MobAccessConfigurationType.ICE:
                    properties.Add("ReaderType", "ICE");
                    break;
                case MobAccessConfigurationType.MOB:
                    properties.Add("ReaderType", "MOB");
                    break;
                case MobAccessConfigurationType.ICE_MOB:
                    // The combined configuration is sent as "ICE & MOB" rather than as the enum
                    // name.
                    properties.Add("ReaderType", "ICE & MOB");
                    break;

                case MobAccessConfigurationType.STD:
                    properties.Add("ReaderType", "STD");
                    break;
            }
        }
        #endregion

    }
}
