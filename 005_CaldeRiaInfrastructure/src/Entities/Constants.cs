namespace CaldeRia.Infrastructure.Entities
{
    /// <summary>
    /// Values shared by the miner contracts. Reached as Entities.Constants, because inside the
    /// CaldeRia.Infrastructure namespaces the plain name Constants is the namespace of that name.
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// Stands for a value that is not known, e.g. an unknown algorithm.
        /// </summary>
        public const string NO_DATA = "-";

        /// <summary>
        /// Placeholder in a pool worker name that is replaced by the miner's worker name.
        /// </summary>
        public const string API_WORKER_NAME = "%Worker%";

        /// <summary>
        /// Engine type whose remote agents are tested with the newer protocol.
        /// </summary>
        public const string CrowdModePublicPoolEngineEx = "CrowdModePublicPoolEngineEx";

        /// <summary>
        /// Engine types with a meaning of their own in the contracts.
        /// </summary>
        public enum EngineType
        {
            HandleShareDll,
        }
    }
}
