using System;
using System.Diagnostics;
using System.IO;
using CaldeRia.Infrastructure.Contracts.Commands;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.Status;
using CaldeRia.Infrastructure.Engines.Common;
using CaldeRia.Infrastructure.Engines.Common.Engine;
using CaldeRia.Infrastructure.Engines.Common.Prepare;
using CaldeRia.Service.Core.Components;
using CaldeRia.Service.Core.Settings;
using CaldeRia.Service.Platform;
using GARVARO.Infrastructure;

/// <summary>
/// One managed miner's process: installs its software, starts it with the command line of its
/// software definition and settings, with the batch commands and clocking profiles around it,
/// writes its console to console.log, and stops it.
/// </summary>
internal sealed class MinerHandle
{
    /// <summary>
    /// Seconds a miner gets to end after it was asked to, before it is killed.
    /// </summary>
    private const int GracefulStopSeconds = 10;

    private readonly object syncRoot = new object();
    private readonly ManagedMiner baseMiner;
    private readonly MinerProcessStatus status = new MinerProcessStatus();
    private readonly MinerClockingController clockingController;
    private ManagedMiner miner;
    private MinerEngineSetup engineSetup;
    private BatchCommandRunner batchCommandRunner;
    private Process process;
    private PlatformProcesses platformProcesses;
    private StreamWriter consoleWriter;
    private bool isStopping;
    private bool errorFlagPending;

    public MinerHandle(ManagedMiner miner, int instanceId)
    {
        this.baseMiner = miner;
        this.miner = miner;
        this.status.InstanceId = instanceId;
        this.clockingController = new MinerClockingController(this);
    }

    /// <summary>
    /// Raised with every console line: the miner's output and the lines the service adds.
    /// </summary>
    public event EventHandler<string> OutputReceived;

    /// <summary>
    /// Raised with the miner's own output lines only.
    /// </summary>
    public event EventHandler<string> OutputReceivedLocal;

    public event EventHandler ProcessExitedLocal;

    /// <summary>
    /// True once the process has ended, until a session resets it.
    /// </summary>
    public bool IsExit { get; set; }

    /// <summary>
    /// True once the end of the process has been handled.
    /// </summary>
    public bool ExitProcessed { get; private set; }

    public ManagedMiner GetMiner()
    {
        return miner;
    }

    public ManagedMiner GetBaseMiner()
    {
        return baseMiner;
    }

    /// <summary>
    /// Puts back the miner a benchmark replaced.
    /// </summary>
    public void RestoreMiner(ManagedMiner oldMiner)
    {
        miner = oldMiner;
    }

    public MinerProcessStatus GetStatus()
    {
        return status;
    }

    public ActiveMiner GetActiveMiner()
    {
        return PersistentConfig<ServiceData>.Data.ActiveMinerStore.GetOrAdd(baseMiner.ID);
    }

    /// <summary>
    /// Software that is only monitored through its API is not run by the service.
    /// </summary>
    public bool ShouldManage(string engineType)
    {
        return CoreContext.Instance.GetSoftwareDefinitionManager().IsApiCompatibleOnly(engineType);
    }

    public bool DoStart(int coinPoolId, EngineStartMode startMode, BenchmarkCommand benchmark, ManagedMiner injectMiner)
    {
        return PrepareMiner(coinPoolId, startMode, benchmark, injectMiner);
    }

    public bool DoStop()
    {
        return StopMiner();
    }

    /// <summary>
    /// Installs the miner software when needed and starts the miner process; false when there is
    /// no executable to start.
    /// </summary>
    public bool PrepareMiner(int coinPoolId, EngineStartMode startMode, BenchmarkCommand benchmark, ManagedMiner injectMiner)
    {
        lock (syncRoot)
        {
            if (IsRunning())
            {
                Log(miner + " is already running", LogLevel.Warning, true);
                return true;
            }

            if (benchmark != null)
            {
                miner = baseMiner.Clone();
                miner.EngineSettings = benchmark.EngineSettings;
                miner.CommandLineParams = benchmark.CommandLineParams;
            }
            else if (injectMiner != null)
            {
                miner = baseMiner.Clone();
                miner.InjectProperties(injectMiner);
            }
            if (coinPoolId >= 0)
            {
                miner.LimitedPrioritize(coinPoolId);
            }

            engineSetup = new MinerEngineSetup(miner.EngineSettings);
            if (!engineSetup.EnsureEngineInstalled(status.InstanceId, false))
            {
                Log(miner + " software " + miner.EngineType + " could not be installed", LogLevel.Error, true);
                return false;
            }
            string executable = engineSetup.GetExecutablePath(status.InstanceId);
            if (string.IsNullOrEmpty(executable) || !File.Exists(executable))
            {
                Log(miner + " has no executable " + executable, LogLevel.Error, true);
                return false;
            }

            PlatformBase platform = CoreContext.Instance.GetPlatform();
            string folder = Path.GetDirectoryName(executable);
            string logFolder = platform.GetMinerLogFolder(miner, folder);
            OpenConsole(ObjectContainer.Get<IEngineContext>().CreateMiningLogBackup(Path.Combine(logFolder, "console.log")));

            bool isMining = startMode == EngineStartMode.Prepare || startMode == EngineStartMode.Pending;
            batchCommandRunner = new BatchCommandRunner(this, engineSetup);
            if (isMining)
            {
                batchCommandRunner.LoadBatchSettings();
            }
            if (startMode != EngineStartMode.Help)
            {
                clockingController.ApplyStartProfile();
            }

            string arguments = BuildArguments(startMode, benchmark);
            var startInfo = new ProcessStartInfo(executable, arguments) { WorkingDirectory = folder };
            platform.OnBeforeStartMiner(executable);

            isStopping = false;
            errorFlagPending = false;
            ExitProcessed = false;
            IsExit = false;
            process = platform.CreateProcess();
            process.EnableRaisingEvents = true;
            process.OutputDataReceived += Process_OutputDataReceived;
            process.ErrorDataReceived += Process_OutputDataReceived;
            process.Exited += Process_Exited;
            platformProcesses = platform.StartProcess(process, startInfo, miner.EnvironmentVars, true, status.InstanceId, miner, startMode == EngineStartMode.Help, miner.EngineType, executable);
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();

            status.Pid = process.Id;
            status.Arguments = arguments;
            status.StartedUtc = DateTime.UtcNow;
            ActiveMiner activeMiner = GetActiveMiner();
            activeMiner.PID = process.Id;
            activeMiner.Executable = executable;
            activeMiner.IsTextConsole = true;
            activeMiner.ProcessStatus = status;
            miner.InstanceId = baseMiner.InstanceId = status.InstanceId;
            miner.StartedUtc = status.StartedUtc;
            Log(miner + " started " + executable + " " + arguments + " as pid " + process.Id, LogLevel.Standard, true);

            if (isMining)
            {
                clockingController.ScheduleDelayedApply();
            }
            return true;
        }
    }

    /// <summary>
    /// The algorithm's argument from the software definition, the ids of the selected GPUs (of
    /// the benchmark's GPUs) after the definition's option, then the miner's own command line
    /// with its variables replaced; the help run asks the software for its help text.
    /// </summary>
    private string BuildArguments(EngineStartMode startMode, BenchmarkCommand benchmark)
    {
        if (startMode == EngineStartMode.Help)
        {
            return "--help";
        }
        string algorithmArgument = null;
        string algorithm = miner.GetAlgorithm();
        if (algorithm != null)
        {
            engineSetup.EffectiveEngineInfo?.AlgorithmArgumentMap?.TryGetValue(algorithm, out algorithmArgument);
        }
        GpuSelect gpuSelect = engineSetup.EffectiveEngineInfo?.GpuSelect;
        string gpuIds = gpuSelect == null ? null : new GpuSelectionManager(miner).BuildGpuIdString(gpuSelect, benchmark?.GpuList.Count > 0 ? benchmark.GpuList : null);
        string commandLine = miner.ReplaceVariables(miner.CommandLineParams ?? string.Empty);
        return ((algorithmArgument ?? string.Empty) + (gpuIds == null ? string.Empty : " " + gpuSelect.Argument + " " + gpuIds) + " " + commandLine).Trim();
    }

    /// <summary>
    /// Stops the miner process with the batch commands and the stop clocking profile around it;
    /// true when no process is left running.
    /// </summary>
    public bool StopMiner()
    {
        lock (syncRoot)
        {
            if (process == null)
            {
                return true;
            }
            isStopping = true;
            PlatformBase platform = CoreContext.Instance.GetPlatform();
            batchCommandRunner?.RunBeforeStopBatch();
            platform.GracefulTerminate(platformProcesses, GracefulStopSeconds, miner.RunAsAdmin, true);
            batchCommandRunner?.RunAfterStopBatch();
            clockingController.ApplyStopProfile();
            platform.OnAfterMinerStop(status.InstanceId);

            bool stopped = IsMiningExited();
            if (stopped)
            {
                GetActiveMiner().PID = 0;
                Log(miner + " stopped", LogLevel.Standard, true);
            }
            return stopped;
        }
    }

    public bool IsRunning()
    {
        return process != null && !process.HasExited;
    }

    public bool IsMiningExited()
    {
        return process != null && process.HasExited;
    }

    /// <summary>
    /// The API state of a miner whose process keeps running when mining fails.
    /// </summary>
    public string GetExternalMiningState()
    {
        return miner.ControlState.ApiState.ToString();
    }

    public bool IsExternalMiningExited()
    {
        return miner.ControlState.ApiState == MinerApiState.Disconnected;
    }

    /// <summary>
    /// True once after the process ended with an error code: the reason is known, so the
    /// watchdog starts it again.
    /// </summary>
    public bool IsErrorFlagPending()
    {
        bool pending = errorFlagPending;
        errorFlagPending = false;
        return pending;
    }

    /// <summary>
    /// Called when the watchdog found the process ended while the miner should be running.
    /// </summary>
    public void EnsureMinerShouldBeRunning()
    {
        if (process != null && process.HasExited)
        {
            LogMessageToFile(miner + " process " + status.Pid + " ended with code " + process.ExitCode, LogLevel.Warning, true);
            GetActiveMiner().PID = 0;
        }
    }

    public void Log(string message, LogLevel level, bool toConsole)
    {
        if (level <= LogLevel.Error)
        {
            Logger.LogError(message);
        }
        else if (level == LogLevel.Warning)
        {
            Logger.LogWarning(message);
        }
        else if (level >= LogLevel.Info)
        {
            Logger.LogInfo(message);
        }
        else
        {
            Logger.LogMessage(message);
        }
        if (toConsole)
        {
            WriteConsole(message);
        }
    }

    public void PrintLine(string message, LogLevel level, bool toConsole)
    {
        Log(message, level, toConsole);
    }

    public void LogMessageToFile(string message)
    {
        LogMessageToFile(message, LogLevel.Info, true);
    }

    public void LogMessageToFile(string message, LogLevel level)
    {
        LogMessageToFile(message, level, true);
    }

    /// <summary>
    /// Writes a line of the service into the miner's console, where the sessions read it.
    /// </summary>
    public void LogMessageToFile(string message, LogLevel level, bool toServiceLog)
    {
        if (toServiceLog)
        {
            Log(message, level, false);
        }
        WriteConsole(message);
        OutputReceived?.Invoke(this, message);
    }

    private void OpenConsole(string consoleLogPath)
    {
        lock (syncRoot)
        {
            consoleWriter?.Dispose();
            consoleWriter = new StreamWriter(new FileStream(consoleLogPath, FileMode.Append, FileAccess.Write, FileShare.ReadWrite)) { AutoFlush = true };
        }
    }

    private void WriteConsole(string line)
    {
        try
        {
            consoleWriter?.WriteLine(line);
        }
        catch (ObjectDisposedException)
        {
        }
    }

    private void Process_OutputDataReceived(object sender, DataReceivedEventArgs e)
    {
        if (e.Data == null)
        {
            return;
        }
        WriteConsole(e.Data);
        OutputReceivedLocal?.Invoke(this, e.Data);
        OutputReceived?.Invoke(this, e.Data);
    }

    private void Process_Exited(object sender, EventArgs e)
    {
        var exitedProcess = (Process)sender;
        exitedProcess.WaitForExit();
        if (!isStopping && exitedProcess.ExitCode != 0)
        {
            errorFlagPending = true;
        }
        Logger.LogMessage(baseMiner + " process " + exitedProcess.Id + " exited with code " + exitedProcess.ExitCode);
        IsExit = true;
        ExitProcessed = true;
        ProcessExitedLocal?.Invoke(this, EventArgs.Empty);
    }
}
