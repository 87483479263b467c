/*
 * Downloaded exchange rates, held as a list of symbol and decimal rate pairs. The list starts
 * empty, but the setter can replace it, null included.
 */
using System.Collections.Generic;

namespace CaldeRia.Infrastructure.Mining.SystemOverview
{
    public class CurrencyRateEntry
    {
        private string symbol;
        private decimal rate;

        public CurrencyRateEntry()
        {
        }

        public string Symbol { get { return this.symbol; } set { this.symbol = value; } }

        public decimal Rate { get { return this.rate; } set { this.rate = value; } }
    }

    public class CurrencyRateOverview
    {
        /// <summary>
        /// Starts as an empty list so callers can enumerate it without a null check, unless it is
        /// later set to null.
        /// </summary>
        private List<CurrencyRateEntry> list = new List<CurrencyRateEntry>();

        public CurrencyRateOverview()
        {
        }

        public List<CurrencyRateEntry> List { get { return this.list; } set { this.list = value; } }
    }
}
