using System;
using System.Collections.Generic;
using System.Globalization;

using QuaroFen.ArtemisManager.Extensions;
using QuaroFen.ArtemisManager.Models;

using Newtonsoft.Json;
using QuaroFen.Asn1.Messaging.Artemis;
using Akavache;

namespace QuaroFen.ArtemisManager.Helpers
{
    /// <summary>
    /// Source of SAM/BLE/NFC and Asset  (TKDB/ECKDB) Firmware versions
    /// </summary>
    public static class Firmwares
    {
        /// <summary>
        /// Returns the current SAM Firmware Version info: every time the SAM firmware
        /// package file that is located in the assets/NFC_0.4/PreR8 folder gets updated,
        /// the version info in this property must be  updated accordingly
        /// </summary>
        public static SamFirmwareInfo PreR8NFCSamFirmwareInfo { get; set; }

        /// <summary>
        /// Returns the current SAM Firmware BLE Version info: every time the SAM firmware
        /// package file that is located in the assets/BLE_0.4/PreR8 folder gets updated,
        /// the version info in this property must be  updated accordingly
        /// </summary>
        public static SamFirmwareInfo PreR8BLESamFirmwareInfo { get; set; }

        /// <summary>
        /// Returns the current SAM Firmware Version info: every time the SAM firmware
        /// package file that is located in the assets/NFC_0.6/PreR8 folder gets updated,
        /// the version info in this property must be  updated accordingly
        /// </summary>
        public static SamFirmwareInfo PostR8NFCSamFirmwareInfo { get; set; }

        /// <summary>
        /// Returns the current SAM Firmware BLE Version info: every time the SAM firmware
        /// package file that is located in the assets/BLE_0.4/PreR8 folder gets updated,
        /// the version info in this property must be  updated accordingly
        /// </summary>
        public static SamFirmwareInfo PostR8BLESamFirmwareInfo { get; set; }

        /// <summary>
        /// Returns the current SAM Firmware BLE Version info: every time the SAM firmware
        /// package file that is located in the assets/NFC_0.6/RevF folder gets updated,
        /// the version info in this property must be  updated accordingly
        /// </summary>
        public static SamFirmwareInfo NFCSamFirmwareInfoRevFStingray { get; set; }

        /// <summary>
        /// Returns the current SAM Firmware BLE Version info: every time the SAM firmware
        /// package file that is located in the assets/BLE_0.6/RevFStingray folder gets updated,
        /// the version info in this property must be  updated accordingly
        /// </summary>
        public static SamFirmwareInfo BLESamFirmwareInfoRevFStingray { get; set; }

        /// <summary>
        /// Returns the current Firmware Definition Info file that is located in the assets/BLE_0.6/RevFStingray.
        /// If the Firmware Definition Info file get updated, the below properties
        /// should be updated accordingly. Example: if you add a new component (list of assembly base)
        /// in the file then this property has to be updated accordingly
        /// </summary>
        public static FirmwareDefinitionInfo FirmwareDefinitionInfoRevFStringray { get; set; }
        public static List<FirmwareDefinitionInfo.AssemblyList> FirmwareDefinitionListOfAssembliesRevFStringray { get; set; }
        /// <summary>
        /// Returns the current SAM Firmware Version info: every time the SAM firmware
        /// package file that is located in the assets/NFC_0.4/PreRev folder gets updated,
        /// the version info in this property must be  updated accordingly
        /// </summary>
        public static SamFirmwareInfo PreR8NFCSamFirmwareInfo_RevF { get; set; }

        /// <summary>
        /// Returns the current SAM Firmware BLE Version info: every time the SAM firmware
        /// package file that is located in the assets/BLE_0.4/ folder gets updated,
        /// the version info in this property must be  updated accordingly
        /// </summary>
        public static SamFirmwareInfo PreR8BLESamFirmwareInfo_RevF { get; set; }

        /// <summary>
        /// Returns the current SAM Firmware Version info: every time the SAM firmware
        /// package file that is located in the assets/NFC_0.6/PreR8 folder gets updated,
        /// the version info in this property must be  updated accordingly
        /// </summary>
        public static SamFirmwareInfo PostR8NFCSamFirmwareInfo_RevF { get; set; }

        /// <summary>
        /// Returns the current SAM Firmware BLE Version info: every time the SAM firmware
        /// package file that is located in the assets/BLE_0.4/PreR8 folder gets updated,
        /// the version info in this property must be  updated accordingly
        /// </summary>
        public static SamFirmwareInfo PostR8BLESamFirmwareInfo_RevF { get; set; }

        /// <summary>
        /// Returns the current SAM Firmware Version info: every time the SAM firmware
        /// package file that is located in the assets/NFC_0.4/PreRev folder gets updated,
        /// the version info in this property must be  updated accordingly
        /// </summary>
        public static SamFirmwareInfo PreR8NFCSamFirmwareInfo_RevF_Eureka { get; set; }

        /// <summary>
        /// Returns the current SAM Firmware BLE Version info: every time the SAM firmware
        /// package file that is located in the assets/BLE_0.4/ folder gets updated,
        /// the version info in this property must be  updated accordingly
        /// </summary>
        public static SamFirmwareInfo PreR8BLESamFirmwareInfo_RevF_Eureka { get; set; }

        /// <summary>
        /// Returns the current SAM Firmware Version info: every time the SAM firmware
        /// package file that is located in the assets/NFC_0.6/PreR8 folder gets updated,
        /// the version info in this property must be  updated accordingly
        /// </summary>
        public static SamFirmwareInfo PostR8NFCSamFirmwareInfo_RevF_Eureka { get; set; }

        /// <summary>
        /// Returns the current SAM Firmware BLE Version info: every time the SAM firmware
        /// package file that is located in the assets/BLE_0.4/PreR8 folder gets updated,
        /// the version info in this property must be  updated accordingly
        /// </summary>
        public static SamFirmwareInfo PostR8BLESamFirmwareInfo_RevF_Eureka { get; set; }

        /// <summary>
        /// Returns the current SAM Firmware BLE Version info: every time the SAM firmware
        /// package file that is located in the assets/BLE_90010/PosR8 folder gets updated,
        /// the version info in this property must be  updated accordingly
        /// </summary>
        public static SamFirmwareInfo PostR8BLESamFirmwareInfo_90010 { get; set; }

        /// <summary>
        /// Returns the current SAM Firmware BLE Version info: every time the SAM firmware
        /// package file that is located in the assets/BLE_90010/PreR9 folder gets updated,
        /// the version info in this property must be  updated accordingly
        /// </summary>
        public static SamFirmwareInfo PreR8BLESamFirmwareInfo_90010 { get; set; }

        /// <summary>
        /// Returns the current Nordic Firmware Version info: every time the Nordic Firmware
        /// package file that is located in the assets/BLE_0.4/NRFxx folders gets updated,
        /// the version info in this property must be  updated accordingly
        /// </summary>
        public static NordicFirmwareInfo NRF51FirmwareInfo { get; set; }
        public static NordicFirmwareInfo NRF52FirmwareInfo { get; set; }
        public static NordicFirmwareInfo NRF52BootloaderFirmwareInfo { get; set; }

        /// <summary>
        /// Returns the current Nordic Firmware Version info: every time the Nordic Firmware
        /// package file that is located in the assets/BLE_1.0/NRF51_RevF, NRFXX_RevF folders gets updated,
        /// the version info in this property must be  updated accordingly
        /// </summary>
        public static NordicFirmwareInfo NRF51FirmwareInfo_RevF { get; set; }
        public static NordicFirmwareInfo NRF52FirmwareInfo_RevF { get; set; }
        public static NordicFirmwareInfo NRF52CoreGeckoKeypadFirmwareInfo_RevFStingray { get; set; }
        public static NordicFirmwareInfo NRF52CoreGeckoKeypadFirmwareInfo_RevFStingray_STEP1 { get; set; }
        public static NordicFirmwareInfo NRF52BootloaderFirmwareInfo_RevF { get; set; }

        /// <summary>
        /// Returns the current Nordic Firmware Version info: every time the Nordic Firmware
        /// package file that is located in the assets/BLE_0.4/NRFxx_RevF_Eureka folders gets updated,
        /// the version info in this property must be  updated accordingly
        /// </summary>
        public static NordicFirmwareInfo NRF51FirmwareInfo_RevF_Eureka { get; set; }
        public static NordicFirmwareInfo NRF52FirmwareInfo_RevF_Eureka { get; set; }
        public static NordicFirmwareInfo NRF52BootloaderFirmwareInfo_RevF_Eureka { get; set; }

        /// <summary>
        /// Returns the current Nordic Firmware Version info: every time the Nordic Firmware
        /// package file that is located in the assets/BLE_0.4/NRFxx folders gets updated,
        /// the version info in this property must be  updated accordingly
        /// </summary>
        public static DispatcherFirmwareInfo NFCDispatcherFirmwareInfo { get; set; }

        /// <summary>
        /// Returns the Hive code version info of the NRFxx_Dispatcher firmware package
        /// the info is stored into the assets/BLE_0.4/NRFxx/NRFxx_Dispatcher.pac file.
        /// The info inside this file must be modified when a new NRFxx_Dispatcher.pac file is built
        /// </summary>
        public static DispatcherFirmwareInfo BLEDispatcherFirmwareInfo { get; set; }


        /// <summary>
        /// Returns the current Nordic Firmware Version info: every time the Nordic Firmware
        /// package file that is located in the assets/BLE_90010/NRF51 folders gets updated,
        /// the version info in this property must be  updated accordingly
        /// </summary>
        public static NordicFirmwareInfo NRF51FirmwareInfo_90010 { get; set; } 

        /// <summary>
        /// Returns the current Nordic Firmware Version info: every time the Nordic Firmware
        /// package file that is located in the assets/BLE_90010/NRF52 folders gets updated,
        /// the version info in this property must be  updated accordingly
        /// </summary>
        public static NordicFirmwareInfo NRF52FirmwareInfo_90010 { get; set; } 

        /// <summary>
        /// Returns the current Nordic Firmware Version info: every time the Nordic Firmware
        /// package file that is located in the assets/BLE_90010/NRF52 folders gets updated,
        /// the version info in this property must be  updated accordingly
        /// </summary>
        public static NordicFirmwareInfo NRF52BootloaderFirmwareInfo_90010 { get; set; } 

        /// <summary>
        /// Returns the current SmartModule Version Info  Firmware Version info: every time
        /// the SmartModule firmware package file that is located in the assets/SmartModules
        /// folder gets updated, the version info in this property must be  updated accordingly
        /// </summary>
        public static SmartModuleFirmwareInfo OldWriteAPIViaSamModuleFirmwareInfo { get; set; }
        public static SmartModuleFirmwareInfo NewWriteAPIViaSamModuleFirmwareInfo { get; set; }
        public static SmartModuleFirmwareInfo NewWriteAPIViaUartModuleFirmwareInfo { get; set; }

        /// <summary>
        /// Returns the asset assembly list that can be updated on PAC and/or Other Platforms.
        /// This property must be updated every time the other platform/pac assets files
        /// (AssetsPAC.json/AssetsPlatform.json) are updated
        /// </summary>
        public static List<AssetAssemblyInfo> AssetsPacAssemblies { get; set; }
        public static List<AssetAssemblyInfo> AssetsOtherAssemblies { get; set; }
        /// <summary>
        /// Returns the asset assembly list that can be updated on PAC and/or Eureka Platforms.
        /// This property must be updated every time the other platform/pac assets files
        /// (AssetsPAC.json/AssetsPlatform.json) are updated
        /// </summary>
        public static List<AssetAssemblyInfo> AssetsPacAssemblies_RevF { get; set; }
        public static List<AssetAssemblyInfo> AssetsPacAssemblies_RevFStingray { get; set; }
        public static List<AssetAssemblyInfo> AssetsOtherAssemblies_RevF { get; set; }

        /// <summary>
        /// Returns the asset assembly list that can be updated on PAC and/or Eureka Platforms.
        /// This property must be updated every time the other platform/pac assets files
        /// (AssetsPAC.json/AssetsPlatform.json) are updated
        /// </summary>
        public static List<AssetAssemblyInfo> AssetsPacAssemblies_RevF_Eureka { get; set; }
        public static List<AssetAssemblyInfo> AssetsOtherAssemblies_RevF_Eureka { get; set; }

        public static List<AssetAssemblyInfo> AssetsPacAssemblies_90011 { get; set; }
        public static List<AssetAssemblyInfo> AssetsOtherAssemblies_90011 { get; set; }
        
        /// <summary>
        /// Returns the current SAM Firmware Version info: every time the SAM firmware
        /// package file that is located in the assets/NFC_0.6/PreR8 folder gets updated,
        /// the version info in this property must be  updated accordingly
        /// </summary>
        public static SamFirmwareInfo PostR8NFCSamFirmwareInfo_Zaldavel { get; set; }

        /// <summary>
        /// Returns the current SAM Firmware BLE Version info: every time the SAM firmware
        /// package file that is located in the assets/BLE_0.4/PreR8 folder gets updated,
        /// the version info in this property must be  updated accordingly
        /// </summary>
        public static SamFirmwareInfo PostR8BLESamFirmwareInfo_Zaldavel { get; set; }

        /// <summary>
        /// Returns the Nordic Firmware BLE Version info: every time the Nordic Firmware
        /// package file that is located in the assets/BLE_1.0x/NRF folders gets updated,
        /// the version info in this property must be  updated accordingly
        /// </summary>
        public static DispatcherFirmwareInfo NFCDispatcherFirmwareInfo_Zaldavel { get; set; }

        /// <summary>
        /// Returns the Hive code version info of the NRFxx_Dispatcher firmware package
        /// the info is stored into the assets/BLE_1.0x/NRFxx/NRFxx_Dispatcher.pac file.
        /// The info inside this file must be modified when a new NRFxx_Dispatcher.pac file is built
        /// </summary>
        public static DispatcherFirmwareInfo BLEDispatcherFirmwareInfo_Zaldavel { get; set; }

        /// <summary>
        /// Returns the asset assembly list that can be updated on Zaldavel (R9)
        /// which are individual assemblies and not assets.pac. This property must be updated 
        /// every time the files (AssetsListOther.json) are updated
        /// </summary>
        public static List<AssetAssemblyInfo> AssetsOtherAssemblies_Zaldavel { get; set; }


        /// <summary>
        /// loookup Assets in AssetsPAC.json and AssetsOthers.json for Rev5/EDGE L1
        /// in AssetsPAC.json and AssetsOthers_rev5.json for PAC Rev E
        /// loookup Assets in AssetsPAC.json and AssetsOthers.json for Rev5/EDGE L1
        /// in AssetsPAC_RevF.json and AssetsOthers.json for PAC Rev F
        /// in AssetsPAC_RevF.json and AssetsOthers_revF.json for Eureka Rev F
        /// </summary>
        /// <param name="hivecode"></param>
        /// <param name="coreBoardInfo"></param>
        /// <returns></returns>
        public static AssetAssemblyInfo LookupAssetAssemblyFromEncodedName( uint hivecode, 
                                                                            CoreBoardInfo coreBoardInfo, 
                                                                            bool IsDowngradeFirmware)
        {
            // Both lists stay null for a revision that none of the branches covers, and then the
            // method returns null.
            List<AssetAssemblyInfo> assetsPacAssemblies = null;
            List<AssetAssemblyInfo> assetsOtherAssemblies = null;

            // Only RevF takes the downgrade flag into account. On every other revision
            // IsDowngradeFirmware is ignored.
            if (coreBoardInfo.BoardRev.Value == CoreBoardRev.EnumType.RevF)
            {
                if (IsDowngradeFirmware)
                {
                    // A downgrade on RevF looks in the _90011 lists instead of the current RevF
                    // lists.
                    assetsPacAssemblies = Firmwares.AssetsPacAssemblies_90011;
                    assetsOtherAssemblies = Firmwares.AssetsOtherAssemblies_90011;
                }
                else
                {
                    assetsPacAssemblies = Firmwares.AssetsPacAssemblies_RevF;
                    assetsOtherAssemblies = Firmwares.AssetsOtherAssemblies_RevF;
                }
            }
            else if (coreBoardInfo.BoardRev.Value == CoreBoardRev.EnumType.Rev1)
            {
                // Rev1 through Rev5 all share the base AssetsPac and AssetsOther lists.
                assetsPacAssemblies = Firmwares.AssetsPacAssemblies;
                assetsOtherAssemblies = Firmwares.AssetsOtherAssemblies;
            }
            else if (coreBoardInfo.BoardRev.Value == CoreBoardRev.EnumType.Rev2)
            {
                assetsPacAssemblies = Firmwares.AssetsPacAssemblies;
                assetsOtherAssemblies = Firmwares.AssetsOtherAssemblies;
            }
            else if (coreBoardInfo.BoardRev.Value == CoreBoardRev.EnumType.Rev3)
            {
                assetsPacAssemblies = Firmwares.AssetsPacAssemblies;
                assetsOtherAssemblies = Firmwares.AssetsOtherAssemblies;
            }
            else if (coreBoardInfo.BoardRev.Value == CoreBoardRev.EnumType.Rev4)
            {
                assetsPacAssemblies = Firmwares.AssetsPacAssemblies;
                assetsOtherAssemblies = Firmwares.AssetsOtherAssemblies;
            }
            else if (coreBoardInfo.BoardRev.Value == CoreBoardRev.EnumType.Rev5)
            {
                assetsPacAssemblies = Firmwares.AssetsPacAssemblies;
                assetsOtherAssemblies = Firmwares.AssetsOtherAssemblies;
            }
            else if (coreBoardInfo.BoardRev.Value == CoreBoardRev.EnumType.Eureka)
            {
                assetsPacAssemblies = Firmwares.AssetsPacAssemblies_RevF_Eureka;
                assetsOtherAssemblies = Firmwares.AssetsOtherAssemblies_RevF_Eureka;
            }
            else if (coreBoardInfo.BoardRev.Value == CoreBoardRev.EnumType.Stingray)
            {
                // Stingray sets only the PAC list, so on a Stingray board of type Other the lookup
                // always returns null.
                assetsPacAssemblies = Firmwares.AssetsPacAssemblies_RevFStingray;
            }

            // The null checks matter because the list properties are settable and may never have
            // been loaded.
            if (coreBoardInfo.BoardType.Value == CoreBoardType.EnumType.PAC && assetsPacAssemblies != null)
            {
                foreach (AssetAssemblyInfo item in assetsPacAssemblies)
                {
                    // HiveCode is stored as hex text, so "1A" equals hivecode 26. UInt32.Parse
                    // throws on an entry that is not valid hex or goes past 32 bits, and that
                    // stops the whole lookup.
                    if (UInt32.Parse(item.HiveCode, NumberStyles.HexNumber) == hivecode)
                    {
                        // The first match wins, so if a list holds the same code twice the later
                        // entry is never reached.
                        return item;
                    }
                }
            }

            if (coreBoardInfo.BoardType.Value == CoreBoardType.EnumType.Other && assetsOtherAssemblies != null)
            {
                foreach (AssetAssemblyInfo item in assetsOtherAssemblies)
                {
                    if (UInt32.Parse(item.HiveCode, NumberStyles.HexNumber) == hivecode)
                    {
                        return item;
                    }
                }
            }

            // Returns null when nothing matches or when no list applies to this revision and type.
            return null;

        }

        /// <summary>
        /// Lookup Assets in AssetsPAC.json and AssetsOthers.json for Rev5/EDGE L1
        /// in AssetsPAC.json and AssetsOthers_rev5.json for PAC Rev E
        /// Lookup Assets in AssetsPAC.json and AssetsOthers.json for Rev5/EDGE L1
        /// in AssetsPAC_RevF.json and AssetsOthers.json for PAC Rev F
        /// in AssetsPAC_RevF.json and AssetsOthers_rev5.json for Eureka Rev F 
        /// Stingray support for p3 in AssetsPAC_RevFStingray.json and var in AssetsOthers.json for Gecko event though file name is AssetsOthersrevf.json
        /// </summary>
        /// <param name="assemblyName"></param>
        /// <param name="coreBoardInfo"></param>
        /// <returns></returns>
        public static AssetAssemblyInfo LookupAssetAssemblyFromName( string assemblyName, 
                                                                    CoreBoardInfo coreBoardInfo, 
                                                                    bool IsDowngradeFirmware)
        {
            // The revision-to-list selection here must stay the same as in
            // LookupAssetAssemblyFromEncodedName, so that lookups by name and by hive code agree.
            List<AssetAssemblyInfo> assetsPacAssemblies = null;
            List<AssetAssemblyInfo> assetsOtherAssemblies = null;
         
            if (coreBoardInfo.BoardRev.Value == CoreBoardRev.EnumType.RevF)
            {
                if (IsDowngradeFirmware)
                {
                    assetsPacAssemblies = Firmwares.AssetsPacAssemblies_90011;
                    assetsOtherAssemblies = Firmwares.AssetsOtherAssemblies_90011;
                }
                else
                {
                    assetsPacAssemblies = Firmwares.AssetsPacAssemblies_RevF;
                    assetsOtherAssemblies = Firmwares.AssetsOtherAssemblies_RevF;
                }
            }
            else if (coreBoardInfo.BoardRev.Value == CoreBoardRev.EnumType.Rev1)
            {
                assetsPacAssemblies = Firmwares.AssetsPacAssemblies;
                assetsOtherAssemblies = Firmwares.AssetsOtherAssemblies;
            }
            else if (coreBoardInfo.BoardRev.Value == CoreBoardRev.EnumType.Rev2)
            {
                assetsPacAssemblies = Firmwares.AssetsPacAssemblies;
                assetsOtherAssemblies = Firmwares.AssetsOtherAssemblies;
            }
            else if (coreBoardInfo.BoardRev.Value == CoreBoardRev.EnumType.Rev3)
            {
                assetsPacAssemblies = Firmwares.AssetsPacAssemblies;
                assetsOtherAssemblies = Firmwares.AssetsOtherAssemblies;
            }
            else if (coreBoardInfo.BoardRev.Value == CoreBoardRev.EnumType.Rev4)
            {
                assetsPacAssemblies = Firmwares.AssetsPacAssemblies;
                assetsOtherAssemblies = Firmwares.AssetsOtherAssemblies;
            }
            else if (coreBoardInfo.BoardRev.Value == CoreBoardRev.EnumType.Rev5)
            {                                
                assetsPacAssemblies = Firmwares.AssetsPacAssemblies;
                assetsOtherAssemblies = Firmwares.AssetsOtherAssemblies;
            }
            else if (coreBoardInfo.BoardRev.Value == CoreBoardRev.EnumType.Eureka)
            {
                assetsPacAssemblies = Firmwares.AssetsPacAssemblies_RevF_Eureka;
                assetsOtherAssemblies = Firmwares.AssetsOtherAssemblies_RevF_Eureka;
            }
            else if (coreBoardInfo.BoardRev.Value == CoreBoardRev.EnumType.Stingray)
            {
                assetsPacAssemblies = Firmwares.AssetsPacAssemblies_RevFStingray;
            }

            if (   coreBoardInfo.BoardType.Value == CoreBoardType.EnumType.PAC && assetsPacAssemblies != null )
            {                
                foreach (AssetAssemblyInfo item in assetsPacAssemblies)
                {
                    // The name match ignores case by lowering both sides with the invariant
                    // culture. An item with a null AssemblyName, or a null assemblyName argument,
                    // throws here.
                    if (item.AssemblyName.ToLowerInvariant() == assemblyName.ToLowerInvariant())
                    {
                        return item;
                    }
                }
            }

            if (   coreBoardInfo.BoardType.Value == CoreBoardType.EnumType.Other && assetsOtherAssemblies != null )
            {                            
                foreach (AssetAssemblyInfo item in assetsOtherAssemblies)
                {

                    if (item.AssemblyName.ToLowerInvariant() == assemblyName.ToLowerInvariant())
                    {
                        return item;
                    }
                }
            }

            // Returns null when no name matches or when the revision or board type has no list.
            return null;

        }
    }
}
