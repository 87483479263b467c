/*
 * Generic contract for managing configurable items through a transaction: callers can start one,
 * edit or inject items, prepare and commit it or drop it, and they hear of changes through events.
 * T must be a reference type that implements IConfigurable<T>.
 */
using CaldeRia.Infrastructure.Components;
using GARVARO.Infrastructure.Collection;
using System;
using System.Collections.Generic;

namespace CaldeRia.Infrastructure.Entities
{
    public interface ICollectionManager<T> where T : class, IConfigurable<T>
    {
        event EventHandler Updated;
        event EventHandler<T> ItemInjected;
        event EventHandler<int> ItemRemoved;
        event EventHandler<T> ItemUpdated;
        /// <summary>
        /// BeforeRemoveCommit carries BeforeRemoveArgs; ItemRemoved carries only an int id, while
        /// Removed carries a list of items.
        /// </summary>
        event EventHandler<BeforeRemoveArgs> BeforeRemoveCommit;
        event EventHandler<List<T>> Removed;

        List<T> CreateCloneList();
        List<T> GetAll();
        List<T> GetAllCopy();
        List<T> GetCurrentWorkingList();
        List<T> StartTransaction();
        T CommitItem(T item);
        T CreateNewItem();
        T CreateNewItem(T template);
        T FastGetByString(string str);
        T GetById(int id);
        T GetCurrentById(int id);
        CollectionUpdate<T> PrepareCommit();
        void Commit(bool warnIfNoTransaction = true);
        void CommitItems(IEnumerable<T> items);
        void DropTransaction();
        void InjectItemToTransaction(T item);
        void RemoveAndCommit(int itemId);
        void RemoveAndCommit(List<int> itemIdList);
        void RemoveItem(int removeId);
        void SaveItem(T item);
        void SaveItems(IEnumerable<T> items);
        void UpdateTransaction(List<T> list);
        /// <summary>
        /// incrementId has no default and must be given; idMappings is optional and defaults to
        /// null.
        /// </summary>
        void Update(CollectionUpdate<T> collectionUpdate, bool incrementId, CollectionIdMappings idMappings = null);
        void UpdateCollection(List<T> items);
        void RemoveFromCurrentTransaction(int itemId);
        void OnUpdated();
        int Count();
        int GetNextID();
        void TriggerUpdated(T item);
        bool HasTransaction();
    }
}
