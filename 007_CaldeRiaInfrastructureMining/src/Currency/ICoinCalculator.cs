/*
 * Contract for the revenue and currency arithmetic used in mining: coin amounts are converted into
 * BTC, and BTC is converted into USD or the chosen display currency. It also covers formatting
 * those values as text. Per-day revenue is estimated either from a miner and its coins or
 * statically from a raw hash rate and CoinStats. Exponent factors and special adjustments, looked
 * up by algorithm, coin name or stats, feed into these estimates.
 */
using CaldeRia.Infrastructure.Components.Currency;
using CaldeRia.Infrastructure.Contracts.Miner;
namespace CaldeRia.Infrastructure.Mining.Currency {
    public interface ICoinCalculator {
        /// <summary>
        /// Turns a hash rate and a coin's statistics into an expected number of coins mined per
        /// day.
        /// </summary>
        double CalculateCoinsPerDay(CoinStats stats, double hashRate);
        double ConvertCoinValueToBtc(CoinBase baseCoin, double value);
        double ConvertCoinValueToBtc(string coinShortName, double value);
        double ConvertDisplayCurrencyToBtc(double value);
        double ConvertToDisplayCurrency(double valueBtc);
        double ConvertToUsd(double valueBtc);
        double ConvertUsdToBtc(double usdValue);
        string FormatAndConvertCoinValue(CoinBase baseCoin, double value);
        string FormatAndConvertCurrency(double valueBtc, CurrencyType currencyType);
        string FormatAsDisplayCurrency(double valueBtc);
        string FormatBtc(double valueBtc);
        string FormatBtcFull(double valueBtc);
        string FormatCurrentBtcExchangeRate();
        string FormatExchangeRate(CoinBase coin);
        double FromPerDayToPerMonth(double value);
        double GetCoinPriceFromStatsInBtc(CoinStats stats);
        double GetCoinsPerDay(MinerBase miner, CoinBase coin);
        string GetCurrencySymbol();
        CurrencyType GetCurrencyType();
        double GetExpFactor(string algorithm, string coinName);
        /// <summary>
        /// The primary and secondary hash rates line up with the coin and secondaryCoin arguments
        /// of RevenuePerDayBtc.
        /// </summary>
        double GetMinerPrimaryHashRate(MinerBase miner);
        double GetMinerSecondaryHashRate(MinerBase miner);
        string GetPowerEfficiency(double hashrateValue, double powerUsage);
        double GetSpecialAdjustment(CoinStats stats);
        /// <summary>
        /// Combines the miner's primary and secondary earnings into one BTC per-day figure.
        /// </summary>
        double RevenuePerDayBtc(MinerBase miner, CoinBase coin, CoinBase secondaryCoin);
        /// <summary>
        /// The static variants need no miner: they work from an explicit hash rate and the stats
        /// alone, and the per-month form pairs with FromPerDayToPerMonth.
        /// </summary>
        double StaticRevenuePerDayInBtc(double hashRate, CoinStats stats);
        double StaticRevenuePerMonthInBtc(double hashRate, CoinStats stats);
    }
}
