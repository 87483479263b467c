/*
 * Carries the pool, wallet and exchange balances in BTC for the dashboard.
 */
namespace CaldeRia.Infrastructure.Cloud.WebModels
{
    public class DashboardBalanceModel
    {
        public DashboardBalanceModel()
        {
        }

        public double PoolTotalBtc { get; set; }
        public double WalletTotalBtc { get; set; }
        public double ExchangeTotalBtc { get; set; }

        /// <summary>
        /// True only when the three totals sum above zero. For example, 0.5, -0.5 and 0 sum to 0
        /// and give false.
        /// </summary>
        public bool HasBalance()
        {
            return (PoolTotalBtc + WalletTotalBtc + ExchangeTotalBtc > 0);
        }
    }
}
