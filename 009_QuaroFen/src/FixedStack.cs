using System;
using System.Collections.Generic;

namespace QuaroFen
{
    /// <summary>
    /// A last-in first-out stack that holds at most a fixed number of items. Pushing onto a full
    /// stack drops the oldest item.
    /// </summary>
    public class FixedStack<T>
    {
        private readonly LinkedList<T> items = new LinkedList<T>();
        private readonly int capacity;

        public FixedStack(int capacity)
        {
            if (capacity < 1)
            {
                throw new ArgumentOutOfRangeException("capacity");
            }
            this.capacity = capacity;
        }

        public void Push(T item)
        {
            items.AddFirst(item);
            if (items.Count > capacity)
            {
                items.RemoveLast();
            }
        }

        /// <summary>
        /// Removes and returns the newest item. Throws InvalidOperationException when empty.
        /// </summary>
        public T Pop()
        {
            if (items.Count == 0)
            {
                throw new InvalidOperationException("The stack is empty.");
            }
            T item = items.First.Value;
            items.RemoveFirst();
            return item;
        }
    }
}
