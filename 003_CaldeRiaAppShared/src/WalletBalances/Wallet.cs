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
        /// The address whose balance is read.
        /// </summary>
        public string Address { get; set; }

        /// <summary>
        /// The block explorer's query URL ([ADDRESS] for the address); empty takes the built-in
        /// explorer of the coin.
        /// </summary>
        public string ExplorerUrl { get; set; }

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
            this.Address = clone.Address;
            this.ExplorerUrl = clone.ExplorerUrl;
            this.WalletStats = clone.WalletStats;
        }
    }

    /// <summary>
    /// The balance of a wallet, in its own coin.
    /// </summary>
    public class WalletStats
    {
        public double Balance { get; set; }

        /// <summary>
        /// How the last read went; a failed read keeps the balance read before.
        /// </summary>
        public UpdateResult Result { get; set; }
    }
}
