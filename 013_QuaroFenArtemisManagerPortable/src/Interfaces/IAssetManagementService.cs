/*
 * Reads firmware information for the reader's parts: Nordic firmware and bootloader, SAM,
 * dispatcher and smart module, plus lists of aggregated assemblies. Every call is asynchronous and
 * returns an info object, or a list for the assembly reads. Overloads add explicit file names, one
 * pair for legacy and non-legacy SAM. The _90010 and _90011 variants repeat the matching plain
 * methods under those suffixes, so a caller picks one set or the other.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using QuaroFen.ArtemisManager.Models;

using Plugin.CommunicationChannel.Abstractions;

namespace QuaroFen.ArtemisManager.Portable.Interfaces
{
    public interface IAssetManagementService
    {
        Task<NordicFirmwareInfo> ReadNordicFirmwareInfoAsync(bool isRF52);

        Task<NordicFirmwareInfo> ReadNordicFirmwareInfoAsync(bool isRF52, string nordicFirmwareFileName);

        Task<NordicFirmwareInfo> ReadNordicBootloaderInfoAsync(bool isRF52);

        Task<NordicFirmwareInfo> ReadNordicBootloaderInfoAsync(bool isRF52, string fileName);

        Task<SamFirmwareInfo> ReadArtemisSamFirmwareAsync(DeviceCommunicationType deviceCommunicationType, bool isLegacySam);

        Task<NordicFirmwareInfo> ReadNordicFirmwareInfoAsync_90010(bool isRF52);

        Task<NordicFirmwareInfo> ReadNordicBootloaderInfoAsync_90010(bool isRF52);

        Task<SamFirmwareInfo> ReadArtemisSamFirmwareAsync_90010(DeviceCommunicationType deviceCommunicationType, bool isLegacySam);

        Task<SamFirmwareInfo> ReadArtemisSamFirmwareAsync(DeviceCommunicationType deviceCommunicationType, bool isLegacySam, string firmwareFileLegacy, string firmwareFileNonLegacy);

        Task<DispatcherFirmwareInfo> ReadArtemisDipatcherFirmwareAsync(DeviceCommunicationType deviceCommunicationType);

        Task<SmartModuleFirmwareInfo> ReadSmartModuleFirmwareAsync(bool useNewWriteAPI, bool isUsingUart);

        Task<List<AssetAssemblyInfo>> ReadAggregatedAssembliesAsync(string aggregatedAssembliesFileName, int packetSize);

        Task<List<AssetAssemblyInfo>> ReadAggregatedAssembliesAsync_90011(string aggregatedAssembliesFileName, int packetSize);
    }
}
