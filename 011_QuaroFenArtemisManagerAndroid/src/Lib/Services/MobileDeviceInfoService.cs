/*
 * Answers questions about the Android host device through IHostDeviceInfoService: app version,
 * device id, OS type, model, screen size, hardware features and the live state of NFC, USB serial
 * and Bluetooth. Costly or fixed values are cached, either in Lazy fields that run their factory
 * on first read or in the os field, while feature and state properties query the current
 * activity's system services on every read. Everything depends on CrossCurrentActivity holding an
 * activity at the time of the read.
 */
using System;
using QuaroFen.ArtemisManager.Interfaces;
using Plugin.CurrentActivity;
using Plugin.Serial.Abstractions;
using Plugin.Serial;
using Android.Content.Res;
using Plugin.BLE.Abstractions;
using Android.Nfc;
using Android.Telephony;
using Android.Bluetooth;
using Android.Hardware.Usb;

[assembly: Xamarin.Forms.Dependency(typeof(QuaroFen.ArtemisManager.Android.Lib.Services.MobileDeviceInfoService))]

namespace QuaroFen.ArtemisManager.Android.Lib.Services
{
    public class MobileDeviceInfoService : IHostDeviceInfoService
    {
        /// <summary>
        /// Lazy values are computed on the first read of their property and reused afterwards.
        /// </summary>
        private readonly Lazy<string> appVersion;
        private readonly Lazy<string> deviceId;
        private readonly Lazy<double> screenSizeInInches;

        private string os;

        public MobileDeviceInfoService()
        {
            appVersion = new Lazy<string>(() =>
                                          CrossCurrentActivity.Current.Activity.ApplicationContext.PackageManager.GetPackageInfo(CrossCurrentActivity.Current.Activity.PackageName, 0).VersionName);

            // Pixels divided by dots per inch give inches; height uses Ydpi and width uses Xdpi.
            var screeHeightInInches = new Lazy<double>(() => global::Android.Content.Res.Resources.System.DisplayMetrics.HeightPixels / global::Android.Content.Res.Resources.System.DisplayMetrics.Ydpi);
            var screeWidthInInches = new Lazy<double>(() => global::Android.Content.Res.Resources.System.DisplayMetrics.WidthPixels / global::Android.Content.Res.Resources.System.DisplayMetrics.Xdpi);

            // Diagonal by Pythagoras: a 2 by 4 inch screen gives sqrt(4 + 16), about 4.47 inches.
            screenSizeInInches = new Lazy<double>(() => Math.Sqrt(Math.Pow(screeWidthInInches.Value, 2) + Math.Pow(screeHeightInInches.Value, 2)));

            // Reads the IMEI from TelephonyManager once and caches it.
            deviceId = new Lazy<string>(() =>
            {
                var telephonyManager = (TelephonyManager)CrossCurrentActivity.Current.Activity.GetSystemService(global::Android.Content.Context.TelephonyService);
                return telephonyManager.Imei;
            });
        }

        public DeviceOSType OSType
        {
            get
            {
                // A fingerprint that marks an emulator reports AndroidSimulator, otherwise plain
                // Android.
                if (IsSimulator())
                {
                    return DeviceOSType.AndroidSimulator;
                }

                return DeviceOSType.Android;
            }
        }

        public string AppVersion
        {
            get
            {
                return appVersion.Value;
            }
        }

        public string DeviceId
        {
            get
            {
                return deviceId.Value;
            }
        }

        public string Manufacturer
        {
            get
            {
                return global::Android.OS.Build.Manufacturer;
            }
        }

        public string Model
        {
            get
            {
                return global::Android.OS.Build.Model;
            }
        }

        public string OperatingSystem
        {
            get
            {
                // Built on the first read and cached in os: the release string followed by the SDK
                // level.
                os = os ?? $"{(global::Android.OS.Build.VERSION.Release)} - SDK: {(global::Android.OS.Build.VERSION.SdkInt)}";
                return os;
            }
        }

        public double ScreenSizeInInches
        {
            get
            {
                return screenSizeInInches.Value;
            }
        }

        public bool HasNFCSupport
        {
            get
            {
                // Checks for NFC host card emulation, not only for an NFC reader.
                return CrossCurrentActivity.Current.Activity.PackageManager.HasSystemFeature(global::Android.Content.PM.PackageManager.FeatureNfcHostCardEmulation);
            }
        }

        public bool HasSerialSupport
        {
            get
            {
                return CrossCurrentActivity.Current.Activity.PackageManager.HasSystemFeature(global::Android.Content.PM.PackageManager.FeatureUsbHost);
            }
        }

        public bool HasBLESupport
        {
            get
            {
                return CrossCurrentActivity.Current.Activity.PackageManager.HasSystemFeature(global::Android.Content.PM.PackageManager.FeatureBluetoothLe);
            }
        }

        public bool IsNFCEnabled
        {
            get
            {
                var nfcManager = (NfcManager)CrossCurrentActivity.Current.Activity.GetSystemService(global::Android.Content.Context.NfcService);
                var adapter = nfcManager.DefaultAdapter;
                // A device without NFC has no default adapter, so the null check makes it report
                // false.
                if (adapter?.IsEnabled == true)
                {
                    return true;
                }

                return false;
            }
        }

        public SerialState SerialState
        {
            get
            {
                var usbManager = (UsbManager)CrossCurrentActivity.Current.Activity.GetSystemService(global::Android.Content.Context.UsbService);
                // Connected only when a UsbManager exists and the serial client finds a compatible
                // connection; every other case is Disconnected.
                if (usbManager != null)
                {
                    if (SerialClient.HasCompatibleConnectionAsync(usbManager))
                    {
                        return SerialState.Connected;
                    }
                }

                return SerialState.Disconnected;
            }
        }

        public BLEState BLEState
        {
            get
            {
                var bluetoothManager = (BluetoothManager)CrossCurrentActivity.Current.Activity.GetSystemService(global::Android.Content.Context.BluetoothService);
                var adapter = bluetoothManager.Adapter;

                // A missing Bluetooth adapter counts as PoweredOff.
                if (adapter?.IsEnabled == true)
                {
                    return BLEState.PoweredOn;
                }

                return BLEState.PoweredOff;
            }
        }

        private bool IsSimulator()
        {
            string build = global::Android.OS.Build.Fingerprint;
            bool result = false;

            // A null fingerprint leaves the result false.
            if (build != null)
            {
                result = build.Contains("vbox") || build.Contains("generic");
            }

            return result;
        }

        public void CloseApplication()
        {
            var activity = CrossCurrentActivity.Current.Activity;
            // Finishes the activity and removes its task, then kills the current process so no
            // part of the app keeps running.
            activity.FinishAndRemoveTask();

            global::Android.OS.Process.KillProcess(global::Android.OS.Process.MyPid());
        }
    }
}
