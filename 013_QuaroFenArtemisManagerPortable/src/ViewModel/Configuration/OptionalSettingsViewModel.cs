/*
 * Builds the optional-settings list at construction, choosing from the reader's core board
 * revision whether Metal Tuning is included. Its close command derives IsDirty from the items and
 * then navigates back.
 */
using QuaroFen.ArtemisManager.Models;
using QuaroFen.ArtemisManager.Mvvm;
using QuaroFen.ArtemisManager.Portable.Interfaces;
using QuaroFen.ArtemisManager.Portable.Models;
using System;
using System.Collections.Generic;

namespace QuaroFen.ArtemisManager.Portable.ViewModel.Configuration
{
    public partial class OptionalSettingsViewModel : ConfigurationViewModelBase
    {
        private AsyncRelayCommand _closeCommand;
        /// <summary>
        /// The base class keeps its navigator private, so this class stores its own reference for
        /// CloseCommand.
        /// </summary>
        private readonly INavigator _navService;

        public OptionalSettingsViewModel(bool isEditable, INavigator navService, Dictionary<string, IConfigurationViewModel> dic, DeviceContext deviceContext)
            : base(isEditable, navService)
        {
            OptionalSettingsItems.Clear();
            _navService = navService;
            // Without core board info, the list is loaded with Metal Tuning. A RevF board loads it
            // without Metal Tuning and Rev_L loads it with it. Any other revision leaves
            // OptionalSettingsItems empty.
            if (deviceContext.ReaderInfo.HardwareInfo.CoreBoardInfo != null)
            {
                //rev F
                if (deviceContext.ReaderInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == QuaroFen.Asn1.Messaging.Artemis.CoreBoardRev.EnumType.RevF)
                {
                    ConfigurationListHelper.LoadOptionalSettings(OptionalSettingsItems, dic, false);

                }//Rev_L 
                else if (deviceContext.ReaderInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == QuaroFen.Asn1.Messaging.Artemis.CoreBoardRev.EnumType.Rev_L)
                {
                    ConfigurationListHelper.LoadOptionalSettings(OptionalSettingsItems, dic, true);
                }
            }
            else
            {
                ConfigurationListHelper.LoadOptionalSettings(OptionalSettingsItems, dic, true);
            }
        }

        public AsyncRelayCommand CloseCommand =>
            _closeCommand ?? (_closeCommand = new AsyncRelayCommand(async () =>
            {
                // Copies each item's IsDirty onto the view model and stops at the first dirty
                // item, so IsDirty ends true if any item is dirty and false otherwise. For
                // example, flags false, true, false give true after two passes. An empty list
                // leaves IsDirty unchanged.
                foreach (ConfigurationInformationItem data in OptionalSettingsItems)
                {
                    if (data.IsDirty)
                    {
                        toogleDirtyFlag(data);
                        break;
                    }
                    else
                    {
                        toogleDirtyFlag(data);
                    }
                }
                await _navService.PopAsync();
            }));

        private void toogleDirtyFlag(ConfigurationInformationItem data)
        {
            if (data.IsDirty)
            {
                IsDirty = true;
            }
            else
            {
                IsDirty = false;
            }
        }

    }
}
