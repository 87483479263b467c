namespace CaldeRia.Infrastructure.Mining.ExchangeBalances.Adapters
{
    public static class Statics
    {
        /// <summary>
        /// User agent the exchange requests send.
        /// </summary>
        public const string USER_AGENT = "Mozilla/5.0 (Windows NT 10.0; Win64; x64) AppleWebKit/537.36 (KHTML, like Gecko) Chrome/120.0 Safari/537.36";
    }
}
