/*
 * Serializable coin and currency settings: the stat and BTC exchange providers, power cost, profit
 * profile choice, coin stats, currency, service API keys, nine status coin slots, and one
 * CoinAlgorithmCalc per algorithm with its own defaults. Fields are public and are read and
 * written directly. SafeBtcValue is the only method and keeps a stored BTC value of zero from
 * reaching callers.
 */
using CaldeRia.Components.BtcExchangeServices;
using CaldeRia.Components.CoinStatServices;
using CaldeRia.Components.Currency;
using CaldeRia.Infrastructure.Components.Currency;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.Settings;
using System;
using System.Collections.Generic;

namespace CaldeRia.Entities.Settings
{
    [Serializable]
    public class CoinSettings
    {
        /// <summary>
        /// The calculators below pass either 300 or 400 as their last argument, the same two values
        /// as these constants.
        /// </summary>
        private const int WattLow = 300;
        private const int WattHigh = 400;

        /// <summary>
        /// A value of 0 means no BTC/USD rate is stored; SafeBtcValue turns it into 1.
        /// </summary>
        public double LastBtcUsdValue = 0;

        public string CustomCurrencyName;
        public double CustomCurrencyValue;

        public bool UseCurrentStats;
        public bool UseAvgActualStats;

        public CoinStatProvider CoinStatProvider;
        public BtcExchangeProvider BtcExchangeProvider;

        /// <summary>
        /// The default algorithm name is read through StringLookup.cxm, and the power cost starts
        /// at 0.1.
        /// </summary>
        public string SelectedAlgorithm = StringLookup.cxm(-1533202400);
        public double PowerCost = 0.1D;

        public bool CoinsIsCustom;
        public ProfitProfileType CoinsSelectedProfitProfileType;
        /// <summary>
        /// Starts at -1, which lies outside any list index.
        /// </summary>
        public int CoinsSelectedProfitProfile = -1;

        /// <summary>
        /// DateTime.MinValue is the earliest possible date, and it stays that way until the stats
        /// are updated; CoinStatsList starts empty.
        /// </summary>
        public DateTime LastUpdate = DateTime.MinValue;
        public List<CoinStats> CoinStatsList = new List<CoinStats>();

        /// <summary>
        /// One calculator per algorithm, each constructed with true, a MetricPrefix of One, Kilo or
        /// Mega, and 300 or 400. Equihash is the only one that uses Kilo.
        /// </summary>
        public CoinAlgorithmCalc ScryptCalc = new CoinAlgorithmCalc(true, MetricPrefix.One, 400);
        public CoinAlgorithmCalc ScryptAN = new CoinAlgorithmCalc(true, MetricPrefix.One, 400);
        public CoinAlgorithmCalc ScryptJaneCalc = new CoinAlgorithmCalc(true, MetricPrefix.One, 400);
        public CoinAlgorithmCalc Sha256Calc = new CoinAlgorithmCalc(true, MetricPrefix.Mega, 400);
        public CoinAlgorithmCalc Sha3Calc = new CoinAlgorithmCalc(true, MetricPrefix.Mega, 400);
        public CoinAlgorithmCalc X11Calc = new CoinAlgorithmCalc(true, MetricPrefix.One, 300);
        public CoinAlgorithmCalc X13Calc = new CoinAlgorithmCalc(true, MetricPrefix.One, 300);
        public CoinAlgorithmCalc X14Calc = new CoinAlgorithmCalc(true, MetricPrefix.One, 300);
        public CoinAlgorithmCalc X15Calc = new CoinAlgorithmCalc(true, MetricPrefix.One, 300);
        public CoinAlgorithmCalc GroestlCalc = new CoinAlgorithmCalc(true, MetricPrefix.One, 300);
        public CoinAlgorithmCalc Nist5Calc = new CoinAlgorithmCalc(true, MetricPrefix.One, 300);
        public CoinAlgorithmCalc NeoScryptCalc = new CoinAlgorithmCalc(true, MetricPrefix.One, 400);
        public CoinAlgorithmCalc Lyra2ReCalc = new CoinAlgorithmCalc(true, MetricPrefix.One, 400);
        public CoinAlgorithmCalc QubitCalc = new CoinAlgorithmCalc(true, MetricPrefix.One, 400);
        public CoinAlgorithmCalc WhirlpoolXCalc = new CoinAlgorithmCalc(true, MetricPrefix.One, 400);
        public CoinAlgorithmCalc QuarkCalc = new CoinAlgorithmCalc(true, MetricPrefix.One, 400);
        public CoinAlgorithmCalc Lyra2REv2Calc = new CoinAlgorithmCalc(true, MetricPrefix.One, 400);
        public CoinAlgorithmCalc EthereumCalc = new CoinAlgorithmCalc(true, MetricPrefix.One, 300);
        public CoinAlgorithmCalc DecredCalc = new CoinAlgorithmCalc(true, MetricPrefix.Mega, 300);
        public CoinAlgorithmCalc Blake2bCalc = new CoinAlgorithmCalc(true, MetricPrefix.Mega, 300);
        public CoinAlgorithmCalc LbryCalc = new CoinAlgorithmCalc(true, MetricPrefix.Mega, 300);
        public CoinAlgorithmCalc EquihashCalc = new CoinAlgorithmCalc(true, MetricPrefix.Kilo, 300);
        public CoinAlgorithmCalc CryptoNightCalc = new CoinAlgorithmCalc(true, MetricPrefix.One, 300);
        public CoinAlgorithmCalc PascalCalc = new CoinAlgorithmCalc(true, MetricPrefix.Mega, 300);
        public CoinAlgorithmCalc X11GostCalc = new CoinAlgorithmCalc(true, MetricPrefix.Mega, 300);
        public CoinAlgorithmCalc SkeinCalc = new CoinAlgorithmCalc(true, MetricPrefix.Mega, 300);
        public CoinAlgorithmCalc Blake2sCalc = new CoinAlgorithmCalc(true, MetricPrefix.Mega, 300);
        public CoinAlgorithmCalc C11Calc = new CoinAlgorithmCalc(true, MetricPrefix.Mega, 300);
        public CoinAlgorithmCalc Hmq1725Calc = new CoinAlgorithmCalc(true, MetricPrefix.Mega, 300);
        public CoinAlgorithmCalc SkunkhashCalc = new CoinAlgorithmCalc(true, MetricPrefix.Mega, 300);
        public CoinAlgorithmCalc MyriadGroestlCalc = new CoinAlgorithmCalc(true, MetricPrefix.Mega, 300);
        public CoinAlgorithmCalc X17Calc = new CoinAlgorithmCalc(true, MetricPrefix.Mega, 300);
        public CoinAlgorithmCalc Lyra2zCalc = new CoinAlgorithmCalc(true, MetricPrefix.Mega, 300);
        public CoinAlgorithmCalc TimetravelCalc = new CoinAlgorithmCalc(true, MetricPrefix.Mega, 300);
        public CoinAlgorithmCalc YescryptCalc = new CoinAlgorithmCalc(true, MetricPrefix.Mega, 300);
        public CoinAlgorithmCalc TribusCalc = new CoinAlgorithmCalc(true, MetricPrefix.Mega, 300);
        public CoinAlgorithmCalc XevanCalc = new CoinAlgorithmCalc(true, MetricPrefix.Mega, 300);
        public CoinAlgorithmCalc PhiCalc = new CoinAlgorithmCalc(true, MetricPrefix.Mega, 300);
        public CoinAlgorithmCalc CryptoNightV7Calc = new CoinAlgorithmCalc(true, MetricPrefix.Mega, 300);
        public CoinAlgorithmCalc M7mCalc = new CoinAlgorithmCalc(true, MetricPrefix.Mega, 300);
        public CoinAlgorithmCalc KeccakcCalc = new CoinAlgorithmCalc(true, MetricPrefix.Mega, 300);
        public CoinAlgorithmCalc BitcoreCalc = new CoinAlgorithmCalc(true, MetricPrefix.Mega, 300);
        public CoinAlgorithmCalc HsrCalc = new CoinAlgorithmCalc(true, MetricPrefix.Mega, 300);
        public CoinAlgorithmCalc X16rCalc = new CoinAlgorithmCalc(true, MetricPrefix.Mega, 300);


        #region Status Coins

        /// <summary>
        /// Nine status coin slots, grouped three by three.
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

        #endregion

        #region Currency Calculations

        /// <summary>
        /// Currency calculations default to USD, with the custom currency name used as a prefix.
        /// </summary>
        public CurrencyType CurrencyType = CurrencyType.USD;
        public bool CustomCurrencyNamePrefix = true;

        #endregion

        /// <summary>
        /// The CoinWarz and WhatMine API keys and the WhatToMine URL list all start as empty
        /// strings.
        /// </summary>
        public string CoinWarzApiKey = string.Empty;
        public string WhatMineApiKey = string.Empty;
        public string WhatToMineUserDefinedUrls = string.Empty;

        public int UpdateInterval = 15;

        public FiatExchangeRates ExchangeRates = new FiatExchangeRates();

        /// <summary>
        /// Returns the stored BTC/USD value, or 1 when that value is exactly 0, so a caller that
        /// divides by the result never divides by zero. For example, 0 gives 1 and 42000.5 gives
        /// 42000.5; a negative value is returned unchanged.
        /// </summary>
        public double SafeBtcValue()
        {
            if(LastBtcUsdValue == 0)
            {
                return 1;
            } else
            {
                return LastBtcUsdValue;
            }
        }

    }
}
