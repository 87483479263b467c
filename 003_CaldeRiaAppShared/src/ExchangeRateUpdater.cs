/*
 * Refreshes the fiat exchange rates in the shared configuration from the most recently downloaded
 * system overview. UpdateExchangeRates runs each refresh under a lock. RefreshRates edits a copy
 * of the configured rates and assigns it back only at the end, so an exception leaves the stored
 * rates as they were.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

internal sealed class ExchangeRateUpdater
{
    public ExchangeRateUpdater()
    {
    }

    /// <summary>
    /// The lock object is static, so it covers every instance and two updaters cannot refresh at
    /// the same time.
    /// </summary>
    private static object syncRoot = new object();
    public void UpdateExchangeRates()
    {
        lock (syncRoot)
        {
            RefreshRates();
        }
    }
    private void RefreshRates()
    {
        CaldeRia.App.Shared.Settings.ConfigData config = GARVARO.Infrastructure.ObjectContainer.Get<CaldeRia.App.Shared.Settings.ConfigData>();
        try
        {
            // Because the loop works on a clone, a failure partway through never leaves the config
            // with half-updated rates.
            CaldeRia.Infrastructure.Mining.Currency.FiatExchangeRates rates = CaldeRia.Infrastructure.Mining.Currency.FiatExchangeRates.Clone(config.CoinSettings.ExchangeRates);
            CaldeRia.Infrastructure.Mining.SystemOverview.CurrencyRateOverview currencyRate = GARVARO.Infrastructure.ObjectContainer.Get<CaldeRia.Infrastructure.Mining.SystemOverview.ISystemOverviewManager>().DownloadedOverview?.CurrencyRate;
            if (currencyRate?.List != null)
            {
                foreach (CaldeRia.Infrastructure.Mining.Currency.CurrencyType currency in System.Enum.GetValues(typeof(CaldeRia.Infrastructure.Mining.Currency.CurrencyType)))
                {
                    // These four currencies are skipped, so their values in the clone are carried
                    // over unchanged.
                    if (currency != CaldeRia.Infrastructure.Mining.Currency.CurrencyType.USD &&
                        currency != CaldeRia.Infrastructure.Mining.Currency.CurrencyType.USDC &&
                        currency != CaldeRia.Infrastructure.Mining.Currency.CurrencyType.USDT &&
                        currency != CaldeRia.Infrastructure.Mining.Currency.CurrencyType.PAX)
                    {
                        // The downloaded symbol is compared with the enum name ignoring case, so a
                        // lower-case symbol still matches.
                        CaldeRia.Infrastructure.Mining.SystemOverview.CurrencyRateEntry entry = currencyRate.List.Find(e => e.Symbol.Equals(currency.ToString(), StringComparison.OrdinalIgnoreCase));
                        if (entry != null)
                        {
                            double rate = System.Convert.ToDouble(entry.Rate);
                            if (!rates.ContainsKey(currency))
                            {
                                // A currency seen for the first time gets 0.0. A non-positive
                                // downloaded rate then leaves that 0.0, or, for a known currency,
                                // its previous rate: an old 1.1 with a downloaded 0 stays 1.1.
                                rates.TryAdd(currency, 0.0);
                            }
                            if (rate > 0.0)
                            {
                                rates[currency] = rate;
                            }
                        }
                    }
                }
                if (rates.Count > 0)
                {
                    config.CoinSettings.ExchangeRates = rates;
                }
            }
        }
        catch (Exception ex)
        {
            GARVARO.Infrastructure.Logger.LogException(ex, false, StringLookup.cfb(-1010753695), false, true);
        }
    }
}
