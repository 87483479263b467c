using System;
using System.Threading;
using System.Threading.Tasks;
using BriraRex.IntelliCom.Channel;
using BriraRex.IntelliCom.Exceptions;
using BriraRex.IntelliCom.Messaging;
using CaldeRia.Service.Core.Components;
using GARVARO.Infrastructure;

namespace CaldeRia.Service.Components
{
    /// <summary>
    /// The cloud link of a paired agent: a WebSocket to the cloud proxy, authorized by the cloud
    /// token, that carries the same commands as the local server. It reconnects after a lost
    /// connection and gives up when the token is refused.
    /// </summary>
    public class MinerServiceClient : IDisposable
    {
        private readonly WebsocketFactory factory;
        private readonly ChannelTimeouts timeouts = new ChannelTimeouts();
        private readonly ServiceCommandHandler commandHandler = new ServiceCommandHandler();
        private readonly CancellationTokenSource closing = new CancellationTokenSource();
        private ChannelHandler channel;
        private DateTime lastConnectedUtc;

        public MinerServiceClient(string url, string token, string cloudId)
        {
            factory = new WebsocketFactory(url, token, cloudId);
            CoreContext.Instance.MinerServiceCallback.EventRaised += SendEvent;
        }

        /// <summary>
        /// Sends an event of the miners to the cloud while connected.
        /// </summary>
        private void SendEvent(string name, object content)
        {
            if (IsConnected)
            {
                channel.TrySendMessageAsync(Message.CreateEvent(name, content));
            }
        }

        public bool IsConnected
        {
            get { return channel?.Transport != null; }
        }

        public DateTime GetLastConnectedUtc()
        {
            return lastConnectedUtc;
        }

        public void ConnectToServer()
        {
            Task.Run(RunAsync);
        }

        private async Task RunAsync()
        {
            while (!closing.IsCancellationRequested)
            {
                ITransport transport = null;
                try
                {
                    transport = await factory.Connect().ConfigureAwait(false);
                }
                catch (CommunicationException ex) when (ex.CommunicationResult.StatusCode == StatusCode.Unauthorized)
                {
                    Logger.LogError("Cloud refused the connection, not retrying: " + ex.Message);
                    return;
                }
                catch (Exception ex)
                {
                    Logger.LogException(ex, true, "MinerServiceClient.Connect");
                }

                if (transport != null && !closing.IsCancellationRequested)
                {
                    Logger.LogMessage("Connected to " + factory.Endpoint);
                    lastConnectedUtc = DateTime.UtcNow;
                    var handler = new ChannelHandler(ChannelHelper.GetNextChannelId(), factory.Endpoint, new MessageSerializer(), timeouts);
                    ServiceCommandHandler.SetAuthenticated(handler);
                    handler.OnCommand += OnCommand;
                    channel = handler;
                    // Returns when the connection closes.
                    await handler.TransportConnected(transport).ConfigureAwait(false);
                    handler.OnCommand -= OnCommand;
                    lastConnectedUtc = DateTime.UtcNow;
                }

                try
                {
                    await Task.Delay(timeouts.GetReconnectTimeout(), closing.Token).ConfigureAwait(false);
                }
                catch (OperationCanceledException)
                {
                }
            }
        }

        private async void OnCommand(object sender, MessageEventArgs args)
        {
            Message reply;
            try
            {
                reply = commandHandler.HandleCommand(args.Channel, args.Message)
                    ?? Message.CreateReply(args.Message.Header, new CommunicationResult(StatusCode.NotImplemented, "Problem finding listener for command."));
            }
            catch (Exception ex)
            {
                Logger.LogException(ex, true, "Exception processing command");
                reply = Message.CreateReply(args.Message.Header, new CommunicationResult(StatusCode.InternalServerError, ex.GetType().Name));
            }
            await args.Channel.TrySendMessageAsync(reply).ConfigureAwait(false);
        }

        public void Close()
        {
            CoreContext.Instance.MinerServiceCallback.EventRaised -= SendEvent;
            closing.Cancel();
            channel?.Close();
        }

        public void Dispose()
        {
            Close();
        }
    }
}
