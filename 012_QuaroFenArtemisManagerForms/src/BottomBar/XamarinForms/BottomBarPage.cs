/*
 * A TabbedPage subclass with two plain settable options, a fixed-mode flag and a three-value bar
 * theme, that also exposes the protected OnCurrentPageChanged so outside code can raise the
 * current-page-changed notification.
 */
using Xamarin.Forms;

namespace BottomBar.XamarinForms
{
    public class BottomBarPage : TabbedPage
    {
        #region Page actions

        public void RaiseCurrentPageChanged()
        {
            OnCurrentPageChanged();
        }

        #endregion

        #region Public properties

        public bool FixedMode { get; set; }
        public BarThemeTypes BarTheme { get; set; }

        #endregion

        #region Public types declarations

        public enum BarThemeTypes
        {
            Light,
            DarkWithAlpha,
            DarkWithoutAlpha
        }

        #endregion
    }
}
