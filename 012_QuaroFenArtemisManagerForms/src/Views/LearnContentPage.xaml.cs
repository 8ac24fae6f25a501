/*
 * Code-behind for a web-content page: the constructor picks the address and hands it to a
 * LearnContentViewModel as the binding context, and the navigation handlers toggle a loading panel
 * and activity indicator around each page load.
 */
using static QuaroFen.ArtemisManager.Portable.Constants;
using QuaroFen.ArtemisManager.Portable.ViewModel;
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QuaroFen.ArtemisManager.Forms.Views
{
    public partial class LearnContentPage : BasePage
    {
        private LearnContentPage(string url)
        {
            InitializeComponent();
            var htmlSource = string.Empty;
            // A non-null url is used unchanged on Android and iOS; a null url or any other
            // platform leaves an empty string for the view model.
            if (url != null && Device.RuntimePlatform == Device.Android)
            {
                htmlSource = url;
            }
            else if (url != null && Device.RuntimePlatform == Device.iOS)
            {
                htmlSource = url;
            }
            LearnContentWebView.PropertyChanged += this.LearnContentWebView_PropertyChanged;
            BindWebViewControl(htmlSource);
        }

        private void LearnContentWebView_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
        }

        protected override void OnAppearing()
        {

        }

        private void BindWebViewControl(string url)
        {
            var learnContentViewModel = new LearnContentViewModel(url);
            BindingContext = learnContentViewModel;
        }

        private void ContentLoading(object sender, WebNavigatingEventArgs e)
        {
            // Every navigation start shows the web view and the loading panel and starts the
            // spinner.
            stkWebview.IsVisible = true;
            stkLoading.IsVisible = true;
            activityIndicator.IsRunning = true;
        }

        private void ContentLoaded(object sender, WebNavigatedEventArgs e)
        {
            // Only a successful load hides the panel; after a failed, cancelled or timed-out
            // result the spinner keeps running.
            if (e.Result == WebNavigationResult.Success)
            {
                stkWebview.IsVisible = true;
                Task.Delay(TimeSpan.FromSeconds(1)).Wait();
                stkLoading.IsVisible = false;
                activityIndicator.IsRunning = false;
            }
        }
    }
}
