/*
 * Host-level operations: starting and stopping network scans and the IP reporter, browsing files
 * and uploading software to a host, upgrading hosts, and testing an external miner. Most of these
 * calls are asynchronous and return a bool or a result object.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CaldeRia.Infrastructure.Contracts.Audit;
using CaldeRia.Infrastructure.Contracts.Hosts;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.NetworkScan;
using CaldeRia.Infrastructure.Contracts.System;

namespace CaldeRia.App.Shared.ClientServer.Interfaces
{
    public interface IHostCS
    {
        /// <summary>
        /// Synchronous counterpart of StartNetworkScanAsync, with the same arguments and a bool
        /// result.
        /// </summary>
        bool StartNetworkScan(Host host, NetworkScanStart scan);
        Task<bool> StartNetworkScanAsync(Host host, NetworkScanStart scan);
        Task<bool> StopNetworkScanAsync(Host host, NetworkScanStop scan);
        Task<bool> StartIpReporterAsync();
        Task<bool> StopIpReporterAsync();
        Task<List<FileEntry>> GetFilesAsync(Host host, string path, string filters, bool browseUploadedSoftware);
        Task<bool> UploadSoftwareAsync(Host host, string folderName, List<FileContent> fileContentList);
        /// <summary>
        /// Unlike the other members, it takes a list of hosts and an AuditUser and returns void, so
        /// there is nothing to await.
        /// </summary>
        void Upgrade(List<Host> hostList, AuditUser auditUser);
        Task<TestExternalMinerResult> TestExternalMinerAsync(Host host, TestExternalMiner testMiner);
    }
}
