/*
 * Server side of the distributed channel: it is started on an address and port, checks a channel
 * by integer id, sends a MessageBase asynchronously, and raises connect and disconnect events
 * carrying the IChannel.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using CaldeRia.Infrastructure.Contracts.Messages;
using BriraRex.IntelliCom.Channel;

namespace CaldeRia.App.Shared.ClientServer
{
    public interface IDistributedService
    {
        bool IsChannelConnected(int channelId);
        void Start(IPAddress address, int port);
        Task SendGeneralMessageAsync(MessageBase message);

        event EventHandler<IChannel> ChannelConnected;
        event EventHandler<IChannel> ChannelDisconnected;
    }
}
