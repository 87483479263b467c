using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CaldeRia.Infrastructure.Components;
using CaldeRia.Infrastructure.Contracts.Commands;
using CaldeRia.Infrastructure.Contracts.GPU;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.Pool;
using CaldeRia.Infrastructure.Contracts.Settings;
using CaldeRia.Infrastructure.Contracts.Software;
using CaldeRia.Infrastructure.Contracts.Status;
using CaldeRia.Infrastructure.Engines.Common;
using CaldeRia.Infrastructure.Engines.Common.Integration;
using CaldeRia.Infrastructure.Entities.Engines;
using CaldeRia.Infrastructure.SimpleApi;
using CaldeRia.ResourceAccess;
using CaldeRia.ResourceAccess.Gpu.Shared;
using CaldeRia.Service.Core.Components;
using CaldeRia.Service.Core.Settings;
using GARVARO.Infrastructure;
using GARVARO.Infrastructure.Utils;

sealed class ConsoleLogHelper
{
    /// <summary>
    /// Only miners with a text console and a known executable get console output; the log folder is
    /// derived from the executable's directory.
    /// </summary>
    internal void AttachConsoleOutput(MinerBase miner, ref StatusUpdate statusUpdate)
    {
        var activeMiner = PersistentConfig<ServiceData>.Data.ActiveMinerStore.GetByMinerId(miner.ID);
        if (activeMiner != null && activeMiner.IsTextConsole && !string.IsNullOrEmpty(activeMiner.Executable))
        {
            // ConsoleStatus is set before the read, so a status with IsText true and no TextData
            // is sent when the log is missing, empty or unreadable.
            statusUpdate.ConsoleStatus = new ConsoleStatus();
            statusUpdate.ConsoleStatus.IsText = true;
            try
            {
                var logFolderPath = Singleton<CoreContext>.Instance.GetManagedServiceAddon().GetMinerLogFolder(miner, Path.GetDirectoryName(activeMiner.Executable));
                var consoleFileContent = ReadConsoleLog(logFolderPath);
                if (!string.IsNullOrEmpty(consoleFileContent))
                {
                    // Splitting on both CR and LF with empty entries removed turns CRLF endings
                    // into one break, so blank lines in the log are dropped too.
                    var result = consoleFileContent.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries).ToList();
                    // Keeps only the last 50 non-empty lines; with 120 lines, the first 70 are
                    // removed.
                    if (result.Count > 50)
                    {
                        result.RemoveRange(0, result.Count - 50);
                    }
                    statusUpdate.ConsoleStatus.TextData = CompressHelper.Zip(String.Join(Environment.NewLine, result));
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex, false, "MinerManager: Couldn't attach miner console content to status update...", false, true);
            }
        }
    }

    /// <summary>
    /// Returns null when console.log is missing or cannot be read; read errors are logged, not
    /// thrown.
    /// </summary>
    internal string ReadConsoleLog(string str)
    {
        string result = null;
        try
        {
            string text = Path.Combine(str, "console.log");
            if (File.Exists(text))
            {
                // FileShare.ReadWrite lets the file be opened while the miner still has it open
                // for writing.
                using (FileStream fileStream = File.Open(text, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    using (StreamReader streamReader = new StreamReader(fileStream))
                    {
                        result = streamReader.ReadToEnd();
                    }
                }
            }
        }
        catch (Exception ex)
        {
            Logger.LogException(ex, false, "MinerManager: Couldn't read console log...", false, true);
        }
        return result;
    }

    internal void BackupConsoleLog(string path)
    {
        // Does nothing unless console log backup is enabled in the global miner settings.
        if (!PersistentConfig<ServiceData>.Data.MinerSettings.GlobalMinerSettings.BackupConsoleLog)
        {
            return;
        }
        try
        {
            string sourceFileName = Path.Combine(path, "console.log");
            if (File.Exists(sourceFileName))
            {
                string text = null;
                // Finds the lowest unused slot from console.log.0 to console.log.39; gaps left by
                // deleted files are refilled before higher numbers.
                for (int i = 0; i < 40; ++i)
                {
                    string candidate = Path.Combine(path, string.Format("console.log.{0}", i));
                    if (!File.Exists(candidate))
                    {
                        text = candidate;
                        break;
                    }
                }
                if (text != null)
                {
                    File.Copy(sourceFileName, text);
                }
                else
                {
                    // All 40 slots are taken here, so slots 0-19 are deleted and the copy goes to
                    // slot 0; slots 20-39 stay, so on the next call the scan finds slot 1 free and
                    // fills 1-19 again before reaching the full range once more.
                    for (int j = 0; j < 20; ++j)
                    {
                        File.Delete(Path.Combine(path, string.Format("console.log.{0}", j)));
                    }
                    text = Path.Combine(path, string.Format("console.log.{0}", 0));
                    File.Copy(sourceFileName, text);
                }
            }
        }
        catch (Exception)
        {}
    }
}

sealed class SoftwareDefinitionProvider : ISoftwareDefinitionProvider
{
    public SoftwareDefinition GetSoftwareDefinition()
    {
        // Returns null when the persistent data is not loaded.
        return PersistentConfig<ServiceData>.Data?.MinerSettings.SoftwareDefinition;
    }

    public List<EngineAlgorithmSettings> GetEngineAlgorithmSettingsList()
    {
        return PersistentConfig<ServiceData>.Data?.MinerSettings.EngineAlgorithmSettingsList;
    }

    /// <summary>
    /// setDefaults has no effect here; the stored list is returned as is.
    /// </summary>
    public List<ManagedSoftware> GetManagedSoftwareList(bool setDefaults)
    {
        return PersistentConfig<ServiceData>.Data?.MinerSettings.ManagedSoftwareList;
    }

    public string GetCudaVersion()
    {
        var nvDriverFromSystem = Singleton<CoreContext>.Instance.GetLastSystemStatus()?.NvidiaDriverVersion;
        // Without a driver version that parses, the configured value is returned unchanged, which
        // may be null or empty.
        if (!String.IsNullOrEmpty(nvDriverFromSystem) && Version.TryParse(nvDriverFromSystem, out var currentNvDriverVersion))
        {
            var defaultCuda = NvidiaDriverVersions.GetNvidiaCudaVersion(currentNvDriverVersion, PlatformHelper.IsWindows());
            // The configured CUDA version is replaced by the driver-derived default when it is
            // empty, or when it parses and is higher than the driver version itself; e.g. driver
            // 470.57 against setting 11.4 keeps 11.4. A setting that does not parse is returned as
            // it stands.
            if (String.IsNullOrEmpty(PersistentConfig<ServiceData>.Data.MinerSettings.GlobalMinerSettings.CudaVersion)
                || Version.TryParse(PersistentConfig<ServiceData>.Data.MinerSettings.GlobalMinerSettings.CudaVersion, out var preferredCudaVersion) && currentNvDriverVersion < preferredCudaVersion)
            {
                return defaultCuda;
            }
        }
        return PersistentConfig<ServiceData>.Data.MinerSettings.GlobalMinerSettings.CudaVersion;
    }
}

sealed class EngineContextAdapter : IEngineContext
{
    public void AddPreparedCommand(CommandBase command)
    {
        Singleton<CoreContext>.Instance.MinerController.AddPreparedCommand(command);
    }

    public IApiIntegrationManager CreateApiIntegrationManager(ApiIntegration apiIntegration, MinerBase miner, string context = null)
    {
        return new ApiStatusManager(apiIntegration, miner, context);
    }

    public List<GroupPool> GetGroupPoolList()
    {
        return PersistentConfig<ServiceData>.Data.MinerSettings.GroupPoolList;
    }

    public List<SinglePool> GetSinglePoolList()
    {
        return PersistentConfig<ServiceData>.Data.MinerSettings.SinglePoolList;
    }

    public void ProcessMiner(MinerBase miner)
    {
        Singleton<CoreContext>.Instance.GetMinerManager().ProcessMiner(miner);
    }

    public void DeleteWhenDisabled(int id, List<int> idList)
    {
        Singleton<CoreContext>.Instance.GetMinerManager().DeleteWhenDisabled(id, idList);
    }

    public CaldeRia.Infrastructure.Contracts.Status.System.SystemStatus GetSystemStatus(ManagedMiner managedMiner = null)
    {
        return Singleton<CoreContext>.Instance.GetSystemStatus(managedMiner);
    }

    public int GetOpenClPlatformId(GpuVendor vendor)
    {
        return ((IOpenClProvider)Singleton<CoreContext>.Instance.SystemManager).GetOpenClPlatformId(vendor);
    }

    public int GetSshConnectionTimeout()
    {
        return PersistentConfig<ServiceData>.Data.MinerSettings.GlobalMinerSettings.SshConnectionTimeout;
    }

    public string GetEffectiveUsername(string username, MinerBase miner)
    {
        return CredentialResolver.ResolveSshUsername(username, miner);
    }

    public string GetEffectivePassword(string password, MinerBase miner)
    {
        return CredentialResolver.ResolveSshPassword(password, miner);
    }

    public string GetEffectiveWebUsername(string username, MinerBase miner)
    {
        return CredentialResolver.ResolveWebUsername(username, miner);
    }

    public string GetEffectiveWebPassword(string password, MinerBase miner)
    {
        return CredentialResolver.ResolveWebPassword(password, miner);
    }

    /// <summary>
    /// True when either MAC collection or network-scan MAC lookup is enabled; missing settings
    /// count as false.
    /// </summary>
    public bool ExtendedMonitoringAndMac => PersistentConfig<ServiceData>.Data?.MinerSettings?.GlobalMinerSettings?.CollectMacAddress == true ||
            PersistentConfig<ServiceData>.Data?.MinerSettings?.GlobalMinerSettings?.EnableNetworkScanMacAddress == true;

    public string CreateMiningLogBackup(string miningLogPath)
    {
        // The file at the returned path is console.log in the directory of miningLogPath, not
        // miningLogPath itself.
        var backupPath = Path.Combine(Path.GetDirectoryName(miningLogPath), "console.log");
        var backupConsoleLogPath = Path.GetDirectoryName(miningLogPath);

        ConsoleLogHelper consoleLogHelper = new ConsoleLogHelper();
        // The backup is taken before the file is removed, so the old contents survive in a
        // numbered copy when backups are enabled.
        consoleLogHelper.BackupConsoleLog(backupConsoleLogPath);
        IOHelper.SafeRemoveFile(backupPath);

        return backupPath;
    }
}
