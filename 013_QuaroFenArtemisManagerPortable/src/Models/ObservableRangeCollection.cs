using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace QuaroFen.ArtemisManager.Portable.Models
{
    /// <summary>
    /// Provides an "observable range" class for collections in Xamarin.Forms
    /// </summary>
    public class ObservableRangeCollection<T> : ObservableCollection<T>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ObservableRangeCollection{T}"/> class.
        /// </summary>
        public ObservableRangeCollection() : base()
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="ObservableRangeCollection{T}"/> class.
        /// </summary>
        /// <param name="collection">Collection.</param>
        public ObservableRangeCollection(IEnumerable<T> collection) : base(collection)
        { }

        /// <summary>
        /// Adds the range.
        /// </summary>
        /// <param name="collection">Collection.</param>
        /// <param name="notificationMode">Notification mode.</param>
        public void AddRange(IEnumerable<T> collection, NotifyCollectionChangedAction notificationMode = NotifyCollectionChangedAction.Add)
        {
            if (null == collection)
                throw new ArgumentNullException(nameof(collection));
            
            // Throws if a CollectionChanged handler is modifying the collection.
            CheckReentrancy();

            if (notificationMode == NotifyCollectionChangedAction.Reset)
            {
                // Reset mode enumerates the input once and sends one Reset instead of item events.
                foreach (T i in collection)
                    Items.Add(i);

                OnPropertyChanged(new PropertyChangedEventArgs("Count"));
                OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));

                return;
            }

            // Index of the first new item, reported in the Add event.
            var startIndex = Count;

            // A List argument is used as is for the event, so changing it later alters the event's
            // item list.
            var changedItems = collection is List<T> ? (List<T>)collection : new List<T>(collection);

            foreach (T i in changedItems)
                Items.Add(i);

            OnPropertyChanged(new PropertyChangedEventArgs("Count"));
            OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, changedItems, startIndex));
        }

        /// <summary>
        /// Removes the range.
        /// </summary>
        /// <param name="collection">Collection.</param>
        public void RemoveRange(IEnumerable<T> collection)
        {
            if (null == collection)
                throw new ArgumentNullException(nameof(collection));

            // Removes the first equal match per element; missing items are ignored. Count and
            // Item[] are not raised.
            foreach (var i in collection)
                Items.Remove(i);

            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        /// <summary>
        /// Replace the specified collection.
        /// </summary>
        /// <param name="item">Item.</param>
        public void Replace(T item)
        {
            ReplaceRange(new[] { item });
        }

        /// <summary>
        /// Replaces the range.
        /// </summary>
        /// <param name="collection">Collection.</param>
        public void ReplaceRange(IEnumerable<T> collection)
        {
            if (null == collection)
                throw new ArgumentNullException(nameof(collection));

            // Clears without notification; the single Reset from AddRange covers both clearing and
            // adding.
            Items.Clear();
            AddRange(collection, NotifyCollectionChangedAction.Reset);
        }
    }
}
