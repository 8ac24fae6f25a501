/*
 * Shows metal tuning as one on/off item bound to the configuration, writing both the enabled flag
 * and a RAW value of "01" or "00" on every change.
 */
using QuaroFen.ArtemisManager.Configuration;
using QuaroFen.ArtemisManager.Models;
using QuaroFen.ArtemisManager.Portable.Models;
using QuaroFen.ArtemisManager.Mvvm;


namespace QuaroFen.ArtemisManager.Portable.ViewModel.Configuration.CustomerOptions {
	public class MetalTuningViewModel : ConfigurationViewModelBase {

		public ObservableRangeCollection<BooleanItem> MetalTuningItems { get; } = new ObservableRangeCollection<BooleanItem>();

		public MetalTuningViewModel(bool isEditable, INavigator navService, MetalTuningConfiguration metalTuningConfiguration) :
		base(isEditable, navService) {
			ReaderConfiguration = metalTuningConfiguration;
			// Any stored RAW other than "01" starts unchecked, and the first toggle turns it on.
			BooleanItem item1 = new BooleanItem("Enabled", IsEditable, metalTuningConfiguration.Props.RAW == "01" ? true : false);
			item1.PropertyChanged += (sender, e) => {
				metalTuningConfiguration.Props.IsEnabled = ((BooleanItem)sender).Selected ? true : false;
				metalTuningConfiguration.Props.RAW = ((BooleanItem)sender).Selected ? "01" : "00";
			};
			MetalTuningItems.AddRange(new BooleanItem[] { item1 });
		}

	}
}
