/*
 * Holds one account entry for a pool balance lookup: a display label, a user name and up to two
 * API keys. The type is marked for protobuf-net, data-contract and binary serialization, and its
 * protobuf member numbers 1 to 4 must stay fixed for stored data to read back. Clone returns a
 * field-by-field copy that compares equal to the source.
 */
using System;
using System.Runtime.Serialization;
using ProtoBuf;

namespace CaldeRia.Infrastructure.Components.PoolBalances
{
    [ProtoContract]
    [Serializable]
    [DataContract]
    public class BalanceUser : ICloneable
    {
        #region Public Properties

        [ProtoMember(1)]
        [DataMember]
        public string Label { get; set; }

        [ProtoMember(2)]
        [DataMember]
        public string User { get; set; }

        [ProtoMember(3)]
        [DataMember]
        public string ApiKey { get; set; }

        [ProtoMember(4)]
        [DataMember]
        public string ApiKey2 { get; set; }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Strings are immutable, so sharing the references gives a copy that changes to the source
        /// cannot affect.
        /// </summary>
        public object Clone()
        {
            BalanceUser result = new BalanceUser();
            result.Label = Label;
            result.User = User;
            result.ApiKey = ApiKey;
            result.ApiKey2 = ApiKey2;

            return result;
        }

        /// <summary>
        /// Falls back to User when Label is null or empty; the result is still null if User is
        /// unset too.
        /// </summary>
        public string GetDisplayName()
        {
            if (!string.IsNullOrEmpty(Label))
            {
                return Label;
            }
            else
            {
                return User;
            }
        }

        /// <summary>
        /// Equality covers all four fields, and so does the hash, so equal instances hash alike.
        /// </summary>
        public override bool Equals(object other)
        {
            BalanceUser ops = other as BalanceUser;

            return ops != null && this.Label == ops.Label && this.User == ops.User && this.ApiKey == ops.ApiKey && this.ApiKey2 == ops.ApiKey2;
        }

        public override int GetHashCode()
        {
            // A null field contributes 0 to the XOR.
            return (Label?.GetHashCode() ?? 0) ^ (User?.GetHashCode() ?? 0) ^ (ApiKey?.GetHashCode() ?? 0) ^ (ApiKey2?.GetHashCode() ?? 0);
        }

        #endregion
    }
}
