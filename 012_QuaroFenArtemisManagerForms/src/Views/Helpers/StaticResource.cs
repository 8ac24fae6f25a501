/*
 * Holds shared layout values for the views as public static fields: heights, font sizes, font
 * families, colors, paddings and image file names. The fields are mutable, so
 * UpdateForScreensLessThan7 can shrink a subset of the sizes in place. Only reads made after that
 * call see the smaller values, and nothing here restores the defaults.
 */
using Xamarin.Forms;

namespace QuaroFen.ArtemisManager.Forms.Views.Helpers
{
    public class StaticResource
    {
        /// <summary>
        /// Group header values: a 55-unit header row on a light grey (238, 238, 238) background,
        /// with a bold 15-point grey title. Color.FromRgb takes each channel as 0 to 255.
        /// </summary>
        public static double GroupHeaderHeight = 55;
        public static Color GroupHeaderBackgroundColor = Color.FromRgb(238, 238, 238);
        public static Color GroupHeaderTitleColor = Color.FromRgb(135, 135, 135);
        public static double GroupHeaderTitleFontSize = 15;
        public static string GroupHeaderTitleFontFamily = "Arial";
        public static FontAttributes GroupHeaderTitleFontAttributes = FontAttributes.Bold;

        /// <summary>
        /// Same RGB value as InfoItemColor and OperationProgressInfoItemColor, but each is a
        /// separate field, so changing one leaves the others as they are.
        /// </summary>
        public static Color ActivityIndicatorColor = Color.FromRgb(0, 163, 216);

        /// <summary>
        /// Of the grouped item values, only GroupedItemTitleFontSize is reduced by
        /// UpdateForScreensLessThan7 (15 to 10). The 25-unit height stays.
        /// </summary>
        public static Color GroupedItemTitleColor = Color.Black;
        public static double GroupedItemTitleFontSize = 15;
        public static double GroupedItemHeightRequest = 25;
        public static string GroupedItemTitleFontFamily = "Droid Sans Mono";
        public static FontAttributes GroupedItemTitleFontAttributes = FontAttributes.Bold;
        public static Color GroupedItemDisabledTitleColor = Color.Gray;

        /// <summary>
        /// UpdateForScreensLessThan7 does not touch the side menu values, so they are the same on
        /// every screen.
        /// </summary>
        public static Color SideMenuItemTitleColor = Color.FromRgb(5, 84, 156);
        public static double SideMenuItemTitleFontSize = 15;
        public static double SideMenuItemHeightRequest = 55;
        public static string SideMenuItemTitleFontFamily = "Arial";
        public static FontAttributes SideMenuItemTitleFontAttributes = FontAttributes.None;
        public static Color SideMenuItemDisabledTitleColor = Color.Gray;

        public static Color SeparatorColor = Color.FromRgb(204, 204, 204);

        public static Color InfoItemColor = Color.FromRgb(0, 163, 216);
        public static double InfoItemFontSize = 18;
        public static double InfoItemHeightRequest = 30;
        public static string InfoItemFontFamily = "Arial";
        public static FontAttributes InfoItemFontAttributes = FontAttributes.None;

        public static Color OperationProgressInfoItemColor = Color.FromRgb(0, 163, 216);
        public static double OperationProgressInfoItemFontSize = 25;
        public static double OperationProgressInfoItemHeightRequest = 30;
        public static string OperationProgressInfoItemFontFamily = "Arial";
        public static FontAttributes OperationProgressInfoItemFontAttributes = FontAttributes.None;

        public static Color RemoveButtonBackgroundColor = Color.Red;
        public static Color ActionButtonBackgroundColor = Color.FromRgb(0, 46, 86);
        public static Color ActionButtonDisabledBackgroundColor = Color.Gray;
        public static Color ActionButtonTitleColor = Color.White;
        public static Color ActionButtonDisabledTitleColor = Color.Black;
        /// <summary>
        /// After UpdateForScreensLessThan7, height 70 becomes 45 and font size 24 becomes 16. The
        /// 400-unit width request is left unchanged.
        /// </summary>
        public static double ActionButtonHeightRequest = 70;
        public static double ActionButtonWidthRequest = 400;
        public static string ActionButtonFontFamily = "Arial";
        public static FontAttributes ActionButtonFontAttributes = FontAttributes.Bold;
        public static double ActionButtonFontSize = 24;
        /// <summary>
        /// Thickness takes left, top, right, bottom, so this pads 50 units on each side and nothing
        /// above or below.
        /// </summary>
        public static Thickness ActionButtonWrappingLayoutPadding = new Thickness(50, 0, 50, 0);

        /// <summary>
        /// The small variant defines only a height and a font size. It has no fields of its own for
        /// colors or font family.
        /// </summary>
        public static double SmallActionButtonHeightRequest = 30;
        public static double SmallActionButtonFontSize = 8;

        public static Color RegularButtonBackgroundColor = Color.FromRgb(5, 84, 156);
        public static Color RegularButtonDisabledBackgroundColor = Color.Gray;
        public static Color RegularButtonTitleColor = Color.White;
        public static Color RegularButtonDisabledTitleColor = Color.Black;
        public static double RegularButtonHeightRequest = 60;
        public static string RegularButtonFontFamily = "Droid Sans Mono"; 
        public static FontAttributes RegularButtonFontAttributes = FontAttributes.Bold;
        public static double RegularButtonFontSize = 15;

        public static Color InvitationCodeMainMessageColor = Color.Black;
        public static double InvitationCodeMainMessageFontSize = 18;
        public static string InvitationCodeMainMessageFontFamily = "Arial";
        public static FontAttributes InvitationCodeMainMessageFontAttributes = FontAttributes.None;
        public static double InvitationCodeEntryWidthRequest = 80;

        public static string InfoIcon = "ic_info_outline.png";
        public static string ChevronIcon = "ic_chevron_right.png";
        public static string RefreshEnabledIcon = "ic_refresh_enabled.png";
        public static string AddIcon = "ic_plus.png";
        public static string MenuIcon = "ic_menu.png";
        public static string CloseIcon = "ic_close.png";

        /// <summary>
        /// Signal strength images, one per level from strength100 down to strength0. The class
        /// holds no mapping from a signal reading to one of these fields.
        /// </summary>
        public static string RSSIFullStrength = "rssi_strength100.png";
        public static string RSSIGoodStrength = "rssi_strength75.png";
        public static string RSSIModerateStrength = "rssi_strength50.png";
        public static string RSSIWeakStrength = "rssi_strength25.png";

        public static string RSSIPoortrength = "rssi_strength0.png";

        /// <summary>
        /// Overwrites a fixed set of sizes with smaller constants, for example
        /// RegularButtonHeightRequest 60 to 30 and InfoItemHeightRequest 30 to 25. Calling it again
        /// gives the same values, because each line assigns a constant rather than scaling. Views
        /// that read these fields before the call keep the values they already read.
        /// </summary>
        public static void UpdateForScreensLessThan7()
        {
            ActionButtonHeightRequest = 45;
            ActionButtonFontSize = 16;

            RegularButtonHeightRequest = 30;

            InfoItemFontSize = 14;
            InfoItemHeightRequest = 25;

            OperationProgressInfoItemFontSize = 20;
            OperationProgressInfoItemHeightRequest = 25;

            GroupHeaderHeight = 40;
            GroupedItemTitleFontSize = 10;

            InvitationCodeEntryWidthRequest = 60;
            InvitationCodeMainMessageFontSize = 14;
        }
    }
}
