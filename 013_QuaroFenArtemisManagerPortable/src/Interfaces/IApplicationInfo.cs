namespace QuaroFen.ArtemisManager.Portable.Interfaces
{
    /// <summary>
    /// Version and license text shown to the user.
    /// </summary>
    public interface IApplicationInfo
    {
        string AppVersion { get; }

        /// <summary>
        /// Separate from AppVersion so the shown text can differ from the build version.
        /// </summary>
        string DisplayedVersion { get; }

        string LicenseData { get; }

        /// <summary>
        /// The application's identifier in the app stores.
        /// </summary>
        string PackageName { get; }

        /// <summary>
        /// The English privacy policy, as HTML.
        /// </summary>
        string PrivacyPolicyENData { get; }
    }
}
