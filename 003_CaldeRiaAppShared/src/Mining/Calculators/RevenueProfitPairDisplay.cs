using CaldeRia.Infrastructure.Components;
using CaldeRia.Infrastructure.Mining.Currency;

namespace CaldeRia.App.Shared.Mining.Calculators
{
    /// <summary>
    /// Texts of a revenue/profit pair for the group and miner summaries.
    /// </summary>
    public static class RevenueProfitPairDisplay
    {
        /// <summary>
        /// " 1,200 W" when the pair has a power usage, otherwise empty.
        /// </summary>
        public static string GetPowerDisplay(RevenueProfitPair pair, ICoinCalculator calculator, double hashrate)
        {
            if (pair == null || pair.PowerUsage <= 0)
            {
                return string.Empty;
            }
            return " " + NumberFormatHelper.FormatPowerUsage(pair.PowerUsage);
        }

        /// <summary>
        /// Revenue per day, then the profit per day after the separator when power costs make it
        /// differ; with running miners the revenue per miner follows.
        /// </summary>
        public static string GetDisplay(RevenueProfitPair pair, ICoinCalculator calculator, string separator, int runningCount)
        {
            if (pair == null)
            {
                return string.Empty;
            }

            string text = calculator.FormatAsDisplayCurrency(pair.Revenue);
            if (pair.Profit != pair.Revenue)
            {
                text += separator + " " + calculator.FormatAsDisplayCurrency(pair.Profit);
            }
            if (runningCount > 1)
            {
                text += separator + " " + calculator.FormatAsDisplayCurrency(pair.Revenue / runningCount) + " / 1";
            }
            return text;
        }
    }
}
