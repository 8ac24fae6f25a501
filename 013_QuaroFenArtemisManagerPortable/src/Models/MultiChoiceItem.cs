/*
 * Holds one picker row: a title, its option list, the chosen option and an enabled flag. Only the
 * chosen option and the flag raise change notifications, so a bound picker follows them.
 */
using System.Collections.Generic;
using QuaroFen.ArtemisManager.Mvvm;

namespace QuaroFen.ArtemisManager.Portable.Models
{
    /// <summary>
    /// Picker row: a title, its options and the selected option.
    /// </summary>
    public class MultiChoiceItem : ObservableObject
    {
        public string Title { get; private set; }

        public List<string> Items { get; private set; }

        private string _selectedItem;
        public string SelectedItem
        {
            get { return _selectedItem; }
            // An equal value returns early, so setting the same option again raises no
            // PropertyChanged. The comparison is ordinal, so a change of case counts as a change.
            set
            {
                if (_selectedItem == value)
                {
                    return;
                }
                _selectedItem = value;
                RaisePropertyChanged(nameof(SelectedItem));
            }
        }

        private bool _enabled;
        public bool Enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value)
                {
                    return;
                }
                _enabled = value;
                RaisePropertyChanged(nameof(Enabled));
            }
        }

        /// <summary>
        /// Writes the backing fields directly, so construction raises no notifications. Items keeps
        /// the caller's list itself, and selectedItem is not checked against it.
        /// </summary>
        public MultiChoiceItem(string title, List<string> items, string selectedItem, bool enabled = true)
        {
            Title = title;
            Items = items;
            _selectedItem = selectedItem;
            _enabled = enabled;
        }
    }
}
