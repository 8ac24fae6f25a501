/*
 * Shows power management as one on/off item; each change sets the configuration's enabled flag and
 * switches its raw value between two fixed strings.
 */
using QuaroFen.ArtemisManager.Configuration;
using QuaroFen.ArtemisManager.Models;
using QuaroFen.ArtemisManager.Portable.Models;
using QuaroFen.ArtemisManager.Mvvm;


namespace QuaroFen.ArtemisManager.Portable.ViewModel.Configuration.CustomerOptions {
	public class IntelligentPowerManagementViewModel : ConfigurationViewModelBase {
		public ObservableRangeCollection<BooleanItem> IPMOptions { get; } = new ObservableRangeCollection<BooleanItem>();

		public IntelligentPowerManagementViewModel(bool isEditable, INavigator navService, IntelligentPowerManagementConfiguration intelligentPowerManagementConfig) : base(isEditable, navService) {
			ReaderConfiguration = intelligentPowerManagementConfig;

			// Only an exact match with the enabled string shows as checked. Any other stored
			// value, including one that is neither string, shows unchecked and is replaced on the
			// next toggle.
			BooleanItem item1 = new BooleanItem("Enabled", isEditable, intelligentPowerManagementConfig.Props.Raw == "00007530000003E8" ? true : false);
			item1.PropertyChanged += (sender, e) => {
				intelligentPowerManagementConfig.Props.IsEnabled = ((BooleanItem)sender).Selected ? true : false;
				intelligentPowerManagementConfig.Props.Raw = ((BooleanItem)sender).Selected ? "00007530000003E8" : "0000753000000000";
			};
			IPMOptions.AddRange(new BooleanItem[] { item1 });
		}
	}
}
