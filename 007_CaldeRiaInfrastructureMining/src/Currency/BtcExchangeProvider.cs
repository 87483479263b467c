/*
 * Lists the sources that can be chosen for the BTC exchange rate; Coinbase is the zero default.
 */
namespace CaldeRia.Infrastructure.Mining.Currency
{
    public enum BtcExchangeProvider
    {
        Coinbase,
        Bitstamp,
        Binance,
        Huobi,
    }

}
