/*
 * Hands out a channel provider per host and removes channels, sends cloud messages with an
 * optional millisecond timeout, and reports the cloud connect state. The MinerProxyConnected event
 * pairs with the IsCloudProxyConnected property.
 */
using CaldeRia.Infrastructure.Cloud.Client;
using CaldeRia.Infrastructure.Contracts.Hosts;
using CaldeRia.Infrastructure.Contracts.NetworkScan;
using CaldeRia.Infrastructure.Entities;
using BriraRex.IntelliCom.Messaging;
using System;
using System.Threading.Tasks;

namespace CaldeRia.App.Shared.Services
{
    public interface IMultiChannelProvider
    {
        Task<Message> CloudCommandAsync(Message message, int timeoutMs = 0);
        RemoteHostHandler GetApiClient();
        IChannelProvider GetChannel(Host host);
        bool IsCloudConnectEnabled();
        event EventHandler MinerProxyConnected;
        bool IsCloudProxyConnected { get; }

        bool RemoveChannel(Host host);
    }
}
