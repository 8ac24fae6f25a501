/*
 * Keeps in-memory observable lists of configuration categories, the user's templates and templates
 * shared with the user, mirrored from a storage backend. Each mutating method first awaits the
 * backend call and only then changes the matching collection, so an exception from the backend
 * leaves the list untouched. LoadAsync reads categories before templates and skips templates when
 * no category exists. A flag makes it run only once until Reset or forceRefresh. Accepting a
 * shared template saves it as the user's own template, with its category resolved locally, and
 * only then deletes the shared copy.
 */
using System;
using System.Linq;
using Akavache;
using System.Threading.Tasks;
using QuaroFen.ArtemisManager.Portable.Models;
using QuaroFen.ArtemisManager.Portable.Interfaces;
using System.Collections.Generic;
using QuaroFen.ArtemisManager.Extensions;

namespace QuaroFen.ArtemisManager.Portable.Services
{
    public class TemplateManagementService : ITemplateManagementService
    {
        private readonly IStorageBackendService _storageBackendService;
        /// <summary>
        /// Set by LoadAsync in its finally block and cleared only by Reset; while true, LoadAsync
        /// without forceRefresh returns at once.
        /// </summary>
        private bool _loadedOnce;

        public ObservableRangeCollection<ConfigurationCategory> ConfigurationCategories { get; } = new ObservableRangeCollection<ConfigurationCategory>();

        public ObservableRangeCollection<ConfigurationTemplateInfo> ConfigurationTemplates { get; } = new ObservableRangeCollection<ConfigurationTemplateInfo>();

        public ObservableRangeCollection<SharedTemplateInfo> SharedTemplates { get; } = new ObservableRangeCollection<SharedTemplateInfo>();

        public TemplateManagementService(IStorageBackendService backendService)
        {
            _storageBackendService = backendService;
        }

        /// <summary>
        /// Clearing the flag makes the next LoadAsync read everything from the backend again.
        /// </summary>
        public void Reset()
        {
            _loadedOnce = false;

            ConfigurationCategories.Clear();
            ConfigurationTemplates.Clear();
            SharedTemplates.Clear();
        }

        public Task ShareTemplateAsync(List<UserInfo> users, ConfigurationTemplateInfo templateInfo)
        {
            return _storageBackendService.ShareTemplateAsync(users, templateInfo);
        }

        public async Task DeleteTemplateAsync(ConfigurationTemplateInfo templateItem)
        {
            await _storageBackendService.DeleteTemplateAsync(templateItem);
            // ObservableCollection.Remove leaves the list unchanged if the item is not in it.
            ConfigurationTemplates.Remove(templateItem);
        }

        public async Task DeleteTemplateAsync(SharedTemplateInfo templateInfo)
        {
            await _storageBackendService.DeleteTemplateAsync(templateInfo);
            // Matches by Id rather than by instance; the break is required because removing from a
            // collection during foreach would throw on the next iteration.
            foreach(var t in SharedTemplates)
            {
                if (t.Id == templateInfo.Id)
                {
                    SharedTemplates.Remove(t);
                    break;
                }
            }
        }

        public async Task<ConfigurationCategory> SaveCategoryAsync(string category)
        {
            var configCategory = await _storageBackendService.SaveCategoryAsync(category);
            ConfigurationCategories.Add(configCategory);
            return configCategory;
        }

        public async Task ReadCategoriesFromFirebaseAsync()
        {
            var result = await _storageBackendService.ReadCategoriesAsync();
            // AddRange appends without clearing, so calling this outside LoadAsync, which clears
            // first, would duplicate entries.
            ConfigurationCategories.AddRange(result);
        }

        public async Task ReadTemplatesFromFirebaseAsync()
        {
            var templateResult = await _storageBackendService.ReadTemplatesAsync();
            // Categories are built on each template before it is added, so observers never see a
            // template without them.
            templateResult.ForEach(t => t.BuildConfigurationCategory());
            ConfigurationTemplates.AddRange(templateResult);
        }

        public async Task SaveTemplateAsync(ConfigurationTemplateInfo templateInfo)
        {
            // The object the backend returns replaces the argument, and that returned object is
            // what gets added to ConfigurationTemplates.
            templateInfo = await _storageBackendService.SaveTemplateAsync(templateInfo);
            templateInfo.BuildConfigurationCategory();
            ConfigurationTemplates.Add(templateInfo);
        }

        public async Task SaveTemplateAsync(SharedTemplateInfo sharedTemplateInfo)
        {
            var templateInfo = sharedTemplateInfo.Template;

            // check for inherited category
            ConfigurationCategory category = null;
            // Expects the shared template to carry at least one category; only the first one's
            // name is used.
            var categoryName = templateInfo.Categories.FirstOrDefault().Name;
            foreach (var c in ConfigurationCategories)
            {
                // Exact, case-sensitive name comparison against categories already loaded.
                if (c.Name == categoryName)
                {
                    category = c;
                    break;
                }
            }

            if (category == null)
            {
                // SaveCategoryAsync also adds the new category to ConfigurationCategories, so a
                // later shared template with the same name reuses it.
                category = await SaveCategoryAsync(categoryName);
            }

            // Any other categories on the shared template are dropped in favour of the single
            // local one.
            templateInfo.Categories = new List<ConfigurationCategory> { category };

            templateInfo = await _storageBackendService.SaveTemplateAsync(templateInfo);
            templateInfo.BuildConfigurationCategory();
            ConfigurationTemplates.Add(templateInfo);

            // Runs only after the save succeeds, so a failed save leaves the shared template in
            // place.
            await DeleteTemplateAsync(sharedTemplateInfo);
        }

        public async Task LoadAsync(bool forceRefresh = false)
        {
            // The forceRefresh parameter bypasses the once-only guard.
            if (_loadedOnce && !forceRefresh)
                return;

            try
            {

                ConfigurationTemplates.Clear();
                ConfigurationCategories.Clear();

                // Categories must be read first because the check below depends on their count.
                await ReadCategoriesFromFirebaseAsync();

                // Don't proceed to load templates if there are no categories since categories are
                // the top level node
                if (ConfigurationCategories.Count == 0)
                    return;

                await ReadTemplatesFromFirebaseAsync();
            }
            finally
            {
                // Runs even when a read throws or the early return is taken, so a failed load is
                // not retried without forceRefresh or Reset.
                _loadedOnce = true;
            }
        }

        public async Task LoadSharedTemplatesAsync()
        {
            // Cleared before the try block, so if the read fails the catch swallows the exception
            // and SharedTemplates stays empty.
            SharedTemplates.Clear();

            try
            {
                var templateResult = await _storageBackendService.ReadSharedTemplatesAsync();

                templateResult.ForEach(s => s.Template.BuildConfigurationCategory());
                SharedTemplates.AddRange(templateResult);
            }
            catch (Exception)
            {
            }
        }
    }
}
