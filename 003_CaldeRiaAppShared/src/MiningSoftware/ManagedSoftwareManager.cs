using CaldeRia.App.Shared.Settings;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.Software;
using CaldeRia.Infrastructure.Engines.Common.Engine;
using CaldeRia.Infrastructure.Engines.SoftwareDefs;
using GARVARO.Infrastructure;

namespace CaldeRia.App.Shared.MiningSoftware
{
    /// <summary>
    /// The mining software the program manages: the engines of the software definitions and the
    /// software the user added that runs like one of them, as built for Windows or for Linux.
    /// </summary>
    public class ManagedSoftwareManager
    {
        private readonly bool isWindows;

        public ManagedSoftwareManager(bool isWindows)
        {
            this.isWindows = isWindows;
        }

        /// <summary>
        /// The engines profit switching may run, in their priority order; with
        /// includeCustomSoftware the user's fully compatible software follows them; with
        /// onlyEnabled an engine whose information is disabled is left out.
        /// </summary>
        public MinerEngineTypeList GetManagedProfitEngineTypes(bool includeCustomSoftware, bool onlyEnabled)
        {
            var engines = new MinerEngineTypeList();
            engines.AddRange(EngineFactory.GetProfitSwitchingEnginePriority());
            if (includeCustomSoftware)
            {
                foreach (ManagedSoftware item in ObjectContainer.Get<ConfigData>().MinerSettings.ManagedSoftwareList)
                {
                    if (item.CompatibilityMode == ManagedCompatibilityMode.Full && !engines.Contains(item.GetEngineType()))
                    {
                        engines.Add(item.GetEngineType());
                    }
                }
            }

            if (onlyEnabled)
            {
                engines.RemoveAll(d => GetEngineInfo(d)?.Enabled != true);
            }

            return engines;
        }

        /// <summary>
        /// Those of engineList whose engine supports the algorithm, in the list's order; with
        /// excludeNeverSupported an engine whose information says it never supports the algorithm
        /// is left out too.
        /// </summary>
        public MinerEngineTypeList GetTypesSupportingAlgorithm(string algorithm, MinerEngineTypeList engineList, bool excludeNeverSupported)
        {
            var result = new MinerEngineTypeList();
            foreach (string engineType in engineList)
            {
                var info = GetEngineInfo(engineType);
                if (info?.SupportedAlgorithmList != null && info.SupportedAlgorithmList.HasItem(algorithm)
                    && !(excludeNeverSupported && info.NeverSupportedAlgorithmList != null && info.NeverSupportedAlgorithmList.HasItem(algorithm)))
                {
                    result.Add(engineType);
                }
            }

            return result;
        }

        private Infrastructure.Entities.Engines.EngineInfo GetEngineInfo(string engineType)
        {
            return ObjectContainer.Get<IAppSoftwareDefinitionManager>().GetEffectiveEngineInfo(engineType, !isWindows);
        }
    }
}
