/*
 * Currency codes for display, plus BTC, a Custom entry and stablecoin entries placed after it.
 * Values follow declaration order, so members appended after PAX leave the stored values of
 * existing members unchanged.
 */
namespace CaldeRia.Infrastructure.Mining.Currency
{
    public enum CurrencyType
    {
        AUD,
        BRL,
        CAD,
        CHF,
        CNY,
        CZK,
        DKK,
        EUR,
        GBP,
        HKD,
        IDR,
        INR,
        JPY,
        KRW,
        MXN,
        MYR,
        NZD,
        NOK,
        PHP,
        PLN,
        RUB,
        SEK,
        SGD,
        THB,
        TRY,
        USD,
        VND,
        ZAR,
        BTC,
        Custom,
        USDC,
        USDT,
        PAX
    }
}
