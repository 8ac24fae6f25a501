/*
 * Code-behind for a popup page that only loads its XAML layout when constructed.
 */
namespace QuaroFen.ArtemisManager.Forms.Views
{
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    public partial class ActivityIndicatorPopupPage : BasePopupPage
    {
        public ActivityIndicatorPopupPage()
        {
            InitializeComponent();
        }
    }
}
