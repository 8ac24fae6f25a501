/*
 * Base for content pages. It sets a platform-specific background from application resources and
 * forwards appearing, disappearing and back-button events to the view model in BindingContext.
 * Disposing the page disposes that view model once. A static helper opens the page for a tapped
 * configuration row through the navigator.
 */
using System;
using System.Threading.Tasks;
using QuaroFen.ArtemisManager.Mvvm;
using QuaroFen.ArtemisManager.Portable.Models;
using Xamarin.Forms;

namespace QuaroFen.ArtemisManager.Forms.Views
{
    public abstract class BasePage : ContentPage, IPage, IDisposable
    {
        bool _isDisposed;

        public BasePage()
        {
            // On platforms other than iOS and Android, the default background is kept. The
            // resource keys must exist in Application.Current.Resources.
            switch (Device.RuntimePlatform)
            {
                case Device.iOS:
                    BackgroundColor = (Color)Application.Current.Resources["WindowBackgroundforiOS"];
                    break;
                case Device.Android:
                    BackgroundColor = (Color)Application.Current.Resources["WindowBackgroundforAndroid"];
                    break;
            }
        }

        /// <summary>
        /// Opens the editor of a tapped configuration row with its view model; rows that do not
        /// apply stay closed.
        /// </summary>
        protected static async Task OpenApplicableItemAsync(object sender, ItemTappedEventArgs e)
        {
            // The tapped item must be a ConfigurationInformationItem. The selection is cleared
            // even for rows that do not apply, so the same row can be tapped again. PageParameter
            // is used to pick the target page's constructor by its exact runtime type.
            var item = (ConfigurationInformationItem)e.Item;
            ((ListView)sender).SelectedItem = null;
            if (item.IsApplicable)
            {
                await IoC.Get<INavigator>().PushAsync(item.PageKey, item.PageParameter);
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            if (BindingContext is IViewModel vm)
            {
                vm.OnDeactivate();
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (BindingContext is IViewModel vm)
            {
                vm.OnActivate();
            }
        }

        protected override bool OnBackButtonPressed()
        {
            // The view model's result decides the outcome; true means the back press is handled
            // and back navigation is stopped.
            if (BindingContext is IViewModel viewModel)
            {
                return viewModel.OnBack();
            }
            // With no view model, true is returned, so the hardware back button does nothing on
            // such pages.
            return true;
        }

        /// <summary>
        /// Repeated calls do nothing after the first. A BindingContext that is not an IViewModel is
        /// left alone.
        /// </summary>
        public virtual void Dispose()
        {
            if (_isDisposed)
            {
                return;
            }

            if (BindingContext != null)
            {
                (BindingContext as IViewModel)?.Dispose();
            }

            _isDisposed = true;
        }
    }
}
