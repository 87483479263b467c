/*
 * Read-write profit-switching settings: predefined-visibility and managed flags, the enabled pool
 * services as one OnlineServiceType value, a custom PoolRef list, and whether that custom list is
 * used.
 */
using System.Collections.Generic;
using CaldeRia.Infrastructure.Contracts.Pool;
using CaldeRia.Infrastructure.Intelligence;

namespace CaldeRia.App.Shared.Application.SettingsProvider
{
    public interface IActiveSettingsProvider
    {
        bool ProfitPredefinedVisible { get; set; }
        bool ProfitEnableManaged { get; set; }
        OnlineServiceType ProfitEnabledPools { get; set; }
        List<PoolRef> ProfitCustomPoolList { get; set; }
        bool ProfitUseCustom { get; set; }
    }
}
