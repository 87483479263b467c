using CaldeRia.Infrastructure.Contracts.Software;
using CaldeRia.Infrastructure.Entities.Engines;

namespace CaldeRia.Infrastructure.Engines.Common.Engine
{
    /// <summary>
    /// The install side of one miner's engine: where its software is unpacked per instance,
    /// which executable runs, and the files written beside it.
    /// </summary>
    public interface IEngineSetup
    {
        EngineInfo EffectiveEngineInfo { get; }

        EngineBase Engine { get; }

        ManagedCompatibilityMode CompatibilityMode { get; }

        string GetInstallDirectory(int instance);

        string GetExecutablePath(int instance);

        bool EnsureEngineInstalled(int instance, bool rethrowOnBlocked);

        void DeleteInstallOutputFiles(int instance);

        bool WriteInstallFile(int instance, string fileName, string content);
    }
}
