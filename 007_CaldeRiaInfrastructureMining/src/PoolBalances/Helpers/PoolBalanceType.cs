namespace CaldeRia.Infrastructure.Mining.PoolBalances.Helpers
{
    /// <summary>
    /// Pools whose balance adapter is named after this type rather than an online service type.
    /// </summary>
    public enum PoolBalanceType
    {
        Emcd
    }
}
