namespace CaldeRia.App.Shared.Intelligence.Filter
{
    /// <summary>
    /// Text pieces that property names are put together from: the separator before a summary, the
    /// note that a value is read from the miner's API, and the unit notes.
    /// </summary>
    public static class CommonConfig
    {
        /// <summary>
        /// Separates a property name from its summary; removed where the summary is reused alone.
        /// </summary>
        public const string NoProperty = " - ";

        public const string ApiNumberProperty = " (API) ";

        public const string SecondsAddendum = " [s]";

        public const string SatoshiAddendum = " [sat]";
    }
}
