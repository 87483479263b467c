using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using CaldeRia.Infrastructure.Components;
using CaldeRia.Infrastructure.Entities;

namespace CaldeRia.Infrastructure.Contracts
{
    /// <summary>
    /// Base of every item a collection manager keeps: its ID, the pending-change flags of a
    /// transaction and the provider of the other collections, which UpdateLinkedObjects uses to
    /// resolve references by ID.
    /// </summary>
    [Serializable]
    [DataContract]
    public abstract class Configurable<T> : IConfigurable<T>
    {
        [DataMember]
        public int ID { get; set; }

        [XmlIgnore]
        public bool IsAdded { get; set; }

        [XmlIgnore]
        public bool IsModified { get; set; }

        [XmlIgnore]
        [NonSerialized]
        private ICollectionsProvider collectionsProvider;

        [XmlIgnore]
        public ICollectionsProvider CollectionsProvider
        {
            get => collectionsProvider;
            set => collectionsProvider = value;
        }

        public virtual bool CanEdit()
        {
            return true;
        }

        public virtual bool CanRemove()
        {
            return true;
        }

        /// <summary>
        /// Subclasses return a copy of themselves; the base has nothing to copy and returns null.
        /// </summary>
        public virtual T Clone()
        {
            return default(T);
        }

        /// <summary>
        /// Copies the ID; subclasses copy their own members.
        /// </summary>
        public virtual void CopyFromClone(T clone)
        {
            if (clone is Configurable<T> c)
            {
                ID = c.ID;
            }
        }

        public virtual string GetDescription()
        {
            return ToString();
        }

        public virtual void SetCollectionsProvider(ICollectionsProvider provider)
        {
            CollectionsProvider = provider;
        }

        /// <summary>
        /// Resolves the objects this item refers to by ID; true when all were found.
        /// </summary>
        public virtual bool UpdateLinkedObjects()
        {
            return true;
        }

        public virtual void OnLoaded()
        {
        }

        public virtual void OnSaved()
        {
        }

        public override string ToString()
        {
            return base.ToString();
        }
    }
}
