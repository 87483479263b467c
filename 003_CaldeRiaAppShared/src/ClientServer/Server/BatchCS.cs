/*
 * Sends one batch miner command to many miners by splitting the miner list by where each miner is
 * reached, then dispatching one copy of the command per destination and writing one audit record
 * per dispatched miner. Miners behind a remote proxy are grouped under the proxy host's ID,
 * managed miners under their own host's ID, and all others go into one local list sent to the
 * local host. Reporting is set up once, before the copies are made. For example, miners on proxy
 * host 5, managed host 7 and neither give two remote sends and one local send.
 */
using CaldeRia.App.Shared.ClientServer.Interfaces;
using CaldeRia.App.Shared.Services;
using CaldeRia.App.Shared.Services.Facades;
using CaldeRia.Infrastructure.Contracts.Audit;
using CaldeRia.Infrastructure.Contracts.Commands;
using CaldeRia.Infrastructure.Contracts.Commands.Batch;
using CaldeRia.Infrastructure.Contracts.Miner;
using System.Collections.Generic;
using CaldeRia.Infrastructure.Contracts.Hosts;
using CaldeRia.ResourceAccess.Data.Audit;
using GARVARO.Infrastructure;
using System;
using CaldeRia.App.Shared.Audit;
using CaldeRia.App.Shared.CollectionManagers;

namespace CaldeRia.App.Shared.ClientServer.Server
{
    public class BatchCS : IBatchCS
    {
        private readonly IMinerServiceFacade _minerServiceFacade;

        public BatchCS(IMinerServiceFacade minerServiceFacade)
        {
            _minerServiceFacade = minerServiceFacade;
        }

        /// <summary>
        /// The optional resultReporter is handed to the batch reporter together with the incoming
        /// RequestId, and the returned id replaces it.
        /// </summary>
        public void RunCommand(List<MinerBase> minerList, BatchMinerCommand command, AuditUser user, Action<BatchResult> resultReporter = null)
        {
            Dictionary<int, List<int>> groupedHost = new Dictionary<int, List<int>>();

            List<int> localHost = new List<int>();
            foreach (var miner in minerList)
            {
                // The proxy check comes first, so a managed miner that also has a remote proxy is
                // grouped under the proxy host.
                if (miner.HasRemoteProxy)
                {
                    if (!groupedHost.ContainsKey(miner.RemoteProxyHost.ID))
                        groupedHost.Add(miner.RemoteProxyHost.ID, new List<int>());

                    groupedHost[miner.RemoteProxyHost.ID].Add(miner.ID);
                }
                else if (miner.Type == MinerType.ManagedMiner)
                {
                    var managedMiner = miner as ManagedMiner;

                    // A managed miner whose Host is null is put in neither list, so it gets no
                    // command and no audit record.
                    if (managedMiner.Host != null)
                    {
                        if (!groupedHost.ContainsKey(managedMiner.Host.ID))
                            groupedHost.Add(managedMiner.Host.ID, new List<int>());

                        groupedHost[managedMiner.Host.ID].Add(miner.ID);
                    }
                }
                else
                    localHost.Add(miner.ID);
            }

            Logger.LogMessage("RunCommand,Type:" + command.BatchMinerCommandType + ",ListSize:" + minerList.Count + ",RemoteHost:" + groupedHost.Count);

            // The shared command's list is reset here; each copy below gets its own list of IDs.
            command.MinerList = new List<int>();
            command.RequestId = ObjectContainer.Get<IBatchReporter>().SetupReporting(resultReporter, command.RequestId);

            if (groupedHost.Count > 0)
            {
                foreach (var entry in groupedHost)
                {
                    // Each host group gets its own copy so that setting MinerList on it does not
                    // change the other groups' lists.
                    BatchMinerCommand clonedCommand = command.CloneFrom();
                    Host host = ObjectContainer.Get<IHostCM>().GetById(entry.Key);
                    clonedCommand.MinerList = entry.Value;
                    // If the host ID no longer resolves to a host, that group is skipped and none
                    // of its miners are audited.
                    if (host != null)
                    {
                        _minerServiceFacade.BatchMinerCommandAsync(host, clonedCommand);

                        // Audit records are built from the original command with one miner ID
                        // each, not from the copy.
                        foreach (var minerId in clonedCommand.MinerList)
                            AddAudit(AuditRecordFactory.CreateAuditFromMinerCommand(command, minerId), user);
                    }
                }
            }

            if (localHost.Count > 0)
            {
                BatchMinerCommand clonedCommand = command.CloneFrom();
                clonedCommand.MinerList = localHost;
                _minerServiceFacade.BatchMinerCommandAsync(Host.HostLocal, clonedCommand);
                foreach (var minerId in clonedCommand.MinerList)
                    AddAudit(AuditRecordFactory.CreateAuditFromMinerCommand(command, minerId), user);
            }
        }

        private void AddAudit(AuditRecord record, AuditUser user)
        {
            // The null-conditional call skips auditing when the container returns no audit
            // manager.
            ObjectContainer.Get<IAuditManager>()?.AddAudit(record, user);
        }
    }
}
