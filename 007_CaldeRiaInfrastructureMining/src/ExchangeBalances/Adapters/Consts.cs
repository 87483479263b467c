namespace CaldeRia.Infrastructure.Mining.ExchangeBalances.Adapters
{
    public static class Consts
    {
        public const string UserAgent = Statics.USER_AGENT;
    }
}
