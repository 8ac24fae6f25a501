/*
 * Lets the user pick the reader's idle LED colour and stores it in DefaultColor of the given
 * configuration. The constructor builds one selectable item per colour and preselects the stored
 * colour. It chooses which items to show from the core board revision. It then wires every shown
 * item into a single-selection group whose handlers write the chosen colour back.
 */
using QuaroFen.ArtemisManager.Configuration;
using QuaroFen.ArtemisManager.Models;
using QuaroFen.ArtemisManager.Portable.Models;
using QuaroFen.ArtemisManager.Mvvm;

using QuaroFen.Asn1.Messaging.Artemis;

namespace QuaroFen.ArtemisManager.Portable.ViewModel.Configuration.AudioVisual {
	public class LedIdleColorViewModel : ConfigurationViewModelBase {

		public ObservableRangeCollection<ColorSelectionItem> GroupedItems { get; } = new ObservableRangeCollection<ColorSelectionItem>();

		public LedIdleColorViewModel(bool editable, INavigator navService, DefaultLedColorConfiguration colorConfiguration, DeviceContext deviceContext) : base(editable, navService) {
			ReaderConfiguration = colorConfiguration;
			ColorSelectionItem redItem = new ColorSelectionItem(LedColor.RED, "Red", colorConfiguration.DefaultColor == LedColor.RED);
			ColorSelectionItem greenItem = new ColorSelectionItem(LedColor.GREEN, "Green", colorConfiguration.DefaultColor == LedColor.GREEN);
			ColorSelectionItem blueItem = new ColorSelectionItem(LedColor.BLUE, "Blue", colorConfiguration.DefaultColor == LedColor.BLUE);
			ColorSelectionItem amberItem = new ColorSelectionItem(LedColor.YELLOW, "Amber", colorConfiguration.DefaultColor == LedColor.YELLOW);
			ColorSelectionItem cyanItem = new ColorSelectionItem(LedColor.CYAN, "Cyan", colorConfiguration.DefaultColor == LedColor.CYAN);
			ColorSelectionItem magentaItem = new ColorSelectionItem(LedColor.MAGENTA, "Magenta", colorConfiguration.DefaultColor == LedColor.MAGENTA);
			ColorSelectionItem whiteItem = new ColorSelectionItem(LedColor.WHITE, "White", colorConfiguration.DefaultColor == LedColor.WHITE);
			// A stored DEFAULT preselects this item; choosing it writes HOST, not DEFAULT.
			ColorSelectionItem hostControlledItem = new ColorSelectionItem(LedColor.HOST, "Host Controlled", colorConfiguration.DefaultColor == LedColor.HOST || colorConfiguration.DefaultColor == LedColor.DEFAULT);

			// Missing core-board info gives all eight choices; a board revision matching neither
			// value leaves the list empty and attaches no handlers.
			if (deviceContext.ReaderInfo.HardwareInfo.CoreBoardInfo != null) {
				if (deviceContext.ReaderInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == CoreBoardRev.EnumType.bcfaRENVARENWay5NPA) {
					GroupedItems.AddRange(new ColorSelectionItem[] { redItem, greenItem, blueItem, amberItem, cyanItem, magentaItem, whiteItem, hostControlledItem });
				}
				else if(deviceContext.ReaderInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == CoreBoardRev.EnumType.bcfaRENVARENWay5SBihex) {
					// If the stored colour is neither red nor blue, no item starts selected on
					// this board.
					GroupedItems.AddRange(new ColorSelectionItem[] { redItem, blueItem });
				}
			}
			else {
				GroupedItems.AddRange(new ColorSelectionItem[] { redItem, greenItem, blueItem, amberItem, cyanItem, magentaItem, whiteItem, hostControlledItem });
			}

			// Selecting an item clears the others. Writing happens on the false branch, which
			// stores the first selected item's colour or reselects red when none remains. Red is
			// in every non-empty list above, so the fallback is always visible.
			foreach (var item in GroupedItems) {
				item.PropertyChanged += (sender, args) => {
					var boolArgs = args as BooleanPropertyChangedArgs;
					var thisItem = sender as ColorSelectionItem;

					if (boolArgs.NewValue) {
						foreach (var innerIem in GroupedItems) {
							if (innerIem != thisItem) {
								innerIem.Selected = false;
							}
						}
					}
					else {
						bool didUpdate = false;
						foreach (var innerItem in GroupedItems) {
							if (innerItem.Selected) {
								UpdateColor(colorConfiguration, innerItem.Color);
								didUpdate = true;
								break;
							}
						}

						if (!didUpdate) {
							UpdateColor(colorConfiguration, redItem.Color);
							redItem.Selected = true;
						}
					}
				};
			}
		}

		/// <summary>
		/// Writes the enum directly, unlike the credential-read screen, which encodes a template.
		/// </summary>
		void UpdateColor(DefaultLedColorConfiguration colorConfiguration, LedColor newColor) {
			colorConfiguration.DefaultColor = newColor;
		}
	}
}
