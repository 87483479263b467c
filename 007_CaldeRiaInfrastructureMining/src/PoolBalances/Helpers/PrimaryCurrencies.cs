namespace CaldeRia.Infrastructure.Mining.PoolBalances.Helpers
{
    /// <summary>
    /// Fiat currencies a pool can report a balance in.
    /// </summary>
    public enum PrimaryCurrencies
    {
        USD
    }
}
