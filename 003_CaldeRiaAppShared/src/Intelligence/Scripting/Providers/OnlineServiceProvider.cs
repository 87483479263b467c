using System;
using CaldeRia.Infrastructure.Intelligence;
using CaldeRia.Infrastructure.Mining.OnlineServices;
using CaldeRia.ScriptInterface;
using GARVARO.Infrastructure;

namespace CaldeRia.App.Shared.Intelligence.Scripting.Providers
{
    /// <summary>
    /// The per-algorithm rates of the online profitability services the program has.
    /// </summary>
    public class OnlineServiceProvider : IOnlineServiceProvider
    {
        public IOnlineServiceEntry GetEntry(OnlineServiceType serviceType, string algorithm)
        {
            return ObjectContainer.Get<IOnlineServiceSource>().GetAdapter(serviceType)?.GetServiceStats()?
                .Find(e => string.Equals(e.Algorithm, algorithm, StringComparison.OrdinalIgnoreCase));
        }

        public void UpdateStatistics(OnlineServiceType serviceType)
        {
            ObjectContainer.Get<IOnlineServiceSource>().GetAdapter(serviceType)?.GetServiceStats();
        }

        public void UpdateStatisticsAll()
        {
            ObjectContainer.Get<IOnlineServiceSource>().GetServiceList().ForEach(adapter => adapter.GetServiceStats());
        }
    }
}
