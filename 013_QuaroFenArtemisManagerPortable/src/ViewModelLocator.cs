/*
 * Defines string keys named after the app's pages and popups. When the PageKeys type is
 * initialized, it points CommonServiceLocator at the SimpleIoc default container, so
 * ServiceLocator lookups and the IoC helper share one container. The keys are plain constants with
 * no behaviour of their own.
 */
using GalaSoft.MvvmLight.Ioc;
using CommonServiceLocator;

namespace QuaroFen.ArtemisManager.ViewModels
{
    // See http://www.mvvmlight.net
    public static class PageKeys
    {
        // PAGE KEYS - Used for registration
        public const string LoginPageKey = "LoginPageKey";
        /// <summary>
        /// Each value repeats its constant's name exactly, so every key is distinct. Anything
        /// registered or looked up under a key must use the same string, so changing a value also
        /// changes what existing registrations must match.
        /// </summary>
        public const string ForgotPasswordPageKey ="ForgotPasswordPageKey";
        public const string RegistrationPageKey = "RegistrationPageKey";
        public const string LicensePageKey = "LicensePageKey";
		public const string UserValidationPageKey = "UserValidationPageKey";
	    public const string ChangePasswordPageKey = "ChangePasswordPageKey";
        public const string UpdateProfilePageKey = "UpdateProfilePageKey";
        public const string LocateDevicePageKey = "LocateDevicePageKey";
		public const string TagReaderPageKey = "TagReaderPageKey";
       	public const string ReaderFwUpgradePageKey = "ReaderFwUpgradePageKey";
        public const string BasicInspectionReportPageKey = "BasicInspectionReportPageKey";

	    /// <summary>
	    /// Keys from here on follow the same rule: value equals name, and they are kept unique so
	    /// one key never resolves two pages.
	    /// </summary>
	    public const string BuildTemplatePageKey = "BuildTemplatePageKey";
		public const string ConfigurationInspectionListPageKey = "ConfigurationInspectionListPageKey";
		public const string TemplatePageKey = "TemplatePageKey";
		public const string TemplateListPageKey = "TemplateListPageKey";
        public const string LedIdleColorPageKey = "LedIdleColorPageKey";
        public const string ELBETOMobileAccessPageKey = "ELBETOMobileAccessPageKey";
        public const string ApplicationBrandPageKey = "ApplicationBrandPageKey";
        public const string OperationalSettingsPageKey = "OperationalSettingsPageKey";
        public const string CredentialReadPageKey = "CredentialReadPageKey";
        public const string HoldModePageKey = "HoldModePageKey";
        public const string IxrazoDebugPageKey = "IxrazoDebugPageKey";
        public const string IlluminationPageKey = "IlluminationPageKey";
        public const string HFSettingsPageKey = "HFSettingsPageKey";
        public const string OemBoardOperationModePageKey = "OemBoardOperationModePageKey";
        public const string HostProtocolPageKey = "HostProtocolPageKey";
        public const string CSNOutputConfigurationPageKey = "CSNOutputConfigurationPageKey";
        public const string IntelligentPowerManagementPageKey = "IntelligentPowerManagementPageKey";
        public const string VelocityCheckPageKey = "VelocityCheckPageKey";
        public const string MetalTuningPageKey = "MetalTuningPageKey";
        public const string AudioVisualListPageKey = "AudioVisualListPageKey";
        public const string OptionalSettingsListPageKey = "OptionalSettingsListPageKey";
        public const string HomePageKey = "HomePageKey";
        public const string AuthorizedKeysPageKey = "AuthorizedKeysPageKey";
        public const string KeyInvitationCodePageKey = "KeyInvitationCodePageKey";
        public const string AppSettingsPageKey = "AppSettingsPageKey";
        public const string AboutPageKey = "AboutPageKey";
        public const string CategoryListPageKey ="CategoryListPageKey";
        public const string  SaveTemplatePageKey="SaveTemplatePageKey";
        public const string SaveCategoryPageKey ="SaveCategoryPageKey";
        public const string ApplyConfigurationTemplatePageKey ="ApplyConfigurationTemplatePageKey";
        public const string ChangeBLEDeviceNamePageKey ="ChangeBLEDeviceNamePageKey";
        public const string InspectionPopupPageKey = "InspectionPopupPageKey";
        public const string ShareInspectionPopupPageKey = "ShareInspectionPopupPageKey";
        public const string FirmwareVersionsPageKey = "FirmwareVersionsPageKey";
        public const string ApplicationsPageKey = "ApplicationsPageKey";
        public const string DetailInspectionPopupPageKey = "DetailInspectionPopupPageKey";
        public const string IncidentIdPopupPageKey = "IncidentIdPopupPageKey";
        public const string AddNewTechnicianPopupPageKey = "AddNewTechnicianPopupPageKey";
        public const string ShareTemplatePageKey = "ShareTemplatePageKey";
        public const string SharedTemplatePageKey = "SharedTemplatePageKey";
        public const string ScanDevicesPageKey = "ScanDevicesPageKey";
        public const string ManagerBLEReadersPageKey = "ManagerBLEReadersPageKey";

        /// <summary>
        /// SketchPage1Key below breaks the usual PageKey suffix, but it still follows the
        /// value-equals-name rule, so lookups must use it as it stands.
        /// </summary>
        public const string ActivityIndicatorPopupPageKey = "ActivityIndicatorPopupPageKey";
        public const string LearnContentPageKey = "LearnContentPageKey";
        /// <summary>
        /// Use the constant rather than retyping the string, so a mistyped key cannot silently miss
        /// its registration.
        /// </summary>
        public const string SketchPage1Key = "SketchPage1Key";
        public const string ApplyDCIDPopupPageKey = "ApplyDCIDPopupPageKey";
        public const string CHUIDConfigPageKey = "CHUIDConfigPageKey";
        public const string DCIDListPageKey = "DCIDListPageKey";
        public const string ECPMFAPageKey = "ECPMFAPageKey";
        public const string ECPModePageKey = "ECPModePageKey";
        public const string ECPTCIPopupPageKey = "ECPTCIPopupPageKey";
        public const string ECPTCIValuePageKey = "ECPTCIValuePageKey";
        public const string EMProximityOutputConfigurationPageKey = "EMProximityOutputConfigurationPageKey";
        public const string FirmwareDownloadPopupPageKey = "FirmwareDownloadPopupPageKey";
        public const string KeypadPageKey = "KeypadPageKey";
        public const string KeysPageKey = "KeysPageKey";
        public const string PivClassBLEPageKey = "PivClassBLEPageKey";
        public const string PrivacyPolicyPageKey = "PrivacyPolicyPageKey";
        public const string TemplateOptionPopupPageKey = "TemplateOptionPopupPageKey";

        /// <summary>
        /// The static constructor runs at most once, during type initialization, and sets up the
        /// locator provider as a side effect.
        /// </summary>
        static PageKeys()
        {
            // The provider is a lambda returning SimpleIoc.Default, so each ServiceLocator.Current
            // call resolves against the shared default container that IoC.Register and IoC.Get
            // use.
            ServiceLocator.SetLocatorProvider(() => SimpleIoc.Default);
        }
    }
}
