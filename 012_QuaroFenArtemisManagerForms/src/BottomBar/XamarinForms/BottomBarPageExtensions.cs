/*
 * Defines an attached bindable property that holds a nullable Color on any Page, null by default,
 * with extension methods to set and read it.
 */
using Xamarin.Forms;

namespace BottomBar.XamarinForms
{
    public static class BottomBarPageExtensions
    {
        public static readonly BindableProperty TabColorProperty =
            BindableProperty.CreateAttached("TabColor", typeof (Color?), typeof (Page), null);

        public static void SetTabColor(this Page page, Color? color)
        {
            page.SetValue(TabColorProperty, color);
        }

        public static Color? GetTabColor(this Page page)
        {
            return (Color?) page.GetValue(TabColorProperty);
        }
    }
}
