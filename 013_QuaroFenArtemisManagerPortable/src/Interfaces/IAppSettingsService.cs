using System;


namespace QuaroFen.ArtemisManager.Portable.Interfaces
{
    /// <summary>
    /// Persisted user preferences and developer switches.
    /// </summary>
    public interface IAppSettingsService
    {
        bool RememberCredentials { get; set; }

        bool RequirePowerCycleForInspection { get; set; }

        bool EnableNFCVibrationFeedback { get; set; }

        bool EnableNFCAudioFeedback { get; set; }

        bool EnableAppInsights { get; set; }

        bool EnableRemoteLogging { get; set; }

        bool EnableOSDPConfiguration { get; set; }

        bool EnableDeveloperOptions { get; set; }

        /// <summary>
        /// Selects whether upcoming release assets are downloaded as well as final ones.
        /// </summary>
        bool DownloadNextUpcomingRelease { get; set; }

        bool DownloadNextUpcomingRolledRelease { get; set; }

        /// <summary>
        /// The AllowIdentical switches decide whether an upgrade goes ahead when the reader already
        /// has the same firmware version.
        /// </summary>
        bool AllowIdenticalCoreFwVersionUpgrade { get; set; }

        bool AllowIdenticalNordicFwVersionUpgradeOrDowngrade { get; set; }

        bool AllowIdenticalSamFwVersionUpgrade { get; set; }

        bool AllowIdenticalSmartModuleFwVersionUpgrade { get; set; }

        /// <summary>
        /// Selects which backend environment the app talks to.
        /// </summary>
        BackEndType BackEndType { get; set; }

        string FirstName { get; set; }

        string LastName { get; set; }

        String SelectedLearnWebViewURL { get; set; }

        /// <summary>
        /// The express-mode TCI value of the reader being configured, as hex text.
        /// </summary>
        string ecpTCIValue { get; set; }

        bool ecpEnabledInReader { get; set; }

        bool mfaEnabledInReader { get; set; }

        bool mfaEnabledByUser { get; set; }

        /// <summary>
        /// Name of the admin key reference the connected reader is configured with.
        /// </summary>
        string currentSeosAdminConfig { get; set; }

        /// <summary>
        /// The reader type, soft-charging profile and options chosen for a template built without
        /// a reader.
        /// </summary>
        string SelectedUserReaderTypeForTemplate { get; set; }

        string SelectedUserSCProfileTypeForTemplate { get; set; }

        bool KeyPadSupport { get; set; }

        bool LFSupport { get; set; }
    }
}
