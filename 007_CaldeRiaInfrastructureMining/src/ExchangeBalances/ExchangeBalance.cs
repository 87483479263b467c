using System;
using CaldeRia.Infrastructure.Contracts;

namespace CaldeRia.Infrastructure.Mining.ExchangeBalances
{
    /// <summary>
    /// A stored exchange account whose balances are read.
    /// </summary>
    [Serializable]
    public class ExchangeBalance : Configurable<ExchangeBalance>
    {
        public override ExchangeBalance Clone()
        {
            return (ExchangeBalance)this.MemberwiseClone();
        }
    }
}
