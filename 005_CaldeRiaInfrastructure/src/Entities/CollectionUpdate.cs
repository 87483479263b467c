/*
 * Builds a change set for a collection of T, keeping added items, updated items and removed int
 * ids in three separate lists. Every Add, Update and Remove method appends to the matching list
 * and returns the same instance, so calls can be chained.
 */
namespace CaldeRia.Infrastructure.Entities
{
    using System.Collections.Generic;

    public sealed class CollectionUpdate<T>
    {
        /// <summary>
        /// The lists start empty rather than null, but the setters accept null, after which the
        /// matching append methods throw.
        /// </summary>
        private List<T> added = new List<T>();
        private List<T> updated = new List<T>();
        private List<int> removed = new List<int>();

        public CollectionUpdate()
        { }

        public List<T> Added
        {
            get => added;
            set => added = value;
        }

        public List<T> Updated
        {
            get => updated;
            set => updated = value;
        }

        public List<int> Removed
        {
            get => removed;
            set => removed = value;
        }

        public CollectionUpdate<T> Add(T item)
        {
            Added.Add(item);
            return this;
        }

        /// <summary>
        /// AddRange reads the sequence once and keeps duplicates, and a null sequence throws
        /// ArgumentNullException.
        /// </summary>
        public CollectionUpdate<T> Add(IEnumerable<T> items)
        {
            Added.AddRange(items);
            return this;
        }

        public CollectionUpdate<T> Update(T item)
        {
            Updated.Add(item);
            return this;
        }

        public CollectionUpdate<T> Update(IEnumerable<T> items)
        {
            Updated.AddRange(items);
            return this;
        }

        public CollectionUpdate<T> Remove(int id)
        {
            Removed.Add(id);
            return this;
        }

        public CollectionUpdate<T> Remove(IEnumerable<int> ids)
        {
            Removed.AddRange(ids);
            return this;
        }
    }
}
