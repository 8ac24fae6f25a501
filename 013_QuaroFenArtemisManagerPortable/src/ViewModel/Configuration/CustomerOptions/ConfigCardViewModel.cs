/*
 * Shows a card configuration as one on/off option. The option starts selected when the
 * configuration's raw value is not "00000000", and each change writes the enabled flag and one of
 * two fixed raw values back into the configuration passed in.
 */
using System.Collections.Specialized;
using QuaroFen.ArtemisManager.Configuration;
using QuaroFen.ArtemisManager.Mvvm;
using QuaroFen.ArtemisManager.Portable.Models;
using QuaroFen.ArtemisManager.Portable.ResX;

namespace QuaroFen.ArtemisManager.Portable.ViewModel.Configuration.CustomerOptions;

public class ConfigCardViewModel : ConfigurationViewModelBase
{
	private readonly ObservableRangeCollection<BooleanItem> _usageOptions;

	public ObservableRangeCollection<BooleanItem> ConfigCardOptions
	{
		get
		{
			return _usageOptions;
		}
	}

	public ConfigCardViewModel(bool isEditable,INavigator navService,ConfigCardConfiguration configCardConfiguration):base(isEditable,navService)
	{
		_usageOptions = new ObservableRangeCollection<BooleanItem>();

		ReaderConfiguration = configCardConfiguration;

		var readerMode = new BooleanItem(StringResources.ConfigureCardDescription, IsEditable, configCardConfiguration.Props.Raw != "00000000");
		// Any property change on the item runs this handler, not just Selected, and it rewrites
		// both configuration fields from Selected each time.
		readerMode.PropertyChanged += (sender, args) =>
		{
			configCardConfiguration.Props.IsEnabled = ((BooleanItem) sender).Selected;
			configCardConfiguration.Props.Raw = ((BooleanItem)sender).Selected ? "0000001E" : "00000000";
		};
		ConfigCardOptions.AddRange(new[]{readerMode}, NotifyCollectionChangedAction.Add);
	}
}
