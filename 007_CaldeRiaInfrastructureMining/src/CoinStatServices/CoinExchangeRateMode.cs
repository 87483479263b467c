/*
 * Selects which exchange price to use; PriceBid and PriceAsk are aliases that share the HighestBid
 * and LowestAsk values.
 */
using System;


namespace CaldeRia.Infrastructure.Mining.CoinStatServices
{
    [Serializable]
    public enum CoinExchangeRateMode
    {
        Default,
        HighestBid,
        LowestAsk,
        PriceBid = HighestBid,
        PriceAsk = LowestAsk,
    }
}
