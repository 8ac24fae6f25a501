/*
 * Holds the address for a web view on a learning-content page, set from the constructor argument.
 */
using GalaSoft.MvvmLight.Command;
using QuaroFen.ArtemisManager.Mvvm;
using QuaroFen.ArtemisManager.Portable.Helpers;
using QuaroFen.ArtemisManager.Portable.Interfaces;
using QuaroFen.ArtemisManager.Portable.Models;
using System;

namespace QuaroFen.ArtemisManager.Portable.ViewModel
{
    public class LearnContentViewModel : BaseViewModel
    {
        public RelayCommand<MenuItem> _selectLearnCommand;
        String _WebViewSource = String.Empty;
        public LearnContentViewModel(string url)
        {
            WebViewSource = url;
        }

        /// <summary>
        /// Both accessors go through private helpers that read or write _WebViewSource directly and
        /// ignore their first argument, and neither raises a change notification.
        /// </summary>
        public String WebViewSource {
            get { return GetValue(_WebViewSource); }
            set { SetValue(_WebViewSource, value); }
        }

        private void SetValue(String webViewSource, string value)
        {
            _WebViewSource = value;
        }

        private string GetValue(string webViewSource)
        {
            return _WebViewSource;
        }
    }
}
