/*
 * Exposes shared templates, categories and owned templates as observable collections for binding,
 * with methods that load, save, delete and share them. Save and delete are overloaded for owned
 * and shared templates with the same signatures as IStorageBackendService, but here they return no
 * value. SaveCategoryAsync returns the saved category. Reset is synchronous.
 */
using System.Threading.Tasks;

using QuaroFen.ArtemisManager.Configuration;
using QuaroFen.ArtemisManager.Portable.Models;
using QuaroFen.ArtemisManager.SupplyChain;
using System.Collections.Generic;


namespace QuaroFen.ArtemisManager.Portable.Interfaces
{
    public interface ITemplateManagementService
    {
        ObservableRangeCollection<SharedTemplateInfo> SharedTemplates { get; }
        ObservableRangeCollection<ConfigurationCategory> ConfigurationCategories { get; }
        ObservableRangeCollection<ConfigurationTemplateInfo> ConfigurationTemplates { get; }



        Task LoadSharedTemplatesAsync();


        Task LoadAsync(bool forceRefresh = false);

        Task<ConfigurationCategory> SaveCategoryAsync(string category);







        Task SaveTemplateAsync(ConfigurationTemplateInfo templateInfo);

        Task DeleteTemplateAsync(ConfigurationTemplateInfo templateInfo);
        Task ShareTemplateAsync(List<UserInfo> users, ConfigurationTemplateInfo templateInfo);


        Task SaveTemplateAsync(SharedTemplateInfo templateInfo);

        Task DeleteTemplateAsync(SharedTemplateInfo templateInfo);





        void Reset();
    }
}
