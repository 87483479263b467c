/*
 * Turns miner hashrates and coin statistics into daily BTC revenue, and converts or formats BTC
 * amounts in the user's display currency. For revenue, it first asks the online service source for
 * a figure. When that figure is NoValue, or the online path does not apply, it falls back to an
 * offline formula over the coin's CoinStats from the coin store, using either a share-of-network
 * formula or a difficulty formula. Every conversion reads CoinSettings through the settings
 * provider on each call, so the BTC/USD rate and currency choices are not cached here. Display
 * amounts are BTC converted to USD through LastBtcUsdValue, then scaled by a per-currency factor.
 */
using System;
using CaldeRia.Infrastructure.Components;
using CaldeRia.Infrastructure.Components.Currency;
using CaldeRia.Infrastructure.Contracts;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.Settings;
using CaldeRia.Infrastructure.Intelligence;
using CaldeRia.Infrastructure.Mining.OnlineServices;
using GARVARO.Infrastructure;
using GARVARO.Infrastructure.Utils;

namespace CaldeRia.Infrastructure.Mining.Currency
{
    /// <summary>
    /// Hashrates are handled in hashes per second throughout; miner status figures arrive in
    /// kilohashes and are multiplied by 1000.
    /// </summary>
    public class CoinCalculator : ICoinCalculator
    {
        /// <summary>
        /// Days used to scale daily figures to a month in StaticRevenuePerMonthInBtc and
        /// FromPerDayToPerMonth, so 1 BTC per day becomes 30.3 BTC per month.
        /// </summary>
        public const double DaysPerMonth = 30.3;
        /// <summary>
        /// Sentinel returned by the online revenue calls and by ConvertCoinValueToBtc when no
        /// figure is available; callers compare against it before using the value.
        /// </summary>
        public const double NoValue = -1;

        /// <summary>
        /// When true, BTC-quoted coin stats are priced with GetPriceForDisplay, otherwise with
        /// GetPriceForCalc; both GetCoinPriceFromStatsInBtc and FormatExchangeRate follow this
        /// choice.
        /// </summary>
        bool _useCoinDisplayPrice;
        /// <summary>
        /// These services are resolved from ObjectContainer once, when the instance is created,
        /// rather than on each call.
        /// </summary>
        private ICoinSettingsProvider _coinSettingsProvider = ObjectContainer.Get<ICoinSettingsProvider>();

        private ICoinStore _coinStore = ObjectContainer.Get<ICoinStore>();
        private IOnlineServiceSource _onlineServiceSource = ObjectContainer.Get<IOnlineServiceSource>();
        private CoinAdjustments _coinAdjustments = ObjectContainer.Get<CoinAdjustments>(); 

        public CoinCalculator(bool useCoinDisplayPrice = false)
        {
            _useCoinDisplayPrice = useCoinDisplayPrice;
        }

        public CoinSettings GetCoinSettings()
        {
            return _coinSettingsProvider.GetCoinSettings();
        }

        /// <summary>
        /// Returns 0 instead of dividing when no BTC/USD rate is known; for example, 600 USD at a
        /// rate of 30000 gives 0.02 BTC.
        /// </summary>
        public double ConvertUsdToBtc(double usdValue)
        {
            if (GetCoinSettings().LastBtcUsdValue > 0)
                return usdValue / GetCoinSettings().LastBtcUsdValue;

            return 0;
        }

        /// <summary>
        /// Returns hashes per second, or 0 when the miner or its status is missing. The average is
        /// used only when settings ask for AvgHashrate and the status has one; otherwise the
        /// 5-second figure is used, so KHash5s 25 gives 25000.
        /// </summary>
        public double GetMinerPrimaryHashRate(MinerBase miner)
        {
            double hashRate = 0;
            var lastStatus = miner?.StatusUpdate?.MinerStatus;
            if (lastStatus != null)
            {
                if ((GetCoinSettings().RevenueCalcMethod == RevenueCalcMethod.AvgHashrate) && lastStatus.HasAvgHash)
                {
                    hashRate = lastStatus.KHashAvg * 1000;
                }
                else
                {
                    hashRate = lastStatus.KHash5s * 1000;
                }
            }

            return hashRate;
        }

        /// <summary>
        /// A dual-mining status supplies its own 5-second secondary rate. A single pool paying two
        /// coins has no separate rate, so the primary rate is reused. Any other miner gets 0.
        /// </summary>
        public double GetMinerSecondaryHashRate(MinerBase miner)
        {
            double hashRate = 0;
            var lastStatus = miner?.StatusUpdate?.MinerStatus;
            if (lastStatus != null)
            {
                if (lastStatus.IsDualMining)
                {
                    hashRate = lastStatus.SecondKHash5s * 1000;
                }
                else
                {
                    if (miner.HasSinglePoolWithTwoCoins)
                    {
                        // Dual coin support
                        // 1 pool with two coins
                        hashRate = GetMinerPrimaryHashRate(miner);
                    }
                }
            }

            return hashRate;
        }

        private CoinStats getStats(CoinBase coin)
        {
            return _coinStore.GetCoinStats(coin);
        }

        /// <summary>
        /// Sums primary and secondary daily revenue in BTC. Each coin first tries the online
        /// service, but only for MineableCoin60sec coins that have an algorithm and whose pool maps
        /// to a provider. A NoValue answer is zeroed and marked invalid, and invalid or skipped
        /// coins fall back to StaticRevenuePerDayInBtc over the stored stats. Both paths multiply
        /// by the assumed pool's ProfitFactor when that pool exists. A coin with neither an online
        /// figure nor stats adds 0.
        /// </summary>
        public double RevenuePerDayBtc(MinerBase miner, CoinBase coin, CoinBase secondaryCoin)
        {
            // The secondary coin counts only when it is set and IsAny is true; otherwise neither
            // secondary path runs.
            bool hasSecondaryCoin = secondaryCoin != null && secondaryCoin.IsAny;
            bool validPrimary = false;
            bool validSecondary = false;
            double primaryRevenuePerDay = 0;
            double secondaryRevenuePerDay = 0;

            if ((coin != null) && (coin.Class == CoinClass.MineableCoin60sec) && (coin.Algorithm != Constants.NO_ALGORITHM) &&
                (_onlineServiceSource.GetProvider(miner.PrimaryAssumePool) != OnlineServiceType.NONE))
            {
                primaryRevenuePerDay = _onlineServiceSource.GetRevenuePerDay(miner, coin.Algorithm, GetMinerPrimaryHashRate(miner));
                validPrimary = (primaryRevenuePerDay != NoValue);
                if (!validPrimary)
                {
                    primaryRevenuePerDay = 0;
                }
                else
                {
                    // Scales online revenue by the pool's profit factor; for example, 0.002 BTC
                    // with a factor of 0.98 becomes 0.00196 BTC.
                    if (miner?.PrimaryAssumePool != null)
                        primaryRevenuePerDay *= miner.PrimaryAssumePool.ProfitFactor;
                }
            }

            if (hasSecondaryCoin && (secondaryCoin != null) && (secondaryCoin.Class == CoinClass.MineableCoin60sec) &&
                (secondaryCoin.Algorithm != Constants.NO_ALGORITHM) &&
                (_onlineServiceSource.GetProvider(miner.SecondaryAssumePool) != OnlineServiceType.NONE))
            {
                secondaryRevenuePerDay = _onlineServiceSource.GetSecondaryRevenuePerDay(miner, secondaryCoin.Algorithm, GetMinerSecondaryHashRate(miner));
                validSecondary = (secondaryRevenuePerDay != NoValue);
                if (!validSecondary)
                {
                    secondaryRevenuePerDay = 0;
                }
                else
                {
                    if (miner?.SecondaryAssumePool != null)
                        secondaryRevenuePerDay *= miner.SecondaryAssumePool.ProfitFactor;
                }
            }

            // Runs both when the online request returned NoValue and when the online path was
            // skipped, because validPrimary starts as false.
            if (!validPrimary)
            {
                // Fallback to offline calculation
                CoinStats stats = getStats(coin);
                if (stats != null)
                {
                    double factor = 1;
                    if (miner?.PrimaryAssumePool != null)
                        factor = miner.PrimaryAssumePool.ProfitFactor;

                    primaryRevenuePerDay = factor * StaticRevenuePerDayInBtc(GetMinerPrimaryHashRate(miner), stats);
                }
            }

            // Same fallback for the secondary coin, limited to the case where a secondary coin is
            // present.
            if ((hasSecondaryCoin) && (!validSecondary))
            {
                // Fallback to offline calculation
                CoinStats stats = getStats(secondaryCoin);
                if (stats != null)
                {
                    double factor = 1;
                    if (miner?.SecondaryAssumePool != null)
                        factor = miner.SecondaryAssumePool.ProfitFactor;

                    secondaryRevenuePerDay = factor * StaticRevenuePerDayInBtc(GetMinerSecondaryHashRate(miner), stats);
                }
            }

            return primaryRevenuePerDay + secondaryRevenuePerDay;
        }

        /// <summary>
        /// Gives the number of coins per day at the primary hashrate, not their BTC value; returns
        /// 0 when the store has no stats for the coin.
        /// </summary>
        public double GetCoinsPerDay(MinerBase miner, CoinBase coin)
        {
            CoinStats stats = getStats(coin);
            if (stats != null)
            {
                return CalculateCoinsPerDay(stats, GetMinerPrimaryHashRate(miner));
            }

            return 0;
        }

        /// <summary>
        /// Pool stats quoted in BTC per day per MH/s are multiplied by the hashrate in MH/s; for
        /// example, 0.001 with 50,000,000 H/s gives 0.05 BTC. Other stats compute coins per day and
        /// multiply by the coin's BTC price. Null stats give 0.
        /// </summary>
        public double StaticRevenuePerDayInBtc(double hashRate, CoinStats stats)
        {
            double coinGainToday = 0;

            if (stats != null)
            {
                if (stats.CoinValueType == CoinValueType.BtcPerDayPerMhsPool)
                {
                    coinGainToday = (stats.ProfitPerMhs*hashRate)/1000/1000;
                }
                else
                {
                    coinGainToday = CalculateCoinsPerDay(stats, hashRate);
                    coinGainToday *= GetCoinPriceFromStatsInBtc(stats);
                }

            }

            return coinGainToday;
        }

        /// <summary>
        /// Gives the BTC price of one coin. BTC-quoted stats return their stored price; USD-quoted
        /// stats are divided by the BTC/USD rate, giving 0 when no rate is known.
        /// </summary>
        public double GetCoinPriceFromStatsInBtc(CoinStats stats)
        {
            if (stats == null)
                return 0;

            if (stats.ValueInBtc)
            {
                if (_useCoinDisplayPrice)
                {
                    return stats.GetPriceForDisplay();
                }
                else
                {
                    return stats.GetPriceForCalc();
                }
            }

            // Value in USD, convert it to BTC
            if (GetCoinSettings().LastBtcUsdValue > 0)
                return stats.PriceUSD / GetCoinSettings().LastBtcUsdValue;

            return 0;
        }

        /// <summary>
        /// Returns an empty string when the coin has no stats, since ConvertCoinValueToBtc then
        /// returns NoValue.
        /// </summary>
        public string FormatAndConvertCoinValue(CoinBase baseCoin, double value)
        {
            double valueInBtc = ConvertCoinValueToBtc(baseCoin, value);
            if (valueInBtc != -1)
            {
                return FormatAndConvertCurrency(valueInBtc, GetCoinSettings().CurrencyType);
            }
            return "";
        }

        /// <summary>
        /// Multiplies the amount by the coin's BTC price. The result is NoValue when the coin is
        /// null or the store has no stats, while a known coin without a price gives 0.
        /// </summary>
        public double ConvertCoinValueToBtc(CoinBase baseCoin, double value)
        {
            CoinStats stats = null;
            if (baseCoin != null)
            {
                stats = getStats(baseCoin);
            }

            if (stats != null)
                return GetCoinPriceFromStatsInBtc(stats) * value;

            return NoValue;
        }

        /// <summary>
        /// Looks the coin up by short name first. If the store has no such coin and the name is
        /// BTC, the value is divided by the BTC/USD rate, giving 0 without a rate; any other
        /// unknown name gives NoValue.
        /// </summary>
        public double ConvertCoinValueToBtc(string coinShortName, double value)
        {
            CoinBase baseCoin = _coinStore.GetAnyCoinByName(coinShortName);
            if (baseCoin != null)
            {
                return ConvertCoinValueToBtc(baseCoin, value);
            }
            if (coinShortName == Constants.BTC)
            {
                // Convert as USD
                // Value in USD, convert it to BTC
                if (GetCoinSettings().LastBtcUsdValue > 0)
                    return value / GetCoinSettings().LastBtcUsdValue;

                return 0;
            }

            return NoValue;
        }

        /// <summary>
        /// Formats a BTC amount in whichever currency the settings currently select.
        /// </summary>
        public string FormatAsDisplayCurrency(double valueBtc)
        {
            return FormatAndConvertCurrency(valueBtc, GetCoinSettings().CurrencyType);
        }

        /// <summary>
        /// Formats the value of 1 BTC; when the display currency is BTC itself, the rate is shown
        /// in USD instead.
        /// </summary>
        public string FormatCurrentBtcExchangeRate()
        {
            CurrencyType currencyType = GetCoinSettings().CurrencyType;
            if (currencyType == CurrencyType.BTC)
            {
                currencyType = CurrencyType.USD;
            }

            return FormatAndConvertCurrency(1, currencyType);
        }

        /// <summary>
        /// Formats one coin's price using the same pricing rules as GetCoinPriceFromStatsInBtc; a
        /// null coin or missing stats shows a rate of 0.
        /// </summary>
        public string FormatExchangeRate(CoinBase coin)
        {
            CurrencyType currencyType = GetCoinSettings().CurrencyType;
            if (currencyType == CurrencyType.BTC)
            {
                currencyType = CurrencyType.USD;
            }

            double valueRate = 0;
            if (coin != null)
            {
                CoinStats stats = getStats(coin);
                if (stats != null)
                {
                    if (stats.ValueInBtc)
                    {
                        if (_useCoinDisplayPrice)
                        {
                            valueRate = stats.GetPriceForDisplay();
                        }
                        else
                        {
                            valueRate = stats.GetPriceForCalc();
                        }
                    }
                    else
                    {
                        // Value in USD, convert it to BTC
                        if (GetCoinSettings().LastBtcUsdValue > 0)
                            valueRate = stats.PriceUSD / GetCoinSettings().LastBtcUsdValue;
                    }
                }
            }

            return FormatAndConvertCurrency(valueRate, currencyType);
        }

        /// <summary>
        /// Uses smart decimal formatting, whereas FormatBtcFull always shows 8 decimals.
        /// </summary>
        public string FormatBtc(double valueBtc)
        {
            return FormatHelper.SmartFormatValueDec(valueBtc) + " " + Constants.BTC;
        }

        public string FormatBtcFull(double valueBtc)
        {
            return FormatHelper.FormatValueDec(valueBtc, 8) + " " + Constants.BTC;
        }

        /// <summary>
        /// BTC amounts skip conversion. The custom currency places its configured name before or
        /// after the number, and shows only the infinity symbol when the formatted number contains
        /// it. Other currencies take their symbol and its position from CurrencyHelper.
        /// </summary>
        public string FormatAndConvertCurrency(double valueBtc, CurrencyType currencyType)
        {
            if (currencyType == CurrencyType.BTC)
                return FormatBtc(valueBtc);

            double convertedValue = ConvertToDisplayCurrencyInternal(valueBtc, currencyType);

            string currencyValue;

            if (currencyType == CurrencyType.Custom)
            {
                currencyValue = formatCurrencyValue(convertedValue, currencyType);

                if (currencyValue.Contains(Constants.INFINITY_SYMBOL))
                    return Constants.INFINITY_SYMBOL;

                if (GetCoinSettings().CustomCurrencyNamePrefix)
                    return GetCoinSettings().CustomCurrencyName + currencyValue;

                return currencyValue + GetCoinSettings().CustomCurrencyName;
            }

            currencyValue = formatCurrencyValue(convertedValue, currencyType);

            Currency currency = CurrencyHelper.Get(currencyType);
            if (currency.IsPrefix)
            {
                return currency.Symbol + currencyValue;
            }

            return currencyValue + currency.Symbol;
        }

        /// <summary>
        /// Currencies without decimals are shown as whole numbers with group separators in the
        /// current culture, so 12345.6 becomes 12,346 in English.
        /// </summary>
        private string formatCurrencyValue(double value, CurrencyType currencyType)
        {
            if (CurrencyHelper.UseDecimals(currencyType))
                return FormatHelper.SmartFormatValueDec(value);

            return string.Format("{0:N0}", value);
        }

        /// <summary>
        /// Inverts ConvertToDisplayCurrency by dividing by the display value of 1 BTC; for example,
        /// 5000 with 1 BTC = 20000 gives 0.25 BTC. A zero rate gives 0.
        /// </summary>
        public double ConvertDisplayCurrencyToBtc(double value)
        {
            if (GetCoinSettings().CurrencyType == CurrencyType.BTC)
            {
                return value;
            }

            double convertedValue = ConvertToDisplayCurrency(1);
            if (convertedValue > 0)
                value = value / convertedValue;
            else
                value = 0;

            return value;
        }

        public double ConvertToDisplayCurrency(double valueBtc)
        {
            return ConvertToDisplayCurrencyInternal(valueBtc, GetCoinSettings().CurrencyType);
        }

        public double ConvertToUsd(double valueBtc)
        {
            return ConvertToDisplayCurrencyInternal(valueBtc, CurrencyType.USD);
        }

        /// <summary>
        /// Converts BTC to USD with LastBtcUsdValue, then scales by a factor: 1 for USD,
        /// CustomCurrencyValue for Custom, otherwise the rate from ExchangeRates. For example, 0.5
        /// BTC at 40000 with a factor of 0.9 gives 18000.
        /// </summary>
        private double ConvertToDisplayCurrencyInternal(double valueBtc, CurrencyType currencyType)
        {
            double factor = 0;

            if (currencyType == CurrencyType.BTC)
            {
                // No conversion
                return valueBtc;
            }

            if (currencyType == CurrencyType.USD)
            {
                factor = 1;
            }
            else if (currencyType == CurrencyType.Custom)
            {
                factor = GetCoinSettings().CustomCurrencyValue;
            }
            else
            {
                GetCoinSettings().ExchangeRates.TryGetValue(currencyType, out factor);
            }

            return valueBtc * GetCoinSettings().LastBtcUsdValue * factor;
        }

        /// <summary>
        /// Follows the same three cases as FormatAndConvertCurrency: BTC, the custom name, or the
        /// CurrencyHelper symbol.
        /// </summary>
        public string GetCurrencySymbol()
        {
            if (GetCoinSettings().CurrencyType == CurrencyType.BTC)
                return Constants.BTC;

            if (GetCoinSettings().CurrencyType == CurrencyType.Custom)
                return GetCoinSettings().CustomCurrencyName;

            return CurrencyHelper.Get(GetCoinSettings().CurrencyType).Symbol;
        }

        public CurrencyType GetCurrencyType()
        {
            return GetCoinSettings().CurrencyType;
        }

        public double StaticRevenuePerMonthInBtc(double hashRate, CoinStats stats)
        {
            return StaticRevenuePerDayInBtc(hashRate, stats) * DaysPerMonth;
        }

        /// <summary>
        /// Returns coins per day for a hashrate in H/s. NetHash stats, and pool stats that report a
        /// network hashrate, use the share-of-network formula; all others use difficulty. Stats of
        /// type CoinsPerDayPerMhsPool are then scaled by their ProfitFactor.
        /// </summary>
        public double CalculateCoinsPerDay(CoinStats stats, double hashRate)
        {
            // Pool stats with a network hashrate use the share-of-network formula even when the
            // calculation method is not NetHash.
            bool isPool = (stats.SourceProviderType == CoinStatProvider.Pools) ;

            double gain;
            if ((stats.CalcMethod == CoinCalcMethod.NetHash) ||
                // Pools use network hashrate
                (isPool && (stats.NetworkHashRate > 0)))
            {
                gain = CalculateDailyGain(stats.NetworkHashRate,
                                          stats.MinBlockTimeSec, 
                                          hashRate,
                                          stats.Reward,
                                          stats.Algorithm,
                                          stats.ShortName);
            }
            else
            {
                gain = CalculateRevenueFromDifficulty(stats, hashRate);
            }

            // Pools have a profit factor
            if (stats.CoinValueType == CoinValueType.CoinsPerDayPerMhsPool)
                gain *= stats.ProfitFactor;

            return gain;
        }

        /// <summary>
        /// Zero difficulty returns 0 rather than dividing by it. The exponent comes from the stats
        /// when OverrideExpFactor is set, else from CoinAdjustments. For example, adjustment 1,
        /// 1,000,000 H/s, reward 2, difficulty 1000 and exponent 32 give 1e6*86400*2/(1000*2^32),
        /// about 0.040 coins per day.
        /// </summary>
        private double CalculateRevenueFromDifficulty(CoinStats stats, double hashRate)
        {
            if (stats.Difficulty == 0)
                return 0;

            double expFactor;
            if (stats.OverrideExpFactor)
            {
                expFactor = stats.ExpFactor;
            }
            else
            {
                expFactor = GetExpFactor(stats.Algorithm, stats.ShortName);
            }

            return GetSpecialAdjustment(stats)*hashRate*24*3600*stats.Reward/(stats.Difficulty * Math.Pow(2, expFactor));
        }

        /// <summary>
        /// Expected coins are the miner's share of total hashrate times blocks per day times the
        /// reward; for example, 100 against 900 with 60 s blocks and reward 10 gives 0.1*1440*10 =
        /// 1440. Zero network hashrate or block time returns 0.
        /// </summary>
        private double CalculateDailyGain(double networkHashrate, double blockTime, double myHashrate, double reward, string algorithm, string shortName)
        {
            if (networkHashrate == 0 || blockTime == 0)
                return 0;

            return myHashrate/(myHashrate + networkHashrate)*24*3600/blockTime * reward;
        }

        /// <summary>
        /// The special adjustment multiplies the difficulty formula and the exp factor is its
        /// power-of-two exponent; both come from CoinAdjustments.
        /// </summary>
        public double GetSpecialAdjustment(CoinStats stats)
        {
            return _coinAdjustments.GetSpecialAdjustment(stats);
        }

        public double GetExpFactor(string algorithm, string coinName)
        {
            return _coinAdjustments.GetExpFactor(algorithm, coinName);
        }

        public double FromPerDayToPerMonth(double value)
        {
            return value*DaysPerMonth;
        }

        /// <summary>
        /// Divides hashrate by watts, scales the result by 1000 and splits it into a value and a
        /// metric prefix, then replaces the value with 1000/val. Zero watts or a zero value stays 0
        /// instead of dividing.
        /// </summary>
        public string GetPowerEfficiency(double hashrateValue, double powerUsage)
        {
            double actual = powerUsage > 0 ? (hashrateValue/powerUsage) : 0;
            double val;
            MetricPrefix prefix;
            NumberFormatHelper.ParseHashrate(actual * 1000, out val, out prefix);
            if (val != 0)
                val = 1000 / val;

            return FormatHelper.SmartFormatValueDec(val) + " " + NumberFormatHelper.GetMetricPrefix(prefix) + "h/W";
        }
    }
}
