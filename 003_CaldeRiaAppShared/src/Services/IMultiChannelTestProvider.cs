/*
 * Creates a test channel for a host name with a timeout in milliseconds; the protocol defaults to
 * NetTcp.
 */
using CaldeRia.Infrastructure.Entities;
using CaldeRia.Service.Contracts.ServiceContracts;

namespace CaldeRia.App.Shared.Services
{
    public interface IMultiChannelTestProvider
    {
        IChannelProvider GetTestChannel(string hostname, int timeoutMilliSeconds, ProtocolVersion protocolType = ProtocolVersion.NetTcp);
    }
}
