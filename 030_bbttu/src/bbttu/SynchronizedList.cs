/*
 * Wraps a List behind one private lock object, so each operation runs as a single step relative to
 * the others. Reads that hand out several items, such as ToList, ToArray and enumeration, return
 * copies taken under the lock, so callers can iterate while other threads change the list.
 * TakeFirst performs the emptiness check, the read and the removal in one locked step, which gives
 * removal from the front.
 */
namespace bbttu {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Reflection.Emit;
    internal class SynchronizedList<T0> : IEnumerable<T0> {
        private readonly List<T0> items;
        private readonly object syncRoot;
        public SynchronizedList() {
            this.items = new List<T0>();
            this.syncRoot = new object();
        }
        public void Add(T0 p0) {
            lock (syncRoot) {
                this.items.Add(p0);
            }
        }
        public void AddRange(IEnumerable<T0> p0) {
            lock (syncRoot) {
                this.items.AddRange(p0);
            }
        }
        /// <summary>
        /// Removes only the first equal item, and an absent item is ignored.
        /// </summary>
        public void Remove(T0 p0) {
            lock (syncRoot) {
                this.items.Remove(p0);
            }
        }
        public bool Contains(T0 p0) {
            lock (syncRoot) {
                return this.items.Contains(p0);
            }
        }
        public List<T0> ToList() {
            lock (syncRoot) {
                return new List<T0>(this.items);
            }
        }
        public int Count {
            get {
                lock (syncRoot) {
                    return this.items.Count;
                }
            }
        }
        /// <summary>
        /// On an empty list this returns qvkfg.xmmgw rather than throwing. Otherwise it passes the
        /// first item to qvkfg.hjbde and removes it, shifting the rest down, so [a, b] leaves [b].
        /// </summary>
        public qsfpb<T0> TakeFirst() {
            lock (syncRoot) {
                if (this.items.Count == 0) {
                    return qvkfg.xmmgw<T0>();
                }
                var first = qvkfg.hjbde<T0>(this.items[0]);
                this.items.RemoveAt(0);
                return first;
            }
        }
        public T0[] ToArray() {
            lock (syncRoot) {
                return this.items.ToArray();
            }
        }
        /// <summary>
        /// Enumerates a snapshot, so changes made during a foreach neither throw nor appear in it.
        /// </summary>
        public IEnumerator<T0> GetEnumerator() {
            return ToList().GetEnumerator();
        }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
            return GetEnumerator();
        }
        /// <summary>
        /// Reading Count and then indexing are two separate locks, so another thread may remove
        /// items in between.
        /// </summary>
        public T0 this[int index] {
            get { lock (syncRoot) { return this.items[index]; } }
        }
        public void Clear() {
            lock (syncRoot) {
                this.items.Clear();
            }
        }
    }
}
