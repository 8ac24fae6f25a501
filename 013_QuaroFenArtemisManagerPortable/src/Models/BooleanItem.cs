/*
 * Provides a list item with Enabled and Selected flags. A change to either flag raises
 * BooleanPropertyChangedArgs carrying both the old and new values, so listeners learn the
 * direction without keeping their own copy.
 */
using System.ComponentModel;
using QuaroFen.ArtemisManager.Mvvm;

namespace QuaroFen.ArtemisManager.Portable.Models
{
    public class BooleanItem : ObservableObject
    {
        public string Title { get; private set; }
        private bool _enabled;

        public bool Enabled
        {
            get { return _enabled; }
            set
            {
                // Assigning the current value returns early, so no event fires for a no-op set.
                if (_enabled == value)
                {
                    return;
                }
                var oldValue = _enabled;
                _enabled = value;
                OnPropertyChanged(new BooleanPropertyChangedArgs(nameof(Enabled), oldValue, value));
            }
        }

        private bool _selected;
        public bool Selected
        {
            get { return _selected; }
            set
            {
                if (_selected == value)
                {
                    return;
                }
                var oldValue = _selected;
                _selected = value;
                OnPropertyChanged(new BooleanPropertyChangedArgs(nameof(Selected), oldValue, value));
            }
        }

        public BooleanItem(string title, bool enabled = true, bool selected = false)
        {
            Title = title;
            // The constructor goes through the setters, and both fields start false. With the
            // defaults, only Enabled raises an event here; Selected raises one only when true is
            // passed.
            Selected = selected;
            Enabled = enabled;
        }
    }

    /// <summary>
    /// Property-change arguments that also carry the previous and new boolean values of the named
    /// property.
    /// </summary>
    public class BooleanPropertyChangedArgs : PropertyChangedEventArgs
    {
        public bool OldValue { get; private set; }
        public bool NewValue { get; private set; }

        public BooleanPropertyChangedArgs(string propertyName, bool oldValue, bool newValue)
            : base(propertyName)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }
    }
}
