namespace CaldeRia.Localization.Translators
{
    /// <summary>
    /// Addresses of the online services the adapters read; {0} is the user's key.
    /// </summary>
    public static class URLTranslator
    {
        public const string ProHashingUserDetails = "https://prohashing.com/api/v1/wallet?apiKey={0}";
    }
}
