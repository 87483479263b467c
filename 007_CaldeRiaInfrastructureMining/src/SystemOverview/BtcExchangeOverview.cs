using System.Collections.Generic;

namespace CaldeRia.Infrastructure.Mining.SystemOverview
{
    /// <summary>
    /// BTC price in USD per exchange provider (0 when a provider gave none) and coin values in BTC.
    /// </summary>
    public class BtcExchangeOverview
    {
        public decimal CoinbaseRate { get; set; }

        public decimal BitstampRate { get; set; }

        public decimal BinanceRate { get; set; }

        public decimal HuobiRate { get; set; }

        public List<CloudCoinStats> Coins { get; set; } = new List<CloudCoinStats>();
    }
}
