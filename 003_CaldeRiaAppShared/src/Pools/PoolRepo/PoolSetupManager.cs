namespace CaldeRia.App.Shared.Pools.PoolRepo
{
    using CaldeRia.App.Shared.Application.License;
    using CaldeRia.App.Shared.Application.SettingsProvider;
    using CaldeRia.App.Shared.CollectionManagers;
    using CaldeRia.App.Shared.ProfitSwitching;
    using CaldeRia.App.Shared.ProfitSwitching.Profile;
    using CaldeRia.App.Shared.Settings.Mining;
    using CaldeRia.App.Shared.Settings.Types;
    using CaldeRia.Infrastructure;
    using CaldeRia.Infrastructure.Components.Currency;
    using CaldeRia.Infrastructure.Contracts.Hosts;
    using CaldeRia.Infrastructure.Contracts.Miner;
    using CaldeRia.Infrastructure.Contracts.Pool;
    using CaldeRia.Infrastructure.Intelligence;
    using CaldeRia.Infrastructure.Mining.PoolRepo;
    using CaldeRia.Infrastructure.Mining.Pools;
    using GARVARO.Infrastructure;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Helps with the logic for setting up pool miners 
    /// </summary>
    public class PoolSetupManager : IPoolSetupManager
    {
        private MinerSetup profitSetup = new MinerSetup();
        private ISinglePoolCM cmSingle = ObjectContainer.Get<ISinglePoolCM>();

        /// <summary>
        /// Initializes a new instance of the <see cref="PoolSetupManager" /> class.
        /// </summary>
        public PoolSetupManager()
        {
        }

        /// <summary>
        /// Activates or deactivates a profit online service
        /// </summary>
        /// <param name="settings">The settings to change</param>
        /// <param name="serviceType">Type of the online service</param>
        /// <param name="providerSettings">The pool provider settings</param>
        /// <param name="isPoolEnabled">Should the pool be enabled</param>
        public void ActivateProfitSwitching(ProfitSwitchingSettings settings, OnlineServiceType serviceType, PredefinedPoolProvider providerSettings, bool isPoolEnabled)
        {
            var currentType = serviceType;
            settings.EnableManaged = true;
            // Each service type keeps at most one provider entry: the old one is removed before
            // the new one is added.
            settings.PoolProviderList.RemoveAll(d => d.ServiceType == currentType);
            settings.PoolProviderList.Add(providerSettings);

            if (isPoolEnabled)
            {
                // EnabledPools is a flags value; only the bit for this service type is set or
                // cleared, and the other services keep theirs.
                settings.EnabledPools |= currentType;
            }
            else
            {
                settings.EnabledPools &= ~currentType;
            }

            Logger.LogMessage("Setup profit switching for " + currentType.ToString() + ": " + isPoolEnabled.ToString());
        }

        /// <summary>
        /// Setup's the GPU profit client, if there are no other profit clients setup.
        /// </summary>
        /// <returns>ID of existing or new profit miner</returns>
        public int SetupProfitMinerIfNone()
        {
            ProfitProfile profit = this.GetGpuProfitProfile(false);
            return this.profitSetup.CreateProfitMinerIfNone(profit);
        }

        /// <summary>
        /// Prepares the import.
        /// </summary>
        /// <param name="importType">Importing what type of pool.</param>
        /// <param name="selectedCoinList">The selected coin list.</param>
        /// <returns>How to proceed</returns>
        public PrepareImportResult PrepareImport(RepoImportType importType, List<RepoCoin> selectedCoinList)
        {
            // The checks run in a fixed order, so the caller gets the first problem only. For
            // example, two selected coins with no license left returns ManagedOnlyOne.
            if (selectedCoinList.Count == 0)
            {
                return PrepareImportResult.NoCoinSelection;
            }

            if (importType == RepoImportType.AddManaged)
            {
                if (selectedCoinList.Count != 1)
                {
                    return PrepareImportResult.ManagedOnlyOne;
                }

                // Only an exact zero blocks the import; any other count passes.
                if (ObjectContainer.Get<IRegistrationManager>().GetRemainingMinersForCurrentEdition() == 0)
                {
                    return PrepareImportResult.ManagedNoLicense;
                }

                // All hardware kinds are allowed, so software for CPU, AMD or Nvidia counts. This
                // step assumes the chosen coin has a CoinObj.
                MiningHardware hardware = new MiningHardware(true, true, true);
                var chosenCoin = selectedCoinList[0];
                if (this.profitSetup.FindSoftwareForAlgorithm(chosenCoin.CoinObj.Algorithm, hardware, null).Count == 0)
                {
                    return PrepareImportResult.ManagedNoSoftware;
                }
            }

            return PrepareImportResult.OK;
        }

        /// <summary>
        /// Gets the current GPU profit profile, or if no GPU, the CPU profile
        /// </summary>
        /// <param name="canFallbackToCpu">Can we fall back to the CPU profile, if there is no GPU?</param>
        /// <returns>The found profile, or NULL</returns>
        public ProfitProfile GetGpuProfitProfile(bool canFallbackToCpu)
        {
            ProfitProfile startProfile = null;
            var hardware = this.profitSetup.GetSupportedMiningHardware();
            var cmProfileList = ObjectContainer.Get<IProfitProfileCM>();
            Logger.LogMessage("GetGpuProfitProfile: nvidia=" + hardware.Nvidia.ToString() + ", amd=" + hardware.Amd.ToString());

            // Nvidia is tried before AMD and AMD before CPU, so only the first detected kind is
            // used, even when a machine has more than one.
            if (hardware.Nvidia)
            {
                startProfile = cmProfileList.GetAll().Find(d => d.PredefinedType == ProfitProfilePredefinedType.Nvidia);
            }
            else if (hardware.Amd)
            {
                startProfile = cmProfileList.GetAll().Find(d => d.PredefinedType == ProfitProfilePredefinedType.Amd);
            }
            else if (hardware.Cpu && canFallbackToCpu)
            {
                // The CPU profile is looked up only when a CPU is detected, no GPU is, and
                // canFallbackToCpu is true.
                startProfile = cmProfileList.GetAll().Find(d => d.PredefinedType == ProfitProfilePredefinedType.IntelCPU);
            }

            return startProfile;
        }

        /// <summary>
        /// Tries to select a managed miner engine that supports mining to the given pool.
        /// </summary>
        /// <param name="pool">Pool to mine on</param>
        /// <returns>Identifier of managed engine</returns>
        public MinerEngineTypeList FindSoftwareForPool(SinglePool pool)
        {
            MinerEngineTypeList types = null;
            if (pool?.Coin != null)
            {
                types = this.profitSetup.FindSoftwareForAlgorithm(pool.Coin.Algorithm, new MiningHardware(true, true, true), null);
            }

            return types;
        }

        /// <summary>
        /// Adds a set of pools as a custom user pools.
        /// </summary>
        /// <param name="addedPools">The added pools (array). NOTE: To call this, the pools must already have been added to SinglePoolCm</param>
        /// <returns>If a profit miner was needed and setup, its ID.</returns>
        public int AddSinglePoolToProfitSwitching(List<int> addedPools)
        {
            // NOTE: To call this, the pools must already have been added to SinglePoolCm

            List<SinglePool> curList = new List<SinglePool>();
            // The pools already in the custom list are collected first, so that a pool with an
            // equal URL (by UrlEquals) is not added a second time.
            foreach (var poolRef in ActiveSettings.Get().ProfitCustomPoolList)
            {
                if (poolRef.Type == PoolType.SinglePool)
                {
                    var single = this.cmSingle.GetById(poolRef.ID);
                    if (single != null)
                    {
                        curList.Add(single);
                    }
                }
            }            

            AlgorithmList algorithms = new AlgorithmList();
            foreach (int poolId in addedPools)
            {
                // GetCurrentById is used because the pools may still sit in the open transaction;
                // GetById would not see them.
                var current = this.cmSingle.GetCurrentById(poolId);
                if (current != null && !curList.Any(d => PoolBase.UrlEquals(d.Url, current.Url)))
                {
                    ActiveSettings.Get().ProfitCustomPoolList.Add(new PoolRef(PoolType.SinglePool, poolId));
                }

                // The algorithms are gathered even from pools that were already present by URL, so
                // that their software is still enabled below.
                if (current != null && !algorithms.HasItem(current.GetAlgorithm()))
                {
                    algorithms.Add(current.GetAlgorithm());
                }
            }

            // This also becomes true when the list already had entries, even if nothing new was
            // added.
            if (ActiveSettings.Get().ProfitCustomPoolList.Any())
            {
                // any pools added? then turn on the setting so they are seen
                ActiveSettings.Get().ProfitUseCustom = true;
            }

            // if a profit miner is needed but doesn't exist; create the system one and try to select software
            ProfitProfile profit = this.GetGpuProfitProfile(false);
            // The ID is returned even when no profile was found, because CreateProfitMinerIfNone
            // decides what to do with a null profile.
            int id = this.profitSetup.CreateProfitMinerIfNone(profit);

            // just to be sure, enable selected software for this algorithm.. e.g. ccminer on positions of unknown algorithms
            if (profit != null && algorithms != null)
            {
                foreach (var algo in algorithms)
                {
                    this.profitSetup.EnsureAlgorithmHasEnabledSoftware(profit, algo);
                }
            }

            return id;
        }

        /// <summary>
        /// Adds a set of pools to a new managed miner.
        /// </summary>
        /// <param name="addedPools">The added pools (array). NOTE: To call this, the pools must already have been added to SinglePoolCm</param>
        /// <returns>Identifier of new managed miner, or -1 </returns>
        public int AddSinglePoolToManagedMiner(List<int> addedPools)
        {
            return this.FinalizeAddSinglePoolToManagedMiner(addedPools, Host.HostLocal, null);
        }

        /// <summary>
        /// Adds a set of pools to a new managed miner.
        /// </summary>
        /// <param name="addedPools">The added pools (array). NOTE: To call this, the pools must already have been added to SinglePoolCm</param>
        /// <param name="selectedHost">The host to run this miner on</param>
        /// <param name="selectedEngine">The engine to use OR NULL to automatically select an engine</param>
        /// <returns>Identifier of new managed miner, or -1 </returns>
        public int FinalizeAddSinglePoolToManagedMiner(List<int> addedPools, Host selectedHost, string selectedEngine)
        {
            ManagedMiner miner = null;
            if (addedPools.Count > 0)
            {
                Logger.LogMessage("Creating new managed miner");
                // Only the first pool is used to create the miner; the other IDs are ignored.
                SinglePool pool = this.cmSingle.GetCurrentById(addedPools[0]);
                if (pool?.Coin != null && pool.Coin.IsAny)
                {
                    var profit = this.GetGpuProfitProfile(true);
                    miner = this.profitSetup.CreateManagedMiner(profit, pool, selectedHost, selectedEngine);
                }
                else
                {
                    Logger.LogWarning("No managed miner will be created, because cannot find any pool with ID " + addedPools[0].ToString());
                }
            }

            // -1 means no miner was created, either because the list was empty or because the
            // first pool has no supported coin.
            return miner?.ID ?? -1;
        }

        /// <summary>
        /// Prepare import result.
        /// </summary>
        public enum PrepareImportResult
        {
            /// <summary>
            /// none selected (show message)
            /// </summary>
            NoCoinSelection,

            /// <summary>
            /// more than managed selected (show message)
            /// </summary>
            ManagedOnlyOne,

            /// <summary>
            /// not enough licenses (show message)
            /// </summary>
            ManagedNoLicense,

            /// <summary>
            /// no gpu detected or known (show message)
            /// </summary>
            ManagedNoGpu,

            /// <summary>
            /// no software detected to support this algorithm (show message)
            /// </summary>
            ManagedNoSoftware,

            /// <summary>
            /// All OK to continue
            /// </summary>
            OK,
        }
    }
}
