namespace QuaroFen.ArtemisManager.Android
{
    /// <summary>
    /// The ids of the app's resources (Resources/layout, raw, xml and values).
    /// </summary>
    public partial class Resource
    {
        public partial class Layout
        {
            public const int Tabbar = 0x7f030000;
            public const int Toolbar = 0x7f030001;
        }

        public partial class Raw
        {
            public const int feedback_nfc_signal = 0x7f050000;
        }

        public partial class Xml
        {
            public const int hceservice = 0x7f060000;
        }

        public partial class String
        {
            public const int app_name = 0x7f070000;
        }
    }
}
