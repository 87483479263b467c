namespace CaldeRia.Infrastructure.Entities
{
    /// <summary>
    /// Kinds of miner API an external miner answers with.
    /// </summary>
    public static class APIEngineType
    {
        public const string GOLANG = "GOLANG";
        public const string CGMINER_FORK = "CGMINER_FORK";
    }
}
