/*
 * Holds the serializable coin and currency configuration: collected coin stats, the BTC/USD rate,
 * the display currency, stat and exchange provider choices with their API keys, exchange
 * filtering, status bar coin slots and revenue options. CoinCalculator reads it on each call to
 * price and convert values. Clone builds a new instance, calling Clone on the nested filter,
 * exchange rates and status coins and copying the lists through CloneHelper. UpdateClient copies
 * another instance's values into this one in place.
 */
using System;
using System.Collections.Generic;
using CaldeRia.Infrastructure.Components;
using CaldeRia.Infrastructure.Components.Currency;
using CaldeRia.Infrastructure.Components.Exchange;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Mining.CoinStatServices;
using CaldeRia.Infrastructure.Mining.CoinStatServices.Exchanges;
using CaldeRia.Infrastructure.Mining.SystemOverview;
using GARVARO.Infrastructure.Utils;

namespace CaldeRia.Infrastructure.Mining.Currency
{
    [Serializable]
    public class CoinSettings : ConfigVersion
    {
        public const int WattLow = 300;
        public const int WattHigh = 400;

        public CoinSettings()
        {
        }

        // Collected coins or manual coins
        public List<CoinStats> CoinStatsList = new List<CoinStats>();

        public List<CloudCoinStats> CloudCoinStats = new List<CloudCoinStats>();

        /// <summary>
        /// Price of one BTC in USD. A value of 0 means no rate is known yet: CoinCalculator
        /// conversions then yield 0, and SafeBtcValue substitutes 1.
        /// </summary>
        public double LastBtcUsdValue;

        public DateTime LastUpdate = DateTime.MinValue; // Universal

        /// <summary>
        /// BTC shows raw BTC amounts; Custom uses CustomCurrencyName and CustomCurrencyValue.
        /// </summary>
        public CurrencyType CurrencyType = CurrencyType.USD;

        public string CustomCurrencyName;

        /// <summary>
        /// True writes CustomCurrencyName before the number, false after it.
        /// </summary>
        public bool CustomCurrencyNamePrefix = true;

        /// <summary>
        /// Units of the custom currency per USD; CoinCalculator multiplies the USD value by it, so
        /// a value of 10 turns 5 USD into 50.
        /// </summary>
        public double CustomCurrencyValue;

        public List<CoinStatProvider> CoinStatProviderList = new List<CoinStatProvider>();

        /// <summary>
        /// Starts with no algorithm selected.
        /// </summary>
        public string SelectedAlgorithm = Constants.NO_ALGORITHM;

        public bool UseCurrentStats = true;

        public bool UseAvgActualStats;

        public bool UsePoolProfitFactorOnCoinsTab;

        public CoinStatProvider CoinStatProvider;

        public BtcExchangeProvider BtcExchangeProvider;

        // Store api key in plaintext, no need to protect it
        public string CoinWarzApiKey = string.Empty;
        public string WhatMineApiKey = string.Empty;
        public string WhatToMineUserDefinedUrls = string.Empty;
        public string CoinToMineApiKey = string.Empty;
        public CoinExchangeRateMode CoinToMineExchangeRate;

        public List<CoinAlgorithmCalc> CoinAlgorithmCalcList = new List<CoinAlgorithmCalc>();

        public ExchangeFilterMode ExchangeFilterMode = ExchangeFilterMode.FavorHighVolume;

        public ExchangeFilter GlobalExchangeFilter = new ExchangeFilter();

        public double ExchangeMinVolume = 0.02;

        /// <summary>
        /// Coin name to algorithm mappings, each held as a CoinOverride.
        /// </summary>
        public List<CoinOverride> CoinMappingOverride = new List<CoinOverride>();

        public bool KeepRemovedCoins = true;

        public bool AddNewCoinsHidden;

        public int LimitCoinsStatusBar = 15;

        public int UpdateInterval = 15;

        /// <summary>
        /// Per-currency factors applied after BTC is converted to USD; CoinCalculator looks up any
        /// currency other than BTC, USD and Custom here.
        /// </summary>
        public FiatExchangeRates ExchangeRates = new FiatExchangeRates();

        public int CoinsSelectedProfitProfile = -1;
        public bool CoinsIsCustom;
        public ProfitProfileType CoinsSelectedProfitProfileType;

        /// <summary>
        /// Twenty fixed status coin slots, each of which may be null; Clone copies each one with
        /// ?.Clone.
        /// </summary>
        public CoinRef StatusCoin1;
        public CoinRef StatusCoin2;
        public CoinRef StatusCoin3;
        public CoinRef StatusCoin4;
        public CoinRef StatusCoin5;
        public CoinRef StatusCoin6;
        public CoinRef StatusCoin7;
        public CoinRef StatusCoin8;
        public CoinRef StatusCoin9;
        public CoinRef StatusCoin10;
        public CoinRef StatusCoin11;
        public CoinRef StatusCoin12;
        public CoinRef StatusCoin13;
        public CoinRef StatusCoin14;
        public CoinRef StatusCoin15;
        public CoinRef StatusCoin16;
        public CoinRef StatusCoin17;
        public CoinRef StatusCoin18;
        public CoinRef StatusCoin19;
        public CoinRef StatusCoin20;

        /// <summary>
        /// With AvgHashrate, CoinCalculator uses a miner's average hashrate when the status has
        /// one, instead of the 5-second rate.
        /// </summary>
        public RevenueCalcMethod RevenueCalcMethod;

        public bool HasUpdatedCoinAlgorithmCalc;

        /// <summary>
        /// Gives a divisor that is never zero: 1 when no BTC/USD rate is set, otherwise the rate.
        /// </summary>
        public double SafeBtcValue()
        {
            if (LastBtcUsdValue == 0)
                return 1;

            return LastBtcUsdValue;
        }

        /// <summary>
        /// Copies every scalar setting and calls Clone on the exchange filter, the exchange rates
        /// and each non-null status coin. Lists are filled separately below.
        /// </summary>
        public CoinSettings Clone()
        {
            CoinSettings clone = new CoinSettings()
            {
                Version = Version,
                SelectedAlgorithm = SelectedAlgorithm,
                LastUpdate = LastUpdate,
                LastBtcUsdValue = LastBtcUsdValue,
                CurrencyType = CurrencyType,
                CustomCurrencyName = CustomCurrencyName,
                CustomCurrencyValue = CustomCurrencyValue,
                CustomCurrencyNamePrefix = CustomCurrencyNamePrefix,
                UseCurrentStats = UseCurrentStats,
                UseAvgActualStats = UseAvgActualStats,
                UsePoolProfitFactorOnCoinsTab = UsePoolProfitFactorOnCoinsTab,
                CoinStatProvider = CoinStatProvider,
                BtcExchangeProvider = BtcExchangeProvider, 
                CoinWarzApiKey = CoinWarzApiKey, 
                WhatMineApiKey = WhatMineApiKey,
                WhatToMineUserDefinedUrls = WhatToMineUserDefinedUrls, 
                CoinToMineApiKey = CoinToMineApiKey, 
                CoinToMineExchangeRate = CoinToMineExchangeRate,
                ExchangeFilterMode = ExchangeFilterMode,
                GlobalExchangeFilter = GlobalExchangeFilter.Clone(),
                ExchangeMinVolume = ExchangeMinVolume,
                KeepRemovedCoins = KeepRemovedCoins,
                AddNewCoinsHidden = AddNewCoinsHidden,
                LimitCoinsStatusBar = LimitCoinsStatusBar,
                UpdateInterval = UpdateInterval,
                ExchangeRates = FiatExchangeRates.Clone(ExchangeRates),
                CoinsIsCustom = CoinsIsCustom,
                CoinsSelectedProfitProfile = CoinsSelectedProfitProfile,
                CoinsSelectedProfitProfileType = CoinsSelectedProfitProfileType,

                StatusCoin1 = StatusCoin1?.Clone(),
                StatusCoin2 = StatusCoin2?.Clone(),
                StatusCoin3 = StatusCoin3?.Clone(),
                StatusCoin4 = StatusCoin4?.Clone(),
                StatusCoin5 = StatusCoin5?.Clone(),
                StatusCoin6 = StatusCoin6?.Clone(),
                StatusCoin7 = StatusCoin7?.Clone(),
                StatusCoin8 = StatusCoin8?.Clone(),
                StatusCoin9 = StatusCoin9?.Clone(),
                StatusCoin10 = StatusCoin10?.Clone(),

                StatusCoin11 = StatusCoin11?.Clone(),
                StatusCoin12 = StatusCoin12?.Clone(),
                StatusCoin13 = StatusCoin13?.Clone(),
                StatusCoin14 = StatusCoin14?.Clone(),
                StatusCoin15 = StatusCoin15?.Clone(),
                StatusCoin16 = StatusCoin16?.Clone(),
                StatusCoin17 = StatusCoin17?.Clone(),
                StatusCoin18 = StatusCoin18?.Clone(),
                StatusCoin19 = StatusCoin19?.Clone(),
                StatusCoin20 = StatusCoin20?.Clone(),

                RevenueCalcMethod = RevenueCalcMethod,
                HasUpdatedCoinAlgorithmCalc = HasUpdatedCoinAlgorithmCalc
            };

            // The clone's list fields start as new empty lists from their initialisers, so these
            // calls fill those lists instead of sharing this instance's. Provider values go
            // through the primitive-list helper.
            CloneHelper.CopyFromBasicList(CoinAlgorithmCalcList, clone.CoinAlgorithmCalcList);
            CloneHelper.CopyFromBasicList(CoinStatsList, clone.CoinStatsList);
            CloneHelper.CopyFromBasicList(CloudCoinStats, clone.CloudCoinStats);
            CloneHelper.CopyFromPrimitiveList(CoinStatProviderList, clone.CoinStatProviderList);
            CloneHelper.CopyFromBasicList(CoinMappingOverride, clone.CoinMappingOverride);

            return clone;
        }

        /// <summary>
        /// Copies settings from another instance into this one, and does nothing when given null.
        /// Unlike Clone, GlobalExchangeFilter and ExchangeRates are assigned directly, and the
        /// StatusCoin slots and LimitCoinsStatusBar are left unchanged. Each list is copied only
        /// when the source list is not null.
        /// </summary>
        public void UpdateClient(CoinSettings settings)
        {
            if (settings == null)
                return;

            Version = settings.Version;
            SelectedAlgorithm = settings.SelectedAlgorithm;
            LastUpdate = settings.LastUpdate;
            LastBtcUsdValue = settings.LastBtcUsdValue;
            CurrencyType = settings.CurrencyType;
            CustomCurrencyName = settings.CustomCurrencyName;
            CustomCurrencyValue = settings.CustomCurrencyValue;
            CustomCurrencyNamePrefix = settings.CustomCurrencyNamePrefix;
            UseCurrentStats = settings.UseCurrentStats;
            UseAvgActualStats = settings.UseAvgActualStats;
            UsePoolProfitFactorOnCoinsTab = settings.UsePoolProfitFactorOnCoinsTab;
            CoinStatProvider = settings.CoinStatProvider;
            BtcExchangeProvider = settings.BtcExchangeProvider;
            CoinWarzApiKey = settings.CoinWarzApiKey;
            WhatMineApiKey = settings.WhatMineApiKey;
            WhatToMineUserDefinedUrls = settings.WhatToMineUserDefinedUrls;
            CoinToMineApiKey = settings.CoinToMineApiKey;
            CoinToMineExchangeRate = settings.CoinToMineExchangeRate;
            ExchangeFilterMode = settings.ExchangeFilterMode;
            GlobalExchangeFilter = settings.GlobalExchangeFilter;
            ExchangeMinVolume = settings.ExchangeMinVolume;
            KeepRemovedCoins = settings.KeepRemovedCoins;
            AddNewCoinsHidden = settings.AddNewCoinsHidden;
            UpdateInterval = settings.UpdateInterval;
            ExchangeRates = settings.ExchangeRates;
            CoinsIsCustom = settings.CoinsIsCustom;
            CoinsSelectedProfitProfile = settings.CoinsSelectedProfitProfile;
            CoinsSelectedProfitProfileType = settings.CoinsSelectedProfitProfileType;
            RevenueCalcMethod = settings.RevenueCalcMethod;
            HasUpdatedCoinAlgorithmCalc = settings.HasUpdatedCoinAlgorithmCalc;

            if (settings.CoinAlgorithmCalcList != null)
            {
                CloneHelper.CopyFromBasicList(settings.CoinAlgorithmCalcList,  CoinAlgorithmCalcList);
            }

            if (settings.CoinStatsList != null)
            {
                CloneHelper.CopyFromBasicList(settings.CoinStatsList, CoinStatsList);
            }

            if (settings.CloudCoinStats != null)
            {
                CloneHelper.CopyFromBasicList(settings.CloudCoinStats, CloudCoinStats);
            }

            if (settings.CoinStatProviderList != null)
            {
                CloneHelper.CopyFromPrimitiveList(settings.CoinStatProviderList, CoinStatProviderList);
            }

            if (settings.CoinMappingOverride != null)
            {
                CloneHelper.CopyFromBasicList(settings.CoinMappingOverride, CoinMappingOverride);
            }
        }
    }
}
