/*
 * The Is methods test network, microservice and backend reachability and return a bool; the Check
 * methods return no result.
 */
using System.Threading.Tasks;

namespace QuaroFen.ArtemisManager.Portable.Interfaces
{
    public interface IConnectivityService
    {
        Task<bool> IsNetworkAvailable();

        Task<bool> IsMicroServiceReachable();

        Task<bool> IsBackendReachable();

        Task CheckMicroServiceConnectivity();

        Task CheckBackendConnectivity();
    }
}
