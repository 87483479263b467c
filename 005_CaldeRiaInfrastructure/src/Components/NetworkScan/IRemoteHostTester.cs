/*
 * Contract for testing a remote host with hostname, password, protocol version and timeout,
 * returning a ServiceStatus synchronously or as a Task.
 */
using System.Threading.Tasks;
using CaldeRia.Infrastructure.Contracts.System;
using CaldeRia.Infrastructure.Entities;

namespace CaldeRia.Infrastructure.Components.NetworkScan
{
    public interface IRemoteHostTester
    {
        Task<ServiceStatus> TestHostAsync(string hostname, string password, ProtocolVersion protocolVersion, int operationTimeout);
        ServiceStatus TestHost(string hostname, string password, ProtocolVersion protocolVersion, int operationTimeout);
    }
}
