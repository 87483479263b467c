/*
 * Facade for miner service calls to a host, covering single or batched miner commands, settings
 * updates, starting and stopping network scans, and service and external miner tests. Most calls
 * come in sync and async forms that return a bool or a task of bool. RunMinerCommand instead
 * targets a miner directly and takes an audit user.
 */
using CaldeRia.Infrastructure.Contracts.Audit;
using CaldeRia.Infrastructure.Contracts.Commands;
using CaldeRia.Infrastructure.Contracts.Hosts;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.NetworkScan;
using CaldeRia.Infrastructure.Contracts.Settings;
using CaldeRia.Infrastructure.Contracts.System;
using System.Threading.Tasks;

namespace CaldeRia.App.Shared.Services.Facades
{
    public interface IMinerServiceFacade
    {
        bool AddMinerCommand(Host host, MinerCommand command);
        Task<bool> AddMinerCommandAsync(Host host, MinerCommand command);
        Task<bool> BatchMinerCommandAsync(Host host, BatchMinerCommand command);
        /// <summary>
        /// Sends the miners and settings the host's service runs.
        /// </summary>
        Task<bool> UpdateSettingsAsync(Host host, MinerSettings settings);
        bool StartNetworkScan(Host host, NetworkScanStart scan);
        Task<bool> StartNetworkScanAsync(Host host, NetworkScanStart scan);
        Task<bool> StopNetworkScanAsync(Host host, NetworkScanStop scan);
        ServiceStatus TestService(Host host, string password);
        Task<TestExternalMinerResult> TestExternalMinerAsync(Host host, TestExternalMiner testMiner);

        /// <summary>
        /// useAsync defaults to true, and the method returns void, so callers get no success flag
        /// from it.
        /// </summary>
        void RunMinerCommand(MinerBase miner, MinerCommand minerCommand, AuditUser user, bool useAsync = true);
    }
}
