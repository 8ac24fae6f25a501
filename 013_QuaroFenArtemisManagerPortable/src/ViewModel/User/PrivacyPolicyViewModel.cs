/*
 * Backs a privacy policy screen that exposes HTML content loaded once from the application info, a
 * policy URL, and agree and disagree commands. Agreeing first checks network availability. Without
 * a connection it shows an alert; otherwise it stores the isFirstTime preference as true and shows
 * the login page. Disagreeing stores the preference as false and closes the application. Both
 * handlers catch any exception and report nothing.
 */
using System;
using QuaroFen.ArtemisManager.Portable.Interfaces;
using Xamarin.Forms;
using Xamarin.Essentials;
using Acr.UserDialogs;
using System.Net.NetworkInformation;
using QuaroFen.ArtemisManager.Mvvm;
using System.Net.Http;
using QuaroFen.ArtemisManager.Interfaces;
using QuaroFen.ArtemisManager.Common.Constants;
using QuaroFen.ArtemisManager.Portable.ResX;

namespace QuaroFen.ArtemisManager.Portable.ViewModel.User
{
    public class PrivacyPolicyViewModel : BaseViewModel
    {
        private readonly IApplicationManager appManager;
        private readonly IConnectivityService _connectivityService;
        private readonly IUserDialogs _userDialog;
        private readonly IApplicationInfo _applicationInfo;
        private Command _agreecommand;
        private Command _Disagreecommand;
        private string _htmlContent;
        private string _PrivacyPolicyUrl = "https://docs.example/legal/rm/en-US/EULA.html";
        private readonly IHostDeviceInfoService _deviceInfoService;

        /// <summary>
        /// This property is read-only and is filled once in the constructor, so it raises no change
        /// notification.
        /// </summary>
        public string HtmlContent
        {
            get { return _htmlContent; }
        }

        public PrivacyPolicyViewModel(IApplicationManager appManager, IHostDeviceInfoService hostDeviceInfoService, IConnectivityService connectivityService, IUserDialogs dialogService, IApplicationInfo appInfo)
        {
            this.appManager = appManager;
            _deviceInfoService = hostDeviceInfoService;
            _connectivityService = connectivityService;
            _userDialog = dialogService;
            _applicationInfo = appInfo;
            _htmlContent = _applicationInfo.PrivacyPolicyENData;
        }
        public string PrivacyPolicyUrl
        {
            get => _PrivacyPolicyUrl;
            // Set raises property-changed when the URL is assigned through this setter.
            set => Set(() => PrivacyPolicyUrl, ref _PrivacyPolicyUrl, value);
        }
        /// <summary>
        /// Both commands are created lazily and reused on later reads.
        /// </summary>
        public Command AgreeCommand => _agreecommand ??= new Command(OnAgreeClicked);

        public Command Disagreecommand => _Disagreecommand ??= new Command(OnDisagreeClicked);

        private void OnDisagreeClicked()
        {
            OnCloseClicked();           
        }
        private void OnCloseClicked()
        {
            try
            {
                // The preference is written before the close call, so it is already stored when
                // the application is asked to close.
                Preferences.Set("isFirstTime", false);
                _deviceInfoService.CloseApplication();
            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        /// This is async void, so the command cannot await it. Failures from the connectivity
        /// check, the alert or navigation end in the catch below.
        /// </summary>
        private async void OnAgreeClicked()
        { 
            try
            {
                var connectionStatus = await _connectivityService.IsNetworkAvailable();
                if (!connectionStatus)
                {
                    await _userDialog.AlertAsync(AbsOrigoString.NO_INTERNET, null, null);                    
                }
                else
                {
                    // The preference is set to true only on the connected path, and it is set
                    // before the login page is shown.
                    Preferences.Set("isFirstTime", true);
                    appManager.ShowLoginPage();                   
                }
            }
            catch (Exception e)
            {
            }
        }
    }
}
