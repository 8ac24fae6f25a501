/*
 * Maps string page keys to page types and builds pages by reflection for push, modal and popup
 * navigation. Every push or pop is sent through the Navigation of CurrentPage, so the target is
 * always the top modal page, else the top of the main navigation stack, else the main page itself.
 * The key-to-type table is filled once in the constructor and only read afterwards. The
 * application's MainPage must be set before any navigation call, because CurrentPage reads it
 * without checking for null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Xamarin.Forms;
using QuaroFen.ArtemisManager.Forms.Views;
using QuaroFen.ArtemisManager.Forms.Views.Configuration.AudioVisual;
using QuaroFen.ArtemisManager.Forms.Views.Configuration.Credentials;
using QuaroFen.ArtemisManager.Forms.Views.Configuration.CustomerOptions;
using QuaroFen.ArtemisManager.Forms.Views.Configuration.ExpressMode;
using QuaroFen.ArtemisManager.Forms.Views.Configuration.BLE;
using QuaroFen.ArtemisManager.Forms.Views.Configuration.Controller;
using QuaroFen.ArtemisManager.Forms.Views.Settings;
using QuaroFen.ArtemisManager.Forms.Views.Templates;
using QuaroFen.ArtemisManager.Mvvm;
using QuaroFen.ArtemisManager.Forms.Views.User;
using QuaroFen.ArtemisManager.Forms.Views.Configuration.PivClass;
using QuaroFen.ArtemisManager.Forms.Views.Configuration.Advanced;
using QuaroFen.ArtemisManager.Forms.Views.Configuration.Keys;
using QuaroFen.ArtemisManager.Forms.Views.Configuration.CHUID;
using QuaroFen.ArtemisManager.Forms.Views.Configuration.Keypad;
using QuaroFen.ArtemisManager.Forms.Views.Configuration;
using Rg.Plugins.Popup.Services;

namespace QuaroFen.ArtemisManager.Forms.Services
{
    public class NavigationService : INavigator
    {
        /// <summary>
        /// Page key to page type; the dictionary is also the lock object used when building pages.
        /// </summary>
        readonly Dictionary<string, Type> _pagesByKey;
        /// <summary>
        /// Supplies MainPage, which CurrentPage reads on each call to find where navigation should
        /// happen.
        /// </summary>
        readonly Application _app;

        public Task PopAsync()
        {
            return CurrentPage.Navigation.PopAsync();
        }

        /// <summary>
        /// Builds a new page instance on every call; nothing is cached. An unknown key throws
        /// ArgumentException. A known key with no matching constructor throws
        /// InvalidOperationException. A registered type that is not a Page gives null.
        /// </summary>
        Page GetOrCreatePage(string pageKey, object parameter = null)
        {
            // Lookup and construction happen under the lock, so concurrent calls build their pages
            // one after another.
            lock (_pagesByKey)
            {
                if (_pagesByKey.ContainsKey(pageKey))
                {
                    var type = _pagesByKey[pageKey];
                    ConstructorInfo constructor = null;
                    object[] parameters = null;

                    // A null parameter always selects the parameterless constructor, even when the
                    // page also has a one-argument constructor.
                    if (parameter == null)
                    {
                        constructor = type
                                      .GetTypeInfo()
                                      .DeclaredConstructors
                                      .FirstOrDefault(info => !info.GetParameters().Any());
                        parameters = new object[]
                        {
                        };
                    }
                    else
                    {
                        constructor = type
                                      .GetTypeInfo()
                                      .DeclaredConstructors
                                      .FirstOrDefault(
                                          info =>
                                          {
                                              var p = info.GetParameters();
                                              // The parameter type must equal the argument's
                                              // runtime type exactly. A constructor declared for a
                                              // base class or interface does not match, so passing
                                              // a derived instance ends in
                                              // InvalidOperationException unless a constructor for
                                              // that exact type exists.
                                              return p.Count() == 1 && p[0].ParameterType == parameter.GetType();
                                          });
                        parameters = new[]
                        {
                        parameter
                        };
                    }


                    if (constructor == null)
                    {
                        throw new InvalidOperationException("No suitable constructor found for page " + pageKey);
                    }

                    var result = constructor.Invoke(parameters) as Page;
                    return result;
                }
                else
                {
                    throw new ArgumentException(
                        string.Format("No such page: {0}. Did you forget to call NavigationService.Configure?", pageKey),
                        nameof(pageKey));
                }
            }
        }

        /// <summary>
        /// When a TabbedPage is on top, the result is its selected child, so pushes go through that
        /// tab's Navigation rather than the tab container's.
        /// </summary>
        public Page CurrentPage
        {
            get
            {
                var page = new Func<Page>(() =>
                {
                    // The modal stack is checked first, so once a modal is shown, every later push
                    // or pop acts on it until it is popped.
                    var returnedPage = _app.MainPage.Navigation.ModalStack.LastOrDefault();
                    if (returnedPage != null)
                    {
                        return returnedPage;
                    }
                    // With nothing pushed, MainPage itself is used.
                    return _app.MainPage.Navigation.NavigationStack.LastOrDefault() ?? _app.MainPage;
                })();
                return page is TabbedPage tabbedPage ? tabbedPage.CurrentPage : page;
            }
        }

        public async Task PushPopupAsync(String pageKey, object parameter = null, bool animated = true)
        {
            // The built page is converted with as, so a registered type that does not derive from
            // PopupPage reaches PopupNavigation as null.
            await PopupNavigation.PushAsync(GetOrCreatePage(pageKey, parameter) as Rg.Plugins.Popup.Pages.PopupPage, animated);
        }

        public async Task PopPopupAsync(bool animated = true, bool forceHide = false)
        {
            // Acts on the popup stack, which is separate from the page stacks that CurrentPage
            // inspects.
            await PopupNavigation.PopAsync(animated);
        }

        public async Task PopToRootAsync(bool animated = true)
        {
            await CurrentPage.Navigation.PopToRootAsync();
        }

        public async Task PushModalAsync(string pageKey, object parameter = null, bool animated = true, bool wrappedInNavigation = true)
        {
            var page = GetOrCreatePage(pageKey, parameter);
            // When wrapped, the modal gets an RMNavigationPage as its root. Because CurrentPage
            // returns the top modal page, later PushAsync calls go through that wrapper's
            // Navigation.
            if (wrappedInNavigation)
            {
                var navPage = new RMNavigationPage(page);
                await CurrentPage.Navigation.PushModalAsync(navPage, animated);
            }
            else
            {
                await CurrentPage.Navigation.PushModalAsync(page, animated);
            }
        }

        public async Task PopModalAsync(bool animated = true)
        {
            await CurrentPage.Navigation.PopModalAsync(animated);
        }

        public Task PushAsync(string pageKey)
        {
            // Passes a null parameter, so the page is built with its parameterless constructor.
            return PushAsync(pageKey, null);
        }

        public Task PushAsync(string pageKey, object parameter)
        {
            var page = GetOrCreatePage(pageKey, parameter);
            return CurrentPage.Navigation.PushAsync(page);
        }

        public NavigationService(Application app)
        {
            _app = app;
            // Keys are added with Add, so a duplicate key throws ArgumentException while the
            // service is being constructed. The manage-readers key is resolved once here from
            // Device.RuntimePlatform: on "Android" it maps to the Android-specific page type, and
            // on any other platform to the common one.
            _pagesByKey = new Dictionary<string, Type>
            {
                {ViewModels.PageKeys.BuildTemplatePageKey, typeof(BuildTemplatePage)},
                {ViewModels.PageKeys.SaveTemplatePageKey, typeof(SaveTemplatePage)},
                {ViewModels.PageKeys.SaveCategoryPageKey, typeof(SaveCategoryPage)},
                {ViewModels.PageKeys.CategoryListPageKey, typeof(CategoryListPage)},
                {ViewModels.PageKeys.TemplatePageKey, typeof(TemplatePage)},
                {ViewModels.PageKeys.TemplateListPageKey, typeof(TemplateListPage)},
                {ViewModels.PageKeys.ShareTemplatePageKey, typeof(ShareTemplatePage)},
                {ViewModels.PageKeys.SharedTemplatePageKey, typeof(SharedTemplatePage)},
                {ViewModels.PageKeys.TemplateOptionPopupPageKey, typeof(TemplateOptionPopupPage)},

                {ViewModels.PageKeys.KeyInvitationCodePageKey, typeof(InvitationCodePage)},
                {ViewModels.PageKeys.AboutPageKey, typeof(AboutPage)},
                {ViewModels.PageKeys.AuthorizedKeysPageKey, typeof(AuthorizedKeysPage)},

                {ViewModels.PageKeys.ApplyConfigurationTemplatePageKey, typeof(ApplyConfigurationTemplatePage)},
                {ViewModels.PageKeys.ChangeBLEDeviceNamePageKey, typeof(ChangeBleDeviceNamePage)},
                {ViewModels.PageKeys.TagReaderPageKey, typeof(TagReaderPage)},

                //AudioVisual
                {ViewModels.PageKeys.LedIdleColorPageKey, typeof(LedIdleColorPage)},
                {ViewModels.PageKeys.CredentialReadPageKey, typeof(CredentialReadPage)},

                //CustomerOptions
                {ViewModels.PageKeys.CSNOutputConfigurationPageKey, typeof(CSNOutputConfigurationPage)},
                {ViewModels.PageKeys.IntelligentPowerManagementPageKey, typeof(IntelligentPowerManagementPage)},
                {ViewModels.PageKeys.VelocityCheckPageKey, typeof(VelocityCheckPage)},
                {ViewModels.PageKeys.MetalTuningPageKey, typeof(MetalTuningPage) },

                //ExpressMode
                {ViewModels.PageKeys.ECPMFAPageKey, typeof(ECPMFAPage) },
                {ViewModels.PageKeys.ECPTCIValuePageKey, typeof(ECPTCIValuePage) },
                {ViewModels.PageKeys.ECPTCIPopupPageKey, typeof(ECPTCIPopupPage) },
                {ViewModels.PageKeys.ECPModePageKey, typeof(ECPModePage) },

                //Credentials
                {ViewModels.PageKeys.ELBETOMobileAccessPageKey, typeof(ELBETOMobileAccessPage) },

                //Keys
                {ViewModels.PageKeys.KeysPageKey, typeof(KeysPage) },

                //BLE
                {ViewModels.PageKeys.ApplicationBrandPageKey, typeof(ApplicationBrandPage) },
                {ViewModels.PageKeys.OperationalSettingsPageKey, typeof(OperationalSettingsPage) },

                //Common
                {ViewModels.PageKeys.AudioVisualListPageKey, typeof(AudioVisualListPage)},
                {ViewModels.PageKeys.OptionalSettingsListPageKey, typeof(OptionalSettingsList)},
                {ViewModels.PageKeys.ReaderFwUpgradePageKey, typeof(ReaderFwUpgradePage)},
                {ViewModels.PageKeys.BasicInspectionReportPageKey, typeof(BasicInspectionReportPage)},
                {ViewModels.PageKeys.LocateDevicePageKey, typeof(LocateDevicePage)},
                {ViewModels.PageKeys.ConfigurationInspectionListPageKey, typeof(ConfigurationInspectionListPage)},

                // User
                {ViewModels.PageKeys.ForgotPasswordPageKey, typeof(ForgotPasswordPage)},
                {ViewModels.PageKeys.RegistrationPageKey, typeof(RegistrationPage)},
                {ViewModels.PageKeys.LicensePageKey, typeof(LicensePage)},
                {ViewModels.PageKeys.ChangePasswordPageKey, typeof(ChangePasswordPage)},
                {ViewModels.PageKeys.UserValidationPageKey, typeof(UserValidationPage)},
                {ViewModels.PageKeys.UpdateProfilePageKey, typeof(UpdateProfilePage)},
                {ViewModels.PageKeys.LoginPageKey, typeof(LoginPage)},
                {ViewModels.PageKeys.DCIDListPageKey, typeof(DCIDListPage)},
                {ViewModels.PageKeys.ApplyDCIDPopupPageKey, typeof(ApplyDCIDPopupPage)},
                {ViewModels.PageKeys.InspectionPopupPageKey,typeof(InspectionPopupPage) },
                {ViewModels.PageKeys.FirmwareVersionsPageKey,typeof(FirmwareVersionPage)},
                {ViewModels.PageKeys.DetailInspectionPopupPageKey,typeof(DetailInspectionPopupPage)},
                {ViewModels.PageKeys.AddNewTechnicianPopupPageKey,typeof(AddNewTechnicianPopupPage)},

                {ViewModels.PageKeys.ManagerBLEReadersPageKey,Xamarin.Forms.Device.RuntimePlatform =="Android"? typeof(ManageBLEReadersPageAndroid) : typeof(ManageBLEReadersPage)},
				{ViewModels.PageKeys.ActivityIndicatorPopupPageKey, typeof(ActivityIndicatorPopupPage) },
            {ViewModels.PageKeys.IncidentIdPopupPageKey,typeof(IncidentIdPopupPage)},

            {ViewModels.PageKeys.HostProtocolPageKey,typeof(HostProtocolPage)},
             {ViewModels.PageKeys.LearnContentPageKey,typeof(LearnContentPage)},

            // Configuration
            {ViewModels.PageKeys.KeypadPageKey,typeof(KeypadPage)},
            {ViewModels.PageKeys.PivClassBLEPageKey,typeof(PivClassBLEPage)},
            {ViewModels.PageKeys.EMProximityOutputConfigurationPageKey, typeof(EMProximityOutputConfigurationPage) },
            {ViewModels.PageKeys.CHUIDConfigPageKey, typeof(ChuidConfigPage) },
            {ViewModels.PageKeys.PrivacyPolicyPageKey,typeof(PrivacyPolicyPage) },
            {ViewModels.PageKeys.FirmwareDownloadPopupPageKey,typeof(FirmwareDownloadPopupPage) },
            };
        }
    }
}
