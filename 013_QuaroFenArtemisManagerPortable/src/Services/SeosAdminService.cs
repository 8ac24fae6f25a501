/*
 * Keeps the app's Seos admin state in step with the mobile keys API. After initialization,
 * RefreshAsync reads the endpoint info and issued keys into AppState, or clears them when the
 * device is not personalized, then refreshes the user's authorized references. A refresh runs on
 * the first call after construction, when forced, or when ForceRefresh is set, and each call
 * clears the flag.
 */
using QuaroFen.ArtemisManager.Portable.Interfaces;
using System;
using System.Threading.Tasks;
using QuaroFen.ArtemisManager.Portable.Models;
using Plugin.SeosAdmin.Abstractions;
using Plugin.Logging.Abstractions;

namespace QuaroFen.ArtemisManager.Portable.Services
{
    public class SeosAdminService : ISeosAdminService
    {
        private readonly AppState _appState;
        private readonly IMobileKeysApi _mobKeysApi;
        private readonly ILogService _logService;
        private readonly IUserManagementService _userManagementService;
        public SeosAdminService(AppState appState, ILogService logService, IUserManagementService userManagementService, IMobileKeysApi mobKeysApi)
        {
            _appState = appState;
            _mobKeysApi = mobKeysApi;
            _logService = logService;
            _userManagementService = userManagementService;
            // Makes the first RefreshAsync call do a full refresh even without forced.
            this.ForceRefresh = true;
        }

        public bool ForceRefresh { get; set; }

        public async Task InitializeAsync()
        {
            await _mobKeysApi.InitializeAsync();
        }


        public async Task RefreshAsync(bool forced = false)
        {

            // On service start or when forced, we will refresh the seos admin app info
            if (forced || ForceRefresh)
            {
                _logService.Info(nameof(SeosAdminService), "Refreshing the AAMK Seos Endpoint ..");
                if (_mobKeysApi.IsPersonalized()) {
                    await _mobKeysApi.UpdateEndpointAsync();

                    // Personalization is checked again after the endpoint update, so the state the
                    // update leaves decides whether the info is stored or cleared.
                    if (_mobKeysApi.IsPersonalized())
                    {
                        _appState.SeosAdminInfo = new SeosAdminInfo()
                        {
                            EndpointInfo = _mobKeysApi.GetEndpointInfo(),
                            IssuedKeys = _mobKeysApi.ListKeys(),
                        };
                    }
                    else
                    {
                        _appState.SeosAdminInfo = null;
                    }
                }
                else
                {
                    _appState.SeosAdminInfo = null;
                }
                _logService.Info(nameof(SeosAdminService), "Refreshing the authorized references for the user ..");
                await _userManagementService.RefreshUserInfo();
            }
            // Cleared on every call, whether or not it refreshed, so setting ForceRefresh asks for
            // exactly one more refresh.
            this.ForceRefresh = false;
        }
    }
}
