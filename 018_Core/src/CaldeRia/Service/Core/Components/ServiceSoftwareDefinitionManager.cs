using CaldeRia.Infrastructure.Contracts.Software;
using CaldeRia.Infrastructure.Engines.Common.Engine;
using CaldeRia.Infrastructure.Engines.SoftwareDefs;
using CaldeRia.Infrastructure.Entities.Engines;
using GARVARO.Infrastructure;

namespace CaldeRia.Service.Core.Components
{
    /// <summary>
    /// The software definitions as the service sees them: the ones the manager sent win over the
    /// ones the service loaded itself (software.json).
    /// </summary>
    public class ServiceSoftwareDefinitionManager : IServiceSoftwareDefinitionManager
    {
        public EngineBase CreateEngineForFull(string engineType, bool apiOnly)
        {
            if (GetSentEngineInfo(engineType) != null)
            {
                return new DefinedEngine();
            }
            return EngineFactory.Create(engineType);
        }

        public EngineInfo GetEffectiveEngineInfo(string engineType, out ManagedCompatibilityMode mode, bool forceNative, bool? useCompatibility)
        {
            mode = forceNative ? ManagedCompatibilityMode.Native : GetCompatibilityMode(engineType);
            return GetSentEngineInfo(engineType) ?? Singleton<EngineInfoFactory>.Instance.GetDefaultEngineInfo(engineType);
        }

        public bool IsApiCompatibleOnly(string engineType)
        {
            return GetCompatibilityMode(engineType) == ManagedCompatibilityMode.Api;
        }

        /// <summary>
        /// Software run by its command line alone has no API of its own to read.
        /// </summary>
        public bool IsGenericForApi(string engineType)
        {
            return GetCompatibilityMode(engineType) == ManagedCompatibilityMode.CommandLine;
        }

        private ManagedCompatibilityMode GetCompatibilityMode(string engineType)
        {
            var software = CoreContext.Instance.MinerSettings.ManagedSoftwareList?.Find(item => item.EngineType == engineType);
            return software?.CompatibilityMode ?? ManagedCompatibilityMode.Native;
        }

        private EngineInfo GetSentEngineInfo(string engineType)
        {
            return CoreContext.Instance.MinerSettings.SoftwareDefinition?.EngineList?.Find(info => info.EngineType == engineType);
        }
    }
}
