namespace CaldeRia.App.Shared.Mining.Calculators
{
    /// <summary>
    /// Revenue and profit per day in BTC of the coin they were worked out for, with the power
    /// draw in watts and whether that draw was measured on the miner.
    /// </summary>
    public class RevenueProfitPair
    {
        public RevenueProfitPair(double revenue, double profit, double powerUsage, string coin = null)
        {
            this.Revenue = revenue;
            this.Profit = profit;
            this.PowerUsage = powerUsage;
            this.Coin = coin;
        }

        public double Revenue { get; set; }

        public double Profit { get; set; }

        public double PowerUsage { get; set; }

        /// <summary>
        /// Short name of the coin; null when none was mined.
        /// </summary>
        public string Coin { get; set; }

        public bool IsActualPowerUsage { get; set; }
    }
}
