/*
 * Exposes one on/off option for a PIV class reader configuration and writes each change of that
 * option straight back into the configuration's properties.
 */
using System.Collections.Specialized;
using QuaroFen.ArtemisManager.Configuration;
using QuaroFen.ArtemisManager.Mvvm;
using QuaroFen.ArtemisManager.Portable.Models;
using QuaroFen.ArtemisManager.Portable.ResX;

namespace QuaroFen.ArtemisManager.Portable.ViewModel.Configuration.PivClass;

public class PivClassConfigurationViewModel : ConfigurationViewModelBase
{
    private readonly ObservableRangeCollection<BooleanItem> pivclassOptions = [];
    public ObservableRangeCollection<BooleanItem> PivClassOptions => this.pivclassOptions;
    public PivClassConfigurationViewModel(bool isEditable, PivclassConfiguration pivConfiguration, INavigator navService) : base(isEditable, navService)
    {
        this.ReaderConfiguration = pivConfiguration;
        var properties = pivConfiguration.Props;
        var pivSetingsEnabled = new BooleanItem(AppRes.Enabled, isEditable, properties.PivClassEnabled());
        // Runs on any property change of the item, not only Selected, and each time copies the
        // current Selected value into the shared properties.
        pivSetingsEnabled.PropertyChanged += (_, _) => properties.PivSettingsEnabled = pivSetingsEnabled.Selected;
        // Adds the range with a single Add notification.
        this.PivClassOptions.AddRange([pivSetingsEnabled], NotifyCollectionChangedAction.Add);
    }
}
