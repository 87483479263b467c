namespace CaldeRia.Localization
{
    /// <summary>
    /// Texts the exchange balance adapters show about the API keys they need.
    /// </summary>
    public static class LabelsMessages
    {
        public static string KEY_AUTHENTICATION_INSTRUCTIONS_CREX24 => "Create an API key with the permission to read balances (R6); no trading or withdrawal rights are needed.";

        public static string KEY_AUTHENTICATION_INSTRUCTIONS_HITBTC => "Create an API key with the 'Payment information' and 'Orderbook, History, Trading balance' rights only.";
    }
}
