using System;
using System.Xml.Serialization;
using CaldeRia.Infrastructure.Components.Currency;
using CaldeRia.Infrastructure.Contracts;

namespace CaldeRia.App.Shared.WalletBalances
{
    /// <summary>
    /// A wallet whose balance is followed.
    /// </summary>
    [Serializable]
    public class Wallet : Configurable<Wallet>
    {
        public Wallet()
        {
        }

        public Wallet(Wallet copy)
        {
            this.CopyFromClone(copy);
        }

        /// <summary>
        /// The coin the wallet holds.
        /// </summary>
        public CoinRef Coin { get; set; }

        /// <summary>
        /// The balance last read for the wallet; kept in memory only.
        /// </summary>
        [XmlIgnore]
        public WalletStats WalletStats { get; set; } = new WalletStats();

        public bool IsBitcoin()
        {
            return string.Equals(Coin?.ShortName, "BTC", StringComparison.OrdinalIgnoreCase);
        }

        public override Wallet Clone()
        {
            return new Wallet(this);
        }

        public override void CopyFromClone(Wallet clone)
        {
            base.CopyFromClone(clone);
            this.Coin = clone.Coin?.Clone();
            this.WalletStats = clone.WalletStats;
        }
    }

    /// <summary>
    /// The balance of a wallet, in its own coin.
    /// </summary>
    public class WalletStats
    {
        public double Balance { get; set; }
    }
}
