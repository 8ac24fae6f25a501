/*
 * Extends an overview list item with a configuration view model and an applicability flag. It
 * re-announces IsDirty whenever that view model raises a property change.
 */
using QuaroFen.ArtemisManager.Portable.Interfaces;

namespace QuaroFen.ArtemisManager.Portable.Models
{
    public class ConfigurationInformationItem : InformationItem
    {
        public IConfigurationViewModel PageParameter { get; private set; }
        public bool IsApplicable { get; private set; }
        public bool IsDirty => PageParameter != null && PageParameter.IsDirty;

        // Creates a new configuration item
        public ConfigurationInformationItem(string title, string pagekey, IConfigurationViewModel pageParameter = null,
            bool isEnabled = true, string imageName = null, string imageNameDark = "ic_chevron_right.png")
            : base(title, pagekey, imageName, imageNameDark)
        {
            // The isEnabled argument only sets IsApplicable.
            IsApplicable = isEnabled;
            PageParameter = pageParameter;
            if (PageParameter != null)
            {
                // The handler reacts to every property name, so IsDirty is re-raised even when the
                // dirty flag itself did not change.
                PageParameter.PropertyChanged += (sender, e) => RaisePropertyChanged(nameof(IsDirty));
            }
        }
    }
}
