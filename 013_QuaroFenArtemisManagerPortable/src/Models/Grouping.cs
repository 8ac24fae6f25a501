using System.Collections.Generic;
using System.Collections.Specialized;

namespace QuaroFen.ArtemisManager.Portable.Models
{
    /// <summary>
    /// Provides an "observable" and "groupable" class for collections in Xamarin.Forms
    /// </summary>
    public class Grouping<T, TV> : ObservableRangeCollection<TV>
    {		
        /// <summary>
        /// Group key; the items are added as one Add notification.
        /// </summary>
        public T Key { get; private set; }

        public Grouping (T key, IEnumerable<TV> items)
        {
            Key = key;

            AddRange (items, NotifyCollectionChangedAction.Add);
        }
    }
}
