namespace CaldeRia.Infrastructure.Entities
{
    /// <summary>
    /// Placeholders in pool worker names.
    /// </summary>
    public static class PredefinedVariables
    {
        /// <summary>
        /// Stands for every miner in a worker name such as "MyWorkerName{x}".
        /// </summary>
        public const string MinerAll = "{x}";
    }
}
