/*
 * Exposes host-level operations to clients, mostly by passing each call straight to the miner or
 * system service facade. Network scans, external miner tests and command sending go through the
 * miner facade, while file listing and software upload go through the system facade. Upgrade is
 * the one method with its own logic: it writes a single audit entry, then queues one upgrade
 * command per host on a thread manager sized by the configured concurrency level. The IP reporter
 * methods act on a shared singleton and return an already completed task.
 */
using CaldeRia.App.Shared.ClientServer.Interfaces;
using CaldeRia.App.Shared.Services;
using CaldeRia.App.Shared.Services.Facades;
using CaldeRia.Infrastructure;
using CaldeRia.Infrastructure.Contracts.Audit;
using CaldeRia.Infrastructure.Contracts.Commands;
using CaldeRia.Infrastructure.Contracts.Hosts;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.NetworkScan;
using CaldeRia.Infrastructure.Contracts.System;
using CaldeRia.ResourceAccess.Data.Audit;
using Newtonsoft.Json;
using GARVARO.Infrastructure;
using GARVARO.Infrastructure.Utils;
using System.Collections.Generic;
using System.Threading.Tasks;
using CaldeRia.App.Shared.Application.Security;
using CaldeRia.App.Shared.Asic;
using CaldeRia.App.Shared.Audit;
using CaldeRia.App.Shared.CollectionManagers;
using CaldeRia.App.Shared.Settings;

namespace CaldeRia.App.Shared.ClientServer.Server
{
    public sealed class HostCS : IHostCS
    {
        private readonly IMinerServiceFacade _minerServiceFacade;
        private readonly ISystemServiceFacade _systemServiceFacade;

        public HostCS(IMinerServiceFacade minerServiceFacade, ISystemServiceFacade systemServiceFacade)
        {
            _minerServiceFacade = minerServiceFacade;
            _systemServiceFacade = systemServiceFacade;
        }

        public bool StartNetworkScan(Host host, NetworkScanStart scan)
        {
            return _minerServiceFacade.StartNetworkScan(host, scan);
        }

        public Task<bool> StartNetworkScanAsync(Host host, NetworkScanStart scan)
        {
            return _minerServiceFacade.StartNetworkScanAsync(host, scan);
        }

        public Task<bool> StopNetworkScanAsync(Host host, NetworkScanStop scan)
        {
            return _minerServiceFacade.StopNetworkScanAsync(host, scan);
        }

        public Task<List<FileEntry>> GetFilesAsync(Host host, string path, string filters, bool browseUploadedSoftware)
        {
            return _systemServiceFacade.GetFilesAsync(host, path, filters, browseUploadedSoftware);
        }

        public Task<bool> UploadSoftwareAsync(Host host, string folderName, List<FileContent> fileContentList)
        {
            return _systemServiceFacade.UploadSoftwareAsync(host, folderName, fileContentList);
        }

        /// <summary>
        /// One audit record covers the whole upgrade, whatever the number of hosts; the per-host
        /// commands are not audited one by one.
        /// </summary>
        public void Upgrade(List<Host> hostList, AuditUser auditUser)
        {
            _ = ObjectContainer.Get<ISecurityManager>().AuditSystem;
            // The record stores the version string from AssemblyHelper, with 0 in the numeric
            // field.
            ObjectContainer.Get<IAuditManager>().AddAudit(new AuditRecord(AuditCategory.CloudInfo, AuditAction.Upgrade, 0, AssemblyHelper.GetVersion().ToString()), auditUser);

            // The configured concurrency level is used as the thread manager's limit, so the hosts
            // are not all contacted at once when the list is longer than that level.
            int maxThreads = ObjectContainer.Get<ConfigData>().MinerSettings.GlobalMinerSettings.ConcurrencyLevel;
            ThreadManager threadManager = new ThreadManager( maxThreads);
            foreach (var temp in hostList)
            {
                // Each queued action captures its own host variable, so every action sends to the
                // host it was queued for.
                var host = temp;
                threadManager.AddAction(() =>
                {
                    // MinerId 0 with the ManagedMiner type marks this as a command for the host
                    // itself rather than for any one miner.
                    MinerCommand command = new MinerCommand
                    {
                        MinerId = 0,
                        MinerType = MinerType.ManagedMiner,
                        MinerCommandType = MinerCommandType.Upgrade
                    };

                    _minerServiceFacade.AddMinerCommand(host, command);
                });
            }

            // Upgrade returns only after RunAndWait returns, so callers block until the queued
            // sends have been run.
            threadManager.RunAndWait();
        }

        public Task<TestExternalMinerResult> TestExternalMinerAsync(Host host, TestExternalMiner testMiner)
        {
            return _minerServiceFacade.TestExternalMinerAsync(host, testMiner);
        }

        /// <summary>
        /// Start runs synchronously, and the result is always true, whatever Start did.
        /// </summary>
        public Task<bool> StartIpReporterAsync()
        {
            Singleton<AntminerIpReporter>.Instance.Start();
            return Task.FromResult(true);
        }

        public Task<bool> StopIpReporterAsync()
        {
            Singleton<AntminerIpReporter>.Instance.Stop();
            return Task.FromResult(true);
        }
    }
}
