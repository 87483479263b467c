using CaldeRia.Infrastructure.Contracts.Software;
using CaldeRia.Infrastructure.Engines.Common.Engine;
using CaldeRia.Infrastructure.Entities.Engines;

namespace CaldeRia.Infrastructure.Engines.SoftwareDefs
{
    /// <summary>
    /// Answers, per engine type, which software definition applies and how its API is read.
    /// </summary>
    public interface IServiceSoftwareDefinitionManager
    {
        /// <summary>
        /// A new engine for the type, or null when the type is not supported.
        /// </summary>
        EngineBase CreateEngineForFull(string engineType, bool apiOnly);

        EngineInfo GetEffectiveEngineInfo(string engineType, out ManagedCompatibilityMode mode, bool forceNative, bool? useCompatibility);

        /// <summary>
        /// True when the engine is only monitored through its API and never run by the program.
        /// </summary>
        bool IsApiCompatibleOnly(string engineType);

        /// <summary>
        /// True when the engine's status is read by the generic processor instead of a
        /// controller of its own.
        /// </summary>
        bool IsGenericForApi(string engineType);
    }
}
