using System.Threading.Tasks;
using CaldeRia.App.Shared.Services.Facades;
using CaldeRia.Infrastructure.Components.NetworkScan;
using CaldeRia.Infrastructure.Contracts.Hosts;
using CaldeRia.Infrastructure.Contracts.System;
using CaldeRia.Infrastructure.Entities;

namespace CaldeRia.App.Shared.NetworkScan
{
    /// <summary>
    /// Tests whether a service answers at "address:port" through the miner service facade's own
    /// connect test; null when it gives no answer within the timeout. Every protocol version is
    /// served by the same channel here.
    /// </summary>
    public class RemoteHostTester : IRemoteHostTester
    {
        private readonly IMinerServiceFacade _minerServiceFacade;

        public RemoteHostTester(IMinerServiceFacade minerServiceFacade)
        {
            _minerServiceFacade = minerServiceFacade;
        }

        public ServiceStatus TestHost(string hostname, string password, ProtocolVersion protocolVersion, int operationTimeout)
        {
            return TestHostAsync(hostname, password, protocolVersion, operationTimeout).GetAwaiter().GetResult();
        }

        public async Task<ServiceStatus> TestHostAsync(string hostname, string password, ProtocolVersion protocolVersion, int operationTimeout)
        {
            var test = Task.Run(() => _minerServiceFacade.TestService(new Host { Hostname = hostname }, password));
            return await Task.WhenAny(test, Task.Delay(operationTimeout)).ConfigureAwait(false) == test ? test.Result : null;
        }
    }
}
