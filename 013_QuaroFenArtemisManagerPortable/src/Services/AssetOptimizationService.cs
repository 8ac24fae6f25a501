/*
 * Warms a set of assembly lists and firmware descriptors before the app needs them. Each private
 * helper looks up a fixed cache key and reads from the asset management service only when that
 * lookup returns null. It then writes the read result back to the cache and publishes the value
 * into the static Firmwares members. OptimizeAsync is the only public entry point: it awaits every
 * helper one after another and reports one mutable progress object between steps. It then
 * initializes and refreshes the admin service, restores the BLE device tag dictionary into the app
 * state, and flags the device context that firmware loading is done.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using QuaroFen.ArtemisManager.Interfaces;
using QuaroFen.ArtemisManager.Portable.Interfaces;
using QuaroFen.ArtemisManager.Portable.Models;
using QuaroFen.ArtemisManager.Helpers;
using QuaroFen.ArtemisManager.Models;
using Plugin.CommunicationChannel.Abstractions;
using System.Reactive.Linq;


namespace QuaroFen.ArtemisManager.Portable.Services
{
    public class AssetOptimizationService : IAssetOptimizationService
    {
        /// <summary>
        /// Receives the tag dictionary at the end of OptimizeAsync; nothing else in this class
        /// reads it.
        /// </summary>
        readonly AppState appState;
        /// <summary>
        /// Fallback source for every helper: one of its Read methods is called only when the
        /// matching cache lookup comes back null.
        /// </summary>
        readonly IAssetManagementService assetManagementService;
        /// <summary>
        /// Keyed object cache; each key string here belongs to one Firmwares member, and a helper
        /// must use the identical string for GetObject and InsertObject or its stored result is
        /// never found again.
        /// </summary>
        readonly ICache cacheService;
        /// <summary>
        /// Used only at the end of OptimizeAsync, after every firmware and assembly step has
        /// completed.
        /// </summary>
        readonly ISeosAdminService seosAdminService;


        /// <summary>
        /// Only stores its dependencies; no cache or service work happens until OptimizeAsync is
        /// called.
        /// </summary>
        public AssetOptimizationService(AppState appState,
                                        ICache cacheService,
                                        ISeosAdminService seosAdminService,
                                        IAssetManagementService assetManagementService)
        {
            this.appState = appState;
            this.assetManagementService = assetManagementService;
            this.cacheService = cacheService;
            this.seosAdminService = seosAdminService;
        }

        /// <summary>
        /// Loads one of two assembly lists chosen by pacs: true fills
        /// Firmwares.AssetsPacAssemblies, false fills AssetsOtherAssemblies, each with its own
        /// cache key and XML file.
        /// </summary>
        async Task OptimizeAssembliesAsync(bool pacs)
        {
            if (pacs)
            {
                // Look up the cache
                var assembliesPac = await cacheService.GetObject<List<AssetAssemblyInfo>>("Assembly-PAC-Infos");

                // A null result counts as a cache miss; only then is the XML read and the result
                // written back, so a later run with a populated cache skips the read.
                if (assembliesPac == null)
                {
                    assembliesPac = await assetManagementService.ReadAggregatedAssembliesAsync("AggregatedAssemblies_PAC.xml", 500);

                    // The insert runs only after the read completes; if the read throws, nothing
                    // is cached and the exception propagates up to OptimizeAsync.
                    await cacheService.InsertObject<List<AssetAssemblyInfo>>("Assembly-PAC-Infos", assembliesPac);
                }
                // Reached on both hit and miss, so the Firmwares member ends up holding whatever
                // this call produced.
                Firmwares.AssetsPacAssemblies = assembliesPac;
            }
            else
            {
                // Same lookup-then-read pattern as the true branch, with a separate key and file
                // so the two lists never share a cache entry.
                var assembliesPac = await cacheService.GetObject<List<AssetAssemblyInfo>>("Assembly-Other-Infos");

                if (assembliesPac == null)
                {
                    assembliesPac = await assetManagementService.ReadAggregatedAssembliesAsync("AggregatedAssemblies_Other.xml", 500);

                    await cacheService.InsertObject<List<AssetAssemblyInfo>>("Assembly-Other-Infos", assembliesPac);
                }

                Firmwares.AssetsOtherAssemblies = assembliesPac;
            }

           
        }

        /// <summary>
        /// Same flow as OptimizeAssembliesAsync for the _90011 set: it uses its own keys, the
        /// _90011 read method and its own files, and writes the _90011 Firmwares members.
        /// </summary>
        async Task OptimizeAssembliesAsync_90011(bool pacs)
        {
            if (pacs)
            {
                // Look up the cache
                var assembliesPac_90011 = await cacheService.GetObject<List<AssetAssemblyInfo>>("Assembly-PAC-Infos_90011");

                if (assembliesPac_90011 == null)
                {
                    assembliesPac_90011 = await assetManagementService.ReadAggregatedAssembliesAsync_90011("Raptor_R9.0.0.14_ELBETO_PAC_Products_Aggregate.xml", 500);

                    await cacheService.InsertObject<List<AssetAssemblyInfo>>("Assembly-PAC-Infos_90011", assembliesPac_90011);
                }
                Firmwares.AssetsPacAssemblies_90011 = assembliesPac_90011;
            }
            else
            {
                var assembliesPac_90011 = await cacheService.GetObject<List<AssetAssemblyInfo>>("Assembly-Other-Infos_90011");

                if (assembliesPac_90011 == null)
                {
                    assembliesPac_90011 = await assetManagementService.ReadAggregatedAssembliesAsync_90011("Raptor_R9.0.0.14_Other_Products_Aggregate.xml", 500);

                    await cacheService.InsertObject<List<AssetAssemblyInfo>>("Assembly-Other-Infos_90011", assembliesPac_90011);
                }

                Firmwares.AssetsOtherAssemblies_90011 = assembliesPac_90011;
            }


        }

        /// <summary>
        /// RevF variant that reuses the plain ReadAggregatedAssembliesAsync with different file
        /// names and keeps results under keys ending in _revF, apart from the other assembly sets.
        /// </summary>
        async Task OptimizeAssembliesAsync_RevF(bool pacs)
        {
            if (pacs)
            {
                // Look up the cache
                var assembliesPac_revf = await cacheService.GetObject<List<AssetAssemblyInfo>>("Assembly-PAC-Infos_revF");

                if (assembliesPac_revf == null)
                {
                    assembliesPac_revf = await assetManagementService.ReadAggregatedAssembliesAsync("Raptor_AggregatedAssemblies_PAC.xml", 500);

                    await cacheService.InsertObject<List<AssetAssemblyInfo>>("Assembly-PAC-Infos_revF", assembliesPac_revf);
                }
                Firmwares.AssetsPacAssemblies_RevF = assembliesPac_revf;
            }
            else
            {
                var assembliesPac_revf = await cacheService.GetObject<List<AssetAssemblyInfo>>("Assembly-Other-Infos_revF");

                if (assembliesPac_revf == null)
                {
                    assembliesPac_revf = await assetManagementService.ReadAggregatedAssembliesAsync("Raptor_AggregatedAssemblies_Other.xml", 500);

                    await cacheService.InsertObject<List<AssetAssemblyInfo>>("Assembly-Other-Infos_revF", assembliesPac_revf);
                }

                Firmwares.AssetsOtherAssemblies_RevF = assembliesPac_revf;
            }


        }

        /// <summary>
        /// Loads the dispatcher firmware descriptor for BLE when forBLE is true and for NFC
        /// otherwise, passing the matching DeviceCommunicationType literal to the read.
        /// </summary>
        async Task OptimizeDispatcherFirmwareAsync(bool forBLE)
        {
            if (forBLE)
            {
                // Look up the cache
                Firmwares.BLEDispatcherFirmwareInfo = await cacheService.GetObject<DispatcherFirmwareInfo>("Dispatcher-BLE-Firmware-Info");

                // Tests the Firmwares member itself because the cache result was stored straight
                // into it one statement earlier.
                if (Firmwares.BLEDispatcherFirmwareInfo == null)
                {
                    Firmwares.BLEDispatcherFirmwareInfo = await assetManagementService.ReadArtemisDipatcherFirmwareAsync(DeviceCommunicationType.BLE);

                    await cacheService.InsertObject<DispatcherFirmwareInfo>("Dispatcher-BLE-Firmware-Info", Firmwares.BLEDispatcherFirmwareInfo);
                }
            }
            else {
                // Look up the cache
                Firmwares.NFCDispatcherFirmwareInfo = await cacheService.GetObject<DispatcherFirmwareInfo>("Dispatcher-NFC-Firmware-Info");

                if (Firmwares.NFCDispatcherFirmwareInfo == null)
                {
                    Firmwares.NFCDispatcherFirmwareInfo = await assetManagementService.ReadArtemisDipatcherFirmwareAsync(DeviceCommunicationType.NFC);

                    await cacheService.InsertObject<DispatcherFirmwareInfo>("Dispatcher-NFC-Firmware-Info", Firmwares.NFCDispatcherFirmwareInfo);
                }
            }
        }

        /// <summary>
        /// Maps the flag pair to one of three descriptors: (false,false) fills OldWriteAPIViaSam,
        /// (true,false) fills NewWriteAPIViaSam and (true,true) fills NewWriteAPIViaUart. The pair
        /// (false,true) matches no branch, so that call reads and changes nothing.
        /// </summary>
        async Task OptimizeSmartModuleFirmwareAsync(bool useNewWriteApi, bool isUsingUart)
        {
            if (!(useNewWriteApi) && !(isUsingUart))
            {
                // Look up the cache
                Firmwares.OldWriteAPIViaSamModuleFirmwareInfo = await cacheService.GetObject<SmartModuleFirmwareInfo>("Smartmodule-via-Sam-Old-Write-Api-Firmware-Info");

                if (Firmwares.OldWriteAPIViaSamModuleFirmwareInfo == null)
                {
                    // The flags are passed through unchanged, so the service receives exactly the
                    // combination this branch was selected by.
                    Firmwares.OldWriteAPIViaSamModuleFirmwareInfo = await assetManagementService.ReadSmartModuleFirmwareAsync(useNewWriteApi, isUsingUart);

                    await cacheService.InsertObject<SmartModuleFirmwareInfo>("Smartmodule-via-Sam-Old-Write-Api-Firmware-Info", Firmwares.OldWriteAPIViaSamModuleFirmwareInfo);
                }
            }
            else if (useNewWriteApi && !isUsingUart)
            {
                // Look up the cache
                Firmwares.NewWriteAPIViaSamModuleFirmwareInfo = await cacheService.GetObject<SmartModuleFirmwareInfo>("Smartmodule-via-Sam-New-Write-Api-Firmware-Info");

                if (Firmwares.NewWriteAPIViaSamModuleFirmwareInfo == null)
                {
                    Firmwares.NewWriteAPIViaSamModuleFirmwareInfo = await assetManagementService.ReadSmartModuleFirmwareAsync(useNewWriteApi, isUsingUart);

                    await cacheService.InsertObject<SmartModuleFirmwareInfo>("Smartmodule-via-Sam-New-Write-Api-Firmware-Info", Firmwares.NewWriteAPIViaSamModuleFirmwareInfo);
                }
            }

            else if (useNewWriteApi & isUsingUart)
            {
                // Look up the cache
                Firmwares.NewWriteAPIViaUartModuleFirmwareInfo = await cacheService.GetObject<SmartModuleFirmwareInfo>("Smartmodule-via-Uart-New-Write-Api-Firmware-Info");

                // Reached only when both flags are true; the non-short-circuit & on two bools
                // gives the same result as && here.
                if (Firmwares.NewWriteAPIViaUartModuleFirmwareInfo == null)
                {
                    Firmwares.NewWriteAPIViaUartModuleFirmwareInfo = await assetManagementService.ReadSmartModuleFirmwareAsync(useNewWriteApi, isUsingUart);

                    await cacheService.InsertObject<SmartModuleFirmwareInfo>("Smartmodule-via-Uart-New-Write-Api-Firmware-Info", Firmwares.NewWriteAPIViaUartModuleFirmwareInfo);
                }
            }
        }

        /// <summary>
        /// Loads the NRF51 descriptor with the read flag false; OptimizeNordic52FirmwareAsync calls
        /// the same read method with true and uses its own key.
        /// </summary>
        async Task OptimizeNordic51FirmwareAsync()
        {
            // Look up the cache
            Firmwares.NRF51FirmwareInfo = await cacheService.GetObject<NordicFirmwareInfo>("Nordic-RF51-Firmware-Info");

            if (Firmwares.NRF51FirmwareInfo == null)
            {
                Firmwares.NRF51FirmwareInfo = await assetManagementService.ReadNordicFirmwareInfoAsync(false);

                await cacheService.InsertObject<NordicFirmwareInfo>("Nordic-RF51-Firmware-Info", Firmwares.NRF51FirmwareInfo);
            }
        }

        async Task OptimizeNordic52FirmwareAsync()
        {
            // Look up the cache
            Firmwares.NRF52FirmwareInfo = await cacheService.GetObject<NordicFirmwareInfo>("Nordic-RF52-Firmware-Info");

            if (Firmwares.NRF52FirmwareInfo == null)
            {
                Firmwares.NRF52FirmwareInfo = await assetManagementService.ReadNordicFirmwareInfoAsync(true);

                await cacheService.InsertObject<NordicFirmwareInfo>("Nordic-RF52-Firmware-Info", Firmwares.NRF52FirmwareInfo);
            }
        }

        /// <summary>
        /// The NRF52 bootloader descriptor goes through the separate bootloader read method and has
        /// its own cache key, so it does not overwrite the NRF52 firmware entry.
        /// </summary>
        async Task OptimizeNordic52BootloaderAsync()
        {

            // Look up the cache
            Firmwares.NRF52BootloaderFirmwareInfo = await cacheService.GetObject<NordicFirmwareInfo>("Nordic-RF52-Bootloader-Info");

            if (Firmwares.NRF52BootloaderFirmwareInfo == null)
            {
                Firmwares.NRF52BootloaderFirmwareInfo = await assetManagementService.ReadNordicBootloaderInfoAsync(true);

                await cacheService.InsertObject<NordicFirmwareInfo>("Nordic-RF52-Bootloader-Info", Firmwares.NRF52BootloaderFirmwareInfo);
            }
            
        }

        /// <summary>
        /// Covers all four combinations of BLE or NFC with legacy or not, each with its own key and
        /// Firmwares member. A comType other than BLE or NFC matches no branch and leaves
        /// everything untouched.
        /// </summary>
        async Task OptimizeSamFirmwareAsync(DeviceCommunicationType comType, bool isLegacySam)
        {
            if (comType == DeviceCommunicationType.BLE && !isLegacySam)
            {

                // Look up the cache
                Firmwares.PostR8BLESamFirmwareInfo = await cacheService.GetObject<SamFirmwareInfo>("Sam-Post-R8-BLE-Firmware-Info");

                if (Firmwares.PostR8BLESamFirmwareInfo == null)
                {
                    // The read receives literal values equal to this branch's condition rather
                    // than the parameters, so each branch asks for the descriptor its key names.
                    Firmwares.PostR8BLESamFirmwareInfo = await assetManagementService.ReadArtemisSamFirmwareAsync(DeviceCommunicationType.BLE, false);

                    await cacheService.InsertObject<SamFirmwareInfo>("Sam-Post-R8-BLE-Firmware-Info", Firmwares.PostR8BLESamFirmwareInfo);
                }
            }
            else if (comType == DeviceCommunicationType.NFC && !isLegacySam)
            {
                // Look up the cache
                Firmwares.PostR8NFCSamFirmwareInfo = await cacheService.GetObject<SamFirmwareInfo>("Sam-Post-R8-NFC-Firmware-Info");

                if (Firmwares.PostR8NFCSamFirmwareInfo == null)
                {
                    Firmwares.PostR8NFCSamFirmwareInfo = await assetManagementService.ReadArtemisSamFirmwareAsync(DeviceCommunicationType.NFC, false);

                    await cacheService.InsertObject<SamFirmwareInfo>("Sam-Post-R8-NFC-Firmware-Info", Firmwares.PostR8NFCSamFirmwareInfo);
                }
            }
            else if (comType == DeviceCommunicationType.BLE && isLegacySam)
            {
                // Look up the cache
                Firmwares.PreR8BLESamFirmwareInfo = await cacheService.GetObject<SamFirmwareInfo>("Sam-Pre-R8-BLE-Firmware-Info");

                if (Firmwares.PreR8BLESamFirmwareInfo == null)
                {
                    Firmwares.PreR8BLESamFirmwareInfo = await assetManagementService.ReadArtemisSamFirmwareAsync(DeviceCommunicationType.BLE, true);

                    await cacheService.InsertObject<SamFirmwareInfo>("Sam-Pre-R8-BLE-Firmware-Info", Firmwares.PreR8BLESamFirmwareInfo);
                }
            }
            else if (comType == DeviceCommunicationType.NFC && isLegacySam)
            {
                // Look up the cache
                Firmwares.PreR8NFCSamFirmwareInfo = await cacheService.GetObject<SamFirmwareInfo>("Sam-Pre-R8-NFC-Firmware-Info");

                if (Firmwares.PreR8NFCSamFirmwareInfo == null)
                {
                    Firmwares.PreR8NFCSamFirmwareInfo = await assetManagementService.ReadArtemisSamFirmwareAsync(DeviceCommunicationType.NFC, true);

                    await cacheService.InsertObject<SamFirmwareInfo>("Sam-Pre-R8-NFC-Firmware-Info", Firmwares.PreR8NFCSamFirmwareInfo);
                }
            }
        }

        // New for Indigo
        async Task OptimizeNordic51FirmwareAsync_90010()
        {
            // Look up the cache

            Firmwares.NRF51FirmwareInfo_90010 = await cacheService.GetObject<NordicFirmwareInfo>("Nordic-RF51-Firmware-Info_90010");

            // Indigo variants read through the _90010 service methods and use keys with a 90010
            // suffix. Here the suffix follows an underscore, but the NRF52 firmware and bootloader
            // keys use a hyphen, so copy each key exactly when changing it.
            if (Firmwares.NRF51FirmwareInfo_90010 == null)
            {
                Firmwares.NRF51FirmwareInfo_90010 = await assetManagementService.ReadNordicFirmwareInfoAsync_90010(false);

                await cacheService.InsertObject<NordicFirmwareInfo>("Nordic-RF51-Firmware-Info_90010", Firmwares.NRF51FirmwareInfo_90010);
            }
        }

        // New for Indigo
        async Task OptimizeNordic52FirmwareAsync_90010()
        {
            // Look up the cache
            Firmwares.NRF52FirmwareInfo_90010 = await cacheService.GetObject<NordicFirmwareInfo>("Nordic-RF52-Firmware-Info-90010");

            if (Firmwares.NRF52FirmwareInfo_90010 == null)
            {
                Firmwares.NRF52FirmwareInfo_90010 = await assetManagementService.ReadNordicFirmwareInfoAsync_90010(true);

                await cacheService.InsertObject<NordicFirmwareInfo>("Nordic-RF52-Firmware-Info-90010", Firmwares.NRF52FirmwareInfo_90010);
            }
        }

        /// <summary>
        /// RevF Nordic variants call the plain Nordic read methods with an explicit file name
        /// instead of a version-specific method, and cache under _revF keys.
        /// </summary>
        async Task OptimizeNordic51FirmwareAsync_RevF()
        {
            // Look up the cache

            Firmwares.NRF51FirmwareInfo_RevF = await cacheService.GetObject<NordicFirmwareInfo>("Nordic-RF51-Firmware-Info_revF");

            if (Firmwares.NRF51FirmwareInfo_RevF == null)
            {
                Firmwares.NRF51FirmwareInfo_RevF = await assetManagementService.ReadNordicFirmwareInfoAsync(false, "Raptor_nordic-dfu_firmware.xml");

                await cacheService.InsertObject<NordicFirmwareInfo>("Nordic-RF51-Firmware-Info_revF", Firmwares.NRF51FirmwareInfo_RevF);
            }
        }

        async Task OptimizeNordic52FirmwareAsync_RevF()
        {
            // Look up the cache
            Firmwares.NRF52FirmwareInfo_RevF = await cacheService.GetObject<NordicFirmwareInfo>("Nordic-RF52-Firmware-Info_revF");

            if (Firmwares.NRF52FirmwareInfo_RevF == null)
            {
                // Unlike OptimizeNordic52FirmwareAsync, this call passes false as the flag
                // together with its own file name.
                Firmwares.NRF52FirmwareInfo_RevF = await assetManagementService.ReadNordicFirmwareInfoAsync(false, "nordic-rf52-dfu.xml");

                await cacheService.InsertObject<NordicFirmwareInfo>("Nordic-RF52-Firmware-Info_revF", Firmwares.NRF52FirmwareInfo_RevF);
            }
        }

        async Task OptimizeNordic52BootloaderAsync_RevF()
        {

            // Look up the cache
            Firmwares.NRF52BootloaderFirmwareInfo_RevF = await cacheService.GetObject<NordicFirmwareInfo>("Nordic-RF52-Bootloader-Info_revF");

            if (Firmwares.NRF52BootloaderFirmwareInfo_RevF == null)
            {
                // Bootloader read with true and the RevF file name, stored under the _revF
                // bootloader key.
                Firmwares.NRF52BootloaderFirmwareInfo_RevF = await assetManagementService.ReadNordicBootloaderInfoAsync(true, "Raptor_nordic-dfu_bootloader.xml");

                await cacheService.InsertObject<NordicFirmwareInfo>("Nordic-RF52-Bootloader-Info_revF", Firmwares.NRF52BootloaderFirmwareInfo_RevF);
            }

        }

        /// <summary>
        /// Indigo bootloader descriptor, read through ReadNordicBootloaderInfoAsync_90010 and
        /// cached under a key joined with a hyphen.
        /// </summary>
        async Task OptimizeNordic52BootloaderAsync_90010()
        {

            // Look up the cache
            Firmwares.NRF52BootloaderFirmwareInfo_90010 = await cacheService.GetObject<NordicFirmwareInfo>("Nordic-RF52-Bootloader-Info-90010");

            if (Firmwares.NRF52BootloaderFirmwareInfo_90010 == null)
            {
                Firmwares.NRF52BootloaderFirmwareInfo_90010 = await assetManagementService.ReadNordicBootloaderInfoAsync_90010(true);

                await cacheService.InsertObject<NordicFirmwareInfo>("Nordic-RF52-Bootloader-Info-90010", Firmwares.NRF52BootloaderFirmwareInfo_90010);
            }

        }

        // New for Indigo
        async Task OptimizeSamFirmwareAsync_90010(DeviceCommunicationType comType, bool isLegacySam)
        {
            // Only BLE is handled for the Indigo set; a call with NFC matches neither branch and
            // does nothing.
            if (comType == DeviceCommunicationType.BLE && !isLegacySam)
            {

                // Look up the cache
                Firmwares.PostR8BLESamFirmwareInfo_90010 = await cacheService.GetObject<SamFirmwareInfo>("Sam-Post-R8-BLE-Firmware-Info-90010");

                if (Firmwares.PostR8BLESamFirmwareInfo_90010 == null)
                {
                    Firmwares.PostR8BLESamFirmwareInfo_90010 = await assetManagementService.ReadArtemisSamFirmwareAsync_90010(DeviceCommunicationType.BLE, false);

                    await cacheService.InsertObject<SamFirmwareInfo>("Sam-Post-R8-BLE-Firmware-Info-90010", Firmwares.PostR8BLESamFirmwareInfo_90010);
                }
            }
            else if (comType == DeviceCommunicationType.BLE && isLegacySam)
            {
                // Look up the cache
                Firmwares.PreR8BLESamFirmwareInfo_90010 = await cacheService.GetObject<SamFirmwareInfo>("Sam-Post-R8-BLE-Firmware-Info_90010");

                // The key used for this legacy branch differs from the non-legacy key only by an
                // underscore instead of a hyphen before 90010. The two must stay distinct, or both
                // descriptors would share one cache entry.
                if (Firmwares.PreR8BLESamFirmwareInfo_90010 == null)
                {
                    Firmwares.PreR8BLESamFirmwareInfo_90010 = await assetManagementService.ReadArtemisSamFirmwareAsync_90010(DeviceCommunicationType.BLE, true);

                    await cacheService.InsertObject<SamFirmwareInfo>("Sam-Post-R8-BLE-Firmware-Info_90010", Firmwares.PreR8BLESamFirmwareInfo_90010);
                }
            }
        }

        /// <summary>
        /// Only the BLE non-legacy case exists for RevF, and any other combination returns without
        /// effect. The read passes the same file name twice along with the BLE and non-legacy
        /// values.
        /// </summary>
        async Task OptimizeSamFirmwareAsync_RevF(DeviceCommunicationType comType, bool isLegacySam)
        {
            if (comType == DeviceCommunicationType.BLE && !isLegacySam)
            {

                // Look up the cache
                Firmwares.PostR8BLESamFirmwareInfo_RevF = await cacheService.GetObject<SamFirmwareInfo>("Sam-Post-R8-BLE-Firmware-Info_revF");

                if (Firmwares.PostR8BLESamFirmwareInfo_RevF == null)
                {
                    Firmwares.PostR8BLESamFirmwareInfo_RevF = await assetManagementService.ReadArtemisSamFirmwareAsync(DeviceCommunicationType.BLE, false, "Raptor_Bootload-ArtemisSam_for_snmploader.snmp.xml", "Raptor_Bootload-ArtemisSam_for_snmploader.snmp.xml");

                    await cacheService.InsertObject<SamFirmwareInfo>("Sam-Post-R8-BLE-Firmware-Info_revF", Firmwares.PostR8BLESamFirmwareInfo_RevF);
                }
            }
        }

        /// <summary>
        /// Runs every loader in a fixed order and awaits each one before the next, so only one
        /// cache or service call is in flight at a time. There is no try block, so an exception
        /// from any step stops the remaining steps and leaves IsFWDownloadDone unset.
        /// </summary>
        public async Task OptimizeAsync(IProgress<GenericProgress> progress)
        {
            // Report
            var opt = new GenericProgress();
            // The same opt instance is changed and reported throughout. A progress handler that
            // runs asynchronously may therefore see a later PercentComplete than the one set just
            // before its Report.
            opt.IsDeterministic = true;

            opt.MainTitle = "Loading Assemblies ..";
            opt.PercentComplete = 0;
            // progress may be null; the ?. operator skips reporting while the loading itself still
            // runs.
            progress?.Report(opt);

            // PAC assemblies load before any other set, and the steps between reports are grouped,
            // so one percentage change can cover several loads.
            await OptimizeAssembliesAsync(true);

            opt.PercentComplete = 25;
            progress?.Report(opt);
            await OptimizeAssembliesAsync(false);
            await OptimizeAssembliesAsync_90011(true); // indigo
            await OptimizeAssembliesAsync_RevF(true); // rev f
            opt.PercentComplete = 25;
            progress?.Report(opt);
            await OptimizeAssembliesAsync_90011(false); // indigo
            // From here the value grows with +=. After the two dispatcher steps it stands at 55
            // and then 60, and after the three smart module steps it reaches 63, 65 and 67.
            opt.PercentComplete = 50;
            progress?.Report(opt);
            await OptimizeAssembliesAsync_RevF(false); // rev f

            // BLE dispatcher loads before NFC; each call uses its own key and Firmwares member, so
            // swapping them changes only when each descriptor becomes available.
            await OptimizeDispatcherFirmwareAsync(true);

            opt.PercentComplete += 5;
            progress?.Report(opt);
            await OptimizeDispatcherFirmwareAsync(false);

            opt.PercentComplete += 5;
            progress?.Report(opt);

            // These three flag pairs hit every branch of OptimizeSmartModuleFirmwareAsync; the
            // (false,true) pair is never requested.
            await OptimizeSmartModuleFirmwareAsync(false, false);

            opt.PercentComplete += 3;
            progress?.Report(opt);
            await OptimizeSmartModuleFirmwareAsync(true, false);

            opt.PercentComplete += 2;
            progress?.Report(opt);
            await OptimizeSmartModuleFirmwareAsync(true, true);

            opt.PercentComplete += 2;
            progress?.Report(opt);

            // The Nordic descriptors follow in the order NRF51, NRF52, then the NRF52 bootloader,
            // with a report after each.
            await OptimizeNordic51FirmwareAsync();

            opt.PercentComplete += 2;
            progress?.Report(opt);

            await OptimizeNordic52FirmwareAsync();

            opt.PercentComplete += 3;
            progress?.Report(opt);

            // Read Rf naordic bootloader
            await OptimizeNordic52BootloaderAsync();

            opt.PercentComplete += 5;
            progress?.Report(opt);

            // INDIGO
            await OptimizeNordic51FirmwareAsync_90010();
            // Both Indigo firmware descriptors load before a single progress update covers them.
            await OptimizeNordic52FirmwareAsync_90010();
            opt.PercentComplete += 3;
            progress?.Report(opt);

            // Read Rf naordic bootloader
            // INDIGO
            await OptimizeNordic52BootloaderAsync_90010();
            opt.PercentComplete += 5;
            progress?.Report(opt);

            // RevF Nordic steps mirror the plain ones: NRF51, NRF52, then bootloader, each
            // followed by its own report.
            await OptimizeNordic51FirmwareAsync_RevF();

            opt.PercentComplete += 3;
            progress?.Report(opt);

            await OptimizeNordic52FirmwareAsync_RevF();

            opt.PercentComplete += 3;
            progress?.Report(opt);

            // Read Rf naordic bootloader
            await OptimizeNordic52BootloaderAsync_RevF();

            opt.PercentComplete += 5;
            progress?.Report(opt);

            // Post R8 BLE
            await OptimizeSamFirmwareAsync(DeviceCommunicationType.BLE, false);

            // The Sam steps interleave the plain, Indigo and RevF loaders; each writes a different
            // Firmwares member, so their relative order does not change the stored values.
            opt.PercentComplete += 5;
            progress?.Report(opt);

            // Post R8 BLE
            await OptimizeSamFirmwareAsync_90010(DeviceCommunicationType.BLE, false);
            opt.PercentComplete += 5;
            progress?.Report(opt);

            // Legacy Sam over BLE
            await OptimizeSamFirmwareAsync_90010(DeviceCommunicationType.BLE, true);
            opt.PercentComplete += 5;
            progress?.Report(opt);


            // REV F
            await OptimizeSamFirmwareAsync_RevF(DeviceCommunicationType.BLE, false);

            opt.PercentComplete += 5;
            progress?.Report(opt);
            // Post R8 NFC
            await OptimizeSamFirmwareAsync(DeviceCommunicationType.NFC, false);

            opt.PercentComplete += 5;
            progress?.Report(opt);

            // Legacy BLE
            await OptimizeSamFirmwareAsync(DeviceCommunicationType.BLE, true);

            opt.PercentComplete += 5;
            progress?.Report(opt);

            // Legacy NFC
            await OptimizeSamFirmwareAsync(DeviceCommunicationType.NFC, true);

            // By this point OptimizeSamFirmwareAsync has run with all four BLE/NFC and legacy
            // combinations, so each of its branches has been visited once.
            opt.PercentComplete += 5;
            progress?.Report(opt);

            // Both calls are awaited in sequence, so initialization completes before the forced
            // refresh starts.
            await seosAdminService.InitializeAsync();

            // Force SA to download RECORD.xml
            await seosAdminService.RefreshAsync(true);

            opt.PercentComplete += 10;
            progress?.Report(opt);

            //Cache Tags
            appState.BLEDeviceTags = await cacheService.GetObject<Dictionary<string, string>>("Tagged-Ble-Devices");
            // A missing cache entry yields null; replacing it with an empty dictionary lets later
            // code add and look up tags without null checks. Nothing here writes the dictionary
            // back to the cache.
            if (appState.BLEDeviceTags == null)
            {
                appState.BLEDeviceTags = new Dictionary<string, string>();
            }

            // Set to 100 directly rather than incremented, so the final report is exactly 100
            // whatever the running total was.
            opt.PercentComplete = 100;
            progress?.Report(opt);

            // The firmware records are ready: inspections may now offer upgrades.
            QuaroFen.ArtemisManager.Mvvm.IoC.Get<DeviceContext>().IsFWDownloadDone = true;
            // The completion flag above is raised only after every preceding step has finished
            // without throwing.
            return;
        }
    }
}
