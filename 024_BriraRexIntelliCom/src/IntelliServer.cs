using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using BriraRex.IntelliCom.Channel;
using BriraRex.IntelliCom.Messaging;
using Logger = GARVARO.Infrastructure.Logger;

namespace BriraRex.IntelliCom
{
    /// <summary>
    /// TCP server base on IntelliCom.
    /// </summary>
    public class IntelliServer : IDisposable
    {
        /// <summary>
        /// Local server endpoint.
        /// </summary>
        public IPEndPoint Endpoint { get; private set; }
        /// <summary>
        /// Channel timeouts at all levels.
        /// </summary>
        public ChannelTimeouts ChannelTimeouts => _timeouts;

        /// <summary>
        /// This same instance is passed to every new channel handler.
        /// </summary>
        private readonly ChannelTimeouts _timeouts = new ChannelTimeouts();

        /// <summary>
        /// All channels.
        /// </summary>
        protected ConcurrentDictionary<int, ChannelHandler> Channels = new ConcurrentDictionary<int, ChannelHandler>();
        /// <summary>
        /// Message serializer.
        /// </summary>
        protected readonly MessageSerializer Serializer;

        /// <summary>
        /// Number of currently active channels.
        /// </summary>
        public int ChannelCount => Channels.Count;

        /// <summary>
        /// Gets whether this server is actively listening for connections.
        /// </summary>
        public bool IsListening => _socket != null;

        /// <summary>
        /// Called when a channel initiates a connection.
        /// </summary>
        public event EventHandler<IChannel> ChannelConnected;
        /// <summary>
        /// Called when a channel loses connection to the server.
        /// </summary>
        public event EventHandler<IChannel> ChannelDisconnected;

        /// <summary>
        /// This is null whenever the server is not listening. IsListening and the accept loop
        /// depend on that.
        /// </summary>
        private TcpListener _socket;
        private bool _disposed;
        private readonly object _channelsLock = new object();

        /// <summary>
        /// Create new TCP server.
        /// </summary>
        /// <param name="serializer">Serializer to use.</param>
        public IntelliServer(MessageSerializer serializer)
        {
            Serializer = serializer;
        }

        /// <summary>
        /// Destroys the server component.
        /// </summary>
        /// <param name="disposing">True if user code has requested disposing.</param>
        protected virtual void Dispose(bool disposing)
        {
            // Stop runs at most once, and only on explicit disposal.
            if (!_disposed)
            {
                if (disposing)
                {
                    Stop();
                }
            }

            _disposed = true;
        }

        /// <summary>
        /// Destructing this instance.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Get channel of given ID.
        /// </summary>
        /// <param name="channelId"></param>
        /// <returns></returns>
        public ChannelHandler GetChannel(int channelId)
        {
            // A missing ID logs a warning and returns null. The single-channel send and command
            // methods pass that null on to ChannelHelper.
            if (!Channels.TryGetValue(channelId, out var channel))
            {
                Logger.LogWarning($"Channel: {channelId} not in list.");
            }

            return channel;
        }

        /// <summary>
        /// Returns all channels as a list.
        /// </summary>
        /// <returns></returns>
        public List<IChannel> GetChannels()
        {
            // This is a snapshot, so later changes to Channels do not appear in the list.
            return Channels.Values.Cast<IChannel>().ToList();
        }

        /// <summary>
        /// Gets whether channel exists and is connected.
        /// </summary>
        /// <param name="channelId"></param>
        /// <returns></returns>
        public bool IsChannelConnected(int channelId)
        {
            // Connected here only means registered in Channels. A false result also logs a
            // warning.
            return GetChannel(channelId) != null;
        }

        /// <summary>
        /// Starts the TCP server using given IP address and port.
        /// </summary>
        /// <param name="address"></param>
        /// <param name="port"></param>
        public void Start(IPAddress address, int port)
        {
            Start(new IPEndPoint(address, port));
        }

        /// <summary>
        /// Starts the TCP server using given Endpoint.
        /// </summary>
        /// <param name="endpoint"></param>
        public void Start(IPEndPoint endpoint)
        {
            // A second Start while listening keeps the existing listener and endpoint.
            if (_socket != null)
            {
                Logger.LogError("Server already running.", false);
                return;
            }

            // Only the port is logged, not the address.
            Logger.LogMessage($"Listening for incoming connections on {endpoint.Port}.");
            Endpoint = endpoint;
            _socket = new TcpListener(endpoint);

            try
            {
                _socket.Start();
                // The accept loop runs in the background without being awaited. Start returns as
                // soon as the listener is started.
                StartAsync().ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                Logger.LogException(ex, true, "Cannot start server", false, true);
                // Clearing the listener keeps IsListening false and allows Start to be called
                // again.
                _socket = null;
                throw;
            }
        }

        /// <summary>
        /// Stops the server.
        /// </summary>
        public virtual void Stop()
        {
            Logger.LogInfo("Stopping listening socket.", null);
            // This is valid when never started: channels are still closed and calling it again is
            // harmless.
            _socket?.Stop();
            _socket = null;

            CloseAll();
        }

        /// <summary>
        /// Closes a channel.
        /// </summary>
        /// <param name="channelId"></param>
        public void Close(int channelId)
        {
            Logger.LogInfo($"Closing IntelliCom channel: {channelId}", null);
            // Only the caller whose TryRemove succeeds closes the channel, so repeated or
            // concurrent calls for one ID close it once.
            if (Channels.TryRemove(channelId, out var channel))
            {
                CloseChannel(channel);
            }
        }

        /// <summary>
        /// Closes all channels.
        /// </summary>
        public void CloseAll()
        {
            Logger.LogInfo("Closing all IntelliCom channels", null);
            // Channels is swapped for an empty dictionary before any channel is closed. A
            // Close(id) reached while closing, for example through OnChannelClosed, then finds
            // nothing to remove and does not close a channel a second time. Clients accepted
            // meanwhile go into the new dictionary and stay open.
            ConcurrentDictionary<int, ChannelHandler> tmp;
            lock (_channelsLock)
            {
                tmp = Channels;
                Channels = new ConcurrentDictionary<int, ChannelHandler>();
            }
            foreach (var channel in tmp.Values)
            {
                CloseChannel(channel);
            }

            // The old dictionary is cleared only after every channel in it has been closed.
            tmp.Clear();
        }

        /// <summary>
        /// Sends a command and waits for message to arrive (or returns null on timeout).
        /// </summary>
        /// <param name="channelId"></param>
        /// <param name="message"></param>
        /// <param name="timeoutMs"></param>
        /// <returns></returns>
        public Task<Message> CommandAsync(int channelId, Message message, int timeoutMs = 0)
        {
            return ChannelHelper.CommandAsync(GetChannel(channelId), message, timeoutMs);
        }

        /// <summary>
        /// Send a command and waits for a reply. Returns the result or null in case of timeout.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="channelId"></param>
        /// <param name="message"></param>
        /// <param name="timeoutMs"></param>
        /// <returns></returns>
        public Task<T> CommandReplyAsync<T>(int channelId, Message message, int timeoutMs = 0) where T : class
        {
            return ChannelHelper.CommandReplyAsync<T>(GetChannel(channelId), message, timeoutMs);

        }

        /// <summary>
        /// Sends a command and waits for a status reply. Returns the result or null in case of timeout.
        /// </summary>
        /// <param name="channelId"></param>
        /// <param name="message"></param>
        /// <param name="timeoutMs"></param>
        /// <returns></returns>
        public Task<CommunicationResult> CommandStatusAsync(int channelId, Message message, int timeoutMs = 0)
        {
            return ChannelHelper.CommandStatusAsync(GetChannel(channelId), message, timeoutMs);
        }

        /// <summary>
        /// Sends a message to given channel.
        /// </summary>
        /// <param name="channelId"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        public Task SendMessageAsync(int channelId, Message message)
        {
            return ChannelHelper.SendMessageAsync(GetChannel(channelId), message);
        }

        /// <summary>
        /// Sends a message to multiple channels.
        /// </summary>
        /// <param name="channelIds"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        public async Task SendMessageAsync(IEnumerable<int> channelIds, Message message)
        {
            var tasks = new List<Task>();
            foreach (var channelId in channelIds)
            {
                var handler = GetChannel(channelId);
                if (handler != null)
                {
                    // Each target channel gets its own message from CreateNextMessage instead of
                    // the same instance. Unknown IDs are skipped after GetChannel's warning. An
                    // empty list completes at once.
                    tasks.Add(ChannelHelper.SendMessageAsync(handler, Message.CreateNextMessage(message)));
                }
            }
            await Task.WhenAll(tasks);
        }
        /// <summary>
        /// Sends a message to given channel.
        /// </summary>
        /// <param name="channel"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        public Task SendMessageAsync(IChannel channel, Message message)
        {
            return ChannelHelper.SendMessageAsync(channel, message);
        }

        /// <summary>
        /// Log counters and reset.
        /// </summary>
        /// <param name="channelId"></param>
        public void LogCountersAndReset(int channelId)
        {
            // For an unknown channel, nothing is logged beyond GetChannel's warning.
            var counters = GetChannel(channelId)?.Counters;
            if (counters != null)
            {
                Logger.LogMessage($"Channel: {channelId}\r\nSent [Commands={counters.Sent.CommandCount}, Events={counters.Sent.EventCount}, Replies={counters.Sent.ReplyCount}],\r\nReceived [Commands={counters.Received.CommandCount}, Events={counters.Received.EventCount}, Replies={counters.Received.ReplyCount}]");
                // Resetting after logging makes the next log show only traffic since this one.
                counters.Reset();
            }
        }

        /// <summary>
        /// Try send a message.
        /// </summary>
        /// <param name="channelId"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        public Task<StatusCode> TrySendMessageAsync(int channelId, Message message)
        {
            return ChannelHelper.TrySendMessageAsync(GetChannel(channelId), message);
        }

        /// <summary>
        /// Try send a message.
        /// </summary>
        /// <param name="channel"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        public Task<StatusCode> TrySendMessageAsync(IChannel channel, Message message)
        {
            return ChannelHelper.TrySendMessageAsync(channel, message);
        }

        /// <summary>
        /// Called when server receives a message.
        /// </summary>
        /// <param name="channel"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        protected virtual Task OnEvent(IChannel channel, Message message)
        {
            Logger.LogWarning("Problem finding listener for event:" + message.Header);
            return Task.FromResult(0);
        }

        /// <summary>
        /// Called when server receives a command.
        /// </summary>
        /// <param name="channel"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        protected virtual Task<Message> OnCommand(IChannel channel, Message message)
        {
            // Pings are answered with Ok here. An override that never falls back to this method
            // must answer pings itself.
            if(message.Header.Name == Message.PingCommand)
            {
                return Task.FromResult(Message.CreateReply(message.Header, StatusCode.Ok));
            }
            Logger.LogWarning("Problem finding listener for command:" + message.Header);
            // Unknown commands still get a NotImplemented reply rather than none.
            return Task.FromResult(Message.CreateReply(message.Header,
                new CommunicationResult(StatusCode.NotImplemented, "Problem finding listener for command.")));

        }

        private async Task StartAsync()
        {
            // The loop ends once Stop has cleared _socket. This is checked only between accepts.
            while (_socket != null)
            {
                try
                {
                    var client = await _socket.AcceptTcpClientAsync().ConfigureAwait(false);
                    NewClient(client);
                }
                catch (Exception ex)
                {
                    if (_socket != null)
                    {
                        Logger.LogException(ex, true, "Exception accepting client", false, true);
                    }
                }
            }

            Logger.LogInfo("IntelliCom server stopped listening for new incoming connections.", null);
        }

        private void NewClient(TcpClient stream)
        {
            var transport = new TcpTransport(stream);
            var channel = new ChannelHandler(ChannelHelper.GetNextChannelId(), transport.GetRemoteEndpoint(), Serializer,
                ChannelTimeouts);

            Logger.LogMessage($"Client {stream.Client.RemoteEndPoint} open as channel ID {channel.Id}");
            // The channel is registered before its handlers are attached. Replies are sent by
            // channel ID through GetChannel, so an unregistered channel could not be answered.
            lock (_channelsLock)
            {
                Channels.TryAdd(channel.Id, channel);
            }

            channel.OnClose += OnChannelClosed;
            channel.OnCommand += OnChannelCommand;
            channel.OnEvent += OnChannelEvent;
            // Handlers are attached before the transport is handed to the channel, so messages
            // read once it is connected already have a subscriber.
            channel.TransportConnected(transport);
            ChannelConnected?.Invoke(this, channel);
        }

        private async void OnChannelEvent(object sender, MessageEventArgs args)
        {
            try
            {
                await OnEvent(args.Channel, args.Message).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                Logger.LogException(ex, true, "Exception processing event", false, true);
            }
        }

        /// <summary>
        /// This is async void, so every exception from OnCommand must be caught here. One escaping
        /// would be rethrown on the thread pool with no caller to observe it.
        /// </summary>
        private async void OnChannelCommand(object sender, MessageEventArgs args)
        {
            Message reply;
            try
            {
                reply = await OnCommand(args.Channel, args.Message).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                Logger.LogException(ex, true, "Exception processing command", false, true);
                // Only the exception type name goes back to the sender. The full exception is only
                // logged.
                reply = Message.CreateReply(args.Message.Header,
                    new CommunicationResult(StatusCode.InternalServerError, ex.GetType().Name));
            }

            // A null reply from OnCommand is still answered, with ServiceUnavailable, so the
            // sender gets a reply.
            if (reply == null)
            {
                reply = Message.CreateReply(args.Message.Header, new CommunicationResult(StatusCode.ServiceUnavailable,
                    "No validator handled this request - or server restarted."));
            }

            // A reply without a header is never sent.
            if (reply.Header != null)
            {
                if (!reply.Header.IsStatusOk())
                {
                    Logger.LogMessage($"Reply status is not OK: {reply.Header}");
                }
                
                //send response asynchronously so it won't get blocked by other handling operations and not wait for its delivery.
                ThreadPool.QueueUserWorkItem(f =>
                {
                    try
                    {
                        // The reply is looked up by channel ID when sent, so a channel closed
                        // meanwhile is found missing.
                        SendMessageAsync(args.Channel.Id, reply).ConfigureAwait(false);
                    }
                    catch
                    {
                        //in case we're sending to disconnected channel - don't make a mess of it.
                    }
                });
                
            }
        }

        private void OnChannelClosed(object sender, IChannel channel)
        {
            // Counters are logged before Close because Close removes the channel from Channels.
            // After that, GetChannel returns null and nothing would be logged.
            LogCountersAndReset(channel.Id);
            Logger.LogInfo($"Channel ({channel.Id}) closed.",null);
            // just remove it before it will try to send command (blocking and waiting for result!)
            Close(channel.Id);
        }

        private void CloseChannel(ChannelHandler channel)
        {
            Logger.LogInfo($"Channel ({channel.Id}) closed.",null);
            channel.Close();
            // ChannelDisconnected is raised after Close, both for a single channel and for
            // CloseAll.
            ChannelDisconnected?.Invoke(this, channel);

            // Handlers are detached only after Close and ChannelDisconnected have run.
            channel.OnClose -= OnChannelClosed;
            channel.OnCommand -= OnChannelCommand;
            channel.OnEvent -= OnChannelEvent;
        }
    }
}
