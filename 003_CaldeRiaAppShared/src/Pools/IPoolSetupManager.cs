/*
 * Declares the pool setup steps: adding pools by id to a managed miner or to profit switching,
 * choosing engine types for a pool, turning on profit switching for a service, and creating a
 * profit miner when none exists. The add methods and SetupProfitMinerIfNone return an int.
 */
using CaldeRia.App.Shared.Settings.Mining;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.Pool;
using CaldeRia.Infrastructure.Intelligence;
using CaldeRia.Infrastructure.Mining.Pools;
using System.Collections.Generic;

namespace CaldeRia.App.Shared.Pools
{
    public interface IPoolSetupManager
    {
        int AddSinglePoolToManagedMiner(List<int> addedPools);
        MinerEngineTypeList FindSoftwareForPool(SinglePool pool);

        void ActivateProfitSwitching(ProfitSwitchingSettings settings, OnlineServiceType serviceType, PredefinedPoolProvider providerSettings, bool isPoolEnabled);

        int SetupProfitMinerIfNone();

        int AddSinglePoolToProfitSwitching(List<int> addedPools);
    }
}
