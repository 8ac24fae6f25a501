/*
 * Provides a titled overview-list entry that links to a page key. Only Title can change after
 * construction.
 */
using QuaroFen.ArtemisManager.Mvvm;

namespace QuaroFen.ArtemisManager.Portable.Models
{
    /// <summary>
    /// Provides an information item for use in overview lists
    /// </summary>
    public class InformationItem : ObservableObject
    {
        private string _title;

        public string Title
        {
            get { return _title; }
            set
            {
                // Unlike BooleanItem, there is no equality check, so every assignment raises a
                // notification, including the one in the constructor.
                _title = value;
                RaisePropertyChanged(nameof(Title));
            }
        }

        public string Description { get; private set; }
        public string Icon { get; private set; }
        public string PageKey { get; private set; }

        // Creates a new information item
        public InformationItem(string title, string pageKey, string description = null,
            string icon = "ic_chevron_right.png")
        {
            Title = title;
            Description = description;
            // When no icon is passed, the chevron image is used.
            Icon = icon;
            PageKey = pageKey;
        }
    }
}
