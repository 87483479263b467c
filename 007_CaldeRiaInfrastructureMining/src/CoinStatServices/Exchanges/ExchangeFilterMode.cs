/*
 * Options for filtering exchange data; Disabled is the zero value and so the default.
 */
namespace CaldeRia.Infrastructure.Mining.CoinStatServices.Exchanges
{
    public enum ExchangeFilterMode
    {
        Disabled,
        IndicateCoins,
        SetRevenueZero,
        FavorHighVolume,
        Deviation,
    }
}
