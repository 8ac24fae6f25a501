/*
 * Shows one on/off toggle whose checked state comes from the configuration's Raw code "01", and
 * writes every toggle change back to both IsEnabled and Raw on that same configuration object.
 */
using System.Collections.Specialized;
using QuaroFen.ArtemisManager.Configuration;
using QuaroFen.ArtemisManager.Mvvm;
using QuaroFen.ArtemisManager.Portable.Models;
using QuaroFen.ArtemisManager.Portable.ResX;
using QuaroFen.ArtemisManager.Portable.Properties;

namespace QuaroFen.ArtemisManager.Portable.ViewModel.Configuration.CustomerOptions
{
	public class ECPMFAViewModel : ConfigurationViewModelBase
	{
		#region Private Field Variables

		private readonly ObservableRangeCollection<BooleanItem> _ecpmfaItems = new ObservableRangeCollection<BooleanItem>();

		#endregion

		#region Public properties

		public ObservableRangeCollection<BooleanItem> ECPMFAItems => _ecpmfaItems;

		#endregion

		public ECPMFAViewModel(bool isEditable, INavigator navService, ECPMFAConfiguration eCPMFAConfiguration) : base(isEditable, navService)
		{
			ReaderConfiguration = eCPMFAConfiguration;

			// Any Raw value other than exactly "01", including "00", shows the toggle unchecked.
			var item1 = new BooleanItem(ResX.Resources.WelcomeScreen_EcpmDescriptionText, this.IsEditable, eCPMFAConfiguration.Props.Raw == "01" ? true : false);

			// Every PropertyChanged from the item rewrites both fields together, so they stay
			// paired: checked gives IsEnabled true with Raw "01", and unchecked gives false with
			// "00".
			item1.PropertyChanged +=  (sender, e) =>
			{
				eCPMFAConfiguration.Props.IsEnabled = ((BooleanItem)sender).Selected;
				eCPMFAConfiguration.Props.Raw = ((BooleanItem)sender).Selected ? "01" : "00";
			};

			ECPMFAItems.AddRange(new[] { item1 }, NotifyCollectionChangedAction.Add);
		}
	}
}
