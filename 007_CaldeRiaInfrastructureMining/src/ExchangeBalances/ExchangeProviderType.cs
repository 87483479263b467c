/*
 * Identifies an exchange for balance lookups; members take sequential values from zero in
 * declaration order.
 */
using System;

namespace CaldeRia.Infrastructure.Mining.ExchangeBalances
{
    [Flags]
    public enum ExchangeProviderType
    {
        Binance,
        Bitfinex,
        Bittrex,
        Coinbase,
        Crex24,
        Graviex,
        HitBtc,
        Kraken,
        Poloniex,
        Stex,
        TradeOgre,
        BinanceUs,
        KuCoin
    }
}
