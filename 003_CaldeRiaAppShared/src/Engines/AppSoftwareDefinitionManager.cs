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
    }
}
