/*
 * Represents a coin the user defines, always classed as user-defined, with its stats, network hash
 * and block time overrides switched on. Both clone paths go through the copy constructor: it
 * copies the base state, reapplies these defaults and then copies the ID.
 */
using System;
using CaldeRia.Infrastructure.Entities;
using ProtoBuf;
using GARVARO.Infrastructure.Collection;

namespace CaldeRia.Infrastructure.Components.Currency
{
    /// <summary>
    /// User defined coin
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class UserCoin : CoinBase, IConfigurable<UserCoin>, ICollectionItem<UserCoin, ICollectionsProvider>
    {
        public UserCoin()
        {
            Init();
        }

        public UserCoin(UserCoin copy) : base(copy)
        {
            Init();

            CopyFromClone(copy, this);
        }

        private void Init()
        {
            Class = CoinClass.UserDefined;

            OverrideStats = true;
            OverrideStatsNetHash = true;
            OverrideStatsBlockTime = true;
        }

        /// <summary>
        /// Copies base-class state first and then the ID kept at this level, so an existing
        /// instance refreshed here gets the same fields as a fresh clone.
        /// </summary>
        public void CopyFromClone(UserCoin clone)
        {
            base.CopyFromClone(clone);
            CopyFromClone(clone, this);
        }

        public override CoinBase Clone()
        {
            return new UserCoin(this);
        }

        UserCoin ICollectionItem<UserCoin, ICollectionsProvider>.Clone()
        {
            return new UserCoin(this);
        }

        public string GetDescription()
        {
            return ToString();
        }

        private void CopyFromClone(UserCoin clone, UserCoin t)
        {
            t.ID = clone.ID;            
        }
    }
}
