/*
 * Keeps a keyed set of configurable items with an optional edit transaction. Committed items live
 * in one dictionary, and StartTransaction fills a second dictionary with clones that callers edit,
 * add to or remove from. Commit and the direct CommitItems/RemoveAndCommit paths hand a detached
 * transaction to CommitProcess. CommitProcess copies clones onto the existing committed objects,
 * adopts new ones, drops IDs missing from the transaction and rebuilds the description-sorted
 * lists. Both dictionaries, the sorted lists and the ID counter are shared state guarded by one
 * lock, and most events are raised after that lock is released. Subclasses receive every rebuilt
 * committed list through UpdateOriginalList and can remap IDs and references during Update.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using CaldeRia.App.Shared.Settings;
using CaldeRia.Infrastructure.Components;
using CaldeRia.Infrastructure.Entities;
using GARVARO.Infrastructure;
using GARVARO.Infrastructure.Collection;
using System.Collections.Concurrent;

namespace CaldeRia.App.Shared.CollectionManagers
{
    public abstract class CollectionManager<T> : ICollectionManager<T> where T : class, IConfigurable<T>
    {
        /// <summary>
        /// Committed items keyed by ID; when a transaction item's ID is already here, committing
        /// updates this object in place instead of replacing it.
        /// </summary>
        private readonly ConcurrentDictionary<int, T> _mainCol = new ConcurrentDictionary<int, T>();
        /// <summary>
        /// Null means no transaction is open; HasTransaction and every transaction path test this
        /// field.
        /// </summary>
        private ConcurrentDictionary<int, T> _transactionCol;

        /// <summary>
        /// Sorted snapshot of _mainCol that is replaced on each rebuild and never modified in place
        /// by this class.
        /// </summary>
        private List<T> _currentOrdinalList = new List<T>();
        /// <summary>
        /// Sorted view of the transaction; it is null whenever _transactionCol is null.
        /// </summary>
        private List<T> _transactionOrdinalList;

        private readonly object _transactionLock = new object();
        /// <summary>
        /// The last ID handed out, not the next one: GetNextID increments first, so with the
        /// default of 1 the first new item gets 2.
        /// </summary>
        protected int highestID;

        public event EventHandler Updated;
        public event EventHandler<T> ItemInjected;
        public event EventHandler<int> ItemRemoved;
        public event EventHandler<T> ItemUpdated;
        /// <summary>
        /// Handlers receive the IDs about to be dropped and may set Cancel, which keeps every one
        /// of them in the committed set.
        /// </summary>
        public event EventHandler<BeforeRemoveArgs> BeforeRemoveCommit;
        public event EventHandler<List<T>> Removed;

        private static readonly CollectionsProvider Provider = new CollectionsProvider(true);
        private static readonly CollectionsProvider DefaultProvider = new CollectionsProvider(false);

        /// <summary>
        /// The configuration registered now, so a configuration loaded again is the one written to.
        /// </summary>
        protected static ConfigData configData => ObjectContainer.Get<ConfigData>();

        /// <summary>
        /// Starts empty; nextIdentifier only seeds the ID counter.
        /// </summary>
        protected CollectionManager(int nextIdentifier = 1)
        {
            highestID = nextIdentifier;
        }
        /// <summary>
        /// Called after each rebuild of the committed list, with the new sorted list and the
        /// current highestID.
        /// </summary>
        protected abstract void UpdateOriginalList(List<T> originalList, int currentHighestId);
	    
        protected CollectionManager(List<T> items, int nextIdentifier = 1)
        {
            highestID = nextIdentifier;
            InitCollection(items);
        }

        public virtual T FastGetByString(string str)
        {
            return null;
        }

        public void ResetFirstId()
        {
            highestID = 1;
        }

        /// <summary>
        /// Replaces the committed set without touching an open transaction. The ID counter is only
        /// ever raised. For example, items 3 and 7 with highestID 1 leave it at 7, so the next new
        /// ID is 8. When IDs are duplicated, TryAdd keeps the first item.
        /// </summary>
        public void InitCollection(List<T> items)
        {
            // OnLoaded runs before the lock is taken, so loading hooks do not run while other
            // threads are blocked.
            items?.ForEach(d =>
            {
                d.SetCollectionsProvider(DefaultProvider);
                d.OnLoaded();
            });

            lock (_transactionLock)
            {

                _mainCol.Clear();
                items?.ForEach(d =>
                {
                    _mainCol.TryAdd(d.ID, d);
                    if (d.ID > highestID)
                    {
                        highestID = d.ID;
                    }
                });

                UpdateWorkingList();
            }
        }

        public T GetById(int id)
        {
            _mainCol.TryGetValue(id, out var value);
            return value;
        }

        /// <summary>
        /// Returns copy of item from current transaction if one is existing, else get from main col.
        /// If not found, return null;
        /// </summary>
        public T GetCurrentById(int id)
        {
            // The field is read once, so a commit that clears it concurrently cannot turn this
            // into a lookup on null.
            var col = _transactionCol;
            return col != null ? col.TryGetValue(id, out var val) ? val : null : GetById(id);
        }

        /// <summary>
        /// The returned reference is the live snapshot; later commits swap in a new list rather
        /// than changing this one.
        /// </summary>
        public List<T> GetAll()
        {
            return _currentOrdinalList;
        }


        public List<T> GetAllCopy()
        {
            return new List<T>(_currentOrdinalList);
        }

        public int Count()
        {
            return _currentOrdinalList.Count;
        }

        public int GetNextID()
        {
            return Interlocked.Increment(ref highestID);
        }

        /// <summary>
        /// The item is only prepared; it reaches no collection until it is injected, saved or
        /// committed.
        /// </summary>
        public virtual T CreateNewItem()
        {
            var newItem = Activator.CreateInstance<T>();
            newItem.ID = GetNextID();

            newItem.SetCollectionsProvider(Provider);
            newItem.IsAdded = true;
            return newItem;
        }

        public virtual T CreateNewItem(T template)
        {
            var newItem = Activator.CreateInstance<T>();
            newItem.CopyFromClone(template);
            // The ID is assigned after copying, so the template's ID is overwritten rather than
            // reused.
            newItem.ID = GetNextID();

            newItem.SetCollectionsProvider(Provider);
            newItem.IsAdded = true;
            return newItem;
        }

        /// <summary>
        /// Reports what Commit would do without changing any state. It returns null when no
        /// transaction is open or when nothing was added, modified or removed. An item flagged as
        /// added is listed only under Added, even if it is also modified.
        /// </summary>
        public virtual CollectionUpdate<T> PrepareCommit()
        {
            CollectionUpdate<T> commits = null;
            lock (_transactionLock)
            {
                if (HasTransaction())
                {
                    commits = new CollectionUpdate<T>();
                    var transaction = _transactionCol;

                    foreach (var item in transaction.Values)
                    {
                        if (item.IsAdded)
                        {
                            commits.Added.Add(item);
                        }
                        else if (item.IsModified)
                        {
                            commits.Updated.Add(item);
                        }
                    }

                    
                    // Any committed ID that is absent from the transaction counts as a deletion.
                    foreach (var id in _mainCol.Keys)
                    {
                        if (!transaction.ContainsKey(id))
                        {
                            commits.Removed.Add(id);
                        }
                    }

                    if (commits.Added.Count == 0 && commits.Removed.Count == 0 && commits.Updated.Count == 0)
                    {
                        return null;
                    }

                }
            }

            return commits;
        }

        /// <summary>
        /// The transaction is detached under the lock, so edits arriving after this point no longer
        /// belong to it. The heavier merge then runs outside the lock in CommitProcess.
        /// </summary>
        public virtual void Commit(bool warnIfNoTransaction = true)
        {
            ConcurrentDictionary<int, T> transactionCol;
            var removeList = new List<int>();
            lock (_transactionLock)
            {
                if (_transactionCol == null)
                {
                    if (warnIfNoTransaction)
                    {
                        Logger.LogWarning("Commit without transaction: " + typeof(T));
                    }
                    return;
                }

                transactionCol = _transactionCol;
                _transactionCol = null;
                _transactionOrdinalList = null;

                // create list of items removed in commit.
                foreach (var id in _mainCol.Keys)
                {
                    if (!transactionCol.ContainsKey(id))
                    {
                        removeList.Add(id);
                    }
                }
            }

            CommitProcess(transactionCol, removeList);
        }

        /// <summary>
        /// A null removeList means nothing is removed and BeforeRemoveCommit is not raised. This is
        /// the path CommitItems uses.
        /// </summary>
        private void CommitProcess(ConcurrentDictionary<int, T> transactionCol, List<int> removeList)
        {
            List<T> removedItems;

            // move copies in transaction list to primary.
            foreach (var item in transactionCol.Values)
            {
                item.OnSaved();

                // New IDs adopt the transaction object itself and switch it to the committed
                // provider.
                if (!_mainCol.TryGetValue(item.ID, out var prItem))
                {
                    item.SetCollectionsProvider(DefaultProvider);
                    _mainCol.TryAdd(item.ID, item);
                    continue;
                }

                // Existing objects are updated in place, so references already held to committed
                // items stay valid.
                prItem.CopyFromClone(item);
                prItem.UpdateLinkedObjects();
            }

            var cancels = true;
            if (removeList != null && BeforeRemoveCommit != null)
            {
                var args = new BeforeRemoveArgs { RemoveList = removeList };
                BeforeRemoveCommit?.Invoke(this, args);

                if (args.Cancel)
                {
                    cancels = false;
                }
            }

            // remove items in main which not in transaction.
            if (cancels && removeList != null)
            {
                removedItems = new List<T>();
                foreach (var id in removeList)
                {
                    _mainCol.TryRemove(id, out var removedItem);
                    if (removedItem != null)
                    {
                        removedItems.Add(removedItem);
                    }
                }

                // Removed fires only when at least one ID was actually present in the committed
                // set.
                if (removedItems.Count > 0)
                    Removed?.Invoke(this, removedItems);
            }


            lock (_transactionLock)
            {
                UpdateLists();
            }

            OnUpdated();
        }

        /// <summary>
        /// Callers hold _transactionLock; the subclass is notified after the working list has been
        /// swapped.
        /// </summary>
        private void UpdateLists()
        {
            UpdateWorkingList();
            UpdateOriginalList(GetAll(), highestID);
        }

        private void UpdateWorkingList()
        {
            var updateList = new List<T>(_mainCol.Count);
            // A fresh list is built so that readers of the previous GetAll result are unaffected.
            _mainCol.Values.ToList().ForEach(d => updateList.Add(d));
            SortList(updateList);

            _currentOrdinalList = updateList;
        }

        private void UpdateTransactionList(ConcurrentDictionary<int, T> transCol)
        {
            if (transCol == null)
            {
                return;
            }

            var updateList = new List<T>(transCol.Count);

            transCol.Values.ToList().ForEach(d => updateList.Add(d));
            SortList(updateList);

            _transactionOrdinalList = updateList;
        }

        public void OnUpdated()
        {
            Updated?.Invoke(this, EventArgs.Empty);
        }

        public bool HasTransaction()
        {
            return _transactionCol != null;
        }

        /// <summary>
        /// If a transaction is already open, it is returned unchanged, so pending edits are kept
        /// rather than re-cloned.
        /// </summary>
        public List<T> StartTransaction()
        {
            lock (_transactionLock)
            {
                if (_transactionCol != null)
                {
                    Logger.LogWarning("StartTransaction without prepare commit: " + typeof(T));
                    return GetCurrentWorkingList();
                }

                _transactionCol = new ConcurrentDictionary<int, T>();
                foreach (var c in _mainCol)
                {
                    var d = c.Value.Clone();
                    // An item whose clone is null is left out of the transaction, so a later
                    // Commit treats its ID as removed.
                    if (d != null)
                    {
                        d.SetCollectionsProvider(Provider);
                        _transactionCol.TryAdd(d.ID, d);
                    }
                    else
                    {
                        Logger.LogWarning("StartTransaction: Clone failed: " + typeof(T));
                    }
                }

                UpdateTransactionList(_transactionCol);
            }

            return GetCurrentWorkingList();
        }


        /// <summary>
        /// Produces clones independent of any transaction, in dictionary order rather than sorted.
        /// </summary>
        public List<T> CreateCloneList()
        {
            var list = new List<T>();
            foreach (var d in _mainCol)
            {
                var d1 = d.Value.Clone();
                if (d1 != null)
                {
                    d1.SetCollectionsProvider(DefaultProvider);
                    list.Add(d1);
                }
            }

            return list;
        }

        /// <summary>
        /// Replaces the whole transaction with the given objects. It installs one even if none was
        /// open, after logging a warning. The dictionary keeps the first of any duplicate IDs,
        /// while the sorted list keeps all of them.
        /// </summary>
        public void UpdateTransaction(List<T> list)
        {
            if (list == null)
            {
                return;
            }

            var transList = new ConcurrentDictionary<int, T>();
            var transOrdinalList = new List<T>(list);
            SortList(transOrdinalList);
            // An exception from any one item is swallowed, so that item may end up without updated
            // links.
            list.ForEach(d =>
            {
                try
                {
                    transList.TryAdd(d.ID, d);
                    d.UpdateLinkedObjects();
                }
                catch
                {
                }
            });

            lock (_transactionLock)
            {
                if (_transactionCol == null)
                {
                    Logger.LogWarning("UpdateTransaction before prepare commit: " + typeof(T));
                }
                _transactionCol = transList;
                _transactionOrdinalList = transOrdinalList;
            }
        }

        /// <summary>
        /// Applies a change set, for example one produced by PrepareCommit. Removals go first. With
        /// incrementId, each added item gets a fresh ID: an item with ID 5 while highestID is 10
        /// becomes 11, and if mappings are given, AddIdMapping records 5→11.
        /// </summary>
        public void Update(CollectionUpdate<T> collectionUpdate, bool incrementId, CollectionIdMappings idMappings = null)
        {
            if (collectionUpdate == null)
            {
                return;
            }

            var addedList = collectionUpdate.Added ?? new List<T>();
            var updatedList = collectionUpdate.Updated ?? new List<T>();

            lock (_transactionLock)
            {
                if (collectionUpdate.Removed != null)
                {
                    RemoveItemsImmediate(collectionUpdate.Removed);
                }

                foreach (var item in addedList)
                {
                    if (incrementId)
                    {
                        var savedId = item.ID;
                        item.ID = GetNextID();

                        // Add mapping
                        if (idMappings != null)
                        {
                            AddIdMapping(savedId, item.ID, idMappings);
                        }
                    }
                }

                // References are rewritten only after every added item has its new ID, so added
                // items that point at each other resolve correctly.
                if (idMappings != null && incrementId)
                {
                    foreach (var item in addedList)
                    {
                        UpdateReferences(item, idMappings);
                    }
                    foreach (var item in updatedList)
                    {
                        UpdateReferences(item, idMappings);
                    }
                }
            }
            // Runs outside the lock; SaveItems takes the lock itself and rebuilds the sorted
            // lists.
            SaveItems(addedList.Concat(updatedList));
        }

        public virtual void AddIdMapping(int oldId, int newId, CollectionIdMappings idMappings)
        {
            // override
        }

        public virtual void UpdateReferences(T item, CollectionIdMappings idMappings)
        {
            // override
        }

        /// <summary>
        /// Treats the given items as the complete set: committed IDs not among them are removed
        /// from both collections, and the rest are saved.
        /// </summary>
        public void UpdateCollection(List<T> items)
        {
            if (items == null)
            {
                return;
            }

            var allIds = new HashSet<int>();


            foreach (var item in items)
            {
                allIds.Add(item.ID);
                // Changed outside the lock but atomically, so a concurrent GetNextID is not lost.
                int current;
                // For example, if highestID is 4 and an item has ID 9, the counter becomes 9. If a
                // concurrent GetNextID moves it to 5 first, the exchange fails and the loop
                // retries against 5.
                while (item.ID > (current = Volatile.Read(ref highestID)) &&
                       Interlocked.CompareExchange(ref highestID, item.ID, current) != current)
                {
                }
            }

            var removeOwner = _mainCol.Keys.Except(allIds);

            lock (_transactionLock)
            {
                RemoveItemsImmediate(removeOwner);
            }

            SaveItems(items);
        }

        public void DropTransaction()
        {
            lock (_transactionLock)
            {
                _transactionCol = null;
                _transactionOrdinalList = null;
            }
        }

        /// <summary>
        /// ItemInjected is raised only when the item entered the transaction's dictionary and
        /// sorted list. Otherwise, including when no transaction is open or the ID already exists,
        /// ItemUpdated is raised and the item is stored nowhere.
        /// </summary>
        public void InjectItemToTransaction(T item)
        {
            if (item == null)
            {
                return;
            }

            var doAdd = false;
            lock (_transactionLock)
            {
                doAdd = AddItemToTransaction(item);
            }

            if (doAdd)
            {
                ItemInjected?.Invoke(this, item);
            }
            else
            {
                ItemUpdated?.Invoke(this, item);
            }
        }

        /// <summary>
        /// Callers must hold _transactionLock. It returns false when there is no transaction, the
        /// ID is taken, the sorted list is missing or the add throws.
        /// </summary>
        private bool AddItemToTransaction(T d)
        {
            if (_transactionCol == null)
            {
                return false;
            }

            try
            {
                if (_transactionCol.TryAdd(d.ID, d))
                {
                    if (_transactionOrdinalList != null)
                    {
                        _transactionOrdinalList.Add(d);
                        SortList(_transactionOrdinalList);
                        return true;
                    }
                }
            }
            catch
            {
                // ignored
            }

            return false;
        }

        private void SortList(List<T> d)
        {
            // Case-insensitive ordinal order, so "alpha" sorts before "Beta". List.Sort is
            // unstable, so items with equal descriptions may change places.
            d.Sort((d1, d2) =>
                   string.Compare(d1.GetDescription(), d2.GetDescription(),
                       StringComparison.OrdinalIgnoreCase));
        }

        public T CommitItem(T item)
        {
            CommitItems(new List<T>() { item });
            return item;
        }

        /// <summary>
        /// Commits items directly through a private transaction. StartTransaction reuses one that
        /// is already open, so that transaction's pending edits are committed and it is closed. The
        /// nested lock is allowed because Monitor locks are reentrant.
        /// </summary>
        public void CommitItems(IEnumerable<T> items)
        {
            ConcurrentDictionary<int, T> transCol;
            lock (_transactionLock)
            {
                StartTransaction();
                transCol = _transactionCol;
                _transactionCol = null;
                _transactionOrdinalList = null;

                if (transCol == null)
                {
                    return;
                }

                foreach (var d in items)
                {
                    // Unknown IDs add the caller's object; known IDs copy it onto the clone, which
                    // CommitProcess then copies onto the committed item.
                    transCol.AddOrUpdate(d.ID, d, (i, tItem) =>
                    {
                        tItem.CopyFromClone(d);
                        return tItem;
                    });
                }
            }

            CommitProcess(transCol, null);

            var eventHandler = ItemInjected;
            if (eventHandler != null)
            {
                // ItemInjected fires for every item passed, including ones that already existed.
                foreach (var d in items)
                {
                    eventHandler(this, d );
                }
            }
        }

        public void TriggerUpdated(T item)
        {
            ItemUpdated?.Invoke(this, item);
        }

        /// <summary>
        /// Inserts when the ID is new, also placing the item into an open transaction. Otherwise it
        /// copies onto the committed object, and in that case the sorted lists are not rebuilt.
        /// </summary>
        public void SaveItem(T item)
        {
            bool isInsert = false;
            lock (_transactionLock)
            {
                if (_mainCol.TryAdd(item.ID, item))
                {
                    isInsert = true;
                    AddItemToTransaction(item);
                    UpdateLists();
                    item.UpdateLinkedObjects();
                }
                else
                {
                    if (_mainCol.TryGetValue(item.ID, out var oldItem))
                    {
                        oldItem.CopyFromClone(item);
                        oldItem.UpdateLinkedObjects();
                    }
                }
            }

            if (isInsert)
            {
                ItemInjected?.Invoke(this, item);
            }
            else
            {
                ItemUpdated?.Invoke(this, item);
            }

            OnUpdated();
        }

        /// <summary>
        /// Clears the add and modify flags first, so a later PrepareCommit does not report these
        /// items again. Events are gathered during the loop and raised after the lock is released.
        /// </summary>
        public void SaveItems(IEnumerable<T> items)
        {
            var added = new List<T>();
            var updated = new List<T>();

            lock (_transactionLock)
            {
                foreach (var item in items)
                {
                    item.IsAdded = false;
                    item.IsModified = false;

                    if (_mainCol.TryAdd(item.ID, item))
                    {
                        item.SetCollectionsProvider(DefaultProvider);

                        // New items raise ItemInjected only when a transaction is open and accepts
                        // them. The same object is then shared by both collections.
                        if (_transactionCol != null && _transactionCol.TryAdd(item.ID, item))
                        {
                            _transactionOrdinalList?.Add(item);
                            added.Add(item);
                        }
                    }
                    else
                    {
                        if (_mainCol.TryGetValue(item.ID, out var unsavedItem))
                        {
                            if (_transactionCol != null)
                            {
                                updated.Add(item);
                            }
                            unsavedItem.CopyFromClone(item);
                            unsavedItem.UpdateLinkedObjects();
                        }
                    }
                }

                if (_transactionOrdinalList != null)
                    SortList(_transactionOrdinalList);

                UpdateLists();
            }

            {
                var undeleg = ItemInjected;
                var upddeleg = ItemUpdated;

                if (undeleg != null)
                {
                    foreach (var item in added)
                    {
                        undeleg(this, item);
                    }
                }

                if (upddeleg != null)
                {
                    foreach (var item in updated)
                    {
                        upddeleg(this, item);
                    }
                }

                OnUpdated();
            }
        }

        /// <summary>
        /// ItemRemoved is raised even when the ID is unknown. Updated is raised only if the
        /// committed set actually held the ID.
        /// </summary>
        public void RemoveItem(int removeId)
        {
            RemoveFromCurrentTransaction(removeId);

            lock (_transactionLock)
            {
                if (!_mainCol.TryRemove(removeId, out var _))
                {
                    return;
                }

                UpdateLists();
            }
            OnUpdated();
        }

        /// <summary>
        /// Callers hold the lock. The sorted lists are not rebuilt here, because Update and
        /// UpdateCollection follow this with SaveItems, which rebuilds them.
        /// </summary>
        private void RemoveItemsImmediate(IEnumerable<int> removeOwners)
        {
            foreach (var removeId in removeOwners)
            {
                RemoveFromCurrentTransaction(removeId);
                _mainCol.TryRemove(removeId, out var _);
            }
        }

        public void RemoveAndCommit(int itemId)
        {
            RemoveAndCommit(new List<int>() { itemId });
        }

        /// <summary>
        /// Commits the current state with these IDs removed, consuming any open transaction. An
        /// empty list does nothing, and BeforeRemoveCommit can still cancel the removal.
        /// </summary>
        public void RemoveAndCommit(List<int> itemIdList)
        {
            if (itemIdList.Count > 0)
            {

                ConcurrentDictionary<int, T> transactionCol;
                lock (_transactionLock)
                {
                    StartTransaction();

                    transactionCol = _transactionCol;
                    _transactionCol = null;
                    _transactionOrdinalList = null;
                }

                CommitProcess(transactionCol, itemIdList);
            }
        }

        public void RemoveFromCurrentTransaction(int itemId)
        {
            lock (_transactionLock)
            {
                var removed = _transactionCol?.TryRemove(itemId, out var _);
                if (_transactionOrdinalList != null && removed == true)
                    _transactionOrdinalList = _transactionOrdinalList.Where(d => d.ID != itemId).ToList();
            }

            ItemRemoved?.Invoke(this, itemId);
        }

        /// <summary>
        /// Returns the transaction's sorted list while one is open, otherwise the committed
        /// snapshot.
        /// </summary>
        public List<T> GetCurrentWorkingList()
        {
            return _transactionOrdinalList ?? GetAll();
        }
    }
}
