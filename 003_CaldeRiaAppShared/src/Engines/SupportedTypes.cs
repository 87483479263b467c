namespace CaldeRia.Infrastructure.Engines.Common.Supported
{
    /// <summary>
    /// Engine types the program treats apart from the software definitions.
    /// </summary>
    public static class Types
    {
        /// <summary> A user's own miner software, run from a template. </summary>
        public const string Custom = "Custom";
    }
}
