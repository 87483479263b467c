using System;
using System.Collections.Generic;
using CaldeRia.Infrastructure.Contracts.Devices;
using CaldeRia.Infrastructure.Entities;
using CaldeRia.Infrastructure.Entities.Engines;
using GARVARO.Infrastructure;

namespace CaldeRia.Infrastructure.Engines.Common.Engine
{
    /// <summary>
    /// Creates the engine of a mining software from the software definitions, and answers what
    /// depends on the engine type alone.
    /// </summary>
    public static class EngineFactory
    {
        /// <summary>
        /// Null when the software definitions do not know the engine type.
        /// </summary>
        public static EngineBase Create(string engineType)
        {
            if (Singleton<EngineInfoFactory>.Instance.EngineInfoManager.GetEngineDefinition(engineType) == null)
            {
                return null;
            }
            return new DefinedEngine();
        }

        /// <summary>
        /// Claymore miners keep their process running when mining fails; only their API tells.
        /// </summary>
        public static bool IsClaymore(string engineType)
        {
            return engineType != null && engineType.StartsWith("Claymore", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Engine type of the profit miner of the Nvidia predefined profile: it runs whichever
        /// software the profile prefers for the algorithm.
        /// </summary>
        public const string EngineTypeSoftware = "Software";

        /// <summary>
        /// Engine type of the profit miner of the other predefined profiles.
        /// </summary>
        public const string EngineTypeCpuTeam = "CpuTeam";

        /// <summary>
        /// The engines profit switching may run, in the order of the loaded software definitions:
        /// those listed that map at least one algorithm to a command line. A new list each call.
        /// </summary>
        public static List<string> GetProfitSwitchingEnginePriority()
        {
            var result = new List<string>();
            var software = Singleton<SoftwareModelLoader>.Instance.Software?.Software;
            if (software != null)
            {
                foreach (var definition in software)
                {
                    if (definition?.EngineType != null && !definition.ExcludeFromListing && definition.AlgorithmArgumentMap?.Count > 0 && !result.Contains(definition.EngineType))
                    {
                        result.Add(definition.EngineType);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// An engine the definitions do not list (software the user defined), or list with no
        /// software for either platform (generic), is run from the user's command line alone.
        /// </summary>
        public static bool IsGenericOrUserDefined(string engineType)
        {
            var definition = GetDefinition(engineType);
            return definition == null || (definition.Windows == null && definition.Linux == null);
        }

        /// <summary>
        /// The definition maps secondary algorithms the engine mines beside its primary one.
        /// </summary>
        public static bool CanDualMine(string engineType)
        {
            return GetDefinition(engineType)?.DualAlgorithmMap?.Count > 0;
        }

        /// <summary>
        /// A dual benchmark needs the primary algorithms the engine pairs a secondary one with.
        /// </summary>
        public static bool CanBenchmarkDualMine(string engineType)
        {
            return CanDualMine(engineType) && GetDefinition(engineType).DualPrimaryList?.Count > 0;
        }

        /// <summary>
        /// Claymore's Ethereum miner: a Claymore engine whose definition maps Ethash.
        /// </summary>
        public static bool IsClaymoreEthereum(string engineType)
        {
            return IsClaymore(engineType) && GetDefinition(engineType)?.AlgorithmArgumentMap?.ContainsKey("ethash") == true;
        }

        /// <summary>
        /// Claymore's API reports the current hashrate only, no average.
        /// </summary>
        public static bool CanShowAverageHash(string engineType)
        {
            return !IsClaymore(engineType);
        }

        /// <summary>
        /// The API kinds of external miners are ASICs' too.
        /// </summary>
        public static bool IsAsicOnly(string engineType)
        {
            return engineType == APIEngineType.GOLANG || engineType == APIEngineType.CGMINER_FORK || HasOnlyDevices(engineType, DeviceType.ASIC, DeviceType.PGA, DeviceType.USB);
        }

        public static bool IsCpuOnly(string engineType)
        {
            return HasOnlyDevices(engineType, DeviceType.CPU);
        }

        public static bool IsGpuOnly(string engineType)
        {
            return HasOnlyDevices(engineType, DeviceType.GPU, DeviceType.AMD, DeviceType.NVIDIA, DeviceType.INTEL);
        }

        /// <summary>
        /// False for an engine the definitions do not list or that names no device type.
        /// </summary>
        private static bool HasOnlyDevices(string engineType, params DeviceType[] devices)
        {
            var deviceTypes = GetDefinition(engineType)?.DeviceTypes;
            return deviceTypes?.Count > 0 && deviceTypes.TrueForAll(d => Array.IndexOf(devices, d) >= 0);
        }

        private static EngineInfoDefinition GetDefinition(string engineType)
        {
            return Singleton<EngineInfoFactory>.Instance.EngineInfoManager.GetEngineDefinition(engineType);
        }
    }

    /// <summary>
    /// An engine as its software definition describes it, with no features of its own.
    /// </summary>
    public class DefinedEngine : EngineBase
    {
    }
}
