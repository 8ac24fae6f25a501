/*
 * Velocity-check page with one Enabled toggle bound to a VelocityCheckingConfiguration, which also
 * becomes the page's ReaderConfiguration. The toggle starts from the configuration's raw value,
 * and each change writes both the flag and the raw value.
 */
using QuaroFen.ArtemisManager.Configuration;
using QuaroFen.ArtemisManager.Mvvm;
using QuaroFen.ArtemisManager.Portable.Models;
using QuaroFen.ArtemisManager.Portable.Results;

namespace QuaroFen.ArtemisManager.Portable.ViewModel.Configuration.CustomerOptions
{
    public class VelocityCheckViewModel : ConfigurationViewModelBase
    {
        #region //   Properties

        public ObservableRangeCollection<BooleanItem> VelocityOptions { get; } = new ObservableRangeCollection<BooleanItem>();
        
        #endregion

        #region // Constructors

        public VelocityCheckViewModel(
            bool isEditable,
            INavigator navService,
            VelocityCheckingConfiguration velocityCheckingConfiguration) : base(isEditable, navService)
        {
            ReaderConfiguration = velocityCheckingConfiguration;

            // Only a Raw value equal to VCHECK_ON starts the toggle on; Props.IsEnabled is not
            // read here.
            var enabledItem = new BooleanItem("Enabled", IsEditable, velocityCheckingConfiguration.Props.Raw == Constants.VCHECK.VCHECK_ON? true : false);
            // Runs on any property change of the item and rewrites both fields from Selected, so
            // extra notifications are harmless.
            enabledItem.PropertyChanged += (sender, e) =>
            {
                velocityCheckingConfiguration.Props.IsEnabled = ((BooleanItem)sender).Selected;
                velocityCheckingConfiguration.Props.Raw = ((BooleanItem)sender).Selected? Constants.VCHECK.VCHECK_ON : Constants.VCHECK.VCHECK_OFF;
            };

            VelocityOptions.AddRange(new[] { enabledItem });
        }
        #endregion

    }
}
