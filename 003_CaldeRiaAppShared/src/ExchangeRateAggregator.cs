using System;
using System.Collections.Generic;
using CaldeRia.App.Shared.CollectionManagers;
using CaldeRia.App.Shared.Settings;
using CaldeRia.App.Shared.Settings.Mining;
using CaldeRia.Infrastructure.Components.Currency;
using CaldeRia.Infrastructure.Components.Exchange;
using CaldeRia.Infrastructure.Mining.CoinStatServices;
using CaldeRia.Infrastructure.Mining.CoinStatServices.Exchanges;
using GARVARO.Infrastructure;

/// <summary>
/// Picks the exchange rate for one coin from several exchange sources, applying the volume and
/// exchange filters.
/// </summary>
internal sealed class ExchangeRateAggregator
{
    private Dictionary<ExchangeType, string> exchangeLinks;

    private CoinExchangeRateMode rateMode;

    private string coinName;

    private string coinAlgorithm;

    private ExchangeRateSource primaryExchange;

    private List<ExchangeRateSource> exchanges;

    private ICoinStore coinStore;

    private IExchangeCM exchangeManager;

    private ConfigData configData;

    public ExchangeRateAggregator(Dictionary<ExchangeType, string> exchangeTypeToLink, CoinExchangeRateMode rateMode, string coinName, string coinAlgorithm)
    {
        exchanges = new List<ExchangeRateSource>();
        coinStore = ObjectContainer.Get<ICoinStore>();
        exchangeManager = ObjectContainer.Get<IExchangeCM>();
        configData = ObjectContainer.Get<ConfigData>();
        exchangeLinks = exchangeTypeToLink;
        this.rateMode = rateMode;
        this.coinName = coinName;
        this.coinAlgorithm = coinAlgorithm;
    }

    public void AddExchange(ExchangeRateSource item)
    {
        exchanges.Add(item);
    }

    public void SetPrimaryExchange(ExchangeRateSource item)
    {
        primaryExchange = item;
    }

    /// <summary>
    /// Tracks the best rate under four combinations of exchange filter and volume filter, and takes
    /// the strictest combination that found anything.
    /// </summary>
    private CoinProfitEntry GetBestRate()
    {
        CoinProfitEntry RateFilteredNotGlobalOnly = new CoinProfitEntry();
        CoinProfitEntry rateFilteredButGlobalFilterAllowed = new CoinProfitEntry();
        CoinProfitEntry rateNotFilteredNotGlobalOnly = new CoinProfitEntry();
        CoinProfitEntry rateNotFilteredButGlobalFilterAllowed = new CoinProfitEntry();
        bool rateFilteredNotGlobalOnlyFound = false;
        bool rateFilteredButGlobalFilterAllowedFound = false;
        bool rateNotFilteredNotGlobalOnlyFound = false;
        bool rateNotFilteredButGlobalFilterAllowedFound = false;
        foreach (ExchangeRateSource source in exchanges) {
            // The default rate is replaced by bid or ask only when that mode is set and its price
            // is positive.
            double HighestPriceRelativeBtc = source.bwa();
            if (rateMode == CoinExchangeRateMode.PriceBid && source.bwe() > 0) {
                HighestPriceRelativeBtc = source.bwe();
            }
            else if (rateMode == CoinExchangeRateMode.PriceAsk && source.bwg() > 0) {
                HighestPriceRelativeBtc = source.bwg();
            }
            // Comparisons are strict, so on equal rates the earlier source wins; a rate of zero or
            // less never counts as found.
            if (HighestPriceRelativeBtc > rateNotFilteredNotGlobalOnly.GetRate()) {
                rateNotFilteredNotGlobalOnly = new CoinProfitEntry(source.bvy(), HighestPriceRelativeBtc, source.bwc());
                rateNotFilteredNotGlobalOnlyFound = true;
            }
            if (HighestPriceRelativeBtc > rateNotFilteredButGlobalFilterAllowed.GetRate() && PassesVolumeFilter(source.bwc())) {
                rateNotFilteredButGlobalFilterAllowed = new CoinProfitEntry(source.bvy(), HighestPriceRelativeBtc, source.bwc());
                rateNotFilteredButGlobalFilterAllowedFound = true;
            }
            // Sources that fail the exchange filter can still win the two unfiltered candidates
            // above, but not the two below.
            if (!PassesExchangeFilter(source.bvy())) {
                continue;
            }
            if (HighestPriceRelativeBtc > rateFilteredButGlobalFilterAllowed.GetRate()) {
                rateFilteredButGlobalFilterAllowed = new CoinProfitEntry(source.bvy(), HighestPriceRelativeBtc, source.bwc());
                rateFilteredButGlobalFilterAllowedFound = true;
            }
            if (HighestPriceRelativeBtc > RateFilteredNotGlobalOnly.GetRate() && PassesVolumeFilter(source.bwc())) {
                RateFilteredNotGlobalOnly = new CoinProfitEntry(source.bvy(), HighestPriceRelativeBtc, source.bwc());
                rateFilteredNotGlobalOnlyFound = true;
            }
        }

        CoinProfitEntry result;
        // Preference order: passes both filters, exchange only, volume only, neither; the flags
        // set on the result record which filter was not met.
        if (rateFilteredNotGlobalOnlyFound) {
            result = RateFilteredNotGlobalOnly;
        }
        else if (rateFilteredButGlobalFilterAllowedFound) {
            result = rateFilteredButGlobalFilterAllowed;
            result.SetSelected(true);
        }
        else if (rateNotFilteredButGlobalFilterAllowedFound) {
            result = rateNotFilteredButGlobalFilterAllowed;
            result.SetEnabled(true);
        }
        else if (rateNotFilteredNotGlobalOnlyFound) {
            result = rateNotFilteredNotGlobalOnly;
            result.SetSelected(true);
            result.SetEnabled(true);
        }
        else {
            result = new CoinProfitEntry();
            result.SetCoinName(primaryExchange.bvy());
            result.SetRate(primaryExchange.bwa());
            if (rateMode == CoinExchangeRateMode.PriceBid && primaryExchange.bwe() > 0) {
                result.SetRate(primaryExchange.bwe());
            }
            else if (rateMode == CoinExchangeRateMode.PriceAsk && primaryExchange.bwg() > 0) {
                result.SetRate(primaryExchange.bwg());
            }
            result.SetThreshold(primaryExchange.bwc());
            // Both flags are forced off for the special coin that is always priced at 1.
            result.SetSelected(!PassesVolumeFilter(primaryExchange.bwc()) && coinName != StringLookup.cfb(-1010757873));
            result.SetEnabled(!PassesExchangeFilter(primaryExchange.bvy()) && coinName != StringLookup.cfb(-1010757873));
        }

        // While filtering is off, no compliance flag is reported.
        if (!IsFilterEnabled()) {
            result.SetSelected(false);
            result.SetEnabled(false);
        }

        // A null name is replaced with an empty string so callers always get a non-null exchange
        // name.
        if (result.GetCoinName() == null) {
            result.SetCoinName(string.Empty);
        }

        // This coin's rate is always 1, overriding whichever exchange was picked.
        if (coinName == StringLookup.cfb(-1010757873)) {
            result.SetRate(1);
        }

        return result;
    }

    public bool IsFilterEnabled()
    {
        // Filtering counts as enabled for every mode value other than zero.
        return configData.CoinSettings.ExchangeFilterMode != 0;
    }

    public bool PassesVolumeFilter(double d)
    {
        if (IsFilterEnabled()) {
            // The minimum volume is inclusive; for example, with a minimum of 0.5, a volume of
            // exactly 0.5 passes.
            return d >= configData.CoinSettings.ExchangeMinVolume;
        }
        return true;
    }

    public void ApplyToCoinStats(CoinStats cs)
    {
        CoinProfitEntry bestExchangeAndRate = GetBestRate();
        // Selected maps to NoVolumeComply and Enabled maps to NoFilterComply.
        cs.PriceRelativeBtc = bestExchangeAndRate.GetRate();
        cs.Exchange = bestExchangeAndRate.GetCoinName();
        cs.ExchangeVolumeBtc = bestExchangeAndRate.GetThreshold();
        cs.NoFilterComply = bestExchangeAndRate.IsEnabled();
        cs.NoVolumeComply = bestExchangeAndRate.IsSelected();
    }

    /// <summary>
    /// Returns true when filtering is off, the chosen filter is disabled, or the name is null.
    /// </summary>
    private bool PassesExchangeFilter(string text)
    {
        if (!IsFilterEnabled()) {
            return true;
        }

        ExchangeFilter exchangeFilter = configData.CoinSettings.GlobalExchangeFilter;
        CoinBase CoinInfo = coinStore.GetCoinByName(coinName, coinAlgorithm);
        // A coin's own filter replaces the global one only when it exists and its override flag is
        // set.
        if (CoinInfo != null && CoinInfo.ExchangeFilter != null && CoinInfo.OverrideExchangeFilter) {
            exchangeFilter = CoinInfo.ExchangeFilter;
        }

        if (!exchangeFilter.Enabled || text == null) {
            return true;
        }

        string textLower = text.ToLower();
        // The name is compared in three forms: lowercased original, normalized with several
        // substrings stripped, and normalized with one more substring stripped.
        text = text.ToLower().Trim().Replace(StringLookup.cfb(-1010737539), string.Empty);
        text = text.Replace(StringLookup.cfb(-1010759683), string.Empty).Replace(StringLookup.cfb(-1010759704), string.Empty).Replace(StringLookup.cfb(-1010759705), string.Empty)
            .Replace(StringLookup.cfb(-1010759790), string.Empty)
            .Replace(StringLookup.cfb(-1010759795), string.Empty);
        string text2 = text.Replace(StringLookup.cfb(-1010579050), string.Empty);
        foreach (int filter in exchangeFilter.FilterList) {
            Exchange ExchangeById = exchangeManager.GetById(filter);
            if (ExchangeById == null) {
                continue;
            }

            // Matches when the link text for a filtered exchange type equals the normalized name
            // exactly.
            if (exchangeLinks.TryGetValue(ExchangeById.ExchangeType, out var text3) && text3.ToLower() == text) {
                return true;
            }

            // The comparison is a prefix match of the exchange type name against the shortest
            // form; an empty form would match any type.
            if (ExchangeById.ExchangeType.ToString().ToLower().StartsWith(text2)) {
                return true;
            }
        }

        // User-defined entries are one per line; blank lines are skipped and each entry is
        // lowercased before comparison.
        string[] array = (exchangeFilter.UserDefined ?? string.Empty).Split(new char[2] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
        foreach (string value in array) {
            string text4 = value.ToLower();
            if (text4 == textLower || text4 == text || text4 == text2) {
                return true;
            }
        }

        return false;
    }
}
