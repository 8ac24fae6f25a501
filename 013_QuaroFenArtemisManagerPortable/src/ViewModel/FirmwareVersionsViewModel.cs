/*
 * Builds the list of firmware rows for a reader, where each row pairs a component label with a
 * version string. The constructor's flag picks one of two builders. One lists the expected
 * versions from the Firmwares helper for the reader's board revision. The other lists the versions
 * reported by the reader and checks each against the helper's expected version. The
 * RenderComponentVersion overloads turn version data into text and mark a mismatch with a trailing
 * " (*)". Versions is filled once during construction, and this class never clears or refills it.
 */
using GalaSoft.MvvmLight.Helpers;
using QuaroFen.Asn1.Messaging;
using QuaroFen.Asn1.Messaging.Artemis;
using static QuaroFen.ArtemisManager.Helpers.Firmwares;
using QuaroFen.ArtemisManager.Models;
using QuaroFen.ArtemisManager.Mvvm;
using QuaroFen.ArtemisManager.Portable.Models;
using System;
using System.Collections.Generic;

namespace QuaroFen.ArtemisManager.Portable.ViewModel
{
    public class FirmwareVersionsViewModel : BaseViewModel
    {
        private const string COMPONENT_ITEM_ROUTER_TITLE = "Router";
        private const string COMPONENT_ITEM_SAM_TITLE = "Sam";
        private const string COMPONENT_ITEM_MODULE_TITLE = "Module";
        private const string COMPONENT_ITEM_SIDECAR_TITLE = "SideCar";
        private const string COMPONENT_ITEM_BLUETOOTH_SMART_TITLE = "Bluetooth Smart";

        public ObservableRangeCollection<StringItem> Versions { get; } = new ObservableRangeCollection<StringItem>();

        /// <summary>
        /// globalInfo and its ReaderInfo must be non-null because both builders dereference them. A
        /// true loaded shows the reader's versions, and false shows the helper's expected ones.
        /// </summary>
        public FirmwareVersionsViewModel(bool loaded, DeviceContext globalInfo)
        {

            if (loaded)
            {
                BuildLoadedFirmwareVersion(globalInfo.ReaderInfo);
            }
            else
            {
                BuildAvailableFirmwareVersion(globalInfo.ReaderInfo);
            }
        }

        private static string RenderComponentVersion(Version versionData)
        {
            return versionData.ToString();
        }

        /// <summary>
        /// Reads only the first two bytes, so versionData needs at least two; for example {2, 5}
        /// renders "2.5". The mismatch test formats the same bytes as a four-digit uppercase hex
        /// string via Util.GetUInt16, so assetVersion must be in that exact form to count as equal.
        /// A null assetVersion skips the test.
        /// </summary>
        private static string RenderComponentVersion(byte[] versionData, string assetVersion)
        {
            string versionString = versionData[0].ToString() + "." + versionData[1].ToString();
            if (assetVersion != null)
            {
                if (Util.GetUInt16(versionData, 0).ToString("X4") != assetVersion)
                {
                    versionString += " (*)";
                }
            }
            return versionString;
        }

        /// <summary>
        /// Gives the same text as the string overload but compares as System.Version: {2, 5}
        /// becomes Version(2, 5). That equals 2.5 but not 2.5.0, because Version equality also
        /// counts the unset build and revision parts.
        /// </summary>
        private static string RenderComponentVersion(byte[] versionData, Version assetVersion)
        {
            string versionString = versionData[0].ToString() + "." + versionData[1].ToString();
            if (assetVersion != null)
            {
                if (new Version(versionData[0], versionData[1]) != assetVersion)
                {
                    versionString += " (*)";
                }
            }
            return versionString;
        }

        /// <summary>
        /// Every component of both versions is compared; for example, resident 1.4.2 against asset
        /// 1.4.3 gives "1.4.2 (*)".
        /// </summary>
        private static string RenderComponentVersion(Version residentVersion, Version assetVersion)
        {
            string versionString = residentVersion.ToString();
            if (assetVersion != null)
            {
                if (residentVersion != assetVersion)
                {
                    versionString += " (*)";
                }
            }
            return versionString;
        }

        /// <summary>
        /// Rows depend on the core board revision: r8_nfc gets four rows and r8_ble gets two from
        /// the RevF entries. Any other revision adds nothing and leaves Versions empty.
        /// </summary>
        private void BuildAvailableFirmwareVersion(ReaderInfo readerInfo)
        {
            List<StringItem> strItems = new List<StringItem>();
            if (readerInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == Asn1.Messaging.Artemis.CoreBoardRev.EnumType.r8_nfc)
            {
                strItems.Add(new StringItem(COMPONENT_ITEM_ROUTER_TITLE, RenderComponentVersion(BLEDispatcherFirmwareInfo.FirmwareVersion)));
                strItems.Add(new StringItem(COMPONENT_ITEM_MODULE_TITLE, RenderComponentVersion(NewWriteAPIViaSamModuleFirmwareInfo.FirmwareVersion)));
                strItems.Add(new StringItem(COMPONENT_ITEM_BLUETOOTH_SMART_TITLE, RenderComponentVersion(NRF51FirmwareInfo.FirmwareVersion)));
                strItems.Add(new StringItem(COMPONENT_ITEM_SAM_TITLE, RenderComponentVersion(PostR8NFCSamFirmwareInfo.FirmwareVersion)));
            }
            else if (readerInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == Asn1.Messaging.Artemis.CoreBoardRev.EnumType.r8_ble)
            {
                strItems.Add(new StringItem(COMPONENT_ITEM_ROUTER_TITLE, RenderComponentVersion(NRF51FirmwareInfo_RevF.FirmwareVersion)));
                strItems.Add(new StringItem(COMPONENT_ITEM_SAM_TITLE, RenderComponentVersion(PostR8BLESamFirmwareInfo_RevF.FirmwareVersion)));
            }
            Versions.AddRange(strItems.ToArray());
        }

        /// <summary>
        /// Router and Sam rows are always added, and the other rows depend on hardware feature
        /// flags. SideCar is the only row shown without a comparison against an expected version.
        /// </summary>
        private void BuildLoadedFirmwareVersion(ReaderInfo readerInfo)
        {
            List<StringItem> strItems = new List<StringItem>();
            FirmwareInfo readerFirmwareInfo = readerInfo.FirmwareInfo;
            strItems.Add(new StringItem(COMPONENT_ITEM_ROUTER_TITLE, RenderComponentVersion(readerFirmwareInfo.Core.Version, BLEDispatcherFirmwareInfo.FirmwareVersion)));
            strItems.Add(new StringItem(COMPONENT_ITEM_SAM_TITLE, RenderComponentVersion(readerFirmwareInfo.Sam.Version, PostR8NFCSamFirmwareInfo.FirmwareVersion)));
            if (readerInfo.HardwareInfo.SmartModule == FeatureState.HasSupport)
            {
                strItems.Add(new StringItem(COMPONENT_ITEM_MODULE_TITLE, RenderComponentVersion(readerFirmwareInfo.SmartModule, NewWriteAPIViaSamModuleFirmwareInfo.FirmwareVersion)));
            }
            // The Bluetooth Smart row needs BLE support and a core CPU other than atsamg55b. The
            // expected version then follows the BLE front-end CPU, and a type other than NRF51 or
            // NRF52 adds no row.
            if (readerInfo.HardwareInfo.BLE == FeatureState.HasSupport && readerInfo.FirmwareInfo.Core.CoreVersionInfo.CoreCPUType.Value != Asn1.Messaging.Artemis.CoreCPUType.EnumType.atsamg55b)
            {
                if (readerInfo.HardwareInfo.BLECPUType == BLEFrontEndCPUType.EnumType.NRF51)
                {
                    strItems.Add(new StringItem(COMPONENT_ITEM_BLUETOOTH_SMART_TITLE, RenderComponentVersion(readerFirmwareInfo.Nordic, NRF51FirmwareInfo.FirmwareVersion)));
                }
                if (readerInfo.HardwareInfo.BLECPUType == BLEFrontEndCPUType.EnumType.NRF52)
                {
                    strItems.Add(new StringItem(COMPONENT_ITEM_BLUETOOTH_SMART_TITLE, RenderComponentVersion(readerFirmwareInfo.Nordic, NRF52FirmwareInfo.FirmwareVersion)));
                }
            }
            if (readerInfo.HardwareInfo.SideCar == FeatureState.HasSupport)
            {
                strItems.Add(new StringItem(COMPONENT_ITEM_SIDECAR_TITLE, RenderComponentVersion(readerFirmwareInfo.SideCar)));
            }
            if (strItems.Count>0)
            {
                Versions.AddRange(strItems.ToArray());
            }

        }
    }
}
