/*
 * Chooses the statistics adapter for a provider and routes API info, website and calculator-link
 * requests through it. Construction also moves the old single-provider setting into the provider
 * list and removes duplicates from that list.
 */
using System.Collections.Generic;
using CaldeRia.App.Shared.Coins.CoinStatServices.Adapters;
using CaldeRia.App.Shared.Coins.Calculators;
using CaldeRia.App.Shared.Mining.Calculators;
using CaldeRia.App.Shared.ProfitSwitching;
using CaldeRia.App.Shared.Settings;
using CaldeRia.Infrastructure.Components.Currency;
using CaldeRia.Infrastructure.Mining.Currency;
using GARVARO.Infrastructure;
using GARVARO.Infrastructure.Utils;
using System.Linq;

namespace CaldeRia.App.Shared.Coins.CoinStatServices
{
    public class CoinStatSource : ICoinStatSource
    {
        /// <summary>
        /// GetAdapter maps each provider to the adapter that stamps its stats with it.
        /// </summary>
        private CoinWarzStatAdapter _coinWarzAdapter = new CoinWarzStatAdapter();
        private WhatToMineStatAdapter _whatToMineAdapter = new WhatToMineStatAdapter();
        private CoinToMineStatAdapter _coinToMineAdapter = new CoinToMineStatAdapter();
        private ConfigData _configData = ObjectContainer.Get<ConfigData>();

        /// <summary>
        /// The old setting is reset to None after moving, so the move happens only once; Distinct
        /// then keeps each provider's first occurrence in order.
        /// </summary>
        public CoinStatSource()
        {
            //Restructure from old to new format
            if (_configData.CoinSettings.CoinStatProvider != CoinStatProvider.None)
            {
                _configData.CoinSettings.CoinStatProviderList = new List<CoinStatProvider>
                {
                    _configData.CoinSettings.CoinStatProvider
                };

                _configData.CoinSettings.CoinStatProvider = CoinStatProvider.None;
            }

            //Get distinct list 
            _configData.CoinSettings.CoinStatProviderList = _configData.CoinSettings.CoinStatProviderList.Distinct().ToList();
        }

        /// <summary>
        /// CoinWarz has its own adapter; NicehashApi and CoinToMine share one; every other value,
        /// including None, falls through to the WhatToMine adapter. The adapters are single
        /// instances reused across calls.
        /// </summary>
        public ICoinStatAdapter GetAdapter(CoinStatProvider statProvider)
        {
            if (statProvider == CoinStatProvider.CoinWarz)
            {
                return _coinWarzAdapter;
            }
            else if (statProvider == CoinStatProvider.NicehashApi || statProvider == CoinStatProvider.CoinToMine)
            {
                return _coinToMineAdapter;
            }

            return _whatToMineAdapter;
        }

        public string GetApiInfo(CoinStatProvider statProvider, string apiKey)
        {
            return GetAdapter(statProvider).GetApiInfo(apiKey);
        }

        public void OpenWebSite(CoinStatProvider statProvider)
        {
            LaunchHelper.SafeStart(GetAdapter(statProvider).GetWebSite());
        }

        public bool SupportsCalcLinks(CoinStatProvider statProvider)
        {
            // None is ruled out first, because GetAdapter would otherwise hand it the WhatToMine
            // adapter.
            return statProvider != CoinStatProvider.None && GetAdapter(statProvider).SupportsCalcUrl();
        }

        public void OpenCoinLink(IProfitProfile profitProfile,  CoinAndStats coinAndStats, CoinAlgorithmCalc algCalc)
        {
            if (coinAndStats.Coin == null || coinAndStats.Stats == null) return;
            // The adapter is chosen from the provider stamped on the stats, not from the current
            // settings.
            var adapter = GetAdapter(coinAndStats.Stats.SourceProviderType);
            var profCalc = new ProfitCalculator();
            var coinCalc = new CoinCalculator(false);
            var powerCostBtc = profCalc.GetEffectivePowerCostBtc(profitProfile);
            // Power cost is worked out in BTC from the profile and converted to USD for the
            // calculator URL.
            var powerCostUsd = coinCalc.ConvertToUsd(powerCostBtc);
            var calcUrl = adapter.GetCalcUrl(coinAndStats.Stats, algCalc.GetEffectiveHashrate(), algCalc.Watt, powerCostUsd);
            if (!string.IsNullOrEmpty(calcUrl))
            {
                LaunchHelper.SafeStart(calcUrl);
                return;
            }
            // With no calculator URL, the provider's website opens instead.
            OpenWebSite(coinAndStats.Stats.SourceProviderType);
        }
    }
}
