using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Serialization;
using BriraRex.IntelliCom;
using BriraRex.IntelliCom.Channel;
using BriraRex.IntelliCom.Messaging;
using CaldeRia.App.Shared.Account;
using CaldeRia.App.Shared.Application.Config;
using CaldeRia.App.Shared.Application.Security;
using CaldeRia.App.Shared.CollectionManagers;
using CaldeRia.App.Shared.Settings;
using CaldeRia.Infrastructure.Components;
using CaldeRia.Infrastructure.Components.Currency;
using CaldeRia.Infrastructure.Contracts.Audit;
using CaldeRia.Infrastructure.Contracts.Messages;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Dtos;
using CaldeRia.Infrastructure.Dtos.ClientServices;
using CaldeRia.Infrastructure.Entities;
using CaldeRia.Infrastructure.Shared.Security;
using CaldeRia.ResourceAccess.Data.Audit;
using GARVARO.Infrastructure;
using GARVARO.Infrastructure.Utils;
using static CaldeRia.Infrastructure.Constants.IntelliComMinerConstants;

namespace CaldeRia.App.Shared.ClientServer.Server
{
    /// <summary>
    /// The program in server mode: clients sign in with a user account (its API key is the
    /// password), read the configuration their user group may see and send changes, which go through
    /// ConfigCS and are audited under the signed-in user.
    /// </summary>
    public sealed class DistributedService : IntelliServer, IDistributedService
    {
        /// <summary> The port the server listens on when the start names none. </summary>
        public const int DefaultPort = 9650;

        /// <summary> The start's switch naming the port, such as /serverport=9650. </summary>
        public const string PortSwitch = "/serverport=";

        private readonly XmlSerializer configSerializer;

        /// <param name="configTypes">The types the configuration file is written with beside its own.</param>
        public DistributedService(Type[] configTypes) : base(new MessageSerializer())
        {
            configSerializer = new XmlSerializer(typeof(ConfigData), configTypes);
        }

        public Task SendGeneralMessageAsync(MessageBase message)
        {
            return Task.WhenAll(GetChannels().Where(c => c.Context is AuthContext)
                .Select(c => c.TrySendMessageAsync(Message.CreateEvent(DistributedServiceEvents.GeneralMessage, new GeneralMessageDto { Message = message }))));
        }

        protected override Task<Message> OnCommand(IChannel channel, Message message)
        {
            var header = message.Header;
            if (header.Name == DistributedClientCommands.ConnectService)
            {
                return Task.FromResult(ConnectService(channel, message));
            }

            var auth = channel.Context as AuthContext;
            if (auth == null)
            {
                return Task.FromResult(Message.CreateReply(header, new CommunicationResult(StatusCode.Unauthorized, "ConnectService first")));
            }

            switch (header.Name)
            {
                case DistributedClientCommands.GetConfig:
                    return Task.FromResult(Message.CreateReply(header, (object)new UpdateItemDto { Type = nameof(ConfigData), Data = GetConfig(auth.UserGroup) }));
                case DistributedClientCommands.UpdateItem:
                    return UpdateItem(header, message.GetContent<UpdateItemDto>(), auth);
                case DistributedClientCommands.UpdateCoin:
                    return UpdateCoin(header, message.GetContent<UpdateItemDto>(), auth);
            }
            return base.OnCommand(channel, message);
        }

        private static Message ConnectService(IChannel channel, Message message)
        {
            var authentication = message.GetContent<Authentication>();
            channel.Context = null;
            var account = ObjectContainer.Get<IUserAccountCM>().GetEnabledByUsername(authentication?.User);
            var result = account == null ? UserAuthResult.InvalidUser
                : string.IsNullOrEmpty(account.ApiKey) || account.ApiKey != authentication.Password ? UserAuthResult.InvalidPassword
                : UserAuthResult.Success;
            var group = account == null ? null : ObjectContainer.Get<IUserGroupCM>().GetById(account.UserGroupID);
            if (result == UserAuthResult.Success && group == null)
            {
                result = UserAuthResult.RequireMorePrivileges;
            }
            if (result != UserAuthResult.Success)
            {
                Logger.LogWarning("ConnectService from " + channel.RemoteEndPoint + ": " + result);
                return Message.CreateReply(message.Header, new CommunicationResult(StatusCode.Unauthorized, result.ToString()));
            }

            var auth = new AuthContext(new AuthScope { UserAccount = account, UserGroup = group }, DateTime.UtcNow);
            channel.Context = auth;
            Logger.LogMessage("ConnectService from " + channel.RemoteEndPoint + ": " + account.Username + " signed in");
            return Message.CreateReply(message.Header, (object)new AuthResultDto { CurrentVersion = AssemblyHelper.GetVersionString() });
        }

        /// <summary> The configuration as its file holds it, with the miners and pools the user group may see. </summary>
        private string GetConfig(UserGroup userGroup)
        {
            var copy = (ConfigData)configSerializer.Deserialize(new StringReader(ToXml(PersistentConfig<ConfigData>.Data)));
            copy.MinerSettings = ObjectContainer.Get<ISecurityManager>().FilterMinerSettings(copy.MinerSettings, userGroup);
            return ToXml(copy);
        }

        private string ToXml(ConfigData config)
        {
            var writer = new StringWriter();
            configSerializer.Serialize(writer, config);
            return writer.ToString();
        }

        /// <summary> A miner changed by a client; the user group needs the miner configuration right for it (adding one, the right to add). </summary>
        private static async Task<Message> UpdateItem(MessageHeader header, UpdateItemDto dto, AuthContext auth)
        {
            if (dto?.Type == nameof(ExternalMiner))
            {
                return await SaveMiner(header, dto, XmlHelper.DeserializeFromString<ExternalMiner>(dto.Data), ObjectContainer.Get<IExternalMinerCM>(), auth).ConfigureAwait(false);
            }
            if (dto?.Type == nameof(ManagedMiner))
            {
                return await SaveMiner(header, dto, XmlHelper.DeserializeFromString<ManagedMiner>(dto.Data), ObjectContainer.Get<IManagedMinerCM>(), auth).ConfigureAwait(false);
            }
            return Message.CreateReply(header, new CommunicationResult(StatusCode.NotImplemented, dto?.Type));
        }

        private static async Task<Message> SaveMiner<T>(MessageHeader header, UpdateItemDto dto, T miner, ICollectionManager<T> miners, AuthContext auth)
            where T : MinerBase, IConfigurable<T>
        {
            var security = ObjectContainer.Get<ISecurityManager>();
            bool exists = miners.GetById(miner.ID) != null;
            if (exists ? !security.HasAccess(SecureFeatureType.MinerConfig, miner.ID, auth.UserGroup) : !security.HasAccess(SecureFeatureType.AddNewMiner, auth.UserGroup))
            {
                Logger.LogWarning(auth.AuditUser.Username + " may not change miner " + miner.ID);
                return Message.CreateReply(header, new CommunicationResult(StatusCode.Unauthorized, UserAuthResult.RequireMorePrivileges.ToString()));
            }
            if (!exists)
            {
                miner.ID = miners.GetNextID();
            }
            var audit = dto.AuditRecord ?? new AuditRecordDto { Category = AuditCategory.Miner, Action = exists ? AuditAction.Change : AuditAction.Add, MinerId = miner.ID };
            var saved = await new ConfigCS(null, false).SaveItemAsync(miner, miners, false, new AuditRecord(audit.Category, audit.Action, audit.MinerId, audit.Data), auth.AuditUser).ConfigureAwait(false);
            return Message.CreateReply(header, new CommunicationResult(saved == SaveResult.Ok ? StatusCode.Ok : StatusCode.Failure), new UpdateItemDto { Type = dto.Type, Data = XmlHelper.SerializeToString(typeof(T), miners.GetById(miner.ID), false, false) });
        }

        /// <summary> A coin changed by a client: coins are settings of the whole program, kept for administrators. </summary>
        private static async Task<Message> UpdateCoin(MessageHeader header, UpdateItemDto dto, AuthContext auth)
        {
            if (!ObjectContainer.Get<ISecurityManager>().IsAdminRequest(auth.UserGroup))
            {
                return Message.CreateReply(header, new CommunicationResult(StatusCode.Unauthorized, UserAuthResult.RequireMorePrivileges.ToString()));
            }
            var coin = XmlHelper.DeserializeFromString<CoinBase>(dto.Data);
            var saved = await new ConfigCS(null, false).SaveCoinAsync(coin, ObjectContainer.Get<ICoinStore>(), auth.AuditUser).ConfigureAwait(false);
            ObjectContainer.Get<Audit.IAuditManager>()?.AddAudit(new AuditRecord(AuditCategory.Settings, AuditAction.Change, 0, coin.ShortName), auth.AuditUser);
            return Message.CreateReply(header, saved == SaveResult.Ok ? StatusCode.Ok : StatusCode.Failure);
        }
    }
}
