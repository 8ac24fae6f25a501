/*
 * Shows a popup list with one menu item per key of the UUID base mapping. Picking an item sends
 * that key through the messenger under the caller's token and then closes the popup. Closing
 * without picking sends nothing.
 */
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Messaging;
using QuaroFen.ArtemisManager.BleModule;
using QuaroFen.ArtemisManager.Mvvm;
using QuaroFen.ArtemisManager.Portable.Models;

namespace QuaroFen.ArtemisManager.Portable.ViewModel.Configuration.BLE
{
    public class ApplicationBrandViewModel : BaseViewModel
    {
        #region Properties

        public ObservableRangeCollection<MenuItem> ApplicationBrand { get; } = new ObservableRangeCollection<MenuItem>();

        #endregion

        #region Fields

        AsyncRelayCommand<string> _selectedUUIDBaseCommand;
        AsyncRelayCommand _closeCommand;
        readonly INavigator _navService;
        readonly IMessenger _messenger;
        /// <summary>
        /// Scopes the sent message, so only recipients registered with this same token get the
        /// chosen key.
        /// </summary>
        readonly string _messengerToken;

        #endregion

        #region Constructors

        public ApplicationBrandViewModel(INavigator navService, IMessenger messenger, string messengerToken)
        {
            _navService = navService;
            _messenger = messenger;

            foreach (var ub in ConfigurationParameters.UUIDBASE_MAPPING)
            {
                // Reading the property here creates the command on first access, so every item
                // shares that one instance.
                ApplicationBrand.Add(new MenuItem(ub.Key, string.Empty, SelectedUUIDBaseCommand, ub.Key, null, "ic_chevron_right.png"));
            }

            _messengerToken = messengerToken;
        }

        #endregion

        #region Commands

        private async Task SelectedUUIDBase(string uuidBase)
        {
            // The key is sent before the popup is popped, so listeners get it while the popup is
            // still open.
            _messenger.Send<string>(uuidBase, _messengerToken);
            await _navService.PopPopupAsync(true);
        }

        public AsyncRelayCommand<string> SelectedUUIDBaseCommand =>
            _selectedUUIDBaseCommand ?? (_selectedUUIDBaseCommand = new AsyncRelayCommand<string>(uuidBase => SelectedUUIDBase(uuidBase)));

        /// <summary>
        /// Dismisses the popup without sending, so listeners get no value.
        /// </summary>
        public AsyncRelayCommand CloseCommand =>
            _closeCommand ?? (_closeCommand = new AsyncRelayCommand(() => _navService.PopPopupAsync(true)));

        #endregion
    }
}
