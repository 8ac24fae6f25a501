/*
 * Declares asynchronous backend operations around DCIDs. These create DCIDs from an OID request or
 * a key configuration, and retrieve, encrypt and apply configurations. They also report device
 * details, firmware version, configuration history and inspection logs.
 */
using QuaroFen.ArtemisManager.Interfaces;
using QuaroFen.ArtemisManager.Models;
using QuaroFen.ArtemisManager.Portable.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace QuaroFen.ArtemisManager.Portable.Interfaces
{
    public interface IDistributedDeviceManagementService
    {
        Task<string> CreateDCIDForOIDConfig(DCIDRequest oidlist, DDMMetadata metadata);
        Task<bool> UpdateDeviceWithFwVersion(string fwversion);
        /// <summary>
        /// Long-running calls accept an IProgress&lt;GenericProgress&gt;, so callers can show
        /// progress while the task runs.
        /// </summary>
        Task<string> CreateDCIDForKeyConfig(KeyGenerationConfiguration keyGenerationConfiguration, IProgress<GenericProgress> progress);
        Task<bool> UpdateDCIDWithUUID(string dcid, string timestamp, bool isFromApplyDCID);
        Task<DeviceV2DTO> GetDevice();
        Task<List<DeviceConfigurationHistoryDTO>> GetDeviceConfigurationHistory();
        Task<string> GetConfigurationByDCID(string dcid, IProgress<GenericProgress> progress);
        Task<KeysetInfo> KeysetInfoAsync(string reference);
        Task<DCIDEncryptResponse> RetrieveConfigurationsByDDMUrl(string url);
        Task<string> PushInspctionLog(InspectionInfo inspectionInfo);
        Task<string> ApplyDCIDEncrypt(string engineID, string userName, string softwareversion, string uuid, string dcid, IProgress<GenericProgress> progress);
        /// <summary>
        /// The status report for an applied DCID carries the dcid, the status info and a separate
        /// request identifier.
        /// </summary>
        Task<bool> UpdateStatusForApplyDCID(string dcid, ApplyConfigStatusInfo applyConfigStatusInfo, string requestId);
    }
}
