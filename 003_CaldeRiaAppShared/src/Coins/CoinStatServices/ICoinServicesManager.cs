/*
 * Contract over the coin statistic providers: it lists them in priority order, names them, reports
 * whether each is enabled or needs a key, and has a Run entry point.
 */
using System.Collections.Generic;
using CaldeRia.Infrastructure.Components.Currency;
using CaldeRia.Infrastructure.Mining.Currency;

namespace CaldeRia.App.Shared.Coins.CoinStatServices
{
    public interface ICoinServicesManager
    {
        List<CoinStatProvider> GetAllInPriority();
        string GetProviderName(CoinStatProvider provider);
        bool IsProviderEnabled(CoinStatProvider provider);
        bool RequiresKey(CoinStatProvider provider);
        void Run();
    }
}
