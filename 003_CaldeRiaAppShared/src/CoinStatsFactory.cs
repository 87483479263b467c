using System;
using System.Collections.Generic;
using System.Linq;
using CaldeRia.App.Shared.Settings;
using CaldeRia.App.Shared.Settings.Mining;
using CaldeRia.Infrastructure.Components.Currency;
using CaldeRia.Infrastructure.Mining.Currency;
using GARVARO.Infrastructure;

/// <summary>
/// Builds a CoinStats entry, resolving class and algorithm from the coin store, overrides and
/// filter list.
/// </summary>
internal sealed class CoinStatsFactory
{
    public static CoinStats CreateCoinStats(string shortName, string algorithm, string useAlgo, CoinStatProvider sourceType, List<string> filteredCoins)
    {
        string text = shortName;
        string text2 = useAlgo;
        CoinBase coinByName = ObjectContainer.Get<ICoinStore>().GetCoinByName(text, algorithm);
        CoinStats coinStats = new CoinStats();
        // The short name is upper-cased, so the filtered list must hold upper-case names to match.
        coinStats.ShortName = text.ToUpper();
        coinStats.Algorithm = algorithm;
        coinStats.SourceProviderType = sourceType;
        if (coinByName != null) {
            coinStats.Class = coinByName.Class;
        }
        else {
            coinStats.Class = CoinClass.None;
        }

        // Unknown coins, and known coins whose class is None, both end up as Unknown.
        if (coinStats.Class == CoinClass.None) {
            coinStats.Class = CoinClass.Unknown;
        }

        // The first override wins; one with an empty FromAlgorithm applies to every source
        // algorithm for that name.
        CoinOverride coinOverride = GetCoinOverrides().Find(item => item.ShortName.ToLower() == text.ToLower() && (string.IsNullOrEmpty(item.FromAlgorithm) || item.FromAlgorithm.ToLower() == text2?.ToLower()));
        if (coinOverride != null) {
            coinStats.Algorithm = coinOverride.Algorithm;
        }

        if (filteredCoins?.Count > 0 && filteredCoins.Contains(coinStats.ShortName)) {
            // Filtered coins get a null algorithm, and this takes precedence over any override.
            coinStats.Algorithm = null;
        }

        return coinStats;
    }

    public static List<CoinOverride> GetCoinOverrides()
    {
        // Configured overrides come before built-in adjustments, so on a tie the configured one is
        // found first.
        List<CoinOverride> list = new List<CoinOverride>(ObjectContainer.Get<ConfigData>().CoinSettings.CoinMappingOverride);
        list.AddRange(ObjectContainer.Get<CoinAdjustments>().GetCoinOverrideList());
        return list;
    }
}
