/*
 * Stores and reads per-user records in a Firebase realtime database through one FirebaseClient.
 * Every public method awaits the connectivity check before it sends any request. It then builds
 * the path from a node constant and the user id, and reads, puts, posts or deletes there. Posted
 * records get a key generated by the database. The methods that save or read keyed records copy
 * that key into the object's Id, which the delete methods later need to address the record.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Firebase.Xamarin.Database;
using Firebase.Xamarin.Database.Query;
using QuaroFen.ArtemisManager.Portable.Exceptions;
using QuaroFen.ArtemisManager.Portable.Interfaces;
using QuaroFen.ArtemisManager.Portable.Models;

namespace QuaroFen.ArtemisManager.Portable.Services
{
    /// <summary>
    /// Keeps the user's technicians, categories, templates and shared templates, and the reported
    /// activity, in the Firebase realtime database. Every node is kept per user, under the user's
    /// id (the hash of the e-mail address):
    /// users/{id}/info (the user), users/{id}/technicians/{technician id}, categories/{id}/{key},
    /// templates/{id}/{key}, sharedTemplates/{recipient id}/{key}, and the activity under
    /// inspections, appliedTemplates, inspectionIncidents and firmwareUpgrades /{id}/{key}.
    /// Requests carry the user's Firebase token.
    /// </summary>
    public class FirebaseStorageBackendService : IStorageBackendService
    {
        private const string UsersNode = "users";
        private const string TechniciansNode = "technicians";
        private const string CategoriesNode = "categories";
        private const string TemplatesNode = "templates";
        private const string SharedTemplatesNode = "sharedTemplates";
        private const string InspectionsNode = "inspections";
        private const string AppliedTemplatesNode = "appliedTemplates";
        private const string InspectionIncidentsNode = "inspectionIncidents";
        private const string FirmwareUpgradesNode = "firmwareUpgrades";

        private readonly FirebaseClient _firebase;
        private readonly UserAuthenticationInfo _userInfo;
        private readonly IConnectivityService _connectivityService;

        public FirebaseStorageBackendService(string fbDbUrl, UserAuthenticationInfo userInfo, IConnectivityService connectivityService)
        {
            _userInfo = userInfo;
            _connectivityService = connectivityService;
            // The delegate reads the token from _userInfo each time it is invoked instead of
            // copying it here.
            _firebase = new FirebaseClient(fbDbUrl, () => Task.FromResult(_userInfo.FBAuthenticationToken));
        }

        /// <summary>
        /// Read on every call, so it follows whatever user _userInfo holds at that moment.
        /// </summary>
        private string UserId => _userInfo.UserInfo.Id;

        /// <summary>
        /// Gives the path {node}/{user id}. The users node does not use it, because its entries sit
        /// one level deeper under info or technicians.
        /// </summary>
        private ChildQuery UserNode(string node) => _firebase.Child(node).Child(UserId);

        /// <summary>
        /// Writes the signed-in user's entry, which technician look-ups find by e-mail address.
        /// </summary>
        public async Task BuildUserInfoAsync()
        {
            await _connectivityService.CheckBackendConnectivity();
            // Put replaces whatever is at users/{id}/info. AddTechnicianAsync, run by another
            // user, reads this path, so this user can only be added as a technician after this
            // call.
            await _firebase.Child(UsersNode).Child(UserId).Child("info").PutAsync(_userInfo.UserInfo);
        }

        public async Task<List<UserInfo>> ReadTechniciansAsync()
        {
            await _connectivityService.CheckBackendConnectivity();
            // Entries are keyed by technician id, but here the key is not copied into the objects,
            // which keep the Id stored with them.
            var technicians = await _firebase.Child(UsersNode).Child(UserId).Child(TechniciansNode).OnceAsync<UserInfo>();
            return technicians.Select(t => t.Object).ToList();
        }

        /// <summary>
        /// Throws TechnicianDoesNotExistException when no user has signed in with the address.
        /// </summary>
        public async Task<UserInfo> AddTechnicianAsync(Email email)
        {
            await _connectivityService.CheckBackendConnectivity();
            // The id is derived from the address the same way as a user's own id, so the entry is
            // reached directly without a search.
            var technicianId = UserInfo.ComputeFirebaseUserId(email);
            var technician = await _firebase.Child(UsersNode).Child(technicianId).Child("info").OnceSingleAsync<UserInfo>();
            // A missing info node comes back as null.
            if (technician == null)
            {
                throw new TechnicianDoesNotExistException();
            }
            // Put under the technician's id, so adding the same address again overwrites the entry
            // instead of adding a second one.
            await _firebase.Child(UsersNode).Child(UserId).Child(TechniciansNode).Child(technicianId).PutAsync(technician);
            return technician;
        }

        public async Task<ConfigurationCategory> SaveCategoryAsync(string category)
        {
            await _connectivityService.CheckBackendConnectivity();
            var saved = await UserNode(CategoriesNode).PostAsync(new ConfigurationCategory { Name = category });
            // The category is stored without an Id. The generated key is set only on the returned
            // object, and ReadCategoriesAsync does the same on every read.
            saved.Object.Id = saved.Key;
            return saved.Object;
        }

        public async Task<List<ConfigurationCategory>> ReadCategoriesAsync()
        {
            await _connectivityService.CheckBackendConnectivity();
            var categories = await UserNode(CategoriesNode).OnceAsync<ConfigurationCategory>();
            return categories.Select(c =>
            {
                c.Object.Id = c.Key;
                return c.Object;
            }).ToList();
        }

        public async Task<List<ConfigurationTemplateInfo>> ReadTemplatesAsync()
        {
            await _connectivityService.CheckBackendConnectivity();
            var templates = await UserNode(TemplatesNode).OnceAsync<ConfigurationTemplateInfo>();
            return templates.Select(t =>
            {
                t.Object.Id = t.Key;
                return t.Object;
            }).ToList();
        }

        public async Task<ConfigurationTemplateInfo> SaveTemplateAsync(ConfigurationTemplateInfo templateInfo)
        {
            await _connectivityService.CheckBackendConnectivity();
            // Post always creates a new key, so saving the same template twice gives two entries.
            // The caller's object is changed to carry the new key.
            var saved = await UserNode(TemplatesNode).PostAsync(templateInfo);
            templateInfo.Id = saved.Key;
            return templateInfo;
        }

        public async Task DeleteTemplateAsync(ConfigurationTemplateInfo templateItem)
        {
            await _connectivityService.CheckBackendConnectivity();
            // Needs the Id set by ReadTemplatesAsync or SaveTemplateAsync.
            await UserNode(TemplatesNode).Child(templateItem.Id).DeleteAsync();
        }

        /// <summary>
        /// Each user gets a copy of the template, marked as shared by the signed-in user.
        /// </summary>
        public async Task ShareTemplateAsync(List<UserInfo> users, ConfigurationTemplateInfo templateInfo)
        {
            // Checked once for the whole loop. If a post fails partway, recipients earlier in the
            // list keep their copy. An empty list sends nothing.
            await _connectivityService.CheckBackendConnectivity();
            foreach (var user in users)
            {
                var shared = new SharedTemplateInfo { Template = templateInfo, SharedBy = _userInfo.UserInfo };
                // Posted under the recipient's id, where the recipient's ReadSharedTemplatesAsync
                // finds it.
                await _firebase.Child(SharedTemplatesNode).Child(user.Id).PostAsync(shared);
            }
        }

        public async Task<List<SharedTemplateInfo>> ReadSharedTemplatesAsync()
        {
            await _connectivityService.CheckBackendConnectivity();
            var shared = await UserNode(SharedTemplatesNode).OnceAsync<SharedTemplateInfo>();
            return shared.Select(s =>
            {
                s.Object.Id = s.Key;
                return s.Object;
            }).ToList();
        }

        public Task<ConfigurationTemplateInfo> SaveTemplateAsync(SharedTemplateInfo templateInfo)
        {
            // Copies the inner template into the signed-in user's own templates under a new key.
            // The shared entry stays until it is deleted separately.
            return SaveTemplateAsync(templateInfo.Template);
        }

        public async Task DeleteTemplateAsync(SharedTemplateInfo templatInfo)
        {
            await _connectivityService.CheckBackendConnectivity();
            // Uses the key that ReadSharedTemplatesAsync copied into Id.
            await UserNode(SharedTemplatesNode).Child(templatInfo.Id).DeleteAsync();
        }

        public Task AddTaskAsync(AppliedTemplateInfo taskInfo) => AddTaskAsync(AppliedTemplatesNode, taskInfo);

        public Task AddTaskAsync(InspectionInfo taskInfo) => AddTaskAsync(InspectionsNode, taskInfo);

        public Task AddTaskAsync(InspectionIncidentInfo incidentInfo) => AddTaskAsync(InspectionIncidentsNode, incidentInfo);

        public Task AddTaskAsync(FirmwareUpgradeInfo upgradeInfo) => AddTaskAsync(FirmwareUpgradesNode, upgradeInfo);

        /// <summary>
        /// The overloads above differ only in the node. Every call posts a new entry, and nothing
        /// in this class reads these nodes back.
        /// </summary>
        private async Task AddTaskAsync<T>(string node, T taskInfo)
        {
            await _connectivityService.CheckBackendConnectivity();
            await UserNode(node).PostAsync(taskInfo);
        }
    }
}
