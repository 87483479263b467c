namespace Rebex.Security.Cryptography
{
    /// <summary>
    /// Represents an ASN.1 SEQUENCE OF an arbitrary, but specific type.
    /// </summary>
    public abstract class CryptographicCollection<T> : CryptographicCollection, System.Collections.Generic.IList<T>
    {
        /// <summary>
        /// Same list object the base class holds as tbxih, so the generic and non-generic views
        /// always agree.
        /// </summary>
        readonly System.Collections.Generic.List<T> items;
        /// <summary>
        /// Once set by dcxwi it is never cleared in this class. Every mutating method checks it
        /// through osqzl.
        /// </summary>
        bool readOnly;

        internal CryptographicCollection(bbttu.txldd type)
            : base(type, new System.Collections.Generic.List<T>())
        {
            // The cast cannot fail because the base stores the exact List<T> passed in the
            // constructor call above.
            this.items = (System.Collections.Generic.List<T>)this.tbxih;
        }

        /// <summary>
        /// Exposes the backing list directly, so writes through it skip both the null check and the
        /// read-only check.
        /// </summary>
        internal System.Collections.Generic.IList<T> oueph
        {
            get
            {
                return this.items;
            }
        }

        /// <summary>
        /// Freezes the collection. Nothing in this class makes it writable again.
        /// </summary>
        internal void dcxwi()
        {
            this.readOnly = true;
        }

        /// <summary>
        /// Guard that every mutating method calls before it touches the list.
        /// </summary>
        internal void osqzl()
        {
            if (this.readOnly == false)
            {
                return;
            }

            throw new System.Security.Cryptography.CryptographicException("Collection is read-only.");
        }

        /// <summary>
        /// Rejects null items, reporting paramName as the argument name. It is virtual so
        /// subclasses can tighten the check.
        /// </summary>
        internal virtual void sktxm(T item, string paramName)
        {
            if (item == null)
            {
                throw new System.ArgumentNullException(paramName);
            }
        }

        #region ICollection<T>, IEnumerable<T>, IEnumerable implementation

        /// <summary>
        /// Gets a value indicating whether the collection is read-only.
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                return this.readOnly;
            }
        }

        /// <summary>
        /// Adds an item to the collection.
        /// </summary>
        public void Add(T item)
        {
            lxxrp(item);
        }

        /// <summary>
        /// The null check runs before the read-only check, so adding null to a frozen collection
        /// throws ArgumentNullException, not CryptographicException.
        /// </summary>
        internal virtual void lxxrp(T item)
        {
            this.sktxm(item, "item");
            this.osqzl();
            this.items.Add(item);
        }

        /// <summary>
        /// Removes all items from the collection.
        /// </summary>
        public void Clear()
        {
            isluh();
        }

        internal virtual void isluh()
        {
            this.osqzl();
            this.items.Clear();
        }

        /// <summary>
        /// Determines whether an element is in the collection.
        /// </summary>
        public bool Contains(T item)
        {
            // Reads are never guarded and stay available after the collection is frozen.
            return this.items.Contains(item);
        }

        /// <summary>
        /// Searches for the specified object and returns the zero-based index of the first occurrence within the entire <see cref="CryptographicCollection{T}"/>.
        /// </summary>
        public int IndexOf(T item)
        {
            return this.items.IndexOf(item);
        }

        /// <summary>
        /// Copies the entire collection to a compatible one-dimensional array, starting at the specified index of the target array.
        /// </summary>
        public void CopyTo(T[] array, int index)
        {
            this.items.CopyTo(array, index);
        }

        /// <summary>
        /// Removes the first occurrence of a specific object from the collection.
        /// </summary>
        public bool Remove(T item)
        {
            return easiu(item);
        }

        internal virtual bool easiu(T item)
        {
            this.osqzl();
            return this.items.Remove(item);
        }

        /// <summary>
        /// Removes the collection item at the specified index.
        /// </summary>
        public void RemoveAt(int index)
        {
            plgsr(index);
        }

        /// <summary>
        /// The read-only check comes first, so a frozen collection reports read-only even for an
        /// out-of-range index.
        /// </summary>
        internal virtual void plgsr(int index)
        {
            this.osqzl();
            this.items.RemoveAt(index);
        }

        /// <summary>
        /// Inserts an item to the collection at the specified index.
        /// </summary>
        public void Insert(int index, T item)
        {
            qebzt(index, item);
        }

        /// <summary>
        /// Checks run in the same order as in lxxrp: null item, then read-only, then the
        /// List&lt;T&gt; bounds check on index.
        /// </summary>
        internal virtual void qebzt(int index, T item)
        {
            this.sktxm(item, "item");
            this.osqzl();
            this.items.Insert(index, item);
        }

        /// <summary>
        /// Gets or sets the element at the specified index.
        /// </summary>
        public T this[int index]
        {
            get
            {
                return this.items[index];
            }
            set
            {
                hwttf(index, value);
            }
        }

        /// <summary>
        /// Checks run in the same order here: null value, then read-only, then index.
        /// </summary>
        internal virtual void hwttf(int index, T value)
        {
            this.sktxm(value, "value");
            this.osqzl();
            this.items[index] = value;
        }

        /// <summary>
        /// Returns an enumerator that iterates through the collection.
        /// </summary>
        public System.Collections.Generic.IEnumerator<T> GetEnumerator()
        {
            // This is a List<T> enumerator, which throws InvalidOperationException if the list
            // changes during enumeration.
            return this.items.GetEnumerator();
        }

        System.Collections.Generic.IEnumerator<T> System.Collections.Generic.IEnumerable<T>.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion
    }

    /// <summary>
    /// Represents an ASN.1 sequence of zero or arbitrary, but specific, types.
    /// </summary>
    public abstract class CryptographicCollection : bbttu.dghzq, System.Collections.ICollection
    {
        /// <summary>
        /// ASN.1 type that every incoming element tag is checked against and that pujiw encodes the
        /// items with.
        /// </summary>
        readonly bbttu.txldd type;
        readonly System.Collections.IList items;

        internal CryptographicCollection(bbttu.txldd type, System.Collections.IList items)
        {
            this.type = type;
            this.items = items;
        }

        /// <summary>
        /// Only validates the incoming tag against the configured type. The nesting argument is not
        /// used.
        /// </summary>
        void bbttu.dghzq.uwbbg(bbttu.txldd tag, bool repeats, int nesting)
        {
            bbttu.DerDecoder.livxh(this.type, tag, repeats);
        }

        /// <summary>
        /// The collection can be encoded but not filled by the parser, so reaching an element here
        /// always throws.
        /// </summary>
        bbttu.dghzq bbttu.dghzq.imspx(bbttu.txldd tag, bool isLast, int pos)
        {
            throw new System.NotSupportedException("The collection does not implement an ASN.1 parser.");
        }

        /// <summary>
        /// Content bytes need no handling because no elements are ever parsed into the collection.
        /// </summary>
        void bbttu.dghzq.jadec(byte[] buffer, int start, int length)
        {
        }

        void bbttu.dghzq.puphh()
        {
        }

        #region ICollection implementation

        /// <summary>
        /// Gets the number of items in the collection.
        /// </summary>
        public int Count
        {
            get
            {
                return this.items.Count;
            }
        }

        /// <summary>
        /// Returns an instance of a class that implements the <see cref="T:System.Collections.IEnumerator"/> interface and can iterate over the collection.
        /// </summary>
        public System.Collections.IEnumerator GetEnumerator()
        {
            return this.items.GetEnumerator();
        }

        /// <summary>
        /// Encodes all items under the stored type, in list order.
        /// </summary>
        void bbttu.dghzq.pujiw(bbttu.DerEncoder writer)
        {
            writer.mdejv(this.type, this.items);
        }

        /// <summary>
        /// Gets a value indicating whether access to the collection is synchronized (thread safe).
        /// </summary>
        public bool IsSynchronized
        {
            // For the List<T> supplied by the generic subclass this returns false.
            get
            {
                return this.items.IsSynchronized;
            }
        }

        /// <summary>
        /// Copies the collection entries to a one-dimensional array instance at the specified array index.
        /// </summary>
        public void CopyTo(System.Array array, int index)
        {
            this.items.CopyTo(array, index);
        }

        /// <summary>
        /// Gets an object that can be used to synchronize access to the collection.
        /// </summary>
        public object SyncRoot
        {
            get
            {
                return this.items.SyncRoot;
            }
        }

        #endregion

        internal System.Collections.IList tbxih
        {
            get
            {
                return this.items;
            }
        }
    }
}
