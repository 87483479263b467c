using System.Collections.Generic;
using System.Linq;
using CaldeRia.App.Shared.Account;
using CaldeRia.App.Shared.CollectionManagers;
using CaldeRia.App.Shared.Intelligence.Rules;
using CaldeRia.App.Shared.Notifications;
using CaldeRia.App.Shared.Rules;
using CaldeRia.App.Shared.Settings;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.MinerGroup;
using CaldeRia.Infrastructure.Shared.Mining;
using CaldeRia.Infrastructure.Shared.Security;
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
                var filter = new SecurityFilter(id => new SharedMinerGroup { Miner = Instance.MinerService.GetMiner(id) }, id => null);
                return filter.FilterNotifications(notifications.Cast<ISharedNotification>().ToList(), userGroup).Cast<Notification>().ToList();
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
