using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using CaldeRia.Infrastructure.Components.Asic;
using CaldeRia.Infrastructure.Contracts.Commands;
using CaldeRia.Infrastructure.Contracts.Messages;
using CaldeRia.Infrastructure.Contracts.Miner;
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
                        core.MinerServiceCallback.ReportBatchResult(new AsicBatchExecutor(ObjectContainer.Get<IEngineContext>(), miner => CaldeRia.ResourceAccess.SecureShell.ConnectionAbstractionFactorySsh.Create(miner)).Run(batchCommand, miners));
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
                        // The request passes to the miner's API as it is; the answer goes back to the manager.
                        core.MinerServiceCallback.GeneralMessage(new ExecuteApiResponseMessage { MinerId = minerCommand.MinerId, MinerType = minerCommand.Miner.Type, ConnectionId = minerCommand.ConnectionId, Response = core.GetStatusMonitor().ExecuteRequest(minerCommand.Miner, minerCommand.Parameter, null) });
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
    }
}
