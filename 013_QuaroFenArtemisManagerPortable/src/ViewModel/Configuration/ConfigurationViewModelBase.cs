using GalaSoft.MvvmLight.Command;
using QuaroFen.ArtemisManager.Configuration;
using QuaroFen.ArtemisManager.Mvvm;
using QuaroFen.ArtemisManager.Portable.Interfaces;
using System;

namespace QuaroFen.ArtemisManager.Portable.ViewModel.Configuration
{
    /// <summary>
    /// Base class for derived Configuration view model.
    /// </summary>
    public abstract class ConfigurationViewModelBase :
        BaseViewModel, IConfigurationViewModel
    {
        #region Private Member Variables

        /// <summary>
        /// Set by the save command and by derived classes so that the menu can mark pages with
        /// unsaved changes.
        /// </summary>
        private bool _isDirty;
        private bool _isEditable;

        private RelayCommand _saveCommand;
        private readonly INavigator _navService;

        #endregion

        #region Constructor        
        /// <summary>
        /// This Constructor accepts isEditable boolean variable upon creation.
        /// </summary>
        /// <param name="isEditable"></param>
        /// <param name="navService"></param>
        protected ConfigurationViewModelBase(bool isEditable, INavigator navService)
        {
            _isEditable = isEditable;
            _navService = navService;
        }

        #endregion

        #region Properties

        public bool IsDirty
        {
            get { return _isDirty; }
            set { Set(() => IsDirty, ref _isDirty, value); }
        }

        /// <summary>
        /// Auto-property with no change notification, so bindings do not see it when it is
        /// reassigned.
        /// </summary>
        public IReaderConfiguration ReaderConfiguration
        {
            get; set;
        }

        /// <summary>
        /// This property is used to Indicate wether the Configuration value is readonly.
        /// </summary>
        public bool IsEditable
        {
            get { return _isEditable; }
            set { Set(() => IsEditable, ref _isEditable, value); }

        }

        /// <summary>
        /// Created once and cached on first access, so every binding gets the same command
        /// instance.
        /// </summary>
        public RelayCommand SaveCommand =>
             _saveCommand ?? (_saveCommand =
                 new RelayCommand(async () =>
                 {
                     // This flips the flag instead of setting it, so two saves in a row leave
                     // IsDirty where it started.
                     IsDirty = !IsDirty;

                     // Navigation back happens after the flag changes, so listeners see the new
                     // state before the page is popped.
                     await _navService.PopAsync();
                 }));
        #endregion

    }
}
