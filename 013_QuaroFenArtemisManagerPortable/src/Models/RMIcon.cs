/*
 * Image file names for the side menu, list rows and signal strength bars. SideMenu.ABOUT and INFO
 * point to the same file, so changing one image affects both uses. Share and refresh each have an
 * enabled and a disabled image, chosen by state. The member names stand as written, including
 * STRENGHT.
 */
namespace QuaroFen.ArtemisManager.Portable.Models
{
    public static class RMIcon
    {
        public static class SideMenu
        {
            public const string HOME = "ic_home.png";
            public const string TEMPLATES = "ic_folder.png";
            public const string AUTHORIZED_KEYS = "ic_key.png";
            public const string INVITATION_CODE = "ic_enter_key.png";
            public const string MY_PROFILE = "ic_account.png";
            public const string APP_SETTINGS = "ic_settings.png";
            public const string ABOUT = "ic_info_outline.png";
            public const string LOGOUT = "ic_logout.png";
        }

        public const string CHEVRON = "ic_chevron_right.png";
        public const string SHARE_DISABLED = "ic_share_disabled.png";
        public const string REFRESH_DISABLED = "ic_refresh_disabled.png";
        public const string SHARE_ENABLED = "ic_share_enabled.png";
        public const string REFRESH_ENABLED = "ic_refresh_enabled.png";
        public const string INFO = "ic_info_outline.png";
        public const string ADD = "ic_plus.png";
        public const string MENU = "ic_menu.png";
        public const string CLOSE = "ic_close.png";
        /// <summary>
        /// The five signal images run from full to poor, matching the files numbered 100, 75, 50,
        /// 25 and 0.
        /// </summary>
        public const string SIGNALFullSTRENGHT = "rssi_strength100.png";
        public const string SIGNALGOODSTRENGHT = "rssi_strength75.png";
        public const string SIGNALMODERATESTRENGHT = "rssi_strength50.png";
        public const string SIGNALWEAKSTRENGHT = "rssi_strength25.png";
        public const string SIGNALPOORSTRENGHT = "rssi_strength0.png";
    }
}
