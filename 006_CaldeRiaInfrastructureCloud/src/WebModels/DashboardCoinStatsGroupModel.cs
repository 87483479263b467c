/*
 * Extends the dashboard stats group with a coin image for per-coin rows.
 */
namespace CaldeRia.Infrastructure.Cloud.WebModels
{
    public class DashboardCoinStatsGroupModel : DashboardStatsGroupModel
    {
        public DashboardCoinStatsGroupModel()
        {
        }
        public string CoinImg { get; set; }
    }
}
