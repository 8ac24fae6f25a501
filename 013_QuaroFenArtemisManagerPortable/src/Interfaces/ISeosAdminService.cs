/*
 * Initializes and refreshes Seos admin data; ForceRefresh is a settable flag kept beside the
 * forced parameter of RefreshAsync.
 */
using System.Threading.Tasks;

using Plugin.SeosAdmin.Abstractions;
using QuaroFen.ArtemisManager.Configuration;

namespace QuaroFen.ArtemisManager.Portable.Interfaces
{
    public interface ISeosAdminService
    {
        bool ForceRefresh { get; set; }

        Task InitializeAsync();

        Task RefreshAsync(bool forced = false);
    }
}
