/*
 * One stats row on the dashboard: a coin or algorithm name, its active count, two hash-rate
 * strings and revenue.
 */
namespace CaldeRia.Entities.WebModels
{
    public class DashboardStatsGroupModel
    {
        public DashboardStatsGroupModel()
        {
        }

        public string Name { get; set; }
        public int ActiveCount { get; set; }
        public string HashRate5s { get; set; }
        public string HashRateAvg { get; set; }
        public string Revenue { get; set; }
    }
}
