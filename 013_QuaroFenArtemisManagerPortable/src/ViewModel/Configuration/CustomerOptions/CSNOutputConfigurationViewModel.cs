/*
 * Offers the card serial number output formats as a single-choice list and writes the chosen
 * format's code into the configuration's raw property. Each item starts selected only if the
 * stored raw value equals its code exactly, so an unrecognised value shows nothing selected.
 * Handlers keep one item selected. On the deselect side, they translate the selected title back to
 * its code.
 */
using QuaroFen.ArtemisManager.Configuration;
using QuaroFen.ArtemisManager.Models;
using QuaroFen.ArtemisManager.Portable.Models;
using QuaroFen.ArtemisManager.Mvvm;

using System.Linq;

namespace QuaroFen.ArtemisManager.Portable.ViewModel.Configuration.CustomerOptions {
	public class CSNOutputConfigurationViewModel : ConfigurationViewModelBase {

		public ObservableRangeCollection<BooleanItem> CSNOutputOptions { get; } = new ObservableRangeCollection<BooleanItem>();

		public CSNOutputConfigurationViewModel(bool isEditable, INavigator navService, CSNOutputConfiguration cSNOutputConfiguration) :
		base(isEditable, navService) {
			ReaderConfiguration = cSNOutputConfiguration;
			// For example, a stored raw of "020100" preselects only the 26-bit facility-code item.
			BooleanItem item1 = new BooleanItem("32-BIT MSB", IsEditable, cSNOutputConfiguration.Props.Raw == "000000");
			BooleanItem item2 = new BooleanItem("32-BIT LSB", IsEditable, cSNOutputConfiguration.Props.Raw == "010000");
			BooleanItem item3 = new BooleanItem("26-BIT with Facility Code 1", IsEditable, cSNOutputConfiguration.Props.Raw == "020100");
			BooleanItem item4 = new BooleanItem("34-BIT MSB", IsEditable, cSNOutputConfiguration.Props.Raw == "030000");
			BooleanItem item5 = new BooleanItem("40-BIT MSB", IsEditable, cSNOutputConfiguration.Props.Raw == "040000");
			BooleanItem item6 = new BooleanItem("37-BIT LSB", IsEditable, cSNOutputConfiguration.Props.Raw == "050000");
			BooleanItem item7 = new BooleanItem("56-BIT LSB", IsEditable, cSNOutputConfiguration.Props.Raw == "060000");
			BooleanItem item8 = new BooleanItem("26-BIT MSB", IsEditable, cSNOutputConfiguration.Props.Raw == "080000");
			BooleanItem item9 = new BooleanItem("56-BIT MSB", IsEditable, cSNOutputConfiguration.Props.Raw == "090000");


			// The order here sets the fallback: First() below is the 32-BIT MSB item.
			CSNOutputOptions.AddRange(new BooleanItem[]{item1, item2, item3, item4, item5, item6, item7, item8, item9});

			foreach (var item in CSNOutputOptions) {
				item.PropertyChanged += (sender, args) => {
					var boolArgs = args as BooleanPropertyChangedArgs;
					var thisItem = sender as BooleanItem;

					// Turning an item on only clears the others; the code is written when a
					// handler sees an item turned off.
					if (boolArgs.NewValue) {
						foreach (var innerIem in CSNOutputOptions) {
							if (innerIem != thisItem) {
								innerIem.Selected = false;
							}
						}
					}
					else {
						bool didUpdate = false;
						// Items before the selected one set IsEnabled false, but reaching the
						// selected item sets it true again, so it ends true whenever any item is
						// selected.
						foreach (var innerItem in CSNOutputOptions) {
							if (innerItem.Selected) {
								// Titles must match the BooleanItem titles above character for
								// character; an unmatched title leaves Raw as it was but still
								// enables the configuration.
								switch (innerItem.Title) {
								case "32-BIT LSB":
									cSNOutputConfiguration.Props.Raw = "010000";
									break;
								case "32-BIT MSB":
									cSNOutputConfiguration.Props.Raw = "000000";
									break;
								case "26-BIT MSB":
									cSNOutputConfiguration.Props.Raw = "080000";
									break;
								case "26-BIT with Facility Code 1":
									cSNOutputConfiguration.Props.Raw = "020100";
									break;
								case "34-BIT MSB":
									cSNOutputConfiguration.Props.Raw = "030000";
									break;
								case "40-BIT MSB":
									cSNOutputConfiguration.Props.Raw = "040000";
									break;
								case "56-BIT LSB":
									cSNOutputConfiguration.Props.Raw = "060000";
									break;
								case "56-BIT MSB":
									cSNOutputConfiguration.Props.Raw = "090000";
									break;
								case "37-BIT LSB":
									cSNOutputConfiguration.Props.Raw = "050000";
									break;
								}
								cSNOutputConfiguration.Props.IsEnabled = true;
								ReaderConfiguration = cSNOutputConfiguration;
								didUpdate = true;
								break;
							}
							else {
								cSNOutputConfiguration.Props.IsEnabled = false;
                            }
						}

						// When nothing is left selected, the first option, 32-BIT MSB, is
						// reselected and its code written.
						if (!didUpdate) {
							cSNOutputConfiguration.Props.Raw = "000000";
							cSNOutputConfiguration.Props.IsEnabled = true;
							CSNOutputOptions.First().Selected = true;
						}
					}
				};
			}
		}
	}
}
