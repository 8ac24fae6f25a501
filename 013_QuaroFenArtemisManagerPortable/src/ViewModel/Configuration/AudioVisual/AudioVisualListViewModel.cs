/*
 * Presents the audio-visual configuration entries as a list and, when closed, derives its own
 * dirty flag from them before leaving the page. The constructor stores the navigator and fills
 * AudioVisualItems through ConfigurationListHelper; CloseCommand then scans those items and pops
 * the navigation stack.
 */
using System;

using QuaroFen.ArtemisManager.Configuration;
using QuaroFen.ArtemisManager.Models;
using QuaroFen.ArtemisManager.Mvvm;

using System.Collections.Generic;
using QuaroFen.ArtemisManager.Portable.Interfaces;
using QuaroFen.ArtemisManager.Portable.Models;

namespace QuaroFen.ArtemisManager.Portable.ViewModel.Configuration.AudioVisual {
	public class AudioVisualListViewModel : ConfigurationViewModelBase {
		AsyncRelayCommand _closeCommand;
		private readonly INavigator _navService;

		void LoadViewModels(Dictionary<string, IConfigurationViewModel> viewModels) {
			// Clearing first keeps a repeated load from appending duplicates.
			AudioVisualItems.Clear();
			ConfigurationListHelper.LoadAVViewModels(AudioVisualItems, viewModels);
		}

		public AsyncRelayCommand CloseCommand {
			get {
				return _closeCommand ?? (_closeCommand = new AsyncRelayCommand(async () => {
                    // Stops at the first dirty item, so IsDirty ends true if any item is dirty and
                    // false otherwise; e.g. [clean, dirty, clean] stops at the second item, and an
                    // empty list leaves IsDirty untouched.
                    foreach (ConfigurationInformationItem data in AudioVisualItems) {
                        if (data.IsDirty) {
                            toogleDirtyFlag(data);
                            break;
                        } else {
                            toogleDirtyFlag(data);
                        }
                    }
					await _navService.PopAsync();
				}));
			}
		}
        void toogleDirtyFlag(ConfigurationInformationItem data) {
            if (data.IsDirty) {
                IsDirty = true;
            } else {
                IsDirty = false;
            }
        }
		public AudioVisualListViewModel(bool isEditable, INavigator navService, Dictionary<string, IConfigurationViewModel> dic) :
		base(isEditable, navService) {
			_navService = navService;
			LoadViewModels(dic);
		}
	}
}
