namespace CaldeRia.Infrastructure.Mining.ExchangeBalances
{
    /// <summary>
    /// One coin's balance as an exchange reports it.
    /// </summary>
    public class BalanceEntry
    {
        public string CoinShortName { get; set; }

        public double Balance { get; set; }
    }
}
