/*
 * Identifies a pool by its PoolType and integer ID. Both are serialized through DataContract and
 * protobuf tags 1 and 2. Two refs are equal when Type and ID both match, and the same rule is
 * exposed as an IEqualityComparer, so any instance can serve as the comparer for collections keyed
 * by PoolRef.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ProtoBuf;

namespace CaldeRia.Infrastructure.Contracts.Pool
{
    /// <summary>
    /// Intentionally doesn't implement ICollectionItemBase
    /// </summary>
    [DataContract]
    [ProtoContract]
    public class PoolRef : ICloneable, IEquatable<PoolRef>, IEqualityComparer<PoolRef>
    {
        public PoolRef()
        {
            
        }

        public PoolRef(PoolType type, int id)
        {
            Type = type;
            ID = id;
        }

        [DataMember]
        [ProtoMember(1)]
        public PoolType Type { get; set; }

        [DataMember]
        [ProtoMember(2)]
        public int ID { get; set; }

        #region ICloneable Members
        /// <summary>
        /// Returns a new instance holding the same two values, so changing the clone never touches
        /// the original.
        /// </summary>
        public object Clone()
        {
            return new PoolRef() { Type = Type, ID = ID };
        }
        #endregion
        #region IEquatable<PoolRef> Members

        public bool Equals(PoolRef other)
        {
            if (other is null) return false;

            return other.Type == Type && other.ID == ID;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as PoolRef);
        }

        public override int GetHashCode()
        {
            return GetHashCode(this);
        }

        public bool Equals(PoolRef x, PoolRef y)
        {
            // The same reference, including two nulls, counts as equal before the null checks run.
            if (ReferenceEquals(x, y)) return true;
            if (x is null || y is null) return false;
            
            return x.Type == y.Type && x.ID == y.ID;
        }

        public int GetHashCode(PoolRef obj)
        {
            // Adds the ID's hash to the hash of the type's name string, and a null argument gives
            // 0. Equal refs share Type and ID, so they hash alike.
            return (obj?.ID.GetHashCode() ?? 0) + (obj?.Type.ToString().GetHashCode() ?? 0);
        }
        #endregion

    }
}
