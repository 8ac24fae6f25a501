/*
 * Builds the Android bottom-bar root: three tabs, each a navigation page around its start page
 * (home, template list, settings) with its own icon file.
 */
using Xamarin.Forms;
using BottomBar.XamarinForms;

namespace QuaroFen.ArtemisManager.Forms.Views
{
    public class RMAndroidRootPage : BottomBarPage
    {
        public RMAndroidRootPage()
        {
            RMNavigationPage homeNavigationPage = new RMNavigationPage(new HomePage());
            RMNavigationPage templateNavigationPage = new RMNavigationPage(new QuaroFen.ArtemisManager.Forms.Views.Templates.TemplateListPage(false));
            RMNavigationPage settingsNavigationPage = new RMNavigationPage(new QuaroFen.ArtemisManager.Forms.Views.Settings.SettingsPage());

            homeNavigationPage.IconImageSource = "ic_home.png";
            templateNavigationPage.IconImageSource = "ic_folder.png";
            settingsNavigationPage.IconImageSource = "ic_settings.png";

            // Tabs appear in the order added: Home, Templates, Settings.
            Children.Add(homeNavigationPage);
            Children.Add(templateNavigationPage);
            Children.Add(settingsNavigationPage);
        }
    }
}
