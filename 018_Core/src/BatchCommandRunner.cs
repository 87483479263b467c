/*
 * Runs the user's batch commands around a managed miner's lifecycle: one when the miner starts,
 * and others before and after it stops. LoadBatchSettings runs the start batch if it is enabled,
 * then copies the before-stop and after-stop settings into fields. The stop methods read those
 * copies for a managed profit miner and read the miner's current settings for any other miner.
 * DoBatchCommand has the platform build the process start info in the directory of the active
 * instance's executable. It then launches the process either elevated or directly, waits on its
 * process id and logs the outcome.
 */
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Service.Core.Components;
using GARVARO.Infrastructure;
using GARVARO.Infrastructure.Utils;
using System;
using System.IO;

internal sealed class BatchCommandRunner
{
    readonly MinerHandle manager;
    readonly MinerEngineSetup engineSetup;
    /// <summary>
    /// Set once in the constructor. It decides whether the stop methods read the copies saved by
    /// LoadBatchSettings or the miner's live settings.
    /// </summary>
    private bool isProfitSwitching;
    bool useBeforeStop;
    bool useAfterStop;
    /// <summary>
    /// These copies are filled only by LoadBatchSettings. Until it runs they stay false or null, so
    /// a profit-switching runner runs no stop batches.
    /// </summary>
    string beforeStop;
    string afterStop;
    bool useAsAdmin;


    public BatchCommandRunner(MinerHandle manager, MinerEngineSetup engineSetup)
    {
        this.manager = manager;
        this.engineSetup = engineSetup;
        this.isProfitSwitching = GetMiner().IsManagedProfitMiner();
    }

    private ManagedMiner GetMiner()
    {
        return manager.GetMiner();
    }

    /// <summary>
    /// The start batch gets the longer wait, and it runs before the stop settings are copied.
    /// </summary>
    public void LoadBatchSettings()
    {
        if (GetMiner().UseBatchCommands)
        {
            DoBatchCommand(GetMiner().BatchCommands, GetMiner().BatchCommandsAsAdmin, true);
        }
        useBeforeStop = GetMiner().UseBatchCommandsBeforeStop;
        useAfterStop = GetMiner().UseBatchCommandsAfterStop;
        beforeStop = GetMiner().BatchCommandsBeforeStop;
        afterStop = GetMiner().BatchCommandsAfterStop;
        useAsAdmin = GetMiner().BatchCommandsAsAdmin;
    }

    public void RunBeforeStopBatch()
    {
        // All three values come from the same source, so the flag, the command and the admin
        // choice always match.
        bool doIt = isProfitSwitching ? useBeforeStop : GetMiner().UseBatchCommandsBeforeStop;
        string batch = isProfitSwitching ? beforeStop : GetMiner().BatchCommandsBeforeStop;
        bool isAdmin = isProfitSwitching ? useAsAdmin : GetMiner().BatchCommandsAsAdmin;
        if (doIt)
        {
            DoBatchCommand(batch, isAdmin, false);
        }
    }

    public void RunAfterStopBatch()
    {
        bool doIt = isProfitSwitching ? useAfterStop : GetMiner().UseBatchCommandsAfterStop;
        string batch = isProfitSwitching ? afterStop : GetMiner().BatchCommandsAfterStop;
        bool isAdmin = isProfitSwitching ? useAsAdmin : GetMiner().BatchCommandsAsAdmin;
        if (doIt)
        {
            DoBatchCommand(batch, isAdmin, false);
        }
    }

    private void DoBatchCommand(string batch, bool admin, bool longerWait)
    {
        // 60 for the start batch and 8 for stop batches. The value is passed to
        // ProcessHelper.WaitProcessExit as its timeout.
        int timeout = longerWait ? 60 : 8;
        try
        {
            // A null or whitespace batch does nothing and is not logged.
            if (!String.IsNullOrWhiteSpace(batch))
            {
                manager.Log("Batch starting" + (admin ? " as admin" : String.Empty) + " on command: " + batch, GARVARO.Infrastructure.LogLevel.Debug, true);

                string finalMinerBinary = engineSetup.GetExecutablePath(manager.GetActiveMiner().ProcessStatus.InstanceId);

                System.Diagnostics.ProcessStartInfo batchInfo = Singleton<CoreContext>.Instance.GetPlatform().PrepareBatchCommands(Path.GetDirectoryName(finalMinerBinary), batch);
                int result = 0;
                if (admin)
                {
                    // The platform's return value is treated as a process id. A result of zero or
                    // less skips the wait and is logged as not completed.
                    result = Singleton<CoreContext>.Instance.GetPlatform().ExecuteCommand(batchInfo.FileName, batchInfo.Arguments, true, false);
                }
                else
                {
                    // Disposing the Process object does not end the batch process. Only its id is
                    // kept, and the wait uses that id.
                    using (System.Diagnostics.Process batchProcess = System.Diagnostics.Process.Start(batchInfo))
                    {
                        result = batchProcess.Id;
                    }
                }
                if (result > 0 && ProcessHelper.WaitProcessExit(result, timeout))
                {
                    manager.Log("batch successfully executed", GARVARO.Infrastructure.LogLevel.Debug, true);
                }
                else
                {
                    manager.Log("batch did not complete before timeout", GARVARO.Infrastructure.LogLevel.Debug, true);
                }
            }
        }
        catch (Exception e)
        {
            // Every exception is logged and swallowed, so a failing batch never stops the start or
            // stop that called it.
            Logger.LogException(e);
        }
    }


}
