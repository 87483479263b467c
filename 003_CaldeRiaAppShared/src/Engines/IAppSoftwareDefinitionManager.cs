using CaldeRia.Infrastructure.Contracts.Settings;
using CaldeRia.Infrastructure.Entities.Engines;

namespace CaldeRia.Infrastructure.Engines.SoftwareDefs
{
    /// <summary>
    /// The desktop's view of the mining software definitions.
    /// </summary>
    public interface IAppSoftwareDefinitionManager
    {
        /// <summary>
        /// True when the engine is a generic one that only speaks a miner API, with no software
        /// of its own to start.
        /// </summary>
        bool IsGenericForApi(string engineType);

        /// <summary>
        /// The engine's information for the Windows or the Linux build, the version the settings
        /// choose or else the highest.
        /// </summary>
        EngineInfo GetEffectiveEngineInfo(string engineType, bool isLinux = false, EngineAlgorithmSettings engineSettings = null);
    }
}
