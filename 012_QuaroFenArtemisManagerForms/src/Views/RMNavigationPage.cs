using Xamarin.Forms;

namespace QuaroFen.ArtemisManager.Forms.Views
{
    /// <summary>
    /// Bug in framework prevents correct initialization of BarBackgroundColor through Resources in XAML, initialize navigation page here.
    /// </summary>
    public class RMNavigationPage : NavigationPage
    {
        public RMNavigationPage(Page root) : base(root)
        {
            Init();
            // Copies the root's title and icon for containers that show them.
            Title = root.Title;
            IconImageSource = root.IconImageSource;
        }

        public RMNavigationPage()
        {
            Init();
        }

        void Init()
        {
            // Throws if Application.Current is unset or a key is missing or not a Color.
            BarBackgroundColor = (Color)Application.Current.Resources["Primary"];
            BarTextColor = (Color)Application.Current.Resources["NavigationText"];
        }
    }
}
