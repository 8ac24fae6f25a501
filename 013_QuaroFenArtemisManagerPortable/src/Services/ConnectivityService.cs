/*
 * Checks that the device has a network and that the micro-service or backend host answers on port
 * 443, turning each failure into a specific exception. The Check methods test the network first,
 * so a missing network reports NetworkNotAvailableException rather than an unreachable host.
 */
using QuaroFen.ArtemisManager.Portable.Exceptions;
using Plugin.Connectivity.Abstractions;
using System;
using System.Threading.Tasks;
using QuaroFen.ArtemisManager.Portable.Interfaces;

namespace QuaroFen.ArtemisManager.Portable.Services
{
    public class ConnectivityService: IConnectivityService
    {
        protected readonly IConnectivity _connectivity;
        protected readonly string _microServiceUrl;
        protected readonly string _backendUrl;

        public ConnectivityService(IConnectivity connectivity, string microServiceUrl, string backendUrl)
        {
            _connectivity = connectivity;
            _microServiceUrl = microServiceUrl;
            _backendUrl = backendUrl;
        }

        public async Task CheckMicroServiceConnectivity()
        {
            if (!(await IsNetworkAvailable())) throw new NetworkNotAvailableException();
            if (!(await IsMicroServiceReachable())) throw new MicroServiceNotReachableException();
        }

        public async Task CheckBackendConnectivity()
        {
            if (!(await IsNetworkAvailable())) throw new NetworkNotAvailableException();
            if (!(await IsBackendReachable())) throw new BackendNotReachableException();
        }

        public Task<bool> IsBackendReachable()
        {
            if (!_backendUrl.Contains("localhost"))
            {
                string host = _backendUrl.Replace("https://", string.Empty);
                host = host.TrimEnd('/');
                return _connectivity.IsRemoteReachable(host, 443, 5000);
            } else
            {
                return Task.FromResult(true);
            }
        }

        public Task<bool> IsMicroServiceReachable()
        {
            // Uses the same localhost shortcut and host derivation as IsBackendReachable, applied
            // to the micro-service URL.
            if (!_microServiceUrl.Contains("localhost"))
            {
                string host = _microServiceUrl.Replace("https://", string.Empty);
                host = host.TrimEnd('/');
                return _connectivity.IsRemoteReachable(host, 443, 5000);
            } else
            {
                return Task.FromResult(true);
            }            
        }

        public Task<bool> IsNetworkAvailable()
        {
            return Task.FromResult(_connectivity.IsConnected);
        }
    }
}
