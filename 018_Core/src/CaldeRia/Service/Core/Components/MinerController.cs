using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using CaldeRia.Infrastructure.Components.Asic;
using CaldeRia.Infrastructure.Contracts.Commands;
using CaldeRia.Infrastructure.Contracts.Commands.Batch;
using CaldeRia.Infrastructure.Contracts.Messages;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.Status;
using CaldeRia.Infrastructure.Engines.Common;
using CaldeRia.Service.Core.Miner.Controller;
using GARVARO.Infrastructure;

namespace CaldeRia.Service.Core.Components
{
    /// <summary>
    /// The miners of this service, as the settings from the manager define them, and the queue
    /// of commands for them, run one after the other by the miner manager.
    /// </summary>
    public class MinerController
    {
        private readonly CoreContext core;
        private readonly BlockingCollection<CommandBase> commandQueue = new BlockingCollection<CommandBase>();

        public MinerController(CoreContext core)
        {
            this.core = core;
        }

        public MinerCommandController MinerCommandController { get; } = new MinerCommandController();

        public List<MinerBase> GetAllMiners()
        {
            var settings = core.MinerSettings;
            return settings.ManagedMinerList.Cast<MinerBase>().Concat(settings.ExternalMinerList).ToList();
        }

        /// <summary>
        /// Queues a command; a miner command names its miner by id, which is looked up in the
        /// settings when the command runs.
        /// </summary>
        public void AddCommand(CommandBase command)
        {
            commandQueue.Add(command);
        }

        public void AddPreparedCommand(CommandBase command)
        {
            AddCommand(command);
        }

        internal void Start(MinerManager minerManager, IShutdownToken shutdownToken)
        {
            new Thread(() => RunCommands(minerManager, shutdownToken)) { Name = "MinerCommands", IsBackground = true }.Start();
        }

        private void RunCommands(MinerManager minerManager, IShutdownToken shutdownToken)
        {
            while (!shutdownToken.IsShuttingDown)
            {
                CommandBase command;
                if (!commandQueue.TryTake(out command, 1000))
                {
                    continue;
                }
                var minerCommand = command as MinerCommand;
                try
                {
                    var batchCommand = command as BatchMinerCommand;
                    if (batchCommand != null)
                    {
                        // A batch command's miners are the listed ones this service has; each gets a result.
                        var miners = GetAllMiners().FindAll(miner => batchCommand.MinerList != null && batchCommand.MinerList.Contains(miner.ID));
                        core.MinerServiceCallback.ReportBatchResult(BatchExecutor().Run(batchCommand, miners));
                        continue;
                    }
                    if (minerCommand == null)
                    {
                        Logger.LogWarning("Command " + command.GetType().Name + " is not run by this service");
                        continue;
                    }
                    minerCommand.Miner = GetAllMiners().Find(miner => miner.ID == minerCommand.MinerId) ?? minerCommand.Miner;
                    if (minerCommand.Miner == null && minerCommand.MinerCommandType == MinerCommandType.Upgrade)
                    {
                        // The manager upgrades a host with a command that names no miner.
                        core.Upgrade(false);
                        continue;
                    }
                    if (minerCommand.Miner == null)
                    {
                        Logger.LogWarning("Command " + minerCommand.MinerCommandType + " for unknown miner " + minerCommand.MinerId);
                        continue;
                    }
                    Logger.LogMessage("Command " + minerCommand.MinerCommandType + " for " + minerCommand.Miner);
                    if (minerCommand.MinerCommandType == MinerCommandType.ApiCommand)
                    {
                        // The request, with its parameters after the API's '|', passes to the miner's API; the answer goes back to the manager.
                        core.MinerServiceCallback.GeneralMessage(new ExecuteApiResponseMessage { MinerId = minerCommand.MinerId, MinerType = minerCommand.Miner.Type, ConnectionId = minerCommand.ConnectionId, Response = core.GetStatusMonitor().ExecuteRequest(minerCommand.Miner, string.IsNullOrEmpty(minerCommand.Parameter2) ? minerCommand.Parameter : minerCommand.Parameter + "|" + minerCommand.Parameter2, null) });
                        continue;
                    }
                    if (minerCommand.MinerCommandType == MinerCommandType.PoolCommand && minerCommand.Miner.Type == MinerType.External)
                    {
                        RunPoolCommand((PoolCommand)minerCommand);
                        continue;
                    }
                    if (minerCommand.Miner.Type == MinerType.External && minerCommand.MinerCommandType != MinerCommandType.Upgrade)
                    {
                        // The miner manager serves managed miners and the host (an upgrade naming an external miner is the host's):
                        // an external miner restarts through its API, and is rebooted as a batch's rig (the executor logs its
                        // answer, NotSupported for a rig it can't reboot).
                        if (minerCommand.MinerCommandType == MinerCommandType.Restart)
                        {
                            Logger.LogMessage("Restart of " + minerCommand.Miner + ": " + core.GetStatusMonitor().ExecuteRequest(minerCommand.Miner, "restart", null));
                        }
                        else if (minerCommand.MinerCommandType == MinerCommandType.Reboot)
                        {
                            BatchExecutor().Run(new BatchRebootWebCommand(), new List<MinerBase> { minerCommand.Miner });
                        }
                        else
                        {
                            Logger.LogWarning("Command " + minerCommand.MinerCommandType + " for external miner " + minerCommand.Miner + " is not run by this service");
                        }
                        continue;
                    }
                    minerManager.ExecuteCommand(minerCommand);
                    MinerCommandController.TriggerControlStateChanged(minerCommand.Miner);
                }
                catch (Exception ex)
                {
                    Logger.LogException(ex, false, "MinerController.RunCommands");
                }
            }
        }

        /// <summary>
        /// Runs a pool command on an external miner through its API's pool words (cgminer's), by
        /// the pool's index in the pool list the miner last reported (its runtime id); a configured
        /// pool to add or switch to is found there by its URL, added first when it is missing. A
        /// pool the miner does not list, or a configured pool unknown here, changes nothing.
        /// </summary>
        private void RunPoolCommand(PoolCommand command)
        {
            var miner = command.Miner;
            var listed = miner.StatusUpdate?.PoolStatusList ?? new List<PoolStatus>();
            var pool = listed.Find(p => p.RuntimeId == command.PoolId);
            var configured = core.MinerSettings.SinglePoolList.Find(p => p.ID == command.PoolId);
            var requests = new List<string>();
            switch (command.PoolCommandType)
            {
                case PoolCommandType.EnablePool:
                case PoolCommandType.DisablePool:
                case PoolCommandType.RemovePool:
                case PoolCommandType.PrioritizePool:
                    if (pool != null)
                    {
                        string word = command.PoolCommandType == PoolCommandType.EnablePool ? "enablepool" : command.PoolCommandType == PoolCommandType.DisablePool ? "disablepool" : command.PoolCommandType == PoolCommandType.RemovePool ? "removepool" : "poolpriority";
                        requests.Add(word + "|" + pool.RuntimeId);
                    }
                    break;
                case PoolCommandType.AddPool:
                case PoolCommandType.SwitchToSingle:
                    if (configured != null)
                    {
                        var same = listed.Find(p => string.Equals(p.Url, configured.Url, StringComparison.OrdinalIgnoreCase));
                        if (same == null || command.PoolCommandType == PoolCommandType.AddPool)
                        {
                            requests.Add("addpool|" + configured.Url + "," + configured.GetEffectiveWorkerName(miner) + "," + configured.PlainWorkerPassword);
                        }
                        if (command.PoolCommandType == PoolCommandType.SwitchToSingle)
                        {
                            requests.Add("switchpool|" + (same?.RuntimeId ?? listed.Count));
                        }
                    }
                    break;
            }
            if (requests.Count == 0)
            {
                Logger.LogWarning("Pool command " + command.PoolCommandType + " for pool " + command.PoolId + " of " + miner + " not run: no such pool, or no API word for it");
            }
            foreach (string request in requests)
            {
                Logger.LogMessage("Pool command " + request + " for " + miner + ": " + core.GetStatusMonitor().ExecuteRequest(miner, request, null));
            }
        }

        /// <summary> The batch executor for rigs of this service, over SSH where a command needs it. </summary>
        private static AsicBatchExecutor BatchExecutor()
        {
            return new AsicBatchExecutor(ObjectContainer.Get<IEngineContext>(), miner => CaldeRia.ResourceAccess.SecureShell.ConnectionAbstractionFactorySsh.Create(miner));
        }
    }
}
