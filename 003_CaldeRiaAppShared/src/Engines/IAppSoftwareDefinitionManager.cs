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

        /// <summary>
        /// The engine type that runs for the given one on the platform.
        /// </summary>
        string GetEffectiveEngine(string engineType, bool isLinux, bool forceNative);

        /// <summary>
        /// True when a defined engine mines the algorithm as the second one beside its primary.
        /// </summary>
        bool IsDualMiningAlgorithm(string algorithm, bool isLinux);

        /// <summary>
        /// True when the engine has software for the platform and its definition lists the feature.
        /// </summary>
        bool HasFeature(string engineType, EngineFeatures feature, bool isLinux);
    }
}
