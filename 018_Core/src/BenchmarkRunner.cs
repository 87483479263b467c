using System;
using System.Collections.Generic;
using System.Linq;
using GARVARO.Infrastructure;
using CaldeRia.Infrastructure.Contracts.Commands;
using CaldeRia.Infrastructure.Contracts.Messages;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.Settings;
using CaldeRia.Infrastructure.Contracts.Status;
using CaldeRia.Infrastructure.Engines.Common.Api;
using CaldeRia.Infrastructure.Contracts.Status.System;
using GARVARO.Infrastructure.Utils;
using System.Threading;
using CaldeRia.Infrastructure.Contracts.GPU;
using CaldeRia.Infrastructure.Entities;
using CaldeRia.Service.Core.Components;
using CaldeRia.ResourceAccess;
using CaldeRia.Infrastructure.Engines.Common;
using CaldeRia.Infrastructure.Engines.Common.Engine;
using CaldeRia.ResourceAccess.Gpu.Shared;
using CaldeRia.Infrastructure.Engines.Common.Prepare;

/// <summary>
/// Runs one diagnostics, help or benchmark session for a single miner on a background thread, and
/// sends the result back through the service callback tagged with the connection id.
/// </summary>
internal sealed class BenchmarkRunner
{
    private ManagedMiner _Miner;
    private MinerHandle _MinerHelper;
    private readonly int _ConnectionId;
    private string _Output;
    private BenchmarkCommand _BenchmarkOptions;
    private bool _IsExit = false;
    /// <summary>
    /// Default diagnostics run length in seconds. StartDiagnostics replaces it only when it is
    /// given a positive value.
    /// </summary>
    private int _TimeoutSec = 30;
    private DeviceStatusMapper _DeviceStatusMapper = new DeviceStatusMapper();
    private readonly IShutdownConnectionTokenProvider _ConnectionShutdownTokenProvider = ObjectContainer.Get<IShutdownConnectionTokenProvider>();

    public BenchmarkRunner(ManagedMiner miner, MinerHandle helper, int connId)
    {
        this._Miner = miner;
        this._MinerHelper = helper;
        this._ConnectionId = connId;
        this._Output = string.Empty;
    }

    /// <summary>
    /// Subscribed only while diagnostics run. It appends every console line to the text that is
    /// sent back in the reply.
    /// </summary>
    private void _OutputReceived(object sender, string data)
    {
        this._Output += data + StringHelper.Newline;
    }

    public void StartDiagnostics(int timeout)
    {
        if (timeout > 0)
        {
            this._TimeoutSec = timeout;
        }

        // Runs as a background thread so that a diagnostics run still in progress does not keep
        // the process alive at exit.
        var backgroundThread = new Thread(this._Diagnostics);
        backgroundThread.IsBackground = true;
        backgroundThread.Start();
    }

    public void StartHelp()
    {
        var backgroundThread = new Thread(this._Help);
        backgroundThread.IsBackground = true;
        backgroundThread.Start();
    }

    /// <summary>
    /// The benchmark runs only when the miner is neither Started nor Starting. Whether or not it
    /// runs, a BenchmarkMessage is always sent at the end, and it may be built from an empty sample
    /// list.
    /// </summary>
    public void StartBenchmark(BenchmarkCommand options)
    {
        this._BenchmarkOptions = options;
        var backgroundThread = new Thread(() =>
        {
            Logger.LogMessage("BenchmarkCommandExecutor.BenchmarkMiner: EngineSettings=" + this._BenchmarkOptions.EngineSettings.AsString() + " TimeoutS=" + this._BenchmarkOptions.Timeout.ToString());

            List<HashRate> hashRateList = new List<HashRate>();

            if (this._Miner.ControlState.State != MinerState.Started && this._Miner.ControlState.State != MinerState.Starting)
            {
                // Saved before PrepareMiner switches the miner into benchmark mode, so it can be
                // restored afterwards whether preparation succeeded or not.
                var oldMiner = this._MinerHelper.GetMiner();

                if (this._MinerHelper.PrepareMiner(-1, EngineStartMode.Benchmark, this._BenchmarkOptions, null))
                {
                    var minerApi = ApiProcessorFactory.GetApiProcessor(this._BenchmarkOptions.EngineSettings.Type, default(AsicHardwareType));
                    Logger.LogMessage("BenchmarkCommandExecutor.BenchmarkMiner: minerApi=" + (minerApi != null).ToString());

                    bool success = true;
                    int samples = 0;
                    // Timeout is a wall-clock limit in seconds. The loop can end sooner once
                    // enough non-zero samples are recorded, when the process stops, or on
                    // shutdown.
                    var benchmarkEndUtc = DateTime.UtcNow.AddSeconds(this._BenchmarkOptions.Timeout);

                    this._Miner.IsBenchmarked = true;
                    this._Miner.UseGpuMapping = _BenchmarkOptions.UseGpuMapping;
                    this._Miner.GpuOrderList = new List<int>(_BenchmarkOptions.GpuOrderList);

                    var engine = EngineFactory.Create(this._BenchmarkOptions.EngineSettings.Type);
                    Logger.LogMessage("BenchmarkCommandExecutor.BenchmarkMiner: engine=" + (engine != null).ToString());

                    // Power usage of multi-GPU systems.
                    bool trySeperateGpuPower = this._BenchmarkOptions.DeviceSelectedList?.Count == 1 && (engine != null && (engine.Features & MinerBaseFeature.SupportsSeperateGpuPowerUsage) == MinerBaseFeature.SupportsSeperateGpuPowerUsage);

                    try
                    {
                        // The token is disposed when the loop ends, including when it ends by
                        // exception.
                        using (var shutdownTokenListenerToken = this._ConnectionShutdownTokenProvider.Create(this._ConnectionId))
                        {
                            Logger.LogMessage("BenchmarkCommandExecutor.BenchmarkMiner: Start loop.");

                            while (DateTime.UtcNow < benchmarkEndUtc)
                            {
                                // Just wait, don't hammer the miner API by sending consecutive requests.
                                Thread.Sleep(1000);

                                // Effectively cancels the benchmark.
                                if (!this._MinerHelper.IsRunning())
                                {
                                    success = false;

                                    Logger.LogMessage("BenchmarkCommandExecutor.BenchmarkMiner: IsRunning() returned True.");

                                    break;
                                }

                                // System shutdown or service deactivated, don't cause the service to hang for the whole benchmark.
                                if (shutdownTokenListenerToken.IsShuttingDown)
                                {
                                    Logger.LogMessage("BenchmarkCommandExecutor.BenchmarkMiner: IsShuttingDown), exiting loop.");

                                    break;
                                }

                                var statusUpdate = new StatusUpdate();

                                // This line sits after the exits for a stopped process and for
                                // shutdown, so status is polled at most once per second.
                                minerApi.ProcessMiner(this._Miner, statusUpdate);

                                if (statusUpdate?.MinerStatus != null)
                                {
                                    try
                                    {
                                        statusUpdate.SystemStatus = CoreContext.Instance.GetSystemStatus(this._Miner);

                                        this._DeviceStatusMapper.MapGpuStatusToDevices(this._Miner, ref statusUpdate);

                                        HashRate hashRateItem = new HashRate();

                                        this._Miner.StatusUpdate = statusUpdate;

                                        // KHash5s is in kH/s and is stored as H/s. For example,
                                        // 25.5 kH/s is stored as 25500.
                                        hashRateItem.Hashrate = this._Miner.StatusUpdate.MinerStatus.KHash5s * 1000;

                                        hashRateItem.DualHashrate = this._Miner.StatusUpdate.MinerStatus.SecondKHash5s * 1000;

                                        if (this._Miner.StatusUpdate.DeviceStatusList != null)
                                        {
                                            // Power is the sum of the effective usage of the
                                            // mapped devices. It stays unset if no device list is
                                            // available.
                                            hashRateItem.PowerUsage = 0;

                                            foreach (var deviceStatus in this._Miner.StatusUpdate.DeviceStatusList)
                                            {
                                                hashRateItem.PowerUsage += this._Miner.GetEffectivePowerUsageInt(deviceStatus);
                                            }

                                            // Use a single GPU for power consumption reference.
                                            if (trySeperateGpuPower)
                                            {
                                                if (statusUpdate.SystemStatus?.GpuStatusList != null && statusUpdate.SystemStatus.GpuStatusList.Count > 1)
                                                {
                                                    var maxGpuPower = 0.0;
                                                    int maxGpuId = 0;

                                                    // Highest GPU.
                                                    foreach (var gpu in statusUpdate.SystemStatus.GpuStatusList)
                                                    {
                                                        // Strict comparison means that on a tie the first
                                                        // GPU reaching the maximum stays the candidate. If
                                                        // every GPU reports 0, the candidate stays id 0 and
                                                        // maxGpuPower stays 0.
                                                        if (gpu.Power.Value > maxGpuPower)
                                                        {
                                                            maxGpuPower = gpu.Power.Value;
                                                            maxGpuId = gpu.GlobalDeviceId;
                                                        }
                                                    }

                                                    // The candidate is only used when it draws at least 1.5 times the power of every other GPU.
                                                    var trySingle = true;

                                                    foreach (var gpu in statusUpdate.SystemStatus.GpuStatusList)
                                                    {
                                                        // Skip candidate itself.
                                                        if (gpu.GlobalDeviceId != maxGpuId)
                                                        {
                                                            // Example: with a 200 W candidate, another GPU at
                                                            // 120 W gives 180, which is not over 200, so the
                                                            // candidate is kept. Another GPU at 140 W gives 210,
                                                            // which rejects it.
                                                            if (gpu.Power.Value*1.5>maxGpuPower)
                                                            {
                                                                trySingle = false;

                                                                break;
                                                            }
                                                        }
                                                    }

                                                    // The single GPU reading replaces the device sum
                                                    // only if it is larger than that sum, so this can
                                                    // raise the reported power but never lower it.
                                                    if (maxGpuPower > 0 && maxGpuPower > hashRateItem.PowerUsage)
                                                    {
                                                    if (trySingle)
                                                        {
                                                            hashRateItem.PowerUsage = Convert.ToInt32(maxGpuPower);
                                                        }
                                                    }
                                                }
                                            }
                                        }

                                        // Zero-hashrate samples are kept too. They count toward
                                        // the interim cadence and the average, but not toward the
                                        // requested Samples count.
                                        hashRateList.Add(hashRateItem);

                                        // Success.
                                        if (this._Miner.StatusUpdate.MinerStatus.KHash5s > 0)
                                        {
                                            samples++;

                                            // Be done with it.
                                            if (samples >= this._BenchmarkOptions.Samples)
                                            {
                                                Logger.LogMessage("BenchmarkCommandExecutor.BenchmarkMiner: Primary device had non zero hashrate status, recorded samples=" + samples.ToString());

                                                break;
                                            }
                                        }
                                        else
                                        {
                                            Logger.LogMessage("BenchmarkCommandExecutor.BenchmarkMiner: Primary device had zero hashrate status, so continue with loop.");
                                        }

                                        // Communicate benchmark status to UI.
                                        bool sendBenchmarkMsg = hashRateList.Count % 5 == 0;
                                        if (sendBenchmarkMsg)
                                        {
                                            var interimReply = this.CalculateBenchmark(hashRateList, this._Miner.ID) as BenchmarkMessage;

                                            interimReply.IsPartialUpdate = true;

                                            Logger.LogMessage("BenchmarkCommandExecutor.BenchmarkMiner: InterimResult.MinerId=" + interimReply.MinerId.ToString() + " Hashrate=" + interimReply.Hashrate.ToString());

                                            // Notify UI/web service of interim values.
                                            CoreContext.Instance.MinerServiceCallback?.GeneralMessage(interimReply);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        Logger.LogException(ex, false, "BenchmarkCommandExecutor.BenchmarkMiner.Worker Exception=");
                                    }
                                }
                                else
                                {
                                    Logger.LogMessage("BenchmarkCommandExecutor.BenchmarkMiner: Status null value, so try again.");
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.LogException(ex, true, "BenchmarkCommandExecutor.BenchmarkMiner.Worker Exception=");
                    }

                    // Cleared before stopping or restoring the miner, whether the loop ended
                    // normally or by exception.
                    this._Miner.IsBenchmarked = false;

                    // When success is false the process had already stopped during the loop, so
                    // StopMiner is not called.
                    if (success)
                    {
                        Logger.LogMessage("BenchmarkCommandExecutor.BenchmarkMiner: Mining was stopped gracefully.");

                        // Stop mining gracefully when done.
                        this._MinerHelper.StopMiner();
                    }
                    else
                    {
                        Logger.LogError("BenchmarkCommandExecutor.BenchmarkMiner: Mining was not stopped gracefully.", false);
                    }
                }
                else
                {
                    Logger.LogWarning("BenchmarkCommandExecutor.BenchmarkMiner: CoreContext.PrepareMiner returned False.");
                }

                // Restore old miner config.
                this._MinerHelper.RestoreMiner(oldMiner);
            }
            else
            {
                Logger.LogWarning("BenchmarkCommandExecutor.BenchmarkMiner: Miner is already running, abort.");
            }

            // Clear this flag in any case to let it be invoked again.
            this._MinerHelper.IsExit = false;

            Logger.LogMessage("BenchmarkCommandExecutor.BenchmarkMiner: Exit.");

            // Calculate benchmark from collected data.
            var benchmarkMessage = this.CalculateBenchmark(hashRateList, this._Miner.ID);

            Logger.LogMessage("BenchmarkCommandExecutor.BenchmarkMiner: AverageMiner.MinerId=" + benchmarkMessage.MinerId.ToString() + " Hashrate=" + benchmarkMessage.Hashrate.ToString() + " recorded samples=" + hashRateList.Count.ToString());

            CoreContext.Instance.MinerServiceCallback?.GeneralMessage(benchmarkMessage);
        });
        backgroundThread.IsBackground = true;
        backgroundThread.Start();
    }

    /// <summary>
    /// If building the report throws, the reply is still sent with Output left unset.
    /// </summary>
    public void SendGpuReport()
    {
        GpuDiagnosticsMessage reply = new GpuDiagnosticsMessage();
        reply.MinerId = this._Miner.ID;
        reply.ConnectionId = this._ConnectionId;

        try
        {
            reply.Output = CoreContext.Instance.SystemManager.GetGpuReport();
        }
        catch (Exception ex)
        {
            Logger.LogException(ex, true);
        }

        CoreContext.Instance.MinerServiceCallback?.GeneralMessage(reply);
    }

    /// <summary>
    /// Writes system and driver details, then runs the miner in diagnostics mode for up to
    /// _TimeoutSec seconds. All captured output is sent back in one DiagnosticsMessage.
    /// </summary>
    private void _Diagnostics()
    {
        // Subscribed before the miner starts so that output from startup is also captured.
        this._MinerHelper.OutputReceived += new EventHandler<string>(this._OutputReceived);

        this._MinerHelper.LogMessageToFile("Service version: " + this._TimeoutSec.ToString() + "s, " + (CoreContext.Instance.IsInteractiveMode() ? "interactive" : "found session") + ", version " + AssemblyHelper.GetVersionString());

        var s = CoreContext.Instance.GetSystemStatus(this._Miner);
        this._MinerHelper.LogMessageToFile("Operating system: " + s.OperatingSystem);

        // A negative platform id means the vendor's OpenCL platform was not found. The driver
        // lines that follow are printed only for ids that are 0 or greater.
        int amdApiPlatformId = ((IOpenClProvider)CoreContext.Instance.SystemManager).GetOpenClPlatformId(GpuVendor.Amd);
        int nvidiaApiPlatformId = ((IOpenClProvider)CoreContext.Instance.SystemManager).GetOpenClPlatformId(GpuVendor.Nvidia);

        this._MinerHelper.LogMessageToFile("Drivers\n-------");
        if (!String.IsNullOrEmpty(s?.AmdDriverVersion))
        {
            this._MinerHelper.LogMessageToFile("AMD driver version: " + s.AmdDriverVersion);
        }
        if (amdApiPlatformId >= 0)
        {
            this._MinerHelper.LogMessageToFile("AMD OpenCL API supported: Platform ID=" + amdApiPlatformId.ToString());
        }
        if (!String.IsNullOrEmpty(s?.NvidiaDriverVersion))
        {
            this._MinerHelper.LogMessageToFile("NVIDIA driver version: " + s.NvidiaDriverVersion);
        }
        if (nvidiaApiPlatformId >= 0)
        {
            this._MinerHelper.LogMessageToFile("NVIDIA OpenCL API supported: Platform ID=" + nvidiaApiPlatformId.ToString());
        }

        this._MinerHelper.LogMessageToFile("Detected GPUs: " + GetGpuReport());

        this._MinerHelper.LogMessageToFile("Dependencies\n------------");

        var dotNetDetails = String.Empty;
        if (!s.DotNetVersionOk) dotNetDetails = ", NOT sufficient";
        this._MinerHelper.LogMessageToFile(".NET: " + s.DotNetVersion + dotNetDetails);
        this._MinerHelper.LogMessageToFile("Visual C++ 2013: " + (s.VsRuntimes.VCR120 ? "OK" : "MISSING"));
        this._MinerHelper.LogMessageToFile("Visual C++ 2015/2017/2019: " + (s.VsRuntimes.VCR140 ? "OK" : "MISSING"));
        this._MinerHelper.LogMessageToFile("Visual Studio 2017: " + (s.VsRuntimes.VS2017 ? "OK" : "MISSING"));
        this._MinerHelper.LogMessageToFile("Visual Studio 2019: " + (s.VsRuntimes.VS2019 ? "OK" : "MISSING"));

        if (this._Miner.ControlState.State != MinerState.Started && this._Miner.ControlState.State != MinerState.Starting)
        {
            if (this._MinerHelper.PrepareMiner(-1, EngineStartMode.Diagnostics, null, null))
            {
                bool success = true;

                // Polls once per second. If the process exits early the loop stops and the run is
                // treated as a crash.
                for (int i = 0; i < this._TimeoutSec; ++i)
                {
                    System.Threading.Thread.Sleep(1000);

                    if (!this._MinerHelper.IsRunning())
                    {
                        success = false;
                        break;
                    }
                }

                var output = CoreContext.Instance.GetEngineManager().GetDiagnosticsOutput(this._Miner);
                if (!String.IsNullOrEmpty(output))
                {
                    this._MinerHelper.LogMessageToFile(output, GARVARO.Infrastructure.LogLevel.Info, false);
                }

                // This header is added to the captured output text, not to the log file. It
                // follows whatever output has arrived so far.
                this._Output += $"{StringHelper.Newline}Miner console output:{StringHelper.Newline}{StringHelper.Newline}";

                if (success)
                {
                    this._MinerHelper.LogMessageToFile("Miner engine outputs:");

                    this._MinerHelper.StopMiner();
                }
                else
                {
                    this._MinerHelper.LogMessageToFile("Process has probably crashed.", GARVARO.Infrastructure.LogLevel.Error);
                }
            }
            else
            {
                this._MinerHelper.LogMessageToFile("Preparation failed.");
            }
        }
        else
        {
            this._MinerHelper.LogMessageToFile("Miner is already running.");
        }

        // Clear this flag in any case to let it be invoked again.
        this._MinerHelper.IsExit = false;

        this._MinerHelper.LogMessageToFile("Exit.");

        // A new delegate built from the same target and method compares equal, so this removes the
        // handler that was added at the start.
        this._MinerHelper.OutputReceived -= new EventHandler<string>(this._OutputReceived);

        var reply = new DiagnosticsMessage();
        reply.MinerId = this._Miner.ID;
        reply.Output = this._Output;
        reply.ConnectionId = this._ConnectionId;

        CoreContext.Instance.MinerServiceCallback?.GeneralMessage(reply);
    }

    /// <summary>
    /// Builds a comma-separated summary with repeated models collapsed. For example, three "RX 580"
    /// and one "GTX 1070" give "RX 580 - 3x, GTX 1070". Returns an empty string if there are no
    /// GPUs or if anything throws.
    /// </summary>
    private string GetGpuReport()
    {
        var str = string.Empty;

        try
        {
            var gpuSystem = CoreContext.Instance.SystemManager.GetGpuSystem();
            if (gpuSystem != null && gpuSystem.GPUs?.Count() > 0)
            {
                var nameList = new List<string>();

                // Add sanitized device names.
                foreach (var gpu in gpuSystem.GPUs)
                {
                    var name = gpu.Name;
                    name = StringHelper.ReplaceCaseInsensitive(name, " (TM)", string.Empty);
                    name = StringHelper.ReplaceCaseInsensitive(name, " (R)", string.Empty);
                    name = StringHelper.ReplaceCaseInsensitive(name, "NVIDIA GeForce ", string.Empty);
                    name = StringHelper.ReplaceCaseInsensitive(name, "Advanced Micro Devices ", string.Empty);
                    name = name.Trim();

                    // If stripping the vendor prefixes leaves nothing, the unmodified name is
                    // used, so no entry is blank.
                    nameList.Add(!String.IsNullOrEmpty(name) ? name : gpu.Name);
                }

                // Add counter dictionary.
                var counterDict = new Dictionary<string, int>();

                // Dictionary keys are case-sensitive, so names that differ only in case are
                // counted separately.
                foreach (var name in nameList)
                {
                    if (!counterDict.ContainsKey(name)) counterDict.Add(name, 0);
                    counterDict[name]++;
                }

                nameList = new List<string>();

                // Append count to device name.
                foreach (var kvp in counterDict)
                {
                    if (kvp.Value == 1)
                    {
                        nameList.Add(kvp.Key);
                    }
                    else
                    {
                        nameList.Add(kvp.Key + " - " + kvp.Value.ToString() + "x");
                    }
                }

                str = String.Join(", ", nameList);
            }
        }
        catch (Exception) { }

        return str;
    }

    /// <summary>
    /// Runs the miner in help mode for about 5 seconds, then waits up to 6 more seconds for it to
    /// exit so trailing output is collected before the reply is sent.
    /// </summary>
    private void _Help()
    {
        this._MinerHelper.OutputReceivedLocal += new EventHandler<string>(this._OutputHelpReceived);
        this._MinerHelper.ProcessExitedLocal += new EventHandler(this._ProcessHelpExited);

        // Reset before the run, since the exit handler sets the flag to end the wait loop early.
        this._IsExit = false;

        try
        {
            this._MinerHelper.LogMessageToFile("Help started.");

            if (this._Miner.ControlState.State != MinerState.Started && this._Miner.ControlState.State != MinerState.Starting)
            {
                bool success = true;

                if (this._MinerHelper.PrepareMiner(-1, EngineStartMode.Help, null, null))
                {
                    // 10 polls of 500 ms give the help process about 5 seconds of run time.
                    for (int i = 0; i < 10; ++i)
                    {
                        System.Threading.Thread.Sleep(500);

                        if (!this._MinerHelper.IsRunning())
                        {
                            success = false;

                            break;
                        }
                    }

                    if (success)
                    {
                        this._MinerHelper.LogMessageToFile("Miner help output:");

                        this._MinerHelper.StopMiner();
                    }
                }
            }
            else
            {
                this._MinerHelper.LogMessageToFile("Miner is already running.");
            }

            // 6s in total.
            for (int i = 0; i < 12; ++i)
            {
                if (this._IsExit) break;
                System.Threading.Thread.Sleep(500);
            }

            // Clear this flag in any case to let it be invoked again.
            this._MinerHelper.IsExit = false;

            this._MinerHelper.LogMessageToFile("Exit.");

            var reply = new MinerHelpMessage();
            reply.MinerId = this._Miner.ID;
            reply.Output = this._Output;
            reply.ConnectionId = this._ConnectionId;

            CoreContext.Instance.MinerServiceCallback?.GeneralMessage(reply);
        }
        catch (Exception ex)
        {
            Logger.LogException(ex, true);
        }

        // Unsubscribed after the try/catch so it also happens when sending the reply throws.
        this._MinerHelper.OutputReceivedLocal -= new EventHandler<string>(this._OutputHelpReceived);
        this._MinerHelper.ProcessExitedLocal -= new EventHandler(this._ProcessHelpExited);
    }

    private void _ProcessHelpExited(object sender, EventArgs e)
    {
        this._IsExit = true;
    }

    private void _OutputHelpReceived(object sender, string data)
    {
        this._Output += data + StringHelper.Newline;
    }

    /// <summary>
    /// Averages the later part of the samples, dropping the first ones as warm-up. The list passed
    /// in is not modified.
    /// </summary>
    private BenchmarkMessage CalculateBenchmark(List<HashRate> benchmarkList, int minerId)
    {
        // Copy list to later remove old values.
        List<HashRate> lst = new List<HashRate>(benchmarkList);

        // Some general cleanup removing (test) benchmark values at the beginning.
        if (lst.Count > 100)
        {
            // Above 100 samples, a fixed 80 are dropped. For example, 150 samples leave 70.
            lst.RemoveRange(0, 80);
        }
        else if (lst.Count > 2)
        {
            // Between 3 and 100 samples, the first 80% are dropped, rounded down. For example, 10
            // samples leave 2 and 3 samples leave 1. With 2 or fewer, all are kept.
            lst.RemoveRange(0, Convert.ToInt32(Math.Floor(lst.Count * 0.8)));
        }

        double averageHashrate = 0.0;
        double averageDualHashrate = 0.0;
        double averagePowerUsage = 0;

        foreach (var hr in lst)
        {
            averageHashrate += hr.Hashrate;
            averageDualHashrate += hr.DualHashrate;
            averagePowerUsage += hr.PowerUsage;
        }

        // Guards against dividing by zero. An empty list yields averages of 0.
        var count = Math.Max(1, lst.Count);

        BenchmarkMessage reply = new BenchmarkMessage()
        {
            Hashrate = averageHashrate / count,
            DualHashrate = averageDualHashrate / count,
            PowerUsage = Convert.ToInt32(averagePowerUsage / count),
            MinerId = minerId
        };

        reply.ConnectionId = this._ConnectionId;

        return reply;
    }
}
