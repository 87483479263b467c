namespace CaldeRia.Localization.Translators
{
    /// <summary>
    /// Addresses of outside web services, with {0}-style slots for what a request fills in.
    /// </summary>
    public static class URLTranslator
    {
        /// <summary>
        /// ProHashing account details; {0} is the API key (or the user name when no key is set).
        /// </summary>
        public const string ProHashingUserDetails = "https://prohashing.com/api/v1/wallet?apiKey={0}";
    }
}
