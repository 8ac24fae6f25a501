/*
 * Fetches release metadata for three firmware release types from a backend and compares each with
 * the release record held in a cache. When a record is missing or its id differs, it clears that
 * release's cached entries, downloads every listed file into an app-data folder named after the
 * build version, and stores the new record. GetAssetInfo turns a release-type enum member into
 * metadata through the ReleaseAttr on that member and the subclass's GetFirmwareMetadata.
 * DownloadAssets writes files fetched through DownloadFirwareFile. ManageAssetsAsync runs the
 * three checks in turn, then runs asset optimisation and sets flags on the shared DeviceContext
 * and AppState.
 */
using System;
using System.Text;
using Newtonsoft.Json;
using System.IO;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using QuaroFen.ArtemisManager.Mvvm;
using QuaroFen.ArtemisManager.Portable.Exceptions;
using QuaroFen.ArtemisManager.Portable.Interfaces;
using QuaroFen.ArtemisManager.Portable.Models;
using QuaroFen.ArtemisManager.Models;
using Microsoft.Maui.Storage;
using QuaroFen.ArtemisManager.Interfaces;
using Plugin.Logging.Abstractions;
using GalaSoft.MvvmLight.Messaging;

namespace QuaroFen.ArtemisManager.Portable.Services;

public abstract class AssetDownloaderService : BaseMicroService, IAssetDownloadService
{
	private readonly ICache cacheService;

	private readonly IConnectivityService networkConnectivity;

	private readonly string baseURL;

	public AssetDownloaderService(ICache cacheService, IConnectivityService networkConnectivity, string baseurl, string apiKey, string applicationID, UserAuthenticationInfo info)
		: base(baseurl, apiKey, applicationID, info)
	{
		baseURL = baseurl;
		this.cacheService = cacheService;
		this.networkConnectivity = networkConnectivity;
	}

	/// <summary>
	/// Subclasses return the raw JSON text for the release that the attribute describes, and
	/// GetAssetInfo deserializes it as FinalReleaseInfo.
	/// </summary>
	public abstract Task<string> GetFirmwareMetadata(ReleaseAttr releaseAttr);

	/// <summary>
	/// Returns the file content as a string, which DownloadAssets encodes as UTF-8 before writing
	/// it to disk.
	/// </summary>
	public abstract Task<string> DownloadFirwareFile(AssetInfo assetInfo, string Filename);

	/// <summary>
	/// Nothing is caught here, so an exception from the connectivity check, the metadata call or
	/// the deserialization reaches the caller.
	/// </summary>
	private async Task<AssetInfo> GetAssetInfo(AssetReleaseType releaseType)
	{
		await networkConnectivity.CheckBackendConnectivity();
		ReleaseAttr releaseAttr = GetReleaseAttribute(releaseType);
		FinalReleaseInfo finalReleaseInfo3 = JsonConvert.DeserializeObject<FinalReleaseInfo>(await GetFirmwareMetadata(releaseAttr));
		AssetInfo assetInfo2 = new AssetInfo();
		assetInfo2.ObjectId = finalReleaseInfo3.id;
		assetInfo2.IsFinal = finalReleaseInfo3.isFinal;
		assetInfo2.IsUpcoming = finalReleaseInfo3.isUpcoming;
		assetInfo2.IsUpcomingRolled = finalReleaseInfo3.isUpcomingRolled;
		assetInfo2.ReleaseName = finalReleaseInfo3.info.description;
		assetInfo2.Urls = finalReleaseInfo3.files;
		assetInfo2.Devicetype = releaseAttr.DeviceType;
		assetInfo2.Model = releaseAttr.Model;
		assetInfo2.Buildversion = releaseAttr.BuildVersion;
		// ReleaseNode takes the build version, so DownloadAssets stores each release's files in a
		// folder named after that version.
		assetInfo2.ReleaseNode = releaseAttr.BuildVersion;
		return assetInfo2;
	}

	/// <summary>
	/// Returns false on any failure and leaves the cache record under cacheKey untouched, so a
	/// caller that reads the key again gets the old record or null. It returns true only after
	/// every URL has been written and the record has been stored.
	/// </summary>
	private async Task<bool> DownloadAssets(AssetInfo info, string cacheKey)
	{
		try
		{
			await networkConnectivity.CheckBackendConnectivity();
			DirectoryInfo folderToSave = null;
			var path = Path.Combine(FileSystem.Current.AppDataDirectory, info.ReleaseNode);
			if (Directory.Exists(path))
			{
				folderToSave = new DirectoryInfo(path);
			}
			else
			{
				folderToSave = Directory.CreateDirectory(path);
			}

			// Files are fetched one at a time, and the first failure ends the method; files
			// already written stay on disk.
			for (int num = 0; num < info.Urls.Count; num++)
			{
				try
				{
					// GetFullPath resolves ".." segments, so the check below sees the real target.
					// For example, "../x.bin" resolves into the parent folder, fails the check,
					// and the whole download returns false.
					string fullName = Path.GetFullPath(Path.Combine(folderToSave!.FullName, info.Urls[num]));
					if (!IsInsideFolder(folderToSave.FullName, fullName))
					{
						return false;
					}
					string mainContent = await DownloadFirwareFile(info, info.Urls[num]);
					UTF8Encoding encoder = new UTF8Encoding();
					// An existing file from an earlier release or attempt is removed first, so the
					// content just downloaded is always written.
					if (File.Exists(fullName))
					{
						File.Delete(fullName);
					}
					if (!File.Exists(fullName))
					{
						byte[] bytes = encoder.GetBytes(mainContent);
						using FileStream file = File.Open(fullName, FileMode.Create);
						// The file was just created or truncated by FileMode.Create, so seeking to
						// its end leaves the position at zero.
						file.Seek(0L, SeekOrigin.End);
						await file.WriteAsync(bytes.AsMemory(0));
					}
				}
				catch (NetworkNotAvailableException)
				{
					return false;
				}
				catch (Exception)
				{
					return false;
				}
			}
			// The timestamp and the cache insert come last, so a stored record means every file in
			// that release was written.
			info.DownloadedOn = DateTime.UtcNow;
			await cacheService.InsertObject(cacheKey, info);
			return true;
		}
		catch (Exception)
		{
			return false;
		}
	}

	/// <summary>
	/// Appending the separator keeps a sibling folder with the same prefix out. With "/data/1.2" as
	/// the root, "/data/1.2/f" matches but "/data/1.2x/f" does not, and the ordinal comparison is
	/// case-sensitive.
	/// </summary>
	private static bool IsInsideFolder(string folder, string candidate)
	{
		string root = Path.GetFullPath(folder);
		if (!root.EndsWith(Path.DirectorySeparatorChar))
		{
			root += Path.DirectorySeparatorChar;
		}
		return Path.GetFullPath(candidate).StartsWith(root, StringComparison.Ordinal);
	}

	/// <summary>
	/// Looks up the enum field whose name matches the value's name and returns the first
	/// ReleaseAttr on it, or null when the member has none.
	/// </summary>
	private ReleaseAttr GetReleaseAttribute(Enum value)
	{
		ReleaseAttr[] attributes = (ReleaseAttr[])value.GetType().GetRuntimeField(value.ToString()).GetCustomAttributes(typeof(ReleaseAttr), false);
		if (attributes.Length != 0)
		{
			return attributes[0];
		}
		return null;
	}

	/// <summary>
	/// Returns true whenever it runs to the end; the outcome is reported through the DeviceContext
	/// flags and the "FWDownloadedDone" message.
	/// </summary>
	public async Task<bool> ManageAssetsAsync()
	{
		ICache obj = QuaroFen.ArtemisManager.Mvvm.IoC.Get<ICache>();
		ILogService log = QuaroFen.ArtemisManager.Mvvm.IoC.Get<ILogService>();
		IAssetOptimizationService assetOptimizationService = QuaroFen.ArtemisManager.Mvvm.IoC.Get<IAssetOptimizationService>();
		AppState info = IoC.Get<AppState>();
		DeviceContext deviceInfo = IoC.Get<DeviceContext>();
		IAssetDownloadService assetService = IoC.Get<IAssetDownloadService>();
		IMessenger messenger = IoC.Get<IMessenger>();
		AssetInfo _assetInfoRevEFinal = null;
		AssetInfo _assetInfoRevFFinal = null;
		AssetInfo _assetInfoRevFStingray = null;
		bool isConnectivityAvailable = true;
		bool result = true;
		// All three metadata fetches finish before any cache work, so an exception from any of
		// them ends the method before the cache changes.
		info.availableRevERelease = _assetInfoRevEFinal = await GetAssetInfo(AssetReleaseType.RevEFinal);
		info.availableRaptorRelease = _assetInfoRevFFinal = await GetAssetInfo(AssetReleaseType.RevFFinal);
		info.availableSignoRelease = _assetInfoRevFStingray = await GetAssetInfo(AssetReleaseType.RevFStingray);
		// These are the cache keys dropped when this release changes.
		// "Nordic-RF52-Bootloader-Info_revF" appears in both release2 and release3, so a change in
		// either of those releases clears it.
		List<string> release = new List<string>() { "Assembly-PAC-Infos",
		"Assembly-Other-Infos",
		"Dispatcher-BLE-Firmware-Info",
		"Dispatcher-NFC-Firmware-Info",
		"Nordic-RF51-Firmware-Info",
		"Nordic-RF52-Firmware-Info",
		"Snmploader-BLE-Firmware-Info",
		"Snmploader-NFC-Firmware-Info",
		"Sam-Post-R8-BLE-Firmware-Info",
		"Sam-Post-R8-NFC-Firmware-Info",
		"Sam-Pre-R8-BLE-Firmware-Info",
		"Sam-Pre-R8-NFC-Firmware-Info",
		"Smartmodule-via-Sam-New-Write-Api-Firmware-Info",
		"Smartmodule-via-Sam-Old-Write-Api-Firmware-Info",
		"Smartmodule-via-Uart-New-Write-Api-Firmware-Info"
		};
		List<string> release2 = new List<string>() { "Assembly-PAC-Infos_revF",
		"Assembly-Other-Infos_revF",
		"Nordic-RF51-Firmware-Info_revF",
		"Nordic-RF52-Firmware-Info_revF",
		"Nordic-RF52-Bootloader-Info_revF",
		"Sam-Post-R8-BLE-Firmware-Info_revF",
		"Sam-Post-R8-NFC-Firmware-Info_revF"
		};
		List<string> release3 = new List<string>() { "MultiMcuInFieldUpdate",
		"MultiMcuInFieldUpdateGate1",
		"MultiMcuInFieldUpdateGate2",
		"Nordic-RF52-Bootloader-Info_revF",
		"Sam-BLE-Firmware-Info_revF_STINGRAY",
		"Sam-NFC-Firmware-Info_revF_STINGRAY",
		"Signo-Sam-Assembly-NFC-Firmware-Info",
		"Signo-Sam-Assembly-BLE-Firmware-Info",
		"firmware_definition_Info_revF_STINGRAY"
		};
		AssetInfo revEFinal = await obj!.GetObject<AssetInfo>("Current-Asset-Release-Info");
		// Downloads again when nothing is cached or the fetched id differs from the cached one.
		// Reading the key afterwards yields the new record on success, or the old record or null
		// on failure.
		if (revEFinal == null || _assetInfoRevEFinal?.ObjectId != revEFinal.ObjectId)
		{
			foreach (string item in release)
			{
				await obj!.RemoveObject(item);
			}
			await DownloadAssets(_assetInfoRevEFinal, "Current-Asset-Release-Info");
			revEFinal = await obj!.GetObject<AssetInfo>("Current-Asset-Release-Info");
		}
		AssetInfo revFFinal = await obj!.GetObject<AssetInfo>("Current-Asset-Raptor-Release-Info");
		if (revFFinal == null || _assetInfoRevFFinal?.ObjectId != revFFinal.ObjectId)
		{
			foreach (string item2 in release2)
			{
				await obj!.RemoveObject(item2);
			}
			await DownloadAssets(_assetInfoRevFFinal, "Current-Asset-Raptor-Release-Info");
			revFFinal = await obj!.GetObject<AssetInfo>("Current-Asset-Raptor-Release-Info");
		}
		AssetInfo revFStingray = await obj!.GetObject<AssetInfo>("Current-Asset-Stingray-Release-Info");
		if (revFStingray == null || _assetInfoRevFStingray?.ObjectId != revFStingray.ObjectId)
		{
			foreach (string item3 in release3)
			{
				await obj!.RemoveObject(item3);
			}
			await DownloadAssets(_assetInfoRevFStingray, "Current-Asset-Stingray-Release-Info");
			revFStingray = await obj!.GetObject<AssetInfo>("Current-Asset-Stingray-Release-Info");
		}
		try
		{
			result = await assetOptimizationService.OptimizeAsync();
		}
		catch (MicroServiceNotReachableException)
		{
			// When the optimisation service is unreachable the optimisation counts as failed,
			// and AppState and the download flags are still updated below.
			result = false;
		}
		info.AssetInfo = revEFinal;
		// The optimisation result decides this flag. The flag is set before the completeness
		// check, so the check below can reset it.
		if (!isConnectivityAvailable || !result)
		{
			deviceInfo.IsFWDownloadInterrupted = true;
		}
		// When all three records are cached, the download counts as done and the interrupted flag
		// is cleared, even if optimisation just failed.
		if (revEFinal != null && revFFinal != null && revFStingray != null)
		{
			deviceInfo.IsFWDownloadDone = true;
			deviceInfo.IsFWDownloadInterrupted = false;
			messenger.Send("FWDownloadedDone");
		}
		return true;
	}

	/// <summary>
	/// Newtonsoft maps the metadata JSON onto these private shapes by property name.
	/// </summary>
	private class Info
	{
		public string description { get; set; }

		public string notes { get; set; }

		public string tags { get; set; }

		public string uploadedOn { get; set; }
	}

	private class UploaderInfo
	{
		public string id { get; set; }

		public string name { get; set; }
	}

	private class ReleaseInfo
	{
		public bool isUpcoming { get; set; }

		public bool isUpcomingRolled { get; set; }

		public bool isFinal { get; set; }

		public bool isBaseline { get; set; }

		public Info info { get; set; }

		public UploaderInfo uploader { get; set; }

		/// <summary>
		/// Relative file names that become AssetInfo.Urls; each one is joined to the release folder
		/// when downloaded.
		/// </summary>
		public List<string> files { get; set; }
	}

	private class FinalReleaseInfo : ReleaseInfo
	{
		/// <summary>
		/// Becomes AssetInfo.ObjectId, the value ManageAssetsAsync compares against the cached
		/// record to decide whether to download again.
		/// </summary>
		public string id { get; set; }
	}
}
