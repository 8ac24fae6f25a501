/*
 * Backend storage for user info, technicians, categories and templates, plus task records.
 * Templates come in two kinds: SaveTemplateAsync and DeleteTemplateAsync are overloaded for owned
 * ConfigurationTemplateInfo and for SharedTemplateInfo, and saving a shared one returns a
 * ConfigurationTemplateInfo. AddTaskAsync is overloaded once per record type: applied template,
 * inspection, incident and firmware upgrade. BuildUserInfoAsync returns no value.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using QuaroFen.ArtemisManager.Portable.Models;
using QuaroFen.ArtemisManager.SupplyChain;

namespace QuaroFen.ArtemisManager.Portable.Interfaces
{
    public interface IStorageBackendService
    {
        Task BuildUserInfoAsync();
        Task<List<UserInfo>> ReadTechniciansAsync();


        Task<UserInfo> AddTechnicianAsync(Email email);

        Task DeleteTemplateAsync(ConfigurationTemplateInfo templateItem);


        Task<ConfigurationCategory> SaveCategoryAsync(string category);


        Task<List<ConfigurationCategory>> ReadCategoriesAsync();

        Task<List<ConfigurationTemplateInfo>> ReadTemplatesAsync();

        Task<ConfigurationTemplateInfo> SaveTemplateAsync(ConfigurationTemplateInfo templateInfo);

        Task ShareTemplateAsync(List<UserInfo> users, ConfigurationTemplateInfo templateInfo);


        Task<List<SharedTemplateInfo>> ReadSharedTemplatesAsync();




        Task<ConfigurationTemplateInfo> SaveTemplateAsync(SharedTemplateInfo templateInfo);

        Task DeleteTemplateAsync(SharedTemplateInfo templatInfo);


        Task AddTaskAsync(AppliedTemplateInfo taskInfo);

        Task AddTaskAsync(InspectionInfo taskInfo);

        Task AddTaskAsync(InspectionIncidentInfo incidentInfo);

        Task AddTaskAsync(FirmwareUpgradeInfo upgradeInfo);

    }
}
