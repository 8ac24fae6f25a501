namespace QuaroFen.ArtemisManager.Forms.ResX
{
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// The inspection report's texts, looked up by key in AppResources.resx for the current UI culture.
    /// </summary>
    public class AppResources
    {
        private static ResourceManager resourceMan;

        public static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("QuaroFen.ArtemisManager.Forms.ResX.AppResources", typeof(AppResources).Assembly);
                }
                return resourceMan;
            }
        }

        public static CultureInfo Culture { get; set; }

        public static string Authorization_Detail => ResourceManager.GetString("Authorization_Detail", Culture);

        public static string Button_Ok => ResourceManager.GetString("Button_Ok", Culture);

        public static string Button_Resume_Upgrade => ResourceManager.GetString("Button_Resume_Upgrade", Culture);

        public static string Button_Upgrade_Firmware => ResourceManager.GetString("Button_Upgrade_Firmware", Culture);

        public static string Err_UpgradeFailed_CustomAdminKeys => ResourceManager.GetString("Err_UpgradeFailed_CustomAdminKeys", Culture);

        public static string Err_UpgradeFailed_Unsupported_Module => ResourceManager.GetString("Err_UpgradeFailed_Unsupported_Module", Culture);

        public static string Err_UpgradeFailed_UnsupportedReader => ResourceManager.GetString("Err_UpgradeFailed_UnsupportedReader", Culture);

        public static string Warning => ResourceManager.GetString("Warning", Culture);
    }
}
