using CaldeRia.Infrastructure.Engines.SoftwareDefs;
using Engine = CaldeRia.Infrastructure.Engines.Common.Engine;
using CaldeRia.App.Shared.Application.License;
using CaldeRia.App.Shared.CollectionManagers;
using CaldeRia.App.Shared.MiningSoftware;
using CaldeRia.App.Shared.ProfitSwitching;
using CaldeRia.App.Shared.ProfitSwitching.Profile;
using CaldeRia.App.Shared.Services.Facades;
using CaldeRia.Infrastructure.Contracts.Hosts;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.Pool;
using CaldeRia.Infrastructure.Contracts.Status.System;
using CaldeRia.Infrastructure.Entities.Engines;
using GARVARO.Infrastructure;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CaldeRia.App.Shared.Pools.PoolRepo
{
	/// <summary>
	/// Creates miners and picks mining software. Miners are injected into the collection managers'
	/// current transaction rather than saved here, so committing is up to the caller.
	/// </summary>
	public class MinerSetup
	{
		private IExternalMinerCM _extMinerCollectionManager = ObjectContainer.Get<IExternalMinerCM>();
		private IManagedMinerCM _managedMinerCollectionManager = ObjectContainer.Get<IManagedMinerCM>();

        private IIntegratedServiceFacade _isFacade = ObjectContainer.Get<IIntegratedServiceFacade>();

        public MinerSetup()
		{
            
		}

        /// <summary>
        /// Always detects CPU. Nvidia and Amd are set only when the local status lists such GPUs.
        /// On any failure the exception is logged and CPU-only is returned, so callers never get
        /// null.
        /// </summary>
        public MiningHardware GetSupportedMiningHardware()
        {
            var result = new MiningHardware(true);

            try
            {
                var status = _isFacade.GetLocalSystemStatus();
                // The second null-conditional is redundant once the first check passes; a null
                // status or list falls through to the "no local status" branch.
                if (status?.GpuStatusList != null && status?.GpuStatusList.Count > 0)
                {
                    Logger.LogMessage("GetSupportedMiningHardware: local status gpu count:" + status.GpuStatusList.Count);
                    foreach (var item in status.GpuStatusList)
                    {
                        if (item.IsNvidia())
                        {
                            result.Nvidia = true;
                        }
                        if (item.IsAmd())
                        {
                            result.Amd = true;
                        }
                    }
                }
                else
                {
                    Logger.LogMessage("GetSupportedMiningHardware: no local status");
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }

            return result;
        }

		/// <summary>
		/// Returns null when profile is null, even if engineType was supplied. A null engineType is
		/// resolved from the profile's hardware and may itself stay null if no software fits.
		/// Errors are logged and give null.
		/// </summary>
		public ManagedMiner CreateManagedMiner(ProfitProfile profile, SinglePool pool, Host host, string engineType)
		{
			try
			{
                if (engineType == null)
                {
                    engineType = this.GetEngineTypeForProfileAndPool(profile, pool);
                }

				if (profile != null)
				{
					// The description is built from the pool's coin short name, so pool and
					// pool.Coin must be non-null.
					return this.CreateManagedMiner("Using Profit Profile: " + pool.Coin.ShortName, pool, host, engineType);
				}
			}
			catch (Exception ex)
			{
				Logger.LogException(ex);
			}

			return null;
		}

		/// <summary>
		/// Host, pool and pool.Coin must be non-null. A null reference is logged and null is
		/// returned, while the item created by CreateNewItem is never injected.
		/// </summary>
		public ManagedMiner CreateManagedMiner(string description, SinglePool pool, Host host, string engineType)
		{
			try
			{
				var miner = _managedMinerCollectionManager.CreateNewItem();
                miner.HostId = host.ID;
                miner.Description = description;
				miner.EngineType = engineType;
				miner.PoolType = Infrastructure.Contracts.Pool.PoolType.Custom;
				miner.PoolId = pool.ID;
				miner.EngineSettings.Algorithm = pool.Coin.Algorithm;
				_managedMinerCollectionManager.InjectItemToTransaction(miner);

				return miner;
			}
			catch (Exception ex)
			{
				Logger.LogException(ex);
			}

			return null;
		}

        /// <summary>
        /// Maps the profile's predefined type to a single hardware flag, then returns the
        /// highest-priority profit-switching engine among those that support the pool's algorithm.
        /// For example, with priority [A, B, C] and supporting set {C, A}, the result is A. If
        /// nothing matches, the result is null.
        /// </summary>
        private string GetEngineTypeForProfileAndPool(ProfitProfile profile, SinglePool pool)
        {
            var hardware = new MiningHardware(
                profile.PredefinedType == ProfitProfilePredefinedType.IntelCPU,
                profile.PredefinedType == ProfitProfilePredefinedType.Nvidia,
                profile.PredefinedType == ProfitProfilePredefinedType.Amd
                );

            var softwareNames = this.FindSoftwareForAlgorithm(pool.Coin.Algorithm, hardware);

            Logger.LogMessage("FindSoftwareForAlgorithm, softwareNames.Count: " + softwareNames.Count + ", for algorithm:" + pool.Coin.Algorithm + ", coin:" + pool.Coin.ShortName);

            var profitPriority = Engine.EngineFactory.GetProfitSwitchingEnginePriority();
            // Filtering the priority list, not the software list, keeps the factory's ordering, so
            // index 0 is the preferred engine.
            profitPriority.RemoveAll(d => !softwareNames.Contains(d));

            if (profitPriority.Count <= 0)
            {
                return null;
            }

            return profitPriority[0];
        }

        /// <summary>
        /// Returns the new miner's ID, or -1 when no profile is given, a profit miner already
        /// exists, or the edition has no miner slots left. Only one profit miner is created in
        /// total, not one per profile.
        /// </summary>
        public int CreateProfitMinerIfNone(ProfitProfile profile)
        {
            var ownerMinerId = -1;

            int noMiners = _managedMinerCollectionManager.GetAll().Count(d => d.IsProfitMiner);
            if (profile != null && noMiners == 0 && ObjectContainer.Get<IRegistrationManager>().GetRemainingMinersForCurrentEdition() > 0)
            {
                Logger.LogMessage("Creating profit miner...");
                ownerMinerId = this.CreateProfitMinerForProfile(profile);
            }

            return ownerMinerId;
        }

        /// <summary>
        /// Returns -1 for a null profile or when creating the miner throws. The ID is read before
        /// the engine type is set, so a later exception can still return a valid ID for a miner
        /// that was never injected.
        /// </summary>
        private int CreateProfitMinerForProfile(ProfitProfile profile)
        {
            var id = -1;
            try
            {
                if (profile != null)
                {
                    // Only the Nvidia predefined type gets the software engine and the multi-algo
                    // description.
                    var isSoftwareProfile = profile.PredefinedType == ProfitProfilePredefinedType.Nvidia;
                    var isAmdProfile = profile.PredefinedType == ProfitProfilePredefinedType.Amd;

                    var miner = _managedMinerCollectionManager.CreateNewProfitMiner();
                    miner.ProfitProfileId = profile.ID;
                    miner.ProfitProfileType = Infrastructure.Contracts.Miner.ProfitProfileType.Predefined;
                    miner.HostId = Host.HostLocal.ID;
                    id = miner.ID;
                  

                    if (isSoftwareProfile)
                    {
                        Logger.LogMessage("Profit miner for Nvidia predef");
                        miner.EngineType = Engine.EngineFactory.EngineTypeSoftware;
                        miner.Description = "Multi-algo Profit Switching";
                    }
                    else if (isAmdProfile)
                    {
                        Logger.LogMessage("Profit miner for Intel Graphics predef");
                        miner.Description = "Profit Switching";
                    }
                    else
                    {
                        Logger.LogMessage("Profit miner for other predef");
                        miner.EngineType = Engine.EngineFactory.EngineTypeCpuTeam;
                        miner.Description = "Profit Switching";
                    }

                    _managedMinerCollectionManager.InjectItemToTransaction(miner);
                }
                else
                {
                    Logger.LogMessage("CreateProfitMinerForProfile: no profile");
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }

            return id;
        }

        /// <summary>
        /// Returns engines that support the algorithm, can be downloaded and target at least one
        /// included hardware flag. With no engine list given, it considers the managed profit
        /// engine types. The result holds no duplicates and follows the order of
        /// GetTypesSupportingAlgorithm.
        /// </summary>
        public MinerEngineTypeList FindSoftwareForAlgorithm(string algorithm, MiningHardware includeHardware, MinerEngineTypeList considerEngineList = null)
        {
            var result = new MinerEngineTypeList();

            var mgr = new ManagedSoftwareManager(true);

            var engineList = considerEngineList ?? mgr.GetManagedProfitEngineTypes(true, true);

            var engineNames = mgr.GetTypesSupportingAlgorithm(algorithm, engineList, true);
            foreach (var engineName in engineNames)
            {
                var engine = ObjectContainer.Get<IAppSoftwareDefinitionManager>().GetEffectiveEngineInfo(engineName);
                var engineDualAlgo = engine?.GetDualAlgorithmList();
                // Engines whose dual-algorithm list contains the algorithm are skipped, so an
                // algorithm offered only as a dual algorithm yields no engine.
                if ((engineDualAlgo == null || !engineDualAlgo.Contains(algorithm)) && !result.Contains(engineName))
                {
                    if (engine != null && engine.CanDownload())
                    {
                        //exclude if hardware is not included
                        if ((engine.IsAmd && includeHardware.Amd) || (engine.IsNvidia && includeHardware.Nvidia) || (engine.IsCpu && includeHardware.Cpu))
                        {
                            result.Add(engineName);
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Acts only when the profile has no preferred engine settings for the algorithm. It then
        /// enables the first engine in priority order that fits the profile, updating an existing
        /// entry or adding a new one. It changes the profile in memory and does not save it.
        /// Failures are logged and not rethrown.
        /// </summary>
        public void EnsureAlgorithmHasEnabledSoftware(ProfitProfile profile, string algorithm)
        {
            try
            {
                //make sure the necessary engines are enabled
                var settings = ObjectContainer.Get<IProfitProfileManager>().GetPreferredEngineSettings(profile, algorithm);
                if (settings == null)
                {
                    Logger.LogMessage("Sounds like we could not find any preferred settings for algorithm... FindSoftwareForAlgorithm stage is next. Algorithm we're using: " + algorithm);
                    var softwareNames = this.FindSoftwareForAlgorithm(algorithm, new MiningHardware(
                        profile.PredefinedType == ProfitProfilePredefinedType.IntelCPU, 
                        profile.PredefinedType == ProfitProfilePredefinedType.Nvidia, 
                        profile.PredefinedType == ProfitProfilePredefinedType.Amd
                        ));
                    Logger.LogMessage("FindSoftwareForAlgorithm, softwareNames.Count: " + softwareNames.Count);

                    var profitPriority = Engine.EngineFactory.GetProfitSwitchingEnginePriority();
                    profitPriority.RemoveAll(d => !softwareNames.Contains(d));

                    var possibleEngines = new List<string>();
                    // Only Nvidia and Amd profiles can match here. IntelCPU and other types leave
                    // the list empty, so nothing is enabled for them.
                    foreach (var setEngine in profitPriority)
                    {
                        var setEngineInfo = ObjectContainer.Get<IAppSoftwareDefinitionManager>().GetEffectiveEngineInfo(setEngine);
                        if (setEngineInfo != null)
                        {
                            if (profile.PredefinedType == ProfitProfilePredefinedType.Nvidia && setEngineInfo.IsNvidia)
                            {
                                possibleEngines.Add(setEngine);
                            }
                            else if (profile.PredefinedType == ProfitProfilePredefinedType.Amd && setEngineInfo.IsAmd)
                            {
                                possibleEngines.Add(setEngine);
                            }
                        }
                    }
                    if(possibleEngines.Count > 0)
                    {
                        string engineForAlgo = possibleEngines[0];
                        Logger.LogMessage($"Will enable engine {engineForAlgo} for algorithm {algorithm}");

                        //if there's a preference already in place, update it - otherwise add new
                        var engSettings = profile.ProfitEngineList.Find(d => d.EngineType == engineForAlgo);
                        if (engSettings != null)
                        {
                            engSettings.Enabled = true;
                        }
                        else
                        {
                            profile.ProfitEngineList.Add(new ProfitEngineSettings() { EngineType = engineForAlgo, Enabled = true });
                        }
                    }
                    else
                    {
                        Logger.LogMessage($"Could not find any engines for enabling for algorithm {algorithm}.");
                    }
                   
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex, true, "Failed to ensure software is enabled for algorithm: " + algorithm);
            }
        }

        public int CreateExternalMiner(string ip)
        {
            int minerID = -1;
            try
            {
                var result = _extMinerCollectionManager.CreateNewItem();
                result.Hostname = ip;
                result.Description = string.Empty;

                _extMinerCollectionManager.InjectItemToTransaction(result);

                minerID = result.ID;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }

            return minerID;
        }
    }

    /// <summary>
    /// Hardware flags used to filter engines. Any mix of flags may be set; all are false by
    /// default.
    /// </summary>
    public class MiningHardware
    {
        bool _cpu;
        bool _nvidia;
        bool _amd;

        public MiningHardware()
        {
        }

        public MiningHardware(bool hasCpu)
        {
            this.Cpu = hasCpu;
        }

        public MiningHardware(bool hasCpu, bool hasNvidia, bool hasAmd)
        {
            this.Cpu = hasCpu;
            this.Nvidia = hasNvidia;
            this.Amd = hasAmd;
        }

        public bool Cpu
        {
            get => _cpu;
            set => _cpu = value;
        }
        public bool Nvidia
        {
            get => _nvidia;
            set => _nvidia = value;
        }
        public bool Amd
        {
            get => _amd;
            set => _amd = value;
        }

        /// <summary>
        /// Each access returns a new instance, so callers can change the result without affecting
        /// others.
        /// </summary>
        public static MiningHardware CpuOnly { get { return new MiningHardware() { Cpu = true }; } }
        public static MiningHardware NvidiaOnly { get { return new MiningHardware() { Nvidia = true }; } }
        public static MiningHardware AmdOnly { get { return new MiningHardware() { Amd = true }; } }
    }
}
