using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CaldeRia.App.Shared.Application;
using CaldeRia.App.Shared.Application.License;
using CaldeRia.App.Shared.Audit;
using CaldeRia.App.Shared.ClientServer.Interfaces;
using CaldeRia.App.Shared.CommandProcessing;
using CaldeRia.App.Shared.Services.Facades;
using CaldeRia.App.Shared.Settings;
using CaldeRia.App.Shared.Templates;
using CaldeRia.Infrastructure;
using CaldeRia.Infrastructure.Contracts.Audit;
using CaldeRia.Infrastructure.Contracts.Commands;
using CaldeRia.Infrastructure.Contracts.Commands.Batch;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.System;
using CaldeRia.ResourceAccess.Data.Audit;
using GARVARO.Infrastructure;
using GARVARO.Infrastructure.Utils;
using ThreadManager = GARVARO.Infrastructure.ThreadManager;

namespace CaldeRia.App.Shared.ClientServer.Server
{
    public sealed class MinerCS : IMinerCS
    {

        private readonly IMinerServiceFacade _minerServiceFacade;
        private readonly ISystemServiceFacade _serviceFacade;
        public MinerCS(IMinerServiceFacade minerServiceFacade, ISystemServiceFacade serviceFacade)
        {
            _minerServiceFacade = minerServiceFacade;
            _serviceFacade = serviceFacade;
        }

        public void RunMinerCommand(List<MinerBase> minerList, MinerCommand minerCommand, AuditUser user, bool useAsync, bool useBatch, bool triggeredByRule)
        {
            // An empty list does nothing, not even a batch call.
            if (minerList.Count > 0)
            {
                // The batch path hands the whole list to IBatchCS and returns, so useAsync is
                // ignored whenever useBatch is set.
                if (useBatch)
                {
                    BatchMinerCommand batchCommand;
                    if (minerCommand.MinerCommandType == MinerCommandType.PoolCommand)
                    {
                        // A PoolCommand type is assumed to mean the object is a PoolCommand.
                        // Otherwise the cast yields null and the next line throws.
                        var poolCommand = minerCommand as PoolCommand;
                        batchCommand = new BatchClassicPoolCommand
                        {
                            PoolCommandType = poolCommand.PoolCommandType,
                            PoolId = poolCommand.PoolId
                        };
                    }
                    else
                    {
                        batchCommand = new BatchClassicMinerCommand
                        {
                            MinerCommandType = minerCommand.MinerCommandType,
                            Parameter = minerCommand.Parameter,
                            Parameter2 = minerCommand.Parameter2,
                            TriggeredByRule = triggeredByRule
                        };
                    }
                    ObjectContainer.Get<IBatchCS>().RunCommand(minerList, batchCommand, user, null);
                    return;
                }


                if (!useAsync)
                {
                    // Synchronous path: one action is added, and it runs the miners one after
                    // another inside it. RunAndWait blocks until that action finishes.
                    var totalIoReader = new ThreadManager(ObjectContainer.Get<ConfigData>().MinerSettings.GlobalMinerSettings.ConcurrencyLevel, null, 0);
                    totalIoReader.AddAction(() =>
                    {
                        foreach (var minerBase in minerList)
                        {
                            // Each miner gets its own clone, so per-miner changes to the command
                            // never reach the others.
                            _minerServiceFacade.RunMinerCommand(minerBase, minerCommand.Clone(), user, false);
                        }
                    });
                    totalIoReader.RunAndWait(0, 0);
                }
                else
                {
                    foreach (var minerBase in minerList)
                    {
                        _minerServiceFacade.RunMinerCommand(minerBase, minerCommand.Clone(), user, true);
                    }
                }
            }
        }

        public void RunDeviceCommand(MinerBase miner, List<string> devices, DeviceCommandType deviceCommandType, int value, AuditUser user)
        {
            foreach (var device in devices)
            {
                // The device and the value are sent as one "device,value" parameter, for example
                // "2,75".
                _minerServiceFacade.RunMinerCommand(miner, new DeviceCommand(deviceCommandType, device + "," + value), user, true);
            }
        }

        public void RunDeviceCommand(MinerBase miner, List<string> devices, DeviceCommandType deviceCommandType, AuditUser user)
        {
            foreach (var device in devices)
            {
                _minerServiceFacade.RunMinerCommand(miner, new DeviceCommand(deviceCommandType, device), user, true);
            }
        }

        public void RunBenchmark(MinerBase miner, BenchmarkCommand benchmarkCommand, AuditUser user, bool useAsync)
        {
            _minerServiceFacade.RunMinerCommand(miner, benchmarkCommand, user, useAsync);
        }



        public void Upgrade(List<MinerBase> minerList, AuditUser user, bool useAsync, bool useBatch, bool triggeredByRule, bool isUserInitiated)
        {
            var minersToUpgrade = new List<MinerBase>();
            var hostIdsUpdated = new HashSet<int>();
            foreach (var minerBase in minerList)
            {
                // External miners are deduplicated by proxy host, so only the first miner per
                // RemoteProxyHostId is kept. Non-external miners always pass this check and move
                // on to the managed-host check.
                if(minerBase.Type != MinerType.External || hostIdsUpdated.Add(minerBase.RemoteProxyHostId))
                {
                    var managedMiner = minerBase as ManagedMiner;
                    // Both id kinds go into one set, so a managed HostId equal to an already-seen
                    // proxy host id is skipped too. For example, an external miner on proxy host 5
                    // followed by a managed miner on host 5 leaves only the first one queued.
                    if (managedMiner == null || hostIdsUpdated.Add(managedMiner.HostId))
                    {
                        minersToUpgrade.Add(minerBase);
                    }
                }
            }

            var hosts = new Dictionary<int, Infrastructure.Contracts.Hosts.Host>();
            foreach (var minerBase in minersToUpgrade)
            {
                var host = minerBase.RemoteProxyHost;
                
                var managedMiner = minerBase as ManagedMiner;
                if (managedMiner != null)
                {
                    host = managedMiner.Host;
                }

                if (host != null)
                { 
                    // Dictionary.Add throws on a duplicate key, so this relies on the filter above
                    // having left at most one miner per host id.
                    hosts.Add(host.ID, host);
                }
            }

            var mgrAuditManager = ObjectContainer.Get<IAuditManager>();
            foreach (var hostKvp in hosts)
            {
                // One upgrade audit is written per distinct host, tagged with this application's
                // version, before any command is sent.
                mgrAuditManager.AddAudit(new AuditRecord(AuditCategory.Miner, AuditAction.UpgradeInternal, 0, AssemblyHelper.GetVersion().ToString()), user, hostKvp.Value);
            }

            var minerCommand = new MinerCommand
            {
                MinerCommandType = MinerCommandType.UpgradeCommand,
                TriggeredByRule = triggeredByRule,
                IsUserInitiated = isUserInitiated
            };

            // The filtered list is passed on, so the batch path and both direct paths each see one
            // miner per host.
            RunMinerCommand(minersToUpgrade, minerCommand, user, useAsync, useBatch, triggeredByRule);
        }

       

        public async Task<byte[]> CaptureScreenAsync(ManagedMiner miner, bool windowOnly)
        {
            // Returns null without calling the service when the miner or its host is missing.
            return miner?.Host == null ? null : await _serviceFacade.CaptureScreenAsync(miner.Host, windowOnly, miner.ID);
        }

        public async Task<ServiceLog> GetServiceLogAsync(ManagedMiner miner)
        {
            return miner?.Host == null ? null : await _serviceFacade.GetServiceLogAsync(miner.Host);
        }

        public async Task<bool> SystemStatusReInitializeAsync(ManagedMiner miner)
        {
            // Returns false without calling the service when there is no host.
            return miner?.Host != null && await _serviceFacade.SystemStatusReInitializeAsync(miner.Host);
        }

        public Task<bool> ExecuteMinerActionAsync(List<MinerBase> minerList, MinerCommandType commandType, AuditUser auditUser)
        {
            if (minerList == null || minerList.Count == 0)
            {
                return Task.FromResult(false);
            }

            // Connection commands are dispatched here and always report true. The returned task is
            // not awaited, although the method shown completes synchronously.
            if (commandType == MinerCommandType.EnableConnection ||
                commandType == MinerCommandType.DisableConnection ||
                commandType == MinerCommandType.StartConnection ||
                commandType == MinerCommandType.StopConnection)
            {
                EnableDisableConnectionAsync(minerList, commandType, auditUser);
                return Task.FromResult(true);
            }

            // The facade is created only for non-connection commands. Command types not listed
            // below fall through and still return true.
            var minerCmdFacade = ObjectContainer.Get<IMinerCmdFacadeFactory>().Create(false, false, true, false, auditUser);

            if (commandType == MinerCommandType.StartCommand)
            {
                // Start is refused as a whole, returning false, when the license miner limit is
                // exceeded.
                if (ObjectContainer.Get<ILicenseManager>().CheckMinerLimitExceeded(false, true))
                {
                    return Task.FromResult(false);
                }
                minerCmdFacade.Start(minerList);
            }
            else if (commandType == MinerCommandType.StopCommand)
            {
                minerCmdFacade.Stop(minerList);
            }
            else if (commandType == MinerCommandType.RestartCommand)
            {
                minerCmdFacade.Restart(minerList);
            }
            else if (commandType == MinerCommandType.RebootCommand)
            {
                minerCmdFacade.Reboot(minerList);
            }
            else if (commandType == MinerCommandType.UpgradeCommand)
            {
                minerCmdFacade.Upgrade(minerList);
            }

            else if (commandType == MinerCommandType.UpgradeAsicCommand)
            {
                minerCmdFacade.UpgradeAsic(minerList);
            }

            return Task.FromResult(true);
        }

        public Task EnableDisableConnectionAsync(List<MinerBase> minerList, MinerCommandType commandType, AuditUser auditUser)
        {
            var saveConfig = false;
            var auditManager = ObjectContainer.Get<IAuditManager>();
            var licenseManager = ObjectContainer.Get<ILicenseManager>();
            foreach (var minerBase in minerList)
            {
                var enabled = true;
                // Only enabling or starting checks the license. Disable and stop always proceed.
                if (commandType == MinerCommandType.EnableConnection || commandType == MinerCommandType.StartConnection)
                {
                    enabled = licenseManager.CanReEnableMiner(minerBase);
                }

                if (enabled)
                {
                    // External miners toggle their own Enabled flag. Managed miners toggle their
                    // host instead, so one call affects every miner on that host.
                    if (minerBase.Type == MinerType.External)
                    {
                        if (commandType == MinerCommandType.EnableConnection)
                        {
                            (minerBase as ExternalMiner).EnabledTimeUtc = DateTime.UtcNow;
                        }
                        minerBase.Enabled = commandType == MinerCommandType.EnableConnection || commandType == MinerCommandType.StartConnection || commandType == MinerCommandType.TryReEnableBadminerLicenseCommand;
                    }
                    else
                    {
                        // The cast assumes every non-external miner is a ManagedMiner.
                        if (commandType == MinerCommandType.StartConnection)
                        {
                            (minerBase as ManagedMiner).StartedUtc = DateTime.UtcNow;
                        }
                        var host = (minerBase as ManagedMiner).Host;
                        if (host != null)
                        {
                            host.Enabled = (commandType == MinerCommandType.StartConnection);
                        }
                    }
                    // For managed miners this audits minerBase.Enabled, which this method does not
                    // change, so the action recorded can differ from the host change.
                    auditManager.AddAudit(new AuditRecord(AuditCategory.Miner, minerBase.Enabled ? AuditAction.Enabled : AuditAction.Disabled, minerBase.ID, null), auditUser);

                    saveConfig = true;
                }
            }

            // Configuration is saved once, and only if at least one miner changed.
            if (saveConfig)
            {
                ObjectContainer.Get<IApplContext>().SaveForceUiThread();
            }

            return Task.CompletedTask;
        }

        public Task ApplyExternalTemplateAsync(ExternalMiner template, List<ExternalMiner> minerList, AuditUser auditUser)
        {
            var templateManager = new ExternalTemplateManager(auditUser);
            templateManager.ApplyTemplate(template, minerList);
            return Task.CompletedTask;
        }
        public Task ApplyManagedTemplateAsync(ManagedMiner template, List<ManagedMiner> minerList, AuditUser auditUser)
        {
            var templateManager = new ManagedTemplateManager(auditUser);
            templateManager.ApplyTemplate(template, minerList);
            return Task.CompletedTask;
        }
    }
}
