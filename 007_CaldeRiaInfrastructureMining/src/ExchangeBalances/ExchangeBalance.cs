using System;
using System.Collections.Generic;
using System.Linq;
using CaldeRia.Infrastructure.Components.PoolBalances;
using CaldeRia.Infrastructure.Contracts;
using CaldeRia.Infrastructure.Mining.ExchangeBalances.Adapters;

namespace CaldeRia.Infrastructure.Mining.ExchangeBalances
{
    /// <summary>
    /// A stored exchange account whose balances are read.
    /// </summary>
    [Serializable]
    public class ExchangeBalance : Configurable<ExchangeBalance>
    {
        public string Description { get; set; }

        public ExchangeProviderType ProviderType { get; set; }

        public string ApiKey { get; set; }

        public string ApiSecret { get; set; }

        /// <summary>
        /// The balances last read from the exchange, one per coin.
        /// </summary>
        public List<BalanceEntry> Balances { get; set; } = new List<BalanceEntry>();

        public PoolBalanceStats TotalStats { get; set; } = new PoolBalanceStats();

        public override ExchangeBalance Clone()
        {
            var clone = (ExchangeBalance)this.MemberwiseClone();
            clone.Balances = new List<BalanceEntry>(this.Balances);
            return clone;
        }

        public override void CopyFromClone(ExchangeBalance clone)
        {
            base.CopyFromClone(clone);
            this.Description = clone.Description;
            this.ProviderType = clone.ProviderType;
            this.ApiKey = clone.ApiKey;
            this.ApiSecret = clone.ApiSecret;
        }

        public override string GetDescription()
        {
            return string.IsNullOrEmpty(this.Description) ? this.ProviderType.ToString() : this.Description;
        }

        public override bool Equals(object other)
        {
            return other is ExchangeBalance exchangeBalance && this.ID == exchangeBalance.ID && this.Description == exchangeBalance.Description
                   && this.ProviderType == exchangeBalance.ProviderType && this.ApiKey == exchangeBalance.ApiKey && this.ApiSecret == exchangeBalance.ApiSecret;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Sets the balances read and totals their bitcoin part.
        /// </summary>
        public void SetBalances(List<BalanceEntry> balances)
        {
            this.Balances = balances;
            double btc = balances.Where(b => b.CoinShortName == BalanceUserStats.DefaultCoin).Sum(b => b.Balance);
            this.TotalStats = new PoolBalanceStats { Balance = btc, BalanceBtc = btc, BalanceBtcOnly = btc };
        }
    }
}
