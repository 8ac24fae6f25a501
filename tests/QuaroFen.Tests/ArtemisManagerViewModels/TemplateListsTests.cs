/*
 * The tests check that the template list and share page view models mirror service collections
 * only between OnActivate and OnDeactivate. Two stubs stand in for the template and technician
 * services. Each exposes observable collections, completes its loads immediately and throws on
 * every other operation. Each test changes a service collection while its page is deactivated and
 * asserts the view model did not see the change. It then reactivates the page, checks that the
 * view model caught up, and removes an item to prove it is following the service live again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using QuaroFen.ArtemisManager.Models;
using QuaroFen.ArtemisManager.Portable.Interfaces;
using QuaroFen.ArtemisManager.Portable.Models;
using QuaroFen.ArtemisManager.Portable.ViewModel.Templates;
using Xunit;

namespace QuaroFen.Tests.ArtemisManagerViewModels
{
    /// <summary>
    /// The template list and the share page follow the shared services' collections only while their
    /// page is shown, and catch up when it is shown again.
    /// </summary>
    public class TemplateListsTests
    {
        /// <summary>
        /// Only the collections, the two loads and Reset work here; saving, deleting or sharing
        /// throws, so a view model that called them during activation would fail the test.
        /// </summary>
        class Templates : ITemplateManagementService
        {
            public ObservableRangeCollection<SharedTemplateInfo> SharedTemplates { get; } = new ObservableRangeCollection<SharedTemplateInfo>();
            public ObservableRangeCollection<ConfigurationCategory> ConfigurationCategories { get; } = new ObservableRangeCollection<ConfigurationCategory>();
            public ObservableRangeCollection<ConfigurationTemplateInfo> ConfigurationTemplates { get; } = new ObservableRangeCollection<ConfigurationTemplateInfo>();
            public Task LoadSharedTemplatesAsync() => Task.FromResult(true);
            public Task LoadAsync(bool forceRefresh = false) => Task.FromResult(true);
            public Task<ConfigurationCategory> SaveCategoryAsync(string category) => throw new NotSupportedException();
            public Task SaveTemplateAsync(ConfigurationTemplateInfo templateInfo) => throw new NotSupportedException();
            public Task DeleteTemplateAsync(ConfigurationTemplateInfo templateInfo) => throw new NotSupportedException();
            public Task ShareTemplateAsync(List<UserInfo> users, ConfigurationTemplateInfo templateInfo) => throw new NotSupportedException();
            public Task SaveTemplateAsync(SharedTemplateInfo templateInfo) => throw new NotSupportedException();
            public Task DeleteTemplateAsync(SharedTemplateInfo templateInfo) => throw new NotSupportedException();
            public void Reset() { }
        }

        class TechnicianList : ITechnicianManagementService
        {
            public ObservableRangeCollection<UserInfo> Technicians { get; } = new ObservableRangeCollection<UserInfo>();
            public Task LoadAsync(bool forceRefresh = false) => Task.FromResult(true);
            public Task AddAsync(Email email) => throw new NotSupportedException();
            public Task DeleteAsync(UserInfo fbUserInfo) => throw new NotSupportedException();
            public void Reset() { }
        }

        /// <summary>
        /// Every template gets the same single "Doors" category, so GroupedItems always holds
        /// exactly one group and Single() is valid in the assertions.
        /// </summary>
        static ConfigurationTemplateInfo Template(string title) =>
            new ConfigurationTemplateInfo { Title = title, Categories = new List<ConfigurationCategory> { new ConfigurationCategory { Name = "Doors" } } };

        /// <summary>
        /// The address is derived from the name, so each technician built here has a distinct email
        /// as well as a distinct name.
        /// </summary>
        static UserInfo Technician(string name) => new UserInfo(name, new Email(name + "@example.com"));

        [Fact]
        public void TheTemplateListLetsGoOfTheServiceWhileAwayAndCatchesUpOnReturn()
        {
            var service = new Templates();
            service.ConfigurationTemplates.Add(Template("Lobby"));
            var vm = new TemplateListViewModel(new RecordingNavigator(), new RecordingDialogs(), service, false);
            vm.OnActivate();

            // After deactivation the "Garage" addition must not reach the view model, which still
            // shows only "Lobby".
            vm.OnDeactivate();
            service.ConfigurationTemplates.Add(Template("Garage"));
            Assert.Equal(new[] { "Lobby" }, vm.GroupedItems.Single().Select(t => t.Title));

            // Reactivating rebuilds from the service's current list, in service order, and the
            // RemoveAt that follows checks that change tracking resumed rather than only a
            // one-time copy.
            vm.OnActivate();
            Assert.Equal(new[] { "Lobby", "Garage" }, vm.GroupedItems.Single().Select(t => t.Title));
            service.ConfigurationTemplates.RemoveAt(0);
            Assert.Equal(new[] { "Garage" }, vm.GroupedItems.Single().Select(t => t.Title));
        }

        [Fact]
        public void TheSharePageLetsGoOfTheServiceWhileAwayAndKeepsTheSelectionOnReturn()
        {
            var service = new TechnicianList();
            service.Technicians.Add(Technician("Cole"));
            var vm = new ShareTemplateViewModel(new RecordingNavigator(), new RecordingDialogs(), service, new Templates(), Template("Lobby"));
            vm.OnActivate();
            // Selection is a property of the view model's wrapper item, not of the service's
            // UserInfo.
            vm.Technicians.Single().Selected = true;

            // A deactivate and activate round trip with no change to the service list must keep
            // the wrapper and its Selected flag.
            vm.OnDeactivate();
            vm.OnActivate();
            Assert.True(vm.Technicians.Single().Selected);

            vm.OnDeactivate();
            service.Technicians.Add(Technician("Dana"));
            // While away, the new technician is not wrapped, so the view model still holds one
            // item.
            Assert.Single(vm.Technicians);

            vm.OnActivate();
            // On return both technicians appear in service order, and removing the first one from
            // the service removes its wrapper too.
            Assert.Equal(new[] { "Cole", "Dana" }, vm.Technicians.Select(t => t.UserInfo.Name));
            service.Technicians.RemoveAt(0);
            Assert.Equal(new[] { "Dana" }, vm.Technicians.Select(t => t.UserInfo.Name));
        }
    }
}
