/*
 * Root tabbed page holding three navigation stacks, Home, Templates and Settings, each wrapped in
 * an RMNavigationPage with its own tab icon. The tab bar sits at the bottom on Android. Unselected
 * tabs are gray and the selected tab uses the app's Primary color.
 */
using QuaroFen.ArtemisManager.Forms.Views.Settings;
using QuaroFen.ArtemisManager.Forms.Views.Templates;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;

namespace QuaroFen.ArtemisManager.Forms.Views
{
    public class RMTabbedRootPage : Xamarin.Forms.TabbedPage
    {
        public RMTabbedRootPage()
        {
            // This is an Android-specific setting and has no effect on other platforms.
            On<Xamarin.Forms.PlatformConfiguration.Android>().SetToolbarPlacement(ToolbarPlacement.Bottom);
            
            var homePage = new RMNavigationPage(new HomePage());
            var templatesPage = new RMNavigationPage(new TemplateListPage(false));
            var settingsPage = new RMNavigationPage(new SettingsPage());

            // Icons are set on the navigation wrappers because those are the tabbed page's actual
            // children.
            homePage.IconImageSource = "ic_home.png";
            templatesPage.IconImageSource = "ic_folder.png";
            settingsPage.IconImageSource = "ic_settings.png";

            // The order of these Add calls sets the order of the tabs.
            Children.Add(homePage);
            Children.Add(templatesPage);
            Children.Add(settingsPage);

            UnselectedTabColor = Color.Gray;
            // Requires a Primary resource of type Color, otherwise the lookup or the cast throws.
            SelectedTabColor = (Color)Xamarin.Forms.Application.Current.Resources["Primary"];
        }
    }
}
