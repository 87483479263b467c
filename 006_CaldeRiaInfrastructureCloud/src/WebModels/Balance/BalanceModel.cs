/*
 * Describes a balance report in three parts (exchanges, pools and wallets) as nested objects. Each
 * part has a total model that holds a list of per-source models. Each per-source model inherits
 * the fields of its entry type and adds an Id and a list of entries, so one source carries its own
 * figures alongside its breakdown. BalanceModel's constructor builds all three totals, and each
 * total and per-source constructor builds an empty list, so a new report can be filled by adding
 * to lists without null checks. MetaData is the one reference the constructor does not create, so
 * it stays null until it is set.
 */
using System.Collections.Generic;

namespace CaldeRia.Infrastructure.Cloud.WebModels.Balance
{
    public class BalanceModel
    {
        public BalanceModel()
        {
            this.Exchange = new ExchangeBalanceTotalModel();
            this.Pool = new PoolBalanceTotalModel();
            this.Wallet = new WalletBalanceTotalModel();
        }
        
        public ExchangeBalanceTotalModel Exchange { get; set; }
        public PoolBalanceTotalModel Pool { get; set; }
        public WalletBalanceTotalModel Wallet { get; set; }
        public MetadataModel MetaData { get; set; }
    }

    public class ExchangeBalanceEntryModel
    {
        public string Description { get; set; }
        public bool IsFailure { get; set; }
        public string Coin { get; set; }
        public double Balance { get; set; }
        public double BalanceCoin { get; set; }
        public double BalanceBtc { get; set; }
    }

    /// <summary>
    /// Inheriting Description, IsFailure, Coin and the three balance figures gives an exchange row
    /// the same shape as each of its child entries.
    /// </summary>
    public class ExchangeBalanceModel : ExchangeBalanceEntryModel
    {
        public ExchangeBalanceModel()
        {
            this.Entries = new List<ExchangeBalanceEntryModel>();
        }

        /// <summary>
        /// Only the per-source model has an Id; its entries do not.
        /// </summary>
        public int Id { get; set; }
        public List<ExchangeBalanceEntryModel> Entries { get; set; }
    }


    public class ExchangeBalanceTotalModel
    {
        public ExchangeBalanceTotalModel()
        {
            this.Exchanges = new List<ExchangeBalanceModel>();
        }

        public double Balance { get; set; }
        public double BalanceBtc { get; set; }
        public bool IsBtc { get; set; }
        public List<ExchangeBalanceModel> Exchanges { get; set; }
    }

    public class PoolBalanceEntryModel
    {
        public string Description { get; set; }
        public string Label { get; set; }
        public bool IsFailure { get; set; }
        public string Coin { get; set; }
        public double Balance { get; set; }
        public double BalanceCoin { get; set; }
        public double BalanceBtc { get; set; }

        /// <summary>
        /// Pool entries add recent payout figures in the same three forms as the balance figures.
        /// </summary>
        public double RecentPayout { get; set; }

        public double RecentPayoutCoin { get; set; }
        public double RecentPayoutBtc { get; set; }
    }

    public class PoolBalanceModel : PoolBalanceEntryModel
    {
        public PoolBalanceModel()
        {
            this.Entries = new List<PoolBalanceEntryModel>();
        }

        public int Id { get; set; }

        public List<PoolBalanceEntryModel> Entries { get; set; }
    }

    public class PoolBalanceTotalModel
    {
        public PoolBalanceTotalModel()
        {
            this.Pools = new List<PoolBalanceModel>();
        }

        public double Balance { get; set; }
        public double BalanceBtc { get; set; }
        /// <summary>
        /// Pool totals add recent payout sums next to the balance sums.
        /// </summary>
        public double RecentPayout { get; set; }
        public double RecentPayoutBtc { get; set; }
        public bool IsBtc { get; set; }
        public List<PoolBalanceModel> Pools { get; set; }
    }

    /// <summary>
    /// Unlike the exchange and pool entry types, this entry type has no Coin field.
    /// </summary>
    public class WalletBalanceEntryModel
    {
        public string Description { get; set; }
        public string Label { get; set; }
        public bool IsFailure { get; set; }
        public double Balance { get; set; }
        public double BalanceCoin { get; set; }
        public double BalanceBtc { get; set; }
    }

    public class WalletBalanceModel : WalletBalanceEntryModel
    {
        public WalletBalanceModel()
        {
            this.Entries = new List<WalletBalanceEntryModel>();
        }
        
        public int Id { get; set; }
        /// <summary>
        /// Coin is declared here, on the wallet, so a coin is recorded per wallet and not per
        /// entry.
        /// </summary>
        public string Coin { get; set; }
        public List<WalletBalanceEntryModel> Entries { get; set; }
    }

    /// <summary>
    /// Unlike the exchange and pool totals, wallet totals have no IsBtc flag.
    /// </summary>
    public class WalletBalanceTotalModel
    {
        public WalletBalanceTotalModel()
        {
            this.Wallets = new List<WalletBalanceModel>();
        }

        public double Balance { get; set; }
        public double BalanceBtc { get; set; }

        public List<WalletBalanceModel> Wallets { get; set; }
    }
}
