using CaldeRia.App.Shared.CollectionManagers;
using CaldeRia.App.Shared.Mining;
using CaldeRia.Infrastructure.Contracts.Hosts;
using CaldeRia.Infrastructure.Contracts.Messages;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.Settings;
using CaldeRia.Infrastructure.Contracts.Status;
using CaldeRia.Infrastructure.Contracts.System;
using CaldeRia.Infrastructure.Entities.AutoDiscovery;
using CaldeRia.App.Shared.StatusProcessing;
using GARVARO.Infrastructure;
using System;
using System.Collections.Generic;

namespace CaldeRia.App.Shared.Services
{
    /// <summary>
    /// Turns what the services of the hosts report into the application's events: the messages of
    /// a miner's benchmark, diagnostics, help and GPU report, status and control state into the
    /// miner of the same id, service states into the hosts.
    /// </summary>
    public class ServiceAdapterEvents : IServiceAdapterEvents
    {
        public event EventHandler<DiagnosticsEventArgs> DiagnosticsEvent;
        public event EventHandler<string> MinerHelpEvent;
        public event EventHandler<ApiReportMessage> ApiReportEvent;
        public event EventHandler<ExecuteApiResponseMessage> ExecuteApiResponseEvent;
        public event EventHandler<string> GpuDiagnosticsEvent;
        public event EventHandler<BenchmarkEventArgs> BenchmarkEvent;
        public event EventHandler<int> ProcessNotRunningEvent;
        public event EventHandler<int> ProcessNotRunningMultipleFailuresEvent;
        public event EventHandler<HashSet<int>> ServiceStatusUpdated;
        public event EventHandler<AutoDiscoveryResult> AutoDiscoveryReported;
        public event EventHandler CloudMinersUpdateEvent;

        private static MinerBase GetMiner(int minerId)
        {
            return ObjectContainer.Get<IMinerCollection>()?.GetById(minerId);
        }

        public void ControlStateChanged(int minerId, MinerControlState controlState, bool fromRecv = false)
        {
            var miner = GetMiner(minerId);
            if (miner != null)
            {
                ObjectContainer.Get<IMinerStatusProcessing>().UpdateControlState(miner, controlState);
            }
        }

        public void UpdatedStatus(StatusUpdate statusUpdate)
        {
            ObjectContainer.Get<IMinerStatusProcessing>().UpdateStatus(statusUpdate.MinerId, statusUpdate);
        }

        public void AsicStatus(string cloudId, string serviceStatus)
        {
            Logger.LogMessage("ASIC " + cloudId + ": " + serviceStatus);
        }

        public void SystemMessage(int minerId, SystemMessageLevel level, string message, string minerEngineType, string algorithm, int poolId)
        {
            Logger.LogMessage("Miner " + minerId + " " + level + ": " + message);
        }

        /// <summary>
        /// A benchmark's hashrates are in H/s as measured; a message for a miner this program does
        /// not have reaches the benchmark listeners with no miner.
        /// </summary>
        public void GeneralMessage(MessageBase message)
        {
            switch (message)
            {
                case BenchmarkMessage benchmark:
                    var hashRate = new HashRate { Hashrate = benchmark.Hashrate, DualHashrate = benchmark.DualHashrate, PowerUsage = benchmark.PowerUsage };
                    BenchmarkEvent?.Invoke(this, new BenchmarkEventArgs(hashRate, GetMiner(benchmark.MinerId), benchmark.IsPartialUpdate));
                    break;
                case DiagnosticsMessage diagnostics:
                    DiagnosticsEvent?.Invoke(this, new DiagnosticsEventArgs(GetMiner(diagnostics.MinerId), diagnostics.Output));
                    break;
                case MinerHelpMessage help:
                    MinerHelpEvent?.Invoke(this, help.Output);
                    break;
                case GpuDiagnosticsMessage gpuDiagnostics:
                    GpuDiagnosticsEvent?.Invoke(this, gpuDiagnostics.Output);
                    break;
                case ApiReportMessage apiReport:
                    ApiReportEvent?.Invoke(this, apiReport);
                    break;
                case ExecuteApiResponseMessage apiResponse:
                    ExecuteApiResponseEvent?.Invoke(this, apiResponse);
                    break;
            }
        }

        public void AutoDiscovery(AutoDiscoveryResult autoDiscovery)
        {
            AutoDiscoveryReported?.Invoke(this, autoDiscovery);
        }

        public void TriggerCloudMinersUpdated()
        {
            CloudMinersUpdateEvent?.Invoke(this, EventArgs.Empty);
        }

        public void UpdateServiceStatus(HashSet<int> hostList)
        {
            ServiceStatusUpdated?.Invoke(this, hostList);
        }

        public void UpdateServiceStatus(IEnumerable<HostServiceStatus> serviceStatuses)
        {
            var hostList = new HashSet<int>();
            foreach (var serviceStatus in serviceStatuses)
            {
                var host = ObjectContainer.Get<IHostCM>()?.GetById(serviceStatus.HostId);
                if (host != null)
                {
                    host.ServiceStatus = serviceStatus.ServiceStatus;
                    hostList.Add(host.ID);
                }
            }
            UpdateServiceStatus(hostList);
        }
    }
}
