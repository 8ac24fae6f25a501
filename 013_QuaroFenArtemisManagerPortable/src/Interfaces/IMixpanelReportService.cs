using System.Threading.Tasks;
using QuaroFen.ArtemisManager.Interfaces;
using QuaroFen.ArtemisManager.Models;
using QuaroFen.ArtemisManager.Portable.Models;
using Plugin.Logging.Abstractions;

namespace QuaroFen.ArtemisManager.Portable.Interfaces
{
    /// <summary>
    /// Declares Mixpanel analytics events for reader workflows, each keyed by a DeviceContext.
    /// Eight of the eleven form start/end pairs, covering inspection, configuration, key management
    /// and firmware upgrade.
    /// </summary>
    public interface IMixpanelReportService
    {
        Task SendInspectStartEvent(DeviceContext deviceContext);
        Task SendInspectEndEvent(DeviceContext deviceContext);
        Task SendConfigStartEventAsync(DeviceContext deviceContext);
        Task SendConfigEndEventAsync(DeviceContext deviceContext);
        Task SendKeyManagementStartEvent(DeviceContext deviceContext);
        /// <summary>
        /// The key management end event adds reader admin, mobile admin and mobile access values as
        /// strings.
        /// </summary>
        Task SendKeyManagementEndEvent(DeviceContext deviceContext, string readerAdmin, string mobileAdmin, string mobileAccess);
        Task SendFirmwareUpgradeStartEvent(DeviceContext deviceContext);
        /// <summary>
        /// The firmware end event takes a success flag and each stage's upgrade time as a string.
        /// It also receives the host device info and log services from the caller.
        /// </summary>
        Task SendFirmwareUpgradeEndEvent(DeviceContext deviceContext, bool success, string dispatcherUpgradeTime, string samUpgradeTime, string assembliesUpgradeTime, string smartModuleUpgradeTime, string nordicUpgradeTime, string slowDeviceAdjustmentTime, string totalUpgradeTime, string totalProcessingTime, IHostDeviceInfoService _hostDeviceInfoService, ILogService _log);
        Task SendConfigcardDisableEvent(DeviceContext deviceContext);
        Task SendConfigcardEnableEvent(DeviceContext deviceContext);
        /// <summary>
        /// Credential disable reports the user plus unsafe and removed unsafe credential values as
        /// strings.
        /// </summary>
        Task SendCredentialDisableEvent(DeviceContext deviceContext, UserInfo userInfo, string unsafeCredentials, string removedunsafeCredentials);
    }
}
