/*
 * Declares the events the service adapter raises and the methods that feed it, covering control
 * state, status updates, ASIC status, system and general messages, auto discovery results and
 * service status. Several inputs have a matching event: AutoDiscovery and AutoDiscoveryReported,
 * TriggerCloudMinersUpdated and CloudMinersUpdateEvent, and UpdateServiceStatus and
 * ServiceStatusUpdated. ServiceStatusUpdated carries a set of ints, like the first overload's
 * hostList.
 */
using CaldeRia.Infrastructure.Contracts.Hosts;
using CaldeRia.Infrastructure.Contracts.Messages;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.Status;
using CaldeRia.Infrastructure.Contracts.System;
using CaldeRia.Infrastructure.Entities.AutoDiscovery;
using System;
using System.Collections.Generic;

namespace CaldeRia.App.Shared.Services
{
    public interface IServiceAdapterEvents
    {
        event EventHandler<DiagnosticsEventArgs> DiagnosticsEvent;
        event EventHandler<string> MinerHelpEvent;
        event EventHandler<ApiReportMessage> ApiReportEvent;
        event EventHandler<ExecuteApiResponseMessage> ExecuteApiResponseEvent;
        event EventHandler<string> GpuDiagnosticsEvent;
        event EventHandler<BenchmarkEventArgs> BenchmarkEvent;
        event EventHandler<int> ProcessNotRunningEvent;
        event EventHandler<int> ProcessNotRunningMultipleFailuresEvent;
        event EventHandler<HashSet<int>> ServiceStatusUpdated;
        event EventHandler<AutoDiscoveryResult> AutoDiscoveryReported;
        event EventHandler CloudMinersUpdateEvent;

        void ControlStateChanged(int minerId, MinerControlState controlState, bool fromRecv = false);
        void UpdatedStatus(StatusUpdate statusUpdate);
        void AsicStatus(string cloudId, string serviceStatus);


        void SystemMessage(int minerId, SystemMessageLevel level, string message, string minerEngineType, string algorithm, int poolId);
        void GeneralMessage(MessageBase message);
        void AutoDiscovery(AutoDiscoveryResult autoDiscovery);
        void TriggerCloudMinersUpdated();
        void UpdateServiceStatus(HashSet<int> hostList);
        /// <summary>
        /// This overload takes per-host service status objects instead of a HashSet of ints.
        /// </summary>
        void UpdateServiceStatus(IEnumerable<HostServiceStatus> serviceStatuses);
    }
}
