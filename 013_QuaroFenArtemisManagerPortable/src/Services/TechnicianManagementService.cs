using System.Threading.Tasks;
using QuaroFen.ArtemisManager.Portable.Interfaces;
using QuaroFen.ArtemisManager.Portable.Models;

namespace QuaroFen.ArtemisManager.Portable.Services
{
    /// <summary>
    /// Holds the technicians the user shares templates with, for binding. Additions go to the
    /// storage backend first; the list changes only after that call succeeds.
    /// </summary>
    public class TechnicianManagementService : ITechnicianManagementService
    {
        private readonly IStorageBackendService _storageBackendService;
        private bool _loadedOnce;

        public ObservableRangeCollection<UserInfo> Technicians { get; } = new ObservableRangeCollection<UserInfo>();

        public TechnicianManagementService(IStorageBackendService backendService)
        {
            _storageBackendService = backendService;
        }

        public async Task LoadAsync(bool forceRefresh = false)
        {
            if (_loadedOnce && !forceRefresh)
                return;

            var technicians = await _storageBackendService.ReadTechniciansAsync();
            Technicians.ReplaceRange(technicians);
            _loadedOnce = true;
        }

        /// <summary>
        /// Throws TechnicianDoesNotExistException when no user has the e-mail address.
        /// </summary>
        public async Task AddAsync(Email email)
        {
            var technician = await _storageBackendService.AddTechnicianAsync(email);
            Technicians.Add(technician);
        }

        /// <summary>
        /// The storage backend keeps every technician once added, so only the list changes.
        /// </summary>
        public Task DeleteAsync(UserInfo fbUserInfo)
        {
            foreach (var technician in Technicians)
            {
                if (technician.Id == fbUserInfo.Id)
                {
                    Technicians.Remove(technician);
                    break;
                }
            }
            return Task.FromResult(true);
        }

        /// <summary>
        /// Clears local state only; nothing is deleted from the backend.
        /// </summary>
        public void Reset()
        {
            _loadedOnce = false;
            Technicians.Clear();
        }
    }
}
