// Stand-in for the mobile-keys API of the Plugin.SeosAdmin SDK: the phone's Seos endpoint, which
// is personalised with an invitation code and then holds the Seos admin keys issued to it.
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Plugin.SeosAdmin.Abstractions
{
    public interface IMobileKeysApi
    {
        Task InitializeAsync();
        bool IsPersonalized();
        Task SecureEndpointAsync(string invitationCode);
        Task UpdateEndpointAsync();
        EndpointInfo GetEndpointInfo();
        List<SeosAdminKeyInfo> ListKeys();
    }
}
