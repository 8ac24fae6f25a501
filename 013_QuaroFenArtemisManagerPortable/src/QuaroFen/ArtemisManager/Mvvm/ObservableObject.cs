using System.ComponentModel;
using System.Linq.Expressions;
using GalaSoft.MvvmLight.Helpers;

namespace QuaroFen.ArtemisManager.Mvvm
{
    /// <summary>
    /// Base class that implements the <see cref="INotifyPropertyChanged" /> interface.
    /// </summary>
    public abstract class ObservableObject :
        INotifyPropertyChanged
    {
        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises this object's <see cref="PropertyChanged" /> event.
        /// </summary>
        /// <param name="e">The <see cref="PropertyChangedEventArgs" /> instance containing the event data.</param>
        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            // Copying the handler to a local means a handler removed on another thread, between
            // the null check and the call, cannot cause a NullReferenceException.
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler.Invoke(this, e);
            }
        }

        /// <summary>
        /// Raises the PropertyChanged event for a specified property.
        /// </summary>
        /// <param name="propertyName">Name of the property that changed</param>
        protected void RaisePropertyChanged(string propertyName)
        {
            // Pass the exact property name, because listeners compare this string to the names of
            // their properties.
            OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
        }
    }
}
