namespace CaldeRia.Infrastructure.Mining.ExchangeBalances.Adapters
{
    /// <summary>
    /// Texts the exchange balance adapters show about the API keys they need.
    /// </summary>
    public static class Texts
    {
        public static class ExchangeInfo
        {
            public static class Adapter
            {
                public static string PrivateReadFundsPerm => "Create an API key with the permission to read funds only.";

                public static string PrivateReadFundsPermEtc => "Create an API key with the permission to read funds only (no trading or withdrawal rights).";
            }
        }
    }
}
