using CaldeRia.Infrastructure.Contracts.Settings;
using CaldeRia.Infrastructure.Entities.Engines;
using GARVARO.Infrastructure;

namespace CaldeRia.Infrastructure.Engines.SoftwareDefs
{
    /// <summary>
    /// Answers from the software definitions loaded by SoftwareModelLoader.
    /// </summary>
    public class AppSoftwareDefinitionManager : IAppSoftwareDefinitionManager
    {
        /// <summary>
        /// An engine the definitions do not list, or list with no software for either platform,
        /// has nothing to start: the program only reads its miner API.
        /// </summary>
        public bool IsGenericForApi(string engineType)
        {
            var definition = Singleton<EngineInfoFactory>.Instance.EngineInfoManager.GetEngineDefinition(engineType);
            return definition == null || (definition.Windows == null && definition.Linux == null);
        }

        public EngineInfo GetEffectiveEngineInfo(string engineType, bool isLinux = false, EngineAlgorithmSettings engineSettings = null)
        {
            var manager = Singleton<EngineInfoFactory>.Instance.EngineInfoManager;
            if (engineSettings != null)
            {
                return manager.GetEngineInfoForPlatform(engineSettings, null, !isLinux);
            }
            return manager.GetDefaultEngineInfoForPlatform(engineType, !isLinux);
        }

        /// <summary>
        /// An engine the definitions do not list runs as itself.
        /// </summary>
        public string GetEffectiveEngine(string engineType, bool isLinux, bool forceNative)
        {
            return GetEffectiveEngineInfo(engineType, isLinux)?.EngineType ?? engineType;
        }

        public bool IsDualMiningAlgorithm(string algorithm, bool isLinux)
        {
            var software = Singleton<SoftwareModelLoader>.Instance.Software?.Software;
            return algorithm != null && software != null && software.Exists(definition => definition?.GetPlatform(!isLinux) != null && definition.DualAlgorithmMap?.ContainsKey(algorithm) == true);
        }

        public bool HasFeature(string engineType, EngineFeatures feature, bool isLinux)
        {
            var definition = Singleton<EngineInfoFactory>.Instance.EngineInfoManager.GetEngineDefinition(engineType);
            return definition?.GetPlatform(!isLinux) != null && (definition.Features & feature) == feature;
        }
    }
}
