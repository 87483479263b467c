using System.Collections.Generic;
using CaldeRia.App.Shared.Account;
using CaldeRia.App.Shared.Application.Security;
using CaldeRia.App.Shared.CollectionManagers;
using CaldeRia.App.Shared.Intelligence.Rules;
using CaldeRia.App.Shared.Mining;
using CaldeRia.App.Shared.StatusProcessing;
using CaldeRia.App.Shared.Notifications;
using CaldeRia.App.Shared.Rules;
using CaldeRia.App.Shared.Settings;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.MinerGroup;
using GARVARO.Infrastructure;

namespace CaldeRia.Components
{
    /// <summary> The services of the program as its own parts reach them through the app context. </summary>
    public partial class AppContext
    {
        public DesktopUser CurrentUser { get; } = new DesktopUser();

        public MinerLookup MinerService { get; } = new MinerLookup();

        public MinerGroupLookup MinerGroupService { get; } = new MinerGroupLookup();

        public UserGroupFilter UserGroupService { get; } = new UserGroupFilter();

        public EventTrigger EventTriggerService { get; } = new EventTrigger();

        private readonly SpeedHistory speedHistory = new SpeedHistory();

        // The dashboard reaches the program through these.

        internal static AppContext jya()
        {
            return current;
        }

        internal IShutdownToken jyd()
        {
            return shutdownToken;
        }

        /// <summary> Runs the method on the UI thread. </summary>
        internal void kdu(System.Action method)
        {
            SafeBeginInvoke(method);
        }

        /// <summary> Miners added, changed or removed. </summary>
        internal ChangeEvent jyr()
        {
            return new ChangeEvent(handler =>
            {
                ObjectContainer.Get<IExternalMinerCM>().Updated += handler;
                ObjectContainer.Get<IManagedMinerCM>().Updated += handler;
            });
        }

        /// <summary> Settings saved. </summary>
        internal ChangeEvent jyt()
        {
            return new ChangeEvent(handler => SettingsChanged += handler);
        }

        internal MinerEvents kan()
        {
            return new MinerEvents();
        }

        internal MinerEvents kbf()
        {
            return new MinerEvents();
        }

        internal MinerFilter jyn()
        {
            return new MinerFilter();
        }

        internal SpeedHistory kbx()
        {
            return speedHistory;
        }

        internal class ChangeEvent
        {
            private readonly System.Action<System.EventHandler> subscribe;

            public ChangeEvent(System.Action<System.EventHandler> subscribe)
            {
                this.subscribe = subscribe;
            }

            public void kfj(System.EventHandler handler)
            {
                subscribe(handler);
            }
        }

        /// <summary> The miners, and their events by miner id. </summary>
        internal class MinerEvents
        {
            /// <summary> A miner removed. </summary>
            public void kiw(System.EventHandler<int> handler)
            {
                ObjectContainer.Get<IExternalMinerCM>().ItemRemoved += handler;
                ObjectContainer.Get<IManagedMinerCM>().ItemRemoved += handler;
            }

            /// <summary> A miner's status updated, once a status feed runs. </summary>
            public void kiy(System.EventHandler<int> handler)
            {
                var statusProcessing = ObjectContainer.Get<IMinerStatusProcessing>();
                if (statusProcessing != null)
                    statusProcessing.StatusUpdated += handler;
            }

            /// <summary> A miner's control state updated, once a status feed runs. </summary>
            public void efj(System.EventHandler<int> handler)
            {
                var statusProcessing = ObjectContainer.Get<IMinerStatusProcessing>();
                if (statusProcessing != null)
                    statusProcessing.ControlStateUpdated += handler;
            }

            public List<MinerBase> kja()
            {
                return ObjectContainer.Get<IMinerCollection>().GetAllMiners();
            }
        }

        /// <summary> The miners a user group may see. </summary>
        internal class MinerFilter
        {
            public List<MinerBase> ioc(List<MinerBase> miners, UserGroup userGroup)
            {
                return ObjectContainer.Get<ISecurityManager>().FilterMiners(miners, userGroup);
            }
        }

        /// <summary> The user of this desktop; in client mode the server keeps the notifications. </summary>
        public class DesktopUser
        {
            public bool IfNotificationEnabled()
            {
                return !Instance.IsClient();
            }
        }

        public class MinerLookup
        {
            public MinerBase GetMiner(int minerId)
            {
                return (MinerBase)ObjectContainer.Get<IExternalMinerCM>()?.GetById(minerId) ?? ObjectContainer.Get<IManagedMinerCM>()?.GetById(minerId);
            }

            public List<MinerBase> GetMinerList()
            {
                var miners = new List<MinerBase>();
                miners.AddRange(ObjectContainer.Get<IExternalMinerCM>()?.GetAll() ?? new List<ExternalMiner>());
                miners.AddRange(ObjectContainer.Get<IManagedMinerCM>()?.GetAll() ?? new List<ManagedMiner>());
                return miners;
            }
        }

        public class MinerGroupLookup
        {
            public MinerGroup GetMinerGroup(int groupId)
            {
                return PersistentConfig<ConfigData>.Data.MinerGroupList.Find(g => g.ID == groupId);
            }
        }

        /// <summary> What a user group may see, through the shared security filter. </summary>
        public class UserGroupFilter
        {
            public List<Notification> FilterByUserGroup(List<Notification> notifications, UserGroup userGroup)
            {
                return ObjectContainer.Get<ISecurityManager>().FilterNotifications(notifications, userGroup);
            }
        }

        /// <summary> Hands events to the rule engine's event rules once it runs. </summary>
        public class EventTrigger
        {
            public void Trigger(EventTriggerType eventTriggerType, HashSet<int> minerIds)
            {
                ObjectContainer.Get<IRuleManager>()?.TriggerEventRules(eventTriggerType, minerIds);
            }
        }
    }
}
