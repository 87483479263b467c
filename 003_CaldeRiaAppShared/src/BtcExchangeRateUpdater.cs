using System;
using CaldeRia.App.Shared.Settings;
using CaldeRia.Infrastructure;
using CaldeRia.Infrastructure.Mining.SystemOverview;
using GARVARO.Infrastructure;

/// <summary>
/// Copies the BTC price and cloud coin statistics from the downloaded system overview into the coin
/// settings.
/// </summary>
internal sealed class BtcExchangeRateUpdater
{
    private static object syncLock = new object();

    public void Update()
    {
        // The lock is static, so concurrent updates from any instance are serialized while they
        // write the shared settings.
        lock (syncLock) {
            ApplyDownloadedRate();
        }
    }

    private void ApplyDownloadedRate()
    {
        ConfigData settings = ObjectContainer.Get<ConfigData>();
        BtcExchangeOverview downloadedOverview = ObjectContainer.Get<ISystemOverviewManager>()?.DownloadedOverview?.BtcExchangeRate;
        // With no downloaded overview, the last stored BTC value and coin stats are kept as they
        // are.
        if (downloadedOverview != null) {
            // Only a positive rate from the configured provider replaces the stored value, so a
            // zero or missing rate keeps the previous price.
            if (settings.CoinSettings.BtcExchangeProvider == CaldeRia.Infrastructure.Mining.Currency.BtcExchangeProvider.Coinbase && downloadedOverview.CoinbaseRate > 0) {
                settings.CoinSettings.LastBtcUsdValue = Convert.ToDouble(downloadedOverview.CoinbaseRate);
            }
            else if (settings.CoinSettings.BtcExchangeProvider == CaldeRia.Infrastructure.Mining.Currency.BtcExchangeProvider.Bitstamp && downloadedOverview.BitstampRate > 0) {
                settings.CoinSettings.LastBtcUsdValue = Convert.ToDouble(downloadedOverview.BitstampRate);
            }
            else if (settings.CoinSettings.BtcExchangeProvider == CaldeRia.Infrastructure.Mining.Currency.BtcExchangeProvider.Binance && downloadedOverview.BinanceRate > 0) {
                settings.CoinSettings.LastBtcUsdValue = Convert.ToDouble(downloadedOverview.BinanceRate);
            }
            else if (settings.CoinSettings.BtcExchangeProvider == CaldeRia.Infrastructure.Mining.Currency.BtcExchangeProvider.Huobi && downloadedOverview.HuobiRate > 0) {
                settings.CoinSettings.LastBtcUsdValue = Convert.ToDouble(downloadedOverview.HuobiRate);
            }
            // An empty coin list leaves the existing cloud coin stats in place rather than
            // clearing them.
            if (downloadedOverview?.Coins.Count > 0) {
                settings.CoinSettings.CloudCoinStats = downloadedOverview.Coins;
            }
        }
    }
}
