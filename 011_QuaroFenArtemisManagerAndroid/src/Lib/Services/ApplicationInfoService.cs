/*
 * Exposes the app's version data, package name and the text of two bundled HTML assets through
 * IApplicationInfo, registered as a Xamarin.Forms dependency. All values are read once in the
 * constructor from the current activity, so the activity must exist when the service is first
 * built.
 */
using System;
using System.IO;
using Android;
using Android.Content.Res;
using QuaroFen.ArtemisManager.Portable.Interfaces;
using Plugin.CurrentActivity;

[assembly: Xamarin.Forms.Dependency(typeof(QuaroFen.ArtemisManager.Android.Lib.Services.ApplicationInfoService))]

namespace QuaroFen.ArtemisManager.Android.Lib.Services
{
    public class ApplicationInfoService : IApplicationInfo
    {
        public ApplicationInfoService()
        {
            global::Android.Content.PM.PackageInfo info = CrossCurrentActivity.Current.Activity.PackageManager.GetPackageInfo(CrossCurrentActivity.Current.Activity.PackageName, 0);

            DisplayedVersion = info.VersionName;

            // From API 28 the long version code is read and cast to int; a code of 42 becomes
            // Version(42, 0), so AppVersion is "42.0".
            if (global::Android.OS.Build.VERSION.SdkInt >= global::Android.OS.BuildVersionCodes.P)
            {
                AppVersion = new System.Version((int)info.LongVersionCode, 0).ToString();
            }
            else
            {
                AppVersion = new System.Version(info.VersionCode, 0).ToString();
            }

            PackageName = CrossCurrentActivity.Current.Activity.PackageName;

            AssetManager assets = CrossCurrentActivity.Current.Activity.Assets;

            // Each asset is read whole into a string; a missing asset makes Open throw and the
            // constructor fail.
            using (var sr = new StreamReader(assets.Open("License.html")))
            {
                LicenseData = sr.ReadToEnd();
            }

            using (var sr = new StreamReader(assets.Open("PrivacyPolicy_EN.html")))
            {
                PrivacyPolicyENData = sr.ReadToEnd();
            }
        }

        public string AppVersion { get; private set; }

        public string DisplayedVersion { get; private set; }

        public string LicenseData { get; private set; }

        public string PackageName { get; private set; }

        public string PrivacyPolicyENData { get; private set; }
    }
}
