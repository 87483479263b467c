/*
 * Configures one pool balance source (description, provider type, API URL, pool id and a list of
 * BalanceUser accounts) and holds the stats gathered for it. Only the six ProtoMember/DataMember
 * properties are persisted. TotalStats and UserStatsDict are runtime state that Clone and
 * CopyFromClone leave out, so a clone starts with empty stats. Per-user results live in
 * UserStatsDict, and UpdateTotalStats folds them into a fresh PoolBalanceStats that also records
 * whether all users share one coin.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using CaldeRia.Infrastructure.Contracts;
using CaldeRia.Infrastructure.Intelligence;
using GARVARO.Infrastructure;
using ProtoBuf;

namespace CaldeRia.Infrastructure.Components.PoolBalances
{
    [ProtoContract]
    [Serializable]
    [DataContract]
    public class PoolBalance : Configurable<PoolBalance>
    {
        #region Constructors and Destructors

        public PoolBalance()
        {
            this.InitDefaults();
        }

        public PoolBalance(PoolBalance copy)
        {
            // InitDefaults must run before Copy so that UserList exists when the users are copied
            // into it.
            this.InitDefaults();

            Copy(copy, this);
        }

        #endregion

        #region Public Properties

        [ProtoMember(1)]
        [DataMember]
        public string Description { get; set; }

        [ProtoMember(2)]
        [DataMember]
        public OnlineServiceType ProviderType { get; set; }

        [ProtoMember(3)]
        [DataMember]
        public OnlineServiceType GeneratedType { get; set; }

        [ProtoMember(4)]
        [DataMember]
        public List<BalanceUser> UserList { get; set; }

        [ProtoMember(5)]
        [DataMember]
        public string CustomApiUrl { get; set; }

        [ProtoMember(6)]
        [DataMember]
        public int PoolId { get; set; }
        
        public PoolBalanceStats TotalStats { get; set; }

        public SerializableDictionary<string, BalanceUserStats> UserStatsDict { get; set; }

        #endregion

        #region Methods

        private void InitDefaults()
        {
            this.UserList = new List<BalanceUser>();
            this.TotalStats = new PoolBalanceStats();
            this.UserStatsDict = new SerializableDictionary<string, BalanceUserStats>();
        }

        private void Copy(PoolBalance from, PoolBalance to)
        {
            // ID comes from the Configurable base and is copied together with this type's own
            // properties.
            to.ID = from.ID;

            to.Description = from.Description;
            to.ProviderType = from.ProviderType;
            to.GeneratedType = from.GeneratedType;

            to.CustomApiUrl = from.CustomApiUrl;

            to.PoolId = from.PoolId;

            CloneHelper.CopyFromBasicList<BalanceUser>(from.UserList, to.UserList);
        }

        public override void CopyFromClone(PoolBalance clone)
        {
            // The base copy runs first, then this type's own fields are copied.
            base.CopyFromClone(clone);
            this.Copy(clone, this);
        }

        public override PoolBalance Clone()
        {
            return new PoolBalance(this);
        }

        public override string GetDescription()
        {
            if (!string.IsNullOrEmpty(this.Description))
            {
                return this.Description;
            }

            return this.ProviderType.ToString();
        }

        public override bool Equals(object other)
        {
            var ops = other as PoolBalance;

            // UserList is compared element by element, in order, with BalanceUser.Equals, so the
            // same users in a different order make the instances unequal.
            return ops != null
                && this.Description == ops.Description 
                && this.ProviderType == ops.ProviderType 
                && this.GeneratedType == ops.GeneratedType 
                && this.CustomApiUrl == ops.CustomApiUrl
                && this.PoolId == ops.PoolId
                && this.UserList.SequenceEqual(ops.UserList);
        }

        public override int GetHashCode()
        {
            // Hashes only fields that Equals also compares, so equal instances always get the same
            // hash even though the user list is left out.
            return (Description?.GetHashCode() ?? 0) ^ ProviderType.GetHashCode() ^ PoolId;
        }

        /// <summary>
        /// Returns null rather than throwing when no stats are stored for the user.
        /// </summary>
        public BalanceUserStats GetUserStats(string user)
        {
            if (this.UserStatsDict.ContainsKey(user))
            {
                return this.UserStatsDict[user];
            }

            return null;
        }

        public bool IsGenerated()
        {
            // A pool counts as generated when GeneratedType is anything other than Unknown.
            return this.GeneratedType != OnlineServiceType.Unknown;
        }
        
        /// <summary>
        /// Sums each user's fields that are not NoValue into a new PoolBalanceStats and swaps it in
        /// at the end, so code holding the old TotalStats keeps a complete earlier snapshot.
        /// Example: a BTC user with Balance 0.5 and BalanceBtc 0.5 plus an LTC user with Balance 2
        /// and BalanceBtc 0.01 give Balance 2.5, BalanceBtc 0.51, BalanceBtcOnly 0.5 and an empty
        /// coin name, because the coins differ.
        /// </summary>
        public void UpdateTotalStats()
        {
            BalanceUserStats userStats;

            PoolBalanceStats total = new PoolBalanceStats();

            // With no users the total keeps its default coin BTC and all sums stay at 0.
            if (this.UserStatsDict.Count > 0)
            {
                string currCoin = string.Empty;
                bool coinFirstVal = false;
                foreach (var kv in this.UserStatsDict)
                {
                    userStats = kv.Value;

                    if (!coinFirstVal)
                    {
                        currCoin = userStats.CoinShortName;
                        coinFirstVal = true;
                    }
                    else if (currCoin != userStats.CoinShortName)
                    {
                        // Once cleared, the coin name stays empty, because later coins differ from
                        // the empty string unless their own name is empty.
                        currCoin = string.Empty;
                    }

                    if (userStats.Balance != BalanceUserStats.NoValue)
                    {
                        // Balance is added in each user's own coin, so the sum only has one unit
                        // when the total's coin name is set; BalanceBtc is the figure that spans
                        // coins.
                        total.Balance += userStats.Balance;
                    }

                    if (userStats.BalanceBtc != BalanceUserStats.NoValue)
                    {
                        total.BalanceBtc += userStats.BalanceBtc;

                        if (userStats.IsBitcoin())
                        {
                            // BalanceBtcOnly keeps just the part that comes from users whose coin
                            // is BTC.
                            total.BalanceBtcOnly += userStats.BalanceBtc;
                        }
                    }                    

                    if (userStats.PayoutLastDay != BalanceUserStats.NoValue)
                    {
                        total.PayoutLastDay += userStats.PayoutLastDay;
                    }

                    if (userStats.PayoutLastDayBtc != BalanceUserStats.NoValue)
                    {
                        total.PayoutLastDayBtc += userStats.PayoutLastDayBtc;
                    }
                }

                total.CoinShortName = currCoin;
            }

            this.TotalStats = total;
        }

        #endregion
    }

    /// <summary>
    /// Aggregate over all users of one pool; an empty CoinShortName means the users hold different
    /// coins.
    /// </summary>
    [Serializable]
    public class PoolBalanceStats
    {
        #region Constructors and Destructors

        public PoolBalanceStats()
        {
            this.CoinShortName = BalanceUserStats.DefaultCoin;
        }

        #endregion

        #region Public Properties
        
        public string CoinShortName { get; set; }

        public double Balance { get; set; }

        public double PayoutLastDay { get; set; }

        public double BalanceBtc { get; set; }

        public double BalanceBtcOnly { get; set; }

        public double PayoutLastDayBtc { get; set; }

        #endregion

        #region Public Methods and Operators

        public bool IsSingleCoin()
        {
            return !string.IsNullOrEmpty(this.CoinShortName);
        }

        public bool IsBitcoin()
        {
            return this.CoinShortName == BalanceUserStats.DefaultCoin;
        }

        #endregion
    }
}
