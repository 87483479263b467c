namespace CaldeRia.Infrastructure.Resources
{
    /// <summary>
    /// Display names of pools whose balance adapter is not tied to an online service type.
    /// </summary>
    public static class PoolNames
    {
        public const string Luxor = "Luxor";
    }
}
