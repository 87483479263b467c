/*
 * Keeps one MinerHandle per miner ID and turns incoming MinerCommand objects into actions on
 * miners and on the host. ExecuteCommand dispatches on the command type: lifecycle commands go to
 * the start, stop, restart and remove helpers, diagnostic commands go to a BenchmarkRunner, and
 * host commands go to the platform or other services. Every start and stop moves the miner's
 * control state and tells the command controller. Start2 must be called to launch the monitor
 * thread. Each pass of that thread restarts started profit miners whose process has exited,
 * sharing the handle dictionary and miner states with command callers.
 */
using CaldeRia.Infrastructure.Contracts.Commands;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.Status;
using CaldeRia.Infrastructure.Engines.Common.Api;
using CaldeRia.Infrastructure.Engines.Common.Engine;
using CaldeRia.Infrastructure.Engines.Common.Prepare;
using CaldeRia.Service.Core.Components;
using CaldeRia.Service.Core.Miner.Controller;
using CaldeRia.Service.Core.Settings;
using GARVARO.Infrastructure;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using GARVARO.Infrastructure.Utils;

internal sealed partial class MinerManager
{
    //external controlled
    IShutdownToken shutdownToken;

    //internal controlled
    private ConcurrentDictionary<int, MinerHandle> managers = new ConcurrentDictionary<int, MinerHandle>();
    /// <summary>
    /// Used here only to send the API shutdown command to classic miners in DoStopMiner.
    /// </summary>
    private MinerStatusMonitor apiRequestManager = new MinerStatusMonitor();

    public MinerManager()
    {
    }

    /// <summary>
    /// Static, so one lock covers every MinerManager. Instance-id selection and handle registration
    /// happen under it, so concurrent starts do not see each other's half-finished work.
    /// </summary>
    static readonly object startmutex = new object();


    public void Start2(IShutdownToken shutdownToken)
    {
        // Stored before the thread starts, because the loop checks it on every pass.
        this.shutdownToken = shutdownToken;
        // This is a background thread, so it does not keep the process alive. It leaves its loop
        // once the token reports shutdown.
        new Thread(ProcessMonitorThread)
        {
            Name = "AWM MinerProcessController.ProcessMonitorThread",
            IsBackground = true
        }.Start();
    }

    /// <summary>
    /// Returns null when no handle is registered for the ID.
    /// </summary>
    public MinerProcessStatus GetStatus(int minerID)
    {
        MinerProcessStatus status = null;
        MinerHandle manager;
        if (managers.TryGetValue(minerID, out manager))
        {
            status = manager.GetStatus();
        }
        return status;
    }

    public void ExecuteCommand(MinerCommand minerCommand)
    {
        // An external miner gives null here; the host's commands (Upgrade, reboot...) need no miner.
        ManagedMiner miner = minerCommand.Miner as ManagedMiner;
        // Each command clears the miner's previous error before it runs.
        if (miner != null) miner.ControlState.Error = string.Empty;

        ManagedMiner injectMiner = null;
        // Only a profit-type miner under profit switching gets the inject miner; every other case
        // passes null down.
        if (minerCommand.IsProfitSwitching && miner.Type == MinerType.Profit)
        {
            injectMiner = minerCommand.InjectMiner;
        }

        if (minerCommand.MinerCommandType == MinerCommandType.Start)
        {
            DoStartMiner(miner);
        }
        else if (minerCommand.MinerCommandType == MinerCommandType.Remove)
        {
            DoRemoveMiner(miner);
        }
        else if (minerCommand.MinerCommandType == MinerCommandType.Restart)
        {
            // The parameter is read as a coin pool id. Text that does not parse becomes -1, the
            // same value used by the autostart and profit paths.
            int coinPoolId = StringHelper.SafeToInt(minerCommand.Parameter, -1);
            DoStartOrRestartMiner(miner, coinPoolId, false, injectMiner);
        }
        else if (minerCommand.MinerCommandType == MinerCommandType.Stop)
        {
            DoStopMiner(miner, true);
        }
        else if (minerCommand.MinerCommandType == MinerCommandType.ReenableProfitSwitch)
        {
            // The profit-switching flag also decides whether RestartMiner clears the limited
            // virtual pool list.
            RestartMiner(miner, minerCommand.IsProfitSwitching, injectMiner);
        }
        else if (minerCommand.MinerCommandType == MinerCommandType.Upgrade)
        {
            Singleton<CoreContext>.Instance.Upgrade(false);
        }
        else if (minerCommand.MinerCommandType == MinerCommandType.RestartPC)
        {
            // Parsed with the default fallback and passed to StartDiagnostics as a delay in
            // minutes.
            int param = StringHelper.SafeToInt(minerCommand.Parameter);
            DoRestartPC(miner, param, minerCommand.ConnectionId);
        }
        else if (minerCommand.MinerCommandType == MinerCommandType.AdvancedMinerDll)
        {
            // Needs a handle already registered for the miner; the dictionary indexer throws
            // KeyNotFoundException otherwise. The same holds for the other BenchmarkRunner
            // commands.
            DoAdvancedMinerDll(miner, minerCommand.ConnectionId);
        }
        else if (minerCommand.MinerCommandType == MinerCommandType.ToggleDebugOutput)
        {
            DoToggleDebugOutput(miner, minerCommand.ConnectionId);
        }
        else if (minerCommand.MinerCommandType == MinerCommandType.Benchmark)
        {
            DoBenchmark(miner, minerCommand as BenchmarkCommand);
        }
        else if (minerCommand.MinerCommandType == MinerCommandType.RebootComputer)
        {
            DoRebootComputer();
        }
        else if (minerCommand.MinerCommandType == MinerCommandType.ShutdownComputer)
        {
            DoShutdownComputer();
        }
        else if (minerCommand.MinerCommandType == MinerCommandType.EmulateKeyPress)
        {
            DoSendKeys(miner, minerCommand.Parameter);
        }
        else if (minerCommand.MinerCommandType == MinerCommandType.CleanupSoftware)
        {
            new DataFolderCleaner().ClearDataFolders();
        }
        else if (minerCommand.MinerCommandType == MinerCommandType.PauseMining)
        {
            // Pause and resume go through the remote agent integration and do not touch the
            // handles or control states here.
            ObjectContainer.Get<IRemoteAgentIntegration>().StopMining();
        }
        else if (minerCommand.MinerCommandType == MinerCommandType.ResumeMining)
        {
            ObjectContainer.Get<IRemoteAgentIntegration>().StartMining();
        }
    }

    private void DoShutdownComputer()
    {
        Logger.LogMessage("doing shut down");
        Singleton<CoreContext>.Instance.GetPlatform().ShutdownComputer();
    }

    private void DoRebootComputer()
    {
        Logger.LogMessage("doing restart");
        Singleton<CoreContext>.Instance.GetPlatform().RebootComputer();
    }

    private void DoStartMiner(ManagedMiner miner)
    {
        // The platform hook runs outside the lock, before any handle exists.
        Singleton<CoreContext>.Instance.GetPlatform().OnBeforeAddMiner();

        MinerHandle manager = null;

        lock (startmutex)
        {
            Logger.LogMessage(miner + " calling do start");

            // Choosing the id and adding the handle under one lock keeps two concurrent starts
            // from taking the same free instance id.
            int instanceId = DetermineStoppedInstanceId(miner);
            manager = new MinerHandle(miner, instanceId);
            Logger.LogMessage(miner + " starting engine " + instanceId);
            managers.TryAdd(miner.ID, manager);
        }

        // When the handle manages this engine type, the miner is only marked Started and no
        // process start is issued here.
        if (manager.ShouldManage(miner.EngineType))
        {
            Logger.LogMessage(miner + " managed by prepare...");
            miner.SetControlState(MinerState.Started);
        }
        else
        {
            Logger.LogMessage(miner + " not managed by prepare...");
            if (miner.Autostart)
            {
                Logger.LogMessage(miner + " starting...." + Singleton<CoreContext>.Instance.RecentlyStarted());

                // Right after the service starts, the start runs on a task. The task waits
                // AutostartDelay seconds, then polls up to 20 times at one-second intervals for
                // settings, and starts anyway if none arrive. With a delay of 5, the start happens
                // within about 25 seconds.
                if (Singleton<CoreContext>.Instance.RecentlyStarted())
                {
                    Task.Factory.StartNew(() =>
                    {
                        Thread.Sleep(PersistentConfig<ServiceData>.Data.MinerSettings.GlobalMinerSettings.AutostartDelay * 1000);
                        for (int i = 0; i < 20; i++)
                        {
                            if (Singleton<CoreContext>.Instance.HasReceivedSettingsFromClient || Singleton<CoreContext>.Instance.IsSettingsAlreadyAvailable())
                            {
                                break;
                            }
                            Thread.Sleep(1000);
                        }
                        DoStartOrRestartMiner(miner, -1, false, null);
                        Logger.LogMessage(miner + " ended autostart later waiter");
                    });
                }
                else
                {
                    DoStartOrRestartMiner(miner, -1, false, null);
                    Logger.LogMessage(miner + " ended autostart");
                }
            }
        }
    }

    private void DoRemoveMiner(ManagedMiner miner)
    {
        Logger.LogMessage(miner + "::" + miner.ControlState.State);
        // Only a Starting or Started miner is stopped first. Either way its handle and its
        // active-miner record are removed.
        if (miner.ControlState.State == MinerState.Starting || miner.ControlState.State == MinerState.Started)
        {
            DoStopMiner(miner, true);
        }

        MinerHandle removeManager;
        // TryRemove does nothing when no handle is registered.
        managers.TryRemove(miner.ID, out removeManager);


        PersistentConfig<ServiceData>.Data.ActiveMinerStore.RemoveMiner(miner);

        Logger.LogMessage(miner + " removed by mining plugin");
    }

    private void DoAdvancedMinerDll(ManagedMiner miner, int connectionId)
    {
        BenchmarkRunner manager = new BenchmarkRunner(miner, managers[miner.ID], connectionId);
        manager.StartHelp();
    }

    private void DoToggleDebugOutput(ManagedMiner miner, int connectionId)
    {
        BenchmarkRunner manager = new BenchmarkRunner(miner, managers[miner.ID], connectionId);
        manager.SendGpuReport();
    }

    private void DoBenchmark(ManagedMiner miner, BenchmarkCommand connectionId)
    {
        // The value is null when the command was not a BenchmarkCommand, because the caller casts
        // it with "as".
        if (connectionId == null)
        {
            Logger.LogError("Benchmark is null");
            return;
        }

        BenchmarkRunner manager = new BenchmarkRunner(miner, managers[miner.ID], connectionId.ConnectionId);
        manager.StartBenchmark(connectionId);
    }

    private void DoRestartPC(ManagedMiner miner, int delayInMinutes, int connectionId)
    {
        BenchmarkRunner manager = new BenchmarkRunner(miner, managers[miner.ID], connectionId);
        manager.StartDiagnostics(delayInMinutes);
    }

    /// <summary>
    /// Any state other than Starting or Started may start. Starting is published before the work
    /// begins, so clients see the transition. The reenable path sleeps PauseProfitMinerStart
    /// seconds on the calling thread for managed profit miners and starts in Pending mode instead
    /// of Prepare. If DoStart returns false, or no handle exists, the miner ends in Error.
    /// </summary>
    private void DoStartOrRestartMiner(ManagedMiner miner, int coinPoolId, bool reenableProfitSwitch, ManagedMiner injectMiner)
    {
        Logger.LogMessage(miner + " calling restart");

        if (miner.ControlState.State != MinerState.Starting && miner.ControlState.State != MinerState.Started)
        {
            miner.SetControlState(MinerState.Starting);
            Singleton<CoreContext>.Instance.MinerController.MinerCommandController.TriggerControlStateChanged(miner);

            if (managers.ContainsKey(miner.ID))
            {
                if (reenableProfitSwitch && miner.IsManagedProfitMiner())
                {
                    Thread.Sleep(PersistentConfig<ServiceData>.Data.MinerSettings.GlobalMinerSettings.PauseProfitMinerStart * 1000);
                }
                if (managers[miner.ID].DoStart(coinPoolId, reenableProfitSwitch ? EngineStartMode.Pending : EngineStartMode.Prepare, null, injectMiner))
                {
                    miner.SetControlState(MinerState.Started);
                }
                else
                {
                    miner.SetControlState(MinerState.Error, "Starting failed because no miner executable loaded");
                    Logger.LogError(miner + " failed to start because no miner executable loaded");
                }
            }
            else
            {
                miner.SetControlState(MinerState.Error, "Engine info not found");
                Logger.LogWarning(miner + " can't start because engine info not found");
            }
        }
        else
        {
            Logger.LogWarning(miner + " can't start because status is " + miner.ControlState.State);
        }
    }

    /// <summary>
    /// gracefulExit picks the final state: Stopped, or Error as the monitor thread uses. Classic
    /// miners first get an API shutdown and, if it is accepted, 2 seconds to exit. The handle is
    /// then stopped after a further 200 ms. The final state and the API state Stopped are set
    /// whether or not DoStop succeeds.
    /// </summary>
    private void DoStopMiner(ManagedMiner miner, bool gracefulExit)
    {
        Logger.LogMessage(miner + " trying to do stops:" + miner.ControlState.State);

        miner.SetControlState(MinerState.Stopping);
        Singleton<CoreContext>.Instance.MinerController.MinerCommandController.TriggerControlStateChanged(miner);

        //stop api
        if (miner.IsClassic)
        {
            Logger.LogMessage(miner + " sending api shutdown first...");
            ApiResult res = apiRequestManager.ExecuteCommand(miner, ApiCommand.shutdown, null, null);
            if (res != null && res.IsSuccess)
            {
                Logger.LogMessage(miner + " shut down command apparently accepted");
                Thread.Sleep(2000);
            }
        }

        Logger.LogMessage(miner + " shut down first...");
        if (managers.ContainsKey(miner.ID))
        {
            Thread.Sleep(200);
            if (!managers[miner.ID].DoStop())
            {
                Logger.LogError(miner + " apparently not stopped by prepare properly...");
            }
        }
        else
        {
            Logger.LogWarning(miner + " could not find running engine...");
        }

        miner.SetControlState(gracefulExit ? MinerState.Stopped : MinerState.Error);
        miner.SetControlApiState(MinerApiState.Stopped);
    }

    /// <summary>
    /// The stop here is always graceful. Clearing LimitedVirtualPoolList before the restart makes
    /// the pools get chosen again, and the restart runs as a profit-switch reenable.
    /// </summary>
    public void RestartMiner(ManagedMiner miner, bool deleteProfitactionsFile, ManagedMiner injectMiner)
    {
        Logger.LogMessage(miner + " special reenable with profit file deletion " + deleteProfitactionsFile);
        DoStopMiner(miner, true);
        if (deleteProfitactionsFile)
        {
            miner.LimitedVirtualPoolList.Clear();
        }
        DoStartOrRestartMiner(miner, -1, true, injectMiner);
    }

    /// <summary>
    /// A non-zero instance id from the persisted active miner is reused. Otherwise the method walks
    /// the handles in ascending id order, counting from 1. Existing ids 1, 2 and 4, with no stored
    /// miner using 3, give 1→2, 2→3; at 4 neither branch moves the count, so it returns 3.
    /// </summary>
    private int DetermineStoppedInstanceId(ManagedMiner miner)
    {
        ActiveMiner activeMiner = PersistentConfig<ServiceData>.Data.ActiveMinerStore.GetByMinerId(miner.ID);
        if (activeMiner != null && activeMiner.ProcessStatus.InstanceId != 0)
        {
            Logger.LogMessage(miner + " determined instange id by active miner" + activeMiner.ProcessStatus.InstanceId);
            return activeMiner.ProcessStatus.InstanceId;
        }

        int currentInstanceId = 1;

        List<MinerHandle> sortedManagers = managers.Values.ToList();
        // The comparer calls GetStatus on both sides of every comparison.
        sortedManagers.Sort((left, right) => left.GetStatus().InstanceId.CompareTo(right.GetStatus().InstanceId));

        foreach (MinerHandle p in sortedManagers)
        {
            if (currentInstanceId == p.GetStatus().InstanceId)
            {
                currentInstanceId++;
            }
            else if (PersistentConfig<ServiceData>.Data.ActiveMinerStore.HasAnyWithInstanceId(currentInstanceId))
            {
                Logger.LogWarning("Skipped instance id " + currentInstanceId + " because already managed on another miner");
                currentInstanceId++;
            }
        }

        Logger.LogMessage(miner + " determined instange id by looking for free id:" + currentInstanceId + " because existing managers=" + sortedManagers.Count);

        return currentInstanceId;
    }

    /// <summary>
    /// Each pass takes a list of the profit miners that are Started and checks whether their
    /// process has exited. For Claymore engines the external API state is consulted too. Each
    /// exited miner is stopped with an Error state, a system message is raised, and the miner is
    /// restarted. Exceptions are logged and the loop continues after the usual 2-second sleep.
    /// </summary>
    private void ProcessMonitorThread()
    {
        while (!shutdownToken.IsShuttingDown)
        {
            try
            {
                // ToList fixes the candidate set, so restarts during the pass do not change what
                // is being iterated.
                IEnumerable<MinerBase> queryList = Singleton<CoreContext>.Instance.MinerController.GetAllMiners().Where(candidate => candidate.Type == MinerType.Profit && candidate.ControlState.State == MinerState.Started).ToList();
                foreach (ManagedMiner miner in queryList)
                {
                    MinerHandle manager;
                    if (managers.TryGetValue(miner.ID, out manager))
                    {
                        bool exited = manager.IsMiningExited() || manager.ExitProcessed;

                        if (!exited && EngineFactory.IsClaymore(miner.EngineType))
                        {
                            Logger.LogWarning(miner + " process check waiting for API to fail " + manager.GetExternalMiningState());
                            exited = manager.IsExternalMiningExited();
                        }
                        if (exited)
                        {
                            // This runs before the restart below, on every exit that is detected.
                            manager.EnsureMinerShouldBeRunning();

                            int newVpoolId = 0;
                            List<int> prio = miner.GetLimitedPriorities();
                            // The value only labels the system message. With priorities [2] and
                            // three pools, it uses the ID of the pool at index 2; with two pools
                            // it stays 0.
                            if (prio.Count > 0 && miner.LimitedVirtualPoolList.Count > prio[0])
                            {
                                newVpoolId = miner.LimitedVirtualPoolList[prio[0]].ID;
                            }

                            // Both branches stop and restart the miner. A pending error flag
                            // changes the message and adds a 2-second pause before the restart and
                            // a 1-second pause after it.
                            if (manager.IsErrorFlagPending())
                            {
                                Logger.LogWarning(miner + " process error during report... no autorestart because reason known");
                                DoStopMiner(miner, false);
                                Singleton<CoreContext>.Instance.TriggerSystemMessage(CaldeRia.Infrastructure.Contracts.System.SystemMessageLevel.Error, "CaldeRia Service detected an error that caused miner instance ${MINER} to fail", miner.ID, miner.EngineType, (miner as ManagedMiner).GetAlgorithm(), newVpoolId);
                                System.Threading.Thread.Sleep(2000);
                                DoStartOrRestartMiner(miner, -1, false, null);
                                System.Threading.Thread.Sleep(1000);
                            }
                            else
                            {
                                Logger.LogWarning(miner + " process has stopped on its own... trying restart...");
                                DoStopMiner(miner, false);
                                Singleton<CoreContext>.Instance.TriggerSystemMessage(CaldeRia.Infrastructure.Contracts.System.SystemMessageLevel.Error, "CaldeRia Service detected early miner exit and is trying to restart miner instance ${MINER}", miner.ID, miner.EngineType, (miner as ManagedMiner).GetAlgorithm(), newVpoolId);
                                DoStartOrRestartMiner(miner, -1, false, null);
                            }

                            // A single notification is sent after the restart attempt, whichever
                            // branch ran.
                            Singleton<CoreContext>.Instance.MinerController.MinerCommandController.TriggerControlStateChanged(miner);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Logger.LogException(e);
            }


            Thread.Sleep(2000);
        }
    }

    private void DoSendKeys(ManagedMiner miner, string directKeys)
    {
        Logger.LogMessage(miner + " miner process controller trying to send keys: " + directKeys);
        ActiveMiner activeMiner = PersistentConfig<ServiceData>.Data.ActiveMinerStore.GetByMinerId(miner.ID);
        // Keys are sent only when an active-miner record exists with a non-zero PID; otherwise
        // only the log line is written.
        if (activeMiner != null && activeMiner.PID != 0)
        {
            Singleton<CoreContext>.Instance.GetPlatform().SendKeys(activeMiner.PID, directKeys);
        }
    }
}
