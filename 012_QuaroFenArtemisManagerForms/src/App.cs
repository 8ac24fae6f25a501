/*
 * Sets up the Xamarin.Forms application and switches its root page. The constructor sets
 * camel-case, indented JSON defaults, builds the container, registers this App as both application
 * manager and navigator host, shrinks resources on small screens, prepares styles, starts app
 * insights and finally picks the first page. The Show methods and Logout each replace MainPage
 * outright. OnStart starts App Center and sends startup analytics.
 */
using FormsToolkit;
using System;
using System.Collections.Generic;
using QuaroFen.ArtemisManager.Forms.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.BLE.Abstractions.Contracts;
using Plugin.BLE.Abstractions.Exceptions;
using QuaroFen.ArtemisManager.Forms.Views.User;
using Plugin.SeosAdmin.Abstractions;
using Plugin.Geolocator.Abstractions;
using Plugin.Geolocator;
using Plugin.AppInsights.Abstractions;
using QuaroFen.ArtemisManager.Portable.Interfaces;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Xamarin.Essentials;
using Microsoft.AppCenter.Crashes;
using QuaroFen.ArtemisManager.Mvvm;
using QuaroFen.ArtemisManager.Interfaces;
using QuaroFen.ArtemisManager.Forms.Views;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace QuaroFen.ArtemisManager.Forms
{
    public partial class App : Application, IApplicationManager
    {
        public App()
        {
            InitializeComponent();

            // global json settings
            JsonConvert.DefaultSettings = () => new JsonSerializerSettings
            {
                Formatting = Formatting.Indented,
                ContractResolver = new CamelCasePropertyNamesContractResolver(),
            };

            Container.Build();

            // Both factories capture this instance, so later lookups of the manager or navigator
            // act on the running App.
            IoC.RegisterIfNotPresent<IApplicationManager>(() => this);
            IoC.RegisterIfNotPresent<INavigator>(() => new NavigationService(this));

            // update the static resources base on device's screen size
            if (IoC.Get<IHostDeviceInfoService>().ScreenSizeInInches < 6)
            {
                // The cut-off is under 6 inches: a 5.5-inch screen takes this branch, a 6.0-inch
                // one does not.
                Views.Helpers.StaticResource.UpdateForScreensLessThan7();
            }

            Styles.PrepareGlobalStyles();
            IoC.Get<IAppInsights>().Start();
            // Called last so that services, resources and styles are ready before any page is
            // built.
            ShowPrivacyScreen();
        }


        public void ShowPrivacyScreen()
        {
            // A missing key reads as false, so a fresh install shows the privacy policy; only a
            // stored true goes to login.
            if (Preferences.Get("isFirstTime", false))
            {
                MainPage = new RMNavigationPage(new LoginPage());
            }
            else
            {
                // show first launch screen
                MainPage = new RMNavigationPage(new PrivacyPolicyPage());
            }
        }

        public void ShowMainPage()
        {
            // The tabbed root is not wrapped in a navigation page, unlike the login and privacy
            // pages.
            MainPage = new RMTabbedRootPage();
        }

        public void ShowLoginPage()
        {
            MainPage = new RMNavigationPage(new LoginPage());
        }

        public void Logout()
        {
            // Only swaps the root page; nothing else is reset here.
            ShowLoginPage();
        }

        protected override void OnStart()
        {
            base.OnStart();
            AppCenter.Start($"ios=<app-center-ios-secret>;android=<app-center-android-secret>;{typeof(Analytics)}", typeof(Crashes));
            IoC.Get<IAppInsights>().ReportEvent("app_started");

            var analyticsService = IoC.Get<IMixPanelApi>();
            var appSettingsService = IoC.Get<IAppSettingsService>();
            // Cleared first so only the two properties below stay registered for this session.
            analyticsService.ClearMixPanel_SuperProperties();

            analyticsService.RegisterSuperProperties(new Dictionary<string, string>
                {
                    { "App Name", AppInfo.Name },
                    { "Environment", appSettingsService.BackEndType.ToString()}
                });

            // ChargeLevel is a fraction that is scaled and truncated, so 0.876 is sent as 87.
            analyticsService.Track("app_started", new Dictionary<string, string>
            {
                { "Battery Percentage", ((int)(Battery.ChargeLevel*100)).ToString() }
            });
        }
    }
}
