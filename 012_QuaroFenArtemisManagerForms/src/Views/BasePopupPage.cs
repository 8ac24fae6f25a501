/*
 * Popup base page that hands page lifecycle events to the bound view model: appearing calls
 * OnActivate, disappearing calls OnDeactivate, the back button defers to OnBack, and Dispose
 * disposes the view model. Background taps are refused while a BaseViewModel reports busy. The
 * constructor gives each popup a centered scale animation that runs over 900 ms on entry and
 * shrinks to 0.7 on exit.
 */
using QuaroFen.ArtemisManager.Mvvm;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Animations.Base;
using Rg.Plugins.Popup.Enums;
using Rg.Plugins.Popup.Interfaces.Animations;
using Rg.Plugins.Popup.Pages;
using System;

namespace QuaroFen.ArtemisManager.Forms.Views
{
    public class BasePopupPage : PopupPage, IPage, IDisposable
    {
        private bool _isDisposed = false;

        public BasePopupPage()
        {
            Animation = new ScaleAnimation
            {
                DurationIn = 900,
                PositionIn = MoveAnimationOptions.Center, 
                PositionOut = MoveAnimationOptions.Center,
                ScaleIn = 1.0,
                ScaleOut = 0.7, 
            };
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            (BindingContext as IViewModel)?.OnDeactivate();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            (BindingContext as IViewModel)?.OnActivate();
        }

        protected override bool OnBackButtonPressed()
        {
            // When the binding context is not an IViewModel, the result falls back to true.
            return (BindingContext as IViewModel)?.OnBack() ?? true;    
        }

        protected override bool OnBackgroundClicked()
        {
            // A busy view model makes this return false, which keeps the popup open during a
            // running operation instead of letting a background tap close it.
            if ((BindingContext as BaseViewModel)?.IsBusy == true)
            {
                return false;
            }

            return base.OnBackgroundClicked();
        }

        public virtual void Dispose()
        {
            // Guard so that repeated Dispose calls dispose the view model at most once.
            if (_isDisposed)
            {
                return;
            }

            (BindingContext as IViewModel)?.Dispose();
            _isDisposed = true;
        }
    }
}
