namespace QuaroFen.ArtemisManager.Forms.Localization
{
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// The page texts, looked up by key in Resources.resx for the current UI culture.
    /// </summary>
    public class Resources
    {
        private static ResourceManager resourceMan;

        public static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("QuaroFen.ArtemisManager.Forms.Localization.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        public static CultureInfo Culture { get; set; }

        public static string LBL_ADDRESS_LINE1 => ResourceManager.GetString("LBL_ADDRESS_LINE1", Culture);

        public static string LBL_ADDRESS_LINE2 => ResourceManager.GetString("LBL_ADDRESS_LINE2", Culture);

        public static string LBL_ADDRESS_LINE3 => ResourceManager.GetString("LBL_ADDRESS_LINE3", Culture);

        public static string LBL_CITY => ResourceManager.GetString("LBL_CITY", Culture);

        public static string LBL_COMPANY_NAME => ResourceManager.GetString("LBL_COMPANY_NAME", Culture);

        public static string LBL_COUNTRY => ResourceManager.GetString("LBL_COUNTRY", Culture);

        public static string LBL_EMAIL => ResourceManager.GetString("LBL_EMAIL", Culture);

        public static string LBL_EMAIL_CHANGE_NOTE => ResourceManager.GetString("LBL_EMAIL_CHANGE_NOTE", Culture);

        public static string LBL_FIRST_NAME => ResourceManager.GetString("LBL_FIRST_NAME", Culture);

        public static string LBL_JOB_TITLE => ResourceManager.GetString("LBL_JOB_TITLE", Culture);

        public static string LBL_LAST_NAME => ResourceManager.GetString("LBL_LAST_NAME", Culture);

        public static string LBL_MOBILE_NUMBER => ResourceManager.GetString("LBL_MOBILE_NUMBER", Culture);

        public static string LBL_STATE => ResourceManager.GetString("LBL_STATE", Culture);

        public static string LBL_UPDATE_PROFILE => ResourceManager.GetString("LBL_UPDATE_PROFILE", Culture);

        public static string LBL_UPDATE_USER_INFO => ResourceManager.GetString("LBL_UPDATE_USER_INFO", Culture);

        public static string LBL_ZIP => ResourceManager.GetString("LBL_ZIP", Culture);
    }
}
