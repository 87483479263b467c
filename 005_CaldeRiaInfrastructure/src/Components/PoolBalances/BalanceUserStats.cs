/*
 * Holds the balance figures for one pool user together with the short name of the coin they are
 * in. The value NoValue (-1) marks a figure that PoolBalance.UpdateTotalStats must leave out of
 * its sums.
 */
using System;
using CaldeRia.Infrastructure.Contracts.Miner;

namespace CaldeRia.Infrastructure.Components.PoolBalances
{
    [Serializable]
    public class BalanceUserStats
    {
        #region Static Fields and Constants

        public const double NoValue = -1;
        public const string DefaultCoin = "BTC";

        #endregion

        #region Constructors and Destructors

        public BalanceUserStats()
        {
            this.CoinShortName = DefaultCoin;
        }

        /// <summary>
        /// Uses the account's User value as both Name and Address, and takes the label as it is.
        /// </summary>
        public BalanceUserStats(BalanceUser balanceUser, string defaultCoinShortName)
            : this(balanceUser.User, balanceUser.Label, defaultCoinShortName, balanceUser.User)
        {
        }

        public BalanceUserStats(string entryName, string entryLabel, string defaultCoinShortName, string address = null)
        {
            // Only the two payout fields start at NoValue; Balance, Pending and BalanceBtc start
            // at 0 and are summed as 0 unless set to NoValue. The parameterless constructor leaves
            // all of them at 0.
            this.CoinShortName = defaultCoinShortName;
            this.Name = entryName;
            this.Label = entryLabel;
            this.PayoutLastDay = NoValue;
            this.PayoutLastDayBtc = NoValue;
            this.Address = address;
        }

        #endregion

        #region Public Properties

        public string Address { get; set; }
        
        public string CoinShortName { get; set; }        

        public double Balance { get; set; }

        public double Pending { get; set; }

        public double BalanceBtc { get; set; }

        public double PayoutLastDay { get; set; }

        public double PayoutLastDayBtc { get; set; }

        public string Name { get; set; }

        public string Label { get; set; }

        public bool IsFailure { get; set; }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Case-sensitive comparison with "BTC", so "btc" does not count as Bitcoin.
        /// </summary>
        public bool IsBitcoin()
        {
            return CoinShortName == "BTC";
        }

        #endregion
    }
}
