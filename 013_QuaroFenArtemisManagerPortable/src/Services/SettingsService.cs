/*
 * Exposes app settings as typed properties over the shared cross-platform settings store, plus a
 * few values that live only in memory. Each persisted property reads its own string key through
 * GetValueOrDefault, which returns the given default until that key has been written, and writes
 * through AddOrUpdateValue at once. Five persisted flags have public static "Internal" properties
 * that hold the storage logic, and matching instance properties forward to them, so static callers
 * and callers holding an instance read and write the same key. The plain auto-properties are kept
 * only in this instance's fields and start out null or false.
 */
using System.Collections.Generic;
using PCLStorage;
using QuaroFen.ArtemisManager.Portable.Interfaces;
using Plugin.Settings.Abstractions;
using Plugin.Settings;

namespace QuaroFen.ArtemisManager.Portable.Services
{
    public class SettingsService : IAppSettingsService
    {
        /// <summary>
        /// Expression-bodied, so CrossSettings.Current is looked up on every access rather than
        /// cached in a field.
        /// </summary>
        static ISettings AppSettings => CrossSettings.Current;
        /// <summary>
        /// These strings are the keys actually stored on the device; if one is renamed, values
        /// saved under the old key are no longer read and the property falls back to its default.
        /// </summary>
        private const string UseSISAuthServiceKey = "UseSISAuthServiceKey";
        private const string RememberCredentialsKey = "RememberCredentialsKey";
        private const string AllowIdenticalCoreFwVersionUpgradeKey = "AllowIdenticalCoreFwVersionUpgradeKey";
        private const string AllowIdenticalSamFwVersionUpgradeKey = "AllowIdenticalSamFwVersionUpgradeKey";
        private const string AllowIdenticalSmartModuleFwVersionUpgradeKey = "AllowIdenticalSmartModuleFwVersionUpgradeKey";
        private const string AllowIdenticalNordicFwVersionUpgradeOrDowngradeKey = "AllowIdenticalNordicFwVersionUpgradeOrDowngradeKey";
        private const string EnableNFCVibrationFeedbackKey = "EnableNFCVibrationFeedbackKey";
        private const string EnableNFCAudioFeedbackKey = "EnableNFCAudioFeedbackKey";
        private const string EnableAppInsightsKey = "EnableAppInsightsKey";
        private const string EnableRemoteLoggingKey = "EnableRemoteLoggingKey";
        private const string EnableOSDPConfigurationKey = "EnableOSDPConfigurationKey";
        private const string RequirePowerCycleForInspectionKey = "RequirePowerCycleForInspectionKey";
        private const string DownloadNextUpcomingReleaseKey = "DownloadNextUpcomingReleaseKey";
        private const string DownloadNextUpcomingRolledReleaseKey = "DownloadNextUpcomingRolledReleaseKey";
        private const string BackEndTypeKey = "BackEndTypeKey";
        private const string EnableDeveloperOptionsKey = "EnableDeveloperOptionsKey";
        /// <summary>
        /// The getter returns the stored value, or false if the key has never been written; once a
        /// setter runs, the stored value wins even if it equals the default.
        /// </summary>
        public bool AllowIdenticalCoreFwVersionUpgrade
        {
            get => AppSettings.GetValueOrDefault(AllowIdenticalCoreFwVersionUpgradeKey, false);
            set => AppSettings.AddOrUpdateValue(AllowIdenticalCoreFwVersionUpgradeKey, value);
        }
        public bool AllowIdenticalNordicFwVersionUpgradeOrDowngrade
        {
            get => AppSettings.GetValueOrDefault(AllowIdenticalNordicFwVersionUpgradeOrDowngradeKey, false);
            set => AppSettings.AddOrUpdateValue(AllowIdenticalNordicFwVersionUpgradeOrDowngradeKey, value);
        }
        public bool AllowIdenticalSamFwVersionUpgrade
        {
            get => AppSettings.GetValueOrDefault(AllowIdenticalSamFwVersionUpgradeKey, false);
            set => AppSettings.AddOrUpdateValue(AllowIdenticalSamFwVersionUpgradeKey, value);
        }
        public bool AllowIdenticalSmartModuleFwVersionUpgrade
        {
            get => AppSettings.GetValueOrDefault(AllowIdenticalSmartModuleFwVersionUpgradeKey, false);
            set => AppSettings.AddOrUpdateValue(AllowIdenticalSmartModuleFwVersionUpgradeKey, value);
        }
        public bool EnableDeveloperOptions
        {
            get => AppSettings.GetValueOrDefault(EnableDeveloperOptionsKey, false);
            set => AppSettings.AddOrUpdateValue(EnableDeveloperOptionsKey, value);
        }
        /// <summary>
        /// These forward to the static properties further down, so both paths share one stored key;
        /// for example, setting EnableRemoteLogging to false makes EnableRemoteLoggingInternal read
        /// false as well.
        /// </summary>
        public bool EnableRemoteLogging { get => EnableRemoteLoggingInternal; set => EnableRemoteLoggingInternal = value; }
        public bool EnableOSDPConfiguration { get => EnableOSDPConfigurationInternal; set => EnableOSDPConfigurationInternal = value; }
        public bool EnableAppInsights { get => EnableAppInsightsInternal; set => EnableAppInsightsInternal = value; }

        /// <summary>
        /// Defaults to true, so credentials are remembered until something explicitly stores false.
        /// </summary>
        public bool RememberCredentials
        {
            get => AppSettings.GetValueOrDefault(RememberCredentialsKey, true);
            set => AppSettings.AddOrUpdateValue(RememberCredentialsKey, value);
        }
        public bool DownloadNextUpcomingRelease
        {
            get => AppSettings.GetValueOrDefault(DownloadNextUpcomingReleaseKey, false);
            set => AppSettings.AddOrUpdateValue(DownloadNextUpcomingReleaseKey, value);
        }
        public bool DownloadNextUpcomingRolledRelease
        {
            get => AppSettings.GetValueOrDefault(DownloadNextUpcomingRolledReleaseKey, false);
            set => AppSettings.AddOrUpdateValue(DownloadNextUpcomingRolledReleaseKey, value);
        }
        /// <summary>
        /// Also defaults to true until false is written.
        /// </summary>
        public bool UseSISAuthService
        {
            get => AppSettings.GetValueOrDefault(UseSISAuthServiceKey, true);
            set => AppSettings.AddOrUpdateValue(UseSISAuthServiceKey, value);
        }
        public bool RequirePowerCycleForInspection
        {
            get => AppSettings.GetValueOrDefault(RequirePowerCycleForInspectionKey, true);
            set => AppSettings.AddOrUpdateValue(RequirePowerCycleForInspectionKey, value);
        }
        /// <summary>
        /// An enum setting that reads as BackEndType.PROD when nothing has been stored under its
        /// key.
        /// </summary>
        public BackEndType BackEndType
        {
            get => AppSettings.GetValueOrDefault(BackEndTypeKey, BackEndType.PROD);
            set => AppSettings.AddOrUpdateValue(BackEndTypeKey, value);
        }

        /// <summary>
        /// Forward to the static NFC feedback properties, both of which default to false.
        /// </summary>
        public bool EnableNFCVibrationFeedback { get => EnableNFCVibrationFeedbackInternal; set => EnableNFCVibrationFeedbackInternal = value; }
        public bool EnableNFCAudioFeedback { get => EnableNFCAudioFeedbackInternal; set => EnableNFCAudioFeedbackInternal = value; }

        /// <summary>
        /// Not persisted: these hold values only for the life of this instance and are null until
        /// assigned.
        /// </summary>
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string SelectedLearnWebViewURL { get; set; }

        /// <summary>
        /// Not persisted either: they describe the reader being configured.
        /// </summary>
        public string ecpTCIValue { get; set; }
        public bool ecpEnabledInReader { get; set; }
        public bool mfaEnabledInReader { get; set; }
        public bool mfaEnabledByUser { get; set; }
        public string currentSeosAdminConfig { get; set; }

        /// <summary>
        /// Not persisted either: the reader type, soft-charging profile and options of the template
        /// being built without a reader.
        /// </summary>
        public string SelectedUserReaderTypeForTemplate { get; set; }
        public string SelectedUserSCProfileTypeForTemplate { get; set; }
        /// <summary>
        /// In-memory flags that start false and are never written to the settings store.
        /// </summary>
        public bool KeyPadSupport { get; set; }
        public bool LFSupport { get; set; }

        /// <summary>
        /// Static, so they can be read without an instance, yet they use the same keys as the
        /// forwarding instance properties above.
        /// </summary>
        public static bool EnableNFCVibrationFeedbackInternal
        {
            get => AppSettings.GetValueOrDefault(EnableNFCVibrationFeedbackKey, false);
            set => AppSettings.AddOrUpdateValue(EnableNFCVibrationFeedbackKey, value);
        }
        public static bool EnableNFCAudioFeedbackInternal
        {
            get => AppSettings.GetValueOrDefault(EnableNFCAudioFeedbackKey, false);
            set => AppSettings.AddOrUpdateValue(EnableNFCAudioFeedbackKey, value);
        }
        public static bool EnableAppInsightsInternal
        {
            // App insights, remote logging and OSDP configuration all default to true when their
            // keys are absent.
            get => AppSettings.GetValueOrDefault(EnableAppInsightsKey, true);
            set => AppSettings.AddOrUpdateValue(EnableAppInsightsKey, value);
        }
        public static bool EnableRemoteLoggingInternal
        {
            get => AppSettings.GetValueOrDefault(EnableRemoteLoggingKey, true);
            set => AppSettings.AddOrUpdateValue(EnableRemoteLoggingKey, value);
        }
        public static bool EnableOSDPConfigurationInternal
        {
            get => AppSettings.GetValueOrDefault(EnableOSDPConfigurationKey, true);
            set => AppSettings.AddOrUpdateValue(EnableOSDPConfigurationKey, value);
        }
    }
}
