using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using System.Xml.Serialization;
using BriraRex.IntelliCom.Channel;
using BriraRex.IntelliCom.Messaging;
using CaldeRia.App.Shared.Application.Config;
using CaldeRia.App.Shared.Application.Security;
using CaldeRia.App.Shared.ClientServer.DtoMappers;
using CaldeRia.App.Shared.CollectionManagers;
using CaldeRia.App.Shared.Settings;
using CaldeRia.Infrastructure.Components.Currency;
using CaldeRia.Infrastructure.Contracts.System;
using CaldeRia.Infrastructure.Dtos.ClientServices;
using CaldeRia.Infrastructure.Entities;
using CaldeRia.ResourceAccess.Data.Audit;
using GARVARO.Infrastructure;
using GARVARO.Infrastructure.Utils;
using static CaldeRia.Infrastructure.Constants.IntelliComMinerConstants;

namespace CaldeRia.App.Shared.ClientServer.Client
{
    /// <summary>
    /// The client's link to the server over IntelliCom: one channel, signed in with a user account;
    /// the configuration read from the server replaces this program's, and changes go to the server.
    /// Values the protocol has no contract for (the configuration, change sets, coins) travel as XML
    /// in an UpdateItemDto.
    /// </summary>
    public sealed class IntelliComDistributedClient : IDistributedClient
    {
        private readonly XmlSerializer configSerializer;
        private readonly Type[] configTypes;
        private ChannelHandler channel;
        private string lastEndpoint;

        /// <param name="configTypes">The types the configuration file is written with beside its own.</param>
        public IntelliComDistributedClient(Type[] configTypes)
        {
            configSerializer = new XmlSerializer(typeof(ConfigData), configTypes);
            this.configTypes = configTypes;
        }

        /// <summary>
        /// A change set as XML; its audit record, which has no constructor XML can use, travels in
        /// the UpdateItemDto beside it.
        /// </summary>
        public static XmlSerializer CreateChangeSetSerializer(Type type, Type[] configTypes)
        {
            var overrides = new XmlAttributeOverrides();
            overrides.Add(type, nameof(ConfigDataDto.AuditRecord), new XmlAttributes { XmlIgnore = true });
            return new XmlSerializer(type, overrides, configTypes, null, null);
        }

        public ChannelTimeouts ChannelTimeouts { get; } = new ChannelTimeouts();

        public ConnectionState ConnectionState { get; private set; }

        public event EventHandler<ConnectionState> ConnectionStateChanged;

        public event EventHandler<AuthResultDto> AutoAuthFailed;

        public async Task<StatusCode> Connect(IPAddress address, int port, TimeSpan reconnectTime = default)
        {
            Disconnect();
            lastEndpoint = address + ":" + port;
            SetState(ConnectionState.Connecting);
            try
            {
                var connected = new ChannelHandler(ChannelHelper.GetNextChannelId(), lastEndpoint, new MessageSerializer(), ChannelTimeouts);
                // The server pings a channel it has heard nothing from for a while and closes it when the ping goes unanswered.
                connected.OnCommand += (s, e) =>
                {
                    if (e.Message.Header.Name == Message.PingCommand)
                        _ = e.Channel.TrySendMessageAsync(Message.CreateReply(e.Message.Header, StatusCode.Ok));
                };
                _ = connected.TransportConnected(await new TcpFactory(address, port).Connect().ConfigureAwait(false));
                connected.OnClose += (s, c) => SetState(ConnectionState.Disconnected);
                channel = connected;
                SetState(ConnectionState.Connected);
                return StatusCode.Ok;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex, true, "Connect to server " + lastEndpoint);
                SetState(ConnectionState.Disconnected);
                return StatusCode.ServiceUnavailable;
            }
        }

        /// <summary> Connects to the server named "host:port" (the default port when it names none). </summary>
        public async Task<StatusCode> Connect(string server)
        {
            IPAddress address;
            try
            {
                address = (await Dns.GetHostAddressesAsync(NetHelper.RemovePortPart(server)).ConfigureAwait(false)).First(a => a.AddressFamily == AddressFamily.InterNetwork);
            }
            catch (Exception ex)
            {
                Logger.LogException(ex, true, "Connect to server " + server);
                return StatusCode.ServiceUnavailable;
            }
            int port = NetHelper.GetPortPart(server);
            return await Connect(address, port > 0 ? port : Server.DistributedService.DefaultPort).ConfigureAwait(false);
        }

        private void SetState(ConnectionState state)
        {
            ConnectionState = state;
            ConnectionStateChanged?.Invoke(this, state);
        }

        /// <summary> A refused sign-in comes back with the reason the server gave. </summary>
        public async Task<AuthResultDto> ConnectService(string user, string password, ServiceStatus serviceStatus)
        {
            var reply = await Command(DistributedClientCommands.ConnectService, new Authentication { User = user, Password = password }).ConfigureAwait(false);
            if (reply == null)
            {
                return new AuthResultDto { AuthResult = UserAuthResult.ConnectFailure };
            }
            var result = reply.Header.IsStatusOk() ? reply.GetContent<AuthResultDto>() ?? new AuthResultDto() : new AuthResultDto();
            UserAuthResult authResult;
            result.AuthResult = reply.Header.IsStatusOk() ? UserAuthResult.Success
                : reply.Header.Result.StatusCode == StatusCode.Unauthorized && Enum.TryParse(reply.Header.Result.Description, out authResult) ? authResult
                : UserAuthResult.ConnectFailure;
            return result;
        }

        public void Disconnect()
        {
            var closing = channel;
            channel = null;
            closing?.Close();
        }

        public string GetLastEndpoint()
        {
            return lastEndpoint;
        }

        public async Task<StatusCode> UpgradeService(string user, string password)
        {
            return Status(await Command(DistributedClientCommands.UpgradeService, new Authentication { User = user, Password = password }).ConfigureAwait(false));
        }

        /// <summary>
        /// The server's configuration becomes this program's: its settings, and the items of the
        /// collection managers the screens read.
        /// </summary>
        public async Task<bool> GetConfig()
        {
            var reply = await Command(DistributedClientCommands.GetConfig).ConfigureAwait(false);
            string xml = reply != null && reply.Header.IsStatusOk() ? reply.GetContent<UpdateItemDto>()?.Data : null;
            if (string.IsNullOrEmpty(xml))
            {
                return false;
            }

            var config = (ConfigData)configSerializer.Deserialize(new StringReader(xml));
            PersistentConfig<ConfigData>.Data = config;
            ObjectContainer.AddSingleton(config, false);
            AMClient.Data?.UpdateConfigData(config);
            var settings = config.MinerSettings;
            ObjectContainer.Get<IHostCM>().UpdateCollection(settings.HostList);
            ObjectContainer.Get<IMinerGroupCM>().UpdateCollection(config.MinerGroupList);
            ObjectContainer.Get<ISinglePoolCM>().UpdateCollection(settings.SinglePoolList);
            ObjectContainer.Get<IExternalMinerCM>().UpdateCollection(settings.ExternalMinerList);
            ObjectContainer.Get<IManagedMinerCM>().UpdateCollection(settings.ManagedMinerList);
            ObjectContainer.Get<IUserCoinCM>().UpdateCollection(config.UserCoinList);
            PersistentConfig<ConfigData>.TriggerChangeHint();
            return true;
        }

        public async Task<StatusCode> UpdateConfig(ConfigDataDto config)
        {
            return Status(await Command(DistributedClientCommands.UpdateConfig, ChangeSet(typeof(ConfigDataDto), config, config.AuditRecord)).ConfigureAwait(false));
        }

        /// <summary> The server's copy of the saved item comes back in the DTO's Data. </summary>
        public async Task<StatusCode> UpdateItem(UpdateItemDto update)
        {
            var reply = await Command(DistributedClientCommands.UpdateItem, update).ConfigureAwait(false);
            if (reply != null && reply.Header.IsStatusOk())
            {
                update.Data = reply.GetContent<UpdateItemDto>()?.Data;
            }
            return Status(reply);
        }

        public async Task<StatusCode> UpdateCoin(CoinBase update)
        {
            return Status(await Command(DistributedClientCommands.UpdateCoin, Xml(update.GetType().Name, typeof(CoinBase), update)).ConfigureAwait(false));
        }

        public async Task<StatusCode> UpdatePoolCoin(DefinePoolCoinDto dto)
        {
            return Status(await Command(DistributedClientCommands.UpdatePoolCoin, dto).ConfigureAwait(false));
        }

        public async Task<StatusCode> UpdateMiner(ConfigMinerDto config)
        {
            return Status(await Command(DistributedClientCommands.UpdateMiner, ChangeSet(typeof(ConfigMinerDto), config, config.AuditRecord)).ConfigureAwait(false));
        }

        public async Task<StatusCode> UpdateMinerSortOrder(SortOrderDto sortOrder)
        {
            return Status(await Command(DistributedClientCommands.UpdateMinerSortOrder, sortOrder).ConfigureAwait(false));
        }

        public async Task<ServiceLog> GetLog()
        {
            var reply = await Command(DistributedClientCommands.GetLog).ConfigureAwait(false);
            return reply != null && reply.Header.IsStatusOk() ? reply.GetContent<ServiceLog>() : null;
        }

        /// <summary> Sends a message to the server without waiting for its answer. </summary>
        public Task SendMessageAsync(Message message)
        {
            var current = channel;
            return current == null ? Task.FromResult(0) : current.TrySendMessageAsync(message);
        }

        private static UpdateItemDto Xml(string name, Type type, object value)
        {
            return new UpdateItemDto { Type = name, Data = XmlHelper.SerializeToString(type, value, false, false) };
        }

        private UpdateItemDto ChangeSet(Type type, object value, AuditRecord auditRecord)
        {
            var writer = new StringWriter();
            CreateChangeSetSerializer(type, configTypes).Serialize(writer, value);
            return new UpdateItemDto { Type = type.Name, AuditRecord = AuditDtoMapper.Create(auditRecord), Data = writer.ToString() };
        }

        /// <summary> The server's reply, or null when there is no connection. </summary>
        private Task<Message> Command(string name, object content = null)
        {
            var current = channel;
            return current == null ? Task.FromResult<Message>(null) : current.CommandAsync(Message.CreateCommand(name, content));
        }

        private static StatusCode Status(Message reply)
        {
            return reply?.Header.Result?.StatusCode ?? StatusCode.ServiceUnavailable;
        }
    }
}
