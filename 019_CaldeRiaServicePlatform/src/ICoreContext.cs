/*
 * Declares what a platform can ask of the core, which PlatformBase receives through
 * SetCoreContextProvider: data folder paths, shutdown requests, console-mode detection, miner
 * settings, backup and reading of a miner log folder's console output, and an admin command line
 * for a miner.
 */
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.Settings;

namespace CaldeRia.Service.Platform
{
    /// <summary>
    /// Access core from selected platform.
    /// </summary>
    public interface ICoreContext
    {
        string GetCoreDataPath();

        string GetCoreLocalDataPath();

        string GetCoreRootDataFolder();

        void TriggerRequestShutdown();

        bool IsConsole();

        MinerSettings GetMinerSettings();

        void ConsoleOutputCreateBackup(string minerLogFolder);

        string ConsoleOutputGetFileContent(string minerLogFolder);

        string GetAdminCommandLine(ManagedMiner miner, string consoleLogFile);
    }
}
