/*
 * Exposes technicians as an observable collection for binding, with load (optionally forced), add,
 * delete and a synchronous Reset.
 */
using QuaroFen.ArtemisManager.Portable.Models;
using System.Threading.Tasks;


namespace QuaroFen.ArtemisManager.Portable.Interfaces
{
    public interface ITechnicianManagementService
    {
        ObservableRangeCollection<UserInfo> Technicians { get; }

        Task LoadAsync(bool forceRefresh = false);

        Task AddAsync(Email email);

        Task DeleteAsync(UserInfo fbUserInfo);

        void Reset();
    }
}
