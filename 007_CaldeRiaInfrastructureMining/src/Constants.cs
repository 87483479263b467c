namespace CaldeRia.Infrastructure.Mining
{
    /// <summary>
    /// Values the coin and currency calculations share.
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// Algorithm name of a coin or setting that has no algorithm chosen.
        /// </summary>
        public const string NO_ALGORITHM = "None";

        public const string BTC = "BTC";

        /// <summary>
        /// What a formatted infinite value shows.
        /// </summary>
        public const string INFINITY_SYMBOL = "∞";
    }
}
