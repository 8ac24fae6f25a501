/*
 * Declares backend calls for user accounts, configuration categories and templates, including
 * sharing templates with connected users. It also covers file upload, inspection incident
 * reporting and exception logging. All of these are asynchronous except LogUnhandledException.
 */
using QuaroFen.ArtemisManager.Portable.Models;
using QuaroFen.ArtemisManager.Portable.Models.AWS;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace QuaroFen.ArtemisManager.Portable.Interfaces
{
    public interface ITemplateApiService
    {
        Task<bool> CreateUserwithUserInfo();
        /// <summary>
        /// Users are looked up by an email string, while connections are created from an Email
        /// object.
        /// </summary>
        Task<UserDTO> GetUserByID(string email);
        Task<List<ConfigurationCategory>> GetAllCategoriesAsync();
        Task<ConfigurationCategory> CreateCategory(string categoryName);
        Task<bool> DeleteCategoryByID(string TemplateID);
        Task<UserInfo> CreateConnection(Email email);
        Task<List<UserInfo>> GetAllConnection();
        Task<ConfigurationTemplateInfo> CreateTemplates(ConfigurationTemplateInfo templateDTO);
        Task<List<ConfigurationTemplateInfo>> GetAllTemplates();
        Task<bool> DeleteTemplateByID(string TemplateID);
        /// <summary>
        /// Sharing takes the target users and one template, and returns a list of templates.
        /// </summary>
        Task<List<ConfigurationTemplateInfo>> CreateSharedTemplate(List<UserInfo> users, ConfigurationTemplateInfo templateInfo);
        Task<List<SharedTemplateInfo>> GetAllSharedTemplates();
        Task<bool> DeleteSharedTemplateByID(string TemplateID);
        /// <summary>
        /// The upload reads from the given stream and returns a string result.
        /// </summary>
        Task<string> UploadFile(Stream fileStream);
        Task<bool> SendInspectionIncidentEvent(InspectionIncidentInfo incidentInfo);
        bool LogUnhandledException(System.Exception ex);
    }
}
