using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using BriraRex.IntelliCom.Channel;
using BriraRex.IntelliCom.Messaging;
using BriraRex.IntelliCom.Serialize;
using CaldeRia.App.Shared.Audit;
using CaldeRia.App.Shared.Mining;
using CaldeRia.App.Shared.NetworkScan;
using CaldeRia.Infrastructure.Contracts.Audit;
using CaldeRia.Infrastructure.Contracts.Commands;
using CaldeRia.Infrastructure.Contracts.Hosts;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.NetworkScan;
using CaldeRia.Infrastructure.Contracts.Settings;
using CaldeRia.Infrastructure.Contracts.Status;
using CaldeRia.Infrastructure.Contracts.System;
using CaldeRia.Infrastructure.Dtos;
using CaldeRia.Infrastructure.Entities;
using CaldeRia.Infrastructure.ProtoBuffer;
using CaldeRia.ResourceAccess.Data.Audit;
using GARVARO.Infrastructure;
using GARVARO.Infrastructure.Utils;
using static CaldeRia.Infrastructure.Constants.IntelliComMinerConstants;

namespace CaldeRia.App.Shared.Services.Facades
{
    /// <summary>
    /// Reaches the service of a host over IntelliCom: one channel per host, opened on first use and
    /// connected with the host's service password, then the miner commands, scans and tests as the
    /// service's command names. A host whose service cannot be reached or refuses the password gets
    /// nothing, and the call answers false (or null).
    /// </summary>
    public class MinerServiceFacade : IMinerServiceFacade
    {
        private readonly ConcurrentDictionary<string, ChannelHandler> channels = new ConcurrentDictionary<string, ChannelHandler>();
        private readonly MessageSerializer serializer = new MessageSerializer();
        private readonly System.Threading.SemaphoreSlim connecting = new System.Threading.SemaphoreSlim(1, 1);

        static MinerServiceFacade()
        {
            ProtoBufferSerializer.SetRuntimeTypeModel(ProtoBufInit.GetTypeModel());
        }

        private static string GetEndpoint(Host host)
        {
            string hostname = NetHelper.RemovePortPart(host.Hostname);
            int port = NetHelper.GetPortPart(host.Hostname);
            return hostname + ":" + (port > 0 ? port : ManagementConsts.PORT);
        }

        private static async Task<ChannelHandler> Open(string endpoint, MessageSerializer serializer)
        {
            string hostname = NetHelper.RemovePortPart(endpoint);
            IPAddress address;
            if (!IPAddress.TryParse(hostname, out address))
            {
                address = (await Dns.GetHostAddressesAsync(hostname).ConfigureAwait(false)).First(a => a.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork);
            }
            var channel = new ChannelHandler(ChannelHelper.GetNextChannelId(), endpoint, serializer, new ChannelTimeouts());
            // The service pings a channel it has heard nothing from for a while and closes it when the ping goes unanswered.
            channel.OnCommand += (s, e) =>
            {
                if (e.Message.Header.Name == Message.PingCommand)
                    _ = e.Channel.TrySendMessageAsync(Message.CreateReply(e.Message.Header, StatusCode.Ok));
            };
            _ = channel.TransportConnected(await new TcpFactory(address, NetHelper.GetPortPart(endpoint)).Connect().ConfigureAwait(false));
            return channel;
        }

        /// <summary>
        /// The connected channel of the host, or null when its service is unreachable or refuses the
        /// password.
        /// </summary>
        private async Task<ChannelHandler> GetChannel(Host host)
        {
            string endpoint = GetEndpoint(host);
            ChannelHandler channel;
            if (channels.TryGetValue(endpoint, out channel) && channel.Transport != null)
            {
                return channel;
            }

            // One connection a host: a caller that waited takes the channel the one before it opened.
            await connecting.WaitAsync().ConfigureAwait(false);
            try
            {
                if (channels.TryGetValue(endpoint, out channel) && channel.Transport != null)
                {
                    return channel;
                }
                channel = await Open(endpoint, serializer).ConfigureAwait(false);
                var status = await channel.CommandReplyAsync<ServiceStatus>(Message.CreateCommand(MinerCommands.ConnectService, new Authentication { Password = host.PlainPassword ?? string.Empty })).ConfigureAwait(false);
                host.ServiceStatus = status;
                if (status == null || status.State == ServiceState.AuthFailed)
                {
                    Logger.LogWarning("Service of " + endpoint + " refused the connection");
                    channel.Close();
                    return null;
                }
                channel.OnEvent += OnEvent;
                // A lost connection leaves the host's service unreachable until it connects again.
                channel.OnClose += (s, c) => host.ServiceStatus = new ServiceStatus(ServiceState.ServiceUnavailable);
                channels[endpoint] = channel;
                return channel;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex, true, "MinerServiceFacade " + endpoint);
                channel?.Close();
                return null;
            }
            finally
            {
                connecting.Release();
            }
        }

        /// <summary>
        /// The host whose service runs or watches the miner: its agent, a managed miner's host, else
        /// the local one.
        /// </summary>
        public static Host GetHost(MinerBase miner)
        {
            return miner.HasRemoteProxy ? miner.RemoteProxyHost : (miner as ManagedMiner)?.Host ?? Host.HostLocal;
        }

        /// <summary>
        /// A miner's status sent by the host goes into the miner of the same id; a batch result or
        /// a network scan result to the reporter of its request; a general message (benchmark, diagnostics, help, GPU report)
        /// to the application's service events; a miner's control state likewise.
        /// </summary>
        private static void OnEvent(object sender, MessageEventArgs args)
        {
            if (args.Message.Header.Name == MinerCallbackEvents.ReportBatchResult)
            {
                ObjectContainer.Get<IBatchReporter>()?.ReportBatchResult(args.Message.GetContent<ReportBatchResultDto>().BatchResult);
                return;
            }
            if (args.Message.Header.Name == MinerCallbackEvents.ReportNetworkScanResult)
            {
                ObjectContainer.Get<INetworkScanReporter>()?.ReportNetworkScanResult(args.Message.GetContent<NetworkScanResult>());
                return;
            }
            if (args.Message.Header.Name == MinerCallbackEvents.GeneralMessage)
            {
                ObjectContainer.Get<IServiceAdapterEvents>()?.GeneralMessage(args.Message.GetContent<GeneralMessageDto>().Message);
                return;
            }
            if (args.Message.Header.Name == MinerCallbackEvents.ControlStateChanged)
            {
                var state = args.Message.GetContent<ControlStateChangedDto>();
                ObjectContainer.Get<IServiceAdapterEvents>()?.ControlStateChanged(state.MinerId, state.MinerControlState, true);
                return;
            }
            if (args.Message.Header.Name != MinerCallbackEvents.UpdatedStatus)
            {
                return;
            }
            ObjectContainer.Get<IServiceAdapterEvents>()?.UpdatedStatus(args.Message.GetContent<StatusUpdate>());
        }

        /// <summary>
        /// The reply's content, or null when the host cannot be reached or does not answer.
        /// </summary>
        internal async Task<T> CommandReplyAsync<T>(Host host, string command, object content = null) where T : class
        {
            var channel = await GetChannel(host).ConfigureAwait(false);
            if (channel == null)
            {
                return null;
            }
            try
            {
                return await channel.CommandReplyAsync<T>(Message.CreateCommand(command, content)).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                Logger.LogException(ex, true, "MinerServiceFacade " + command);
                return null;
            }
        }

        internal async Task<bool> Send(Host host, string command, object content)
        {
            var channel = await GetChannel(host).ConfigureAwait(false);
            if (channel == null)
            {
                return false;
            }
            try
            {
                var reply = await channel.CommandAsync(Message.CreateCommand(command, content)).ConfigureAwait(false);
                return reply != null && reply.Header.IsStatusOk();
            }
            catch (Exception ex)
            {
                Logger.LogException(ex, true, "MinerServiceFacade " + command);
                return false;
            }
        }

        public bool AddMinerCommand(Host host, MinerCommand command)
        {
            return Task.Run(() => AddMinerCommandAsync(host, command)).Result;
        }

        public Task<bool> AddMinerCommandAsync(Host host, MinerCommand command)
        {
            return Send(host, MinerCommands.AddMinerCommand, command);
        }

        public Task<bool> BatchMinerCommandAsync(Host host, BatchMinerCommand command)
        {
            return Send(host, MinerCommands.BatchMinerCommand, command);
        }

        /// <summary>
        /// The host gets the miners it runs or watches (FilterForHost); a service that waited for its
        /// settings runs once it has them.
        /// </summary>
        public async Task<bool> UpdateSettingsAsync(Host host, MinerSettings settings)
        {
            bool sent = await Send(host, MinerCommands.UpdateSettings, settings.FilterForHost(host)).ConfigureAwait(false);
            if (sent && host.ServiceStatus?.State == ServiceState.WaitingSettings)
            {
                host.ServiceStatus.State = ServiceState.Running;
            }
            return sent;
        }

        public bool StartNetworkScan(Host host, NetworkScanStart scan)
        {
            return Task.Run(() => StartNetworkScanAsync(host, scan)).Result;
        }

        public Task<bool> StartNetworkScanAsync(Host host, NetworkScanStart scan)
        {
            return Send(host, MinerCommands.NetworkScanStart, scan);
        }

        public Task<bool> StopNetworkScanAsync(Host host, NetworkScanStop scan)
        {
            return Send(host, MinerCommands.NetworkScanStop, scan);
        }

        /// <summary>
        /// Connects on a channel of its own with the given password, so the host's kept channel is
        /// left as it is.
        /// </summary>
        public ServiceStatus TestService(Host host, string password)
        {
            return Task.Run(async () =>
            {
                ChannelHandler channel = null;
                try
                {
                    channel = await Open(GetEndpoint(host), new MessageSerializer()).ConfigureAwait(false);
                    return await channel.CommandReplyAsync<ServiceStatus>(Message.CreateCommand(MinerCommands.ConnectService, new Authentication { Password = password ?? string.Empty })).ConfigureAwait(false);
                }
                catch (Exception ex)
                {
                    Logger.LogException(ex, true, "TestService " + host.Hostname);
                    return new ServiceStatus(ServiceState.ServiceUnavailable);
                }
                finally
                {
                    channel?.Close();
                }
            }).Result;
        }

        public Task<TestExternalMinerResult> TestExternalMinerAsync(Host host, TestExternalMiner testMiner)
        {
            return CommandReplyAsync<TestExternalMinerResult>(host, MinerCommands.TestExternalMiner, testMiner);
        }

        /// <summary>
        /// Sends the command to the host that runs the miner (its remote proxy, a managed miner's host,
        /// else the local one) and records it for the user.
        /// </summary>
        public void RunMinerCommand(MinerBase miner, MinerCommand minerCommand, AuditUser user, bool useAsync = true)
        {
            Host host = GetHost(miner);
            minerCommand.MinerId = miner.ID;
            minerCommand.MinerType = miner.Type;

            // A command named as an audit action is recorded as that action.
            string name = minerCommand.MinerCommandType.ToString();
            AuditAction action = Enum.IsDefined(typeof(AuditAction), name) ? (AuditAction)Enum.Parse(typeof(AuditAction), name) : AuditAction.ExecuteRemoteCommand;
            ObjectContainer.Get<IAuditManager>()?.AddAudit(new AuditRecord(AuditCategory.Miner, action, miner.ID, name), user);

            if (useAsync)
            {
                AddMinerCommandAsync(host, minerCommand).FireAndForget(nameof(MinerServiceFacade));
            }
            else
            {
                AddMinerCommand(host, minerCommand);
            }
        }
    }
}
