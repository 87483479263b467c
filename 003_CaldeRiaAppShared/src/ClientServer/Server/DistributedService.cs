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
using CaldeRia.App.Shared.ClientServer.Client;
using CaldeRia.App.Shared.ClientServer.Interfaces;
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
        private readonly Type[] configTypes;

        /// <param name="configTypes">The types the configuration file is written with beside its own.</param>
        public DistributedService(Type[] configTypes) : base(new MessageSerializer())
        {
            configSerializer = new XmlSerializer(typeof(ConfigData), configTypes);
            this.configTypes = configTypes;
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
                case DistributedClientCommands.UpdateConfig:
                    return UpdateConfig(header, message.GetContent<UpdateItemDto>(), auth);
                case DistributedClientCommands.UpdateMiner:
                    return UpdateMiner(header, message.GetContent<UpdateItemDto>(), auth);
                case DistributedClientCommands.Upgrade:
                    return Task.Run(() => Upgrade(header, message.GetContent<ListIdentityDto>(), auth));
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

        /// <summary> The configuration as its file holds it, with the miners and pools the user group may see; other than to administrators, without the accounts' keys. </summary>
        private string GetConfig(UserGroup userGroup)
        {
            var copy = (ConfigData)configSerializer.Deserialize(new StringReader(ToXml(PersistentConfig<ConfigData>.Data)));
            var security = ObjectContainer.Get<ISecurityManager>();
            copy.MinerSettings = security.FilterMinerSettings(copy.MinerSettings, userGroup);
            if (!security.IsAdminRequest(userGroup))
            {
                // The accounts' API keys are their passwords here.
                copy.SecuritySettings.UserAccountList.ForEach(a => a.ApiKey = null);
            }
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

        private T ReadChangeSet<T>(UpdateItemDto dto)
        {
            return (T)IntelliComDistributedClient.CreateChangeSetSerializer(typeof(T), configTypes).Deserialize(new StringReader(dto.Data));
        }

        private static AuditRecord ToRecord(AuditRecordDto audit)
        {
            return audit == null ? null : new AuditRecord(audit.Category, audit.Action, audit.MinerId, audit.Data);
        }

        private static Message Reply(MessageHeader header, SaveResult saved)
        {
            return Message.CreateReply(header, saved == SaveResult.Ok ? StatusCode.Ok : StatusCode.Failure);
        }

        /// <summary> A change set of the settings: they are the whole program's, kept for administrators. </summary>
        private async Task<Message> UpdateConfig(MessageHeader header, UpdateItemDto dto, AuthContext auth)
        {
            if (!ObjectContainer.Get<ISecurityManager>().IsAdminRequest(auth.UserGroup))
            {
                return Message.CreateReply(header, new CommunicationResult(StatusCode.Unauthorized, UserAuthResult.RequireMorePrivileges.ToString()));
            }
            var changes = ReadChangeSet<ConfigDataDto>(dto);
            return Reply(header, await new ConfigCS(changes, false).SaveAsync(ToRecord(dto.AuditRecord), auth.AuditUser, changes.ForceSave).ConfigureAwait(false));
        }

        /// <summary>
        /// A change set of miners, pools, hosts and clocking: each miner changed or removed needs the
        /// miner configuration right for it, each added the right to add; the rest is for administrators.
        /// </summary>
        private async Task<Message> UpdateMiner(MessageHeader header, UpdateItemDto dto, AuthContext auth)
        {
            var changes = ReadChangeSet<ConfigMinerDto>(dto);
            if (!MayChange(changes, auth.UserGroup))
            {
                return Message.CreateReply(header, new CommunicationResult(StatusCode.Unauthorized, UserAuthResult.RequireMorePrivileges.ToString()));
            }
            var set = new ConfigDataDto
            {
                ForceSave = changes.ForceSave, ManagedMinerList = changes.ManagedMinerList, ExternalMinerList = changes.ExternalMinerList, SinglePoolList = changes.SinglePoolList,
                GroupPoolList = changes.GroupPoolList, HostList = changes.HostList, ClockingProfileList = changes.ClockingProfileList, ClockingGroupList = changes.ClockingGroupList
            };
            return Reply(header, await new ConfigCS(set, false).SaveMinerAsync(ToRecord(dto.AuditRecord), auth.AuditUser, changes.ForceSave).ConfigureAwait(false));
        }

        private static bool MayChange(ConfigMinerDto changes, UserGroup group)
        {
            var security = ObjectContainer.Get<ISecurityManager>();
            if (security.IsAdminRequest(group))
            {
                return true;
            }
            if (changes.SinglePoolList != null || changes.GroupPoolList != null || changes.HostList != null || changes.ClockingProfileList != null || changes.ClockingGroupList != null)
            {
                return false;
            }
            var external = changes.ExternalMinerList ?? new CollectionUpdate<ExternalMiner>();
            var managed = changes.ManagedMinerList ?? new CollectionUpdate<ManagedMiner>();
            return external.Updated.Select(m => m.ID).Concat(managed.Updated.Select(m => m.ID)).Concat(external.Removed).Concat(managed.Removed)
                       .All(id => security.HasAccess(SecureFeatureType.MinerConfig, id, group))
                   && (external.Added.Count + managed.Added.Count == 0 || security.HasAccess(SecureFeatureType.AddNewMiner, group));
        }

        /// <summary> Hosts a client upgrades through HostCS: hosts are settings kept for administrators. </summary>
        private static Message Upgrade(MessageHeader header, ListIdentityDto hosts, AuthContext auth)
        {
            if (!ObjectContainer.Get<ISecurityManager>().IsAdminRequest(auth.UserGroup))
            {
                return Message.CreateReply(header, new CommunicationResult(StatusCode.Unauthorized, UserAuthResult.RequireMorePrivileges.ToString()));
            }
            var hostList = ObjectContainer.Get<IHostCM>();
            ObjectContainer.Get<IHostCS>().Upgrade(hosts.Ids.Select(hostList.GetById).Where(h => h != null).ToList(), auth.AuditUser);
            return Message.CreateReply(header, StatusCode.Ok);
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
