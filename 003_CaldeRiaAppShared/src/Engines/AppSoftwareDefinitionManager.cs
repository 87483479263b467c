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
    }
}
