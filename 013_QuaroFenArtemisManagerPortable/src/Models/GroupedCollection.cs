using System.Collections.ObjectModel;

namespace QuaroFen.ArtemisManager.Portable.Models
{
    /// <summary>
    /// Provides an easy way to organize lists in titled groups.
    /// </summary>
    public class GroupedCollection<T> : ObservableCollection<T>
    {
        /// <summary>
        /// Group header text for a grouped list.
        /// </summary>
        public string Title { get; private set; }
        public string Description { get; private set; }

        public GroupedCollection(string title, string description = null)
        {
            Title = title;
            Description = description;
        }
    }
}
