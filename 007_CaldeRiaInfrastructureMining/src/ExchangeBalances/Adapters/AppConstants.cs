namespace CaldeRia.Infrastructure.Mining.ExchangeBalances.Adapters
{
    public static class AppConstants
    {
        public static class AppInfo
        {
            /// <summary>
            /// The path must stay the one Crex24Adapter signs.
            /// </summary>
            public const string CREX24_API_URL_BALANCES = "https://api.crex24.com/v2/account/balance";

            public const string HITBTC_API_URL_BALANCES = "https://api.hitbtc.com/api/2/trading/balance";
        }
    }
}
