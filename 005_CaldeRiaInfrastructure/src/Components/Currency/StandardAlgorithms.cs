namespace CaldeRia.Infrastructure.Components.Currency
{
    /// <summary>
    /// Algorithm names the program gives a meaning of its own.
    /// </summary>
    public static class StandardAlgorithms
    {
        /// <summary>
        /// No known algorithm: what a miner reports before its algorithm is known, and the profit
        /// slot a dual-mining engine pairs its second algorithm with.
        /// </summary>
        public const string Unknown = "unknown";
    }
}
