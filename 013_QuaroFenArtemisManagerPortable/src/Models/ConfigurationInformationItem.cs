using QuaroFen.ArtemisManager.Portable.Interfaces;

namespace QuaroFen.ArtemisManager.Portable.Models
{
    public class ConfigurationInformationItem : InformationItem
    {
        public IConfigurationViewModel PageParameter { get; private set; }
        public bool IsApplicable { get; private set; }
        /// <summary>
        /// False whenever there is no page parameter.
        /// </summary>
        public bool IsDirty => PageParameter != null && PageParameter.IsDirty;

        // Creates a new configuration item
        public ConfigurationInformationItem(string title, string pageKey, IConfigurationViewModel pageParameter = null,
            bool isApplicable = true, string description = null, string icon = "ic_chevron_right.png")
            : base(title, pageKey, description, icon)
        {
            IsApplicable = isApplicable;
            PageParameter = pageParameter;
            if (PageParameter != null)
            {
                // Any property change on the page parameter re-raises IsDirty; the handler keeps
                // this item reachable while the parameter lives.
                PageParameter.PropertyChanged += (sender, e) => RaisePropertyChanged(nameof(IsDirty));
            }
        }
    }
}
