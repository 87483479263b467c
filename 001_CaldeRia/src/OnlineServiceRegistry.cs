using System;
using System.Collections.Generic;
using CaldeRia.Components.OnlineServices;
using CaldeRia.Infrastructure.Intelligence;
using GARVARO.Infrastructure;

/// <summary>
/// Registry whose GetEntries result is built by LoadEntries and kept in a lazy cache.
/// </summary>
internal sealed class OnlineServiceRegistry : OnlineServiceBase
{
    #region cache

    /// <summary>
    /// Entries are kept for 15 seconds, so repeated GetEntries calls within that window reuse the
    /// cached list rather than calling LoadEntries again.
    /// </summary>
    private readonly GARVARO.Infrastructure.LazyCache<List<CaldeRia.Components.OnlineServices.OnlineServiceEntry>>
        entriesCache =
            new LazyCache<List<CaldeRia.Components.OnlineServices.OnlineServiceEntry>>(TimeSpan.FromSeconds(15),
                null, false);

    #endregion
    
    private ServiceState serviceState = new ServiceState();
    public OnlineServiceRegistry() : base(CaldeRia.Infrastructure.Intelligence.OnlineServiceType.Chiefminer, StringLookup.cxm(-1533228441), null)
    {
    }

    public override List<OnlineServiceEntry> GetEntries()
    {
        return entriesCache.Get(LoadEntries);
    }

    /// <summary>
    /// Always returns a new empty list, never null, so callers can enumerate the result without a
    /// null check.
    /// </summary>
    private List<CaldeRia.Components.OnlineServices.OnlineServiceEntry> LoadEntries()
    {
        List<CaldeRia.Components.OnlineServices.OnlineServiceEntry> list = new List<OnlineServiceEntry>();
        return list;
    }
}
