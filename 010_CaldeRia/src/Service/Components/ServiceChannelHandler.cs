using System;
using System.Linq;
using System.Threading.Tasks;
using BriraRex.IntelliCom;
using BriraRex.IntelliCom.Channel;
using BriraRex.IntelliCom.Messaging;
using CaldeRia.Service.Core.Components;

namespace CaldeRia.Service.Components
{
    /// <summary>
    /// The local server managers connect to (protobuf over TCP).
    /// </summary>
    public class ServiceChannelHandler : IntelliServer
    {
        private readonly ServiceCommandHandler commandHandler = new ServiceCommandHandler();
        private DateTime lastChangeUtc = DateTime.UtcNow;

        public ServiceChannelHandler()
            : base(new MessageSerializer())
        {
            ChannelConnected += (sender, channel) => lastChangeUtc = DateTime.UtcNow;
            ChannelDisconnected += (sender, channel) => lastChangeUtc = DateTime.UtcNow;
            CoreContext.Instance.MinerServiceCallback.EventRaised += SendEvent;
        }

        /// <summary>
        /// Sends an event of the miners to every manager connected with the service password.
        /// </summary>
        private void SendEvent(string name, object content)
        {
            foreach (var channel in GetChannels().Where(ServiceCommandHandler.IsAuthenticated))
            {
                channel.TrySendMessageAsync(Message.CreateEvent(name, content));
            }
        }

        public override void Stop()
        {
            CoreContext.Instance.MinerServiceCallback.EventRaised -= SendEvent;
            base.Stop();
        }

        /// <summary>
        /// When a manager last connected or disconnected.
        /// </summary>
        public DateTime GetLastChangeUtc()
        {
            return lastChangeUtc;
        }

        /// <summary>
        /// The addresses of the connected managers.
        /// </summary>
        public string GetRemoteEndPoint()
        {
            return string.Join(", ", GetChannels().Select(channel => channel.RemoteEndPoint));
        }

        protected override Task<Message> OnCommand(IChannel channel, Message message)
        {
            var reply = commandHandler.HandleCommand(channel, message);
            return reply != null ? Task.FromResult(reply) : base.OnCommand(channel, message);
        }
    }
}
