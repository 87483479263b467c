using System.Collections.Generic;
using System.Linq;
using CaldeRia.App.Shared.Intelligence;
using CaldeRia.App.Shared.Notifications;
using CaldeRia.App.Shared.Rules;
using CaldeRia.App.Shared.Rules.RuleAction;
using CaldeRia.App.Shared.Settings;
using CaldeRia.Components.Intelligence.RuleTrigger;
using CaldeRia.Infrastructure.Cloud.MessageModels;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.Notifications;
using CaldeRia.App.Shared.Mining;
using GARVARO.Infrastructure;
using Xunit;
using static CaldeRia.Tests.Notify.NotificationJobTests;

namespace CaldeRia.Tests.Notify
{
    public class NotificationRuleTests
    {
        private static INotificationManager Notifications => ObjectContainer.Get<INotificationManager>();

        /// <summary> Ids go on above the highest one stored; past 2000 the oldest is dropped. </summary>
        [Fact]
        public void TheListKeepsTheNewest2000AndIdsRiseAboveTheStoredOnes()
        {
            string stored = "<NotificationList><Notification><ID>41</ID><Source>old</Source><Message>stored</Message></Notification></NotificationList>";
            WithProgram(string.Format(TwoMiners, stored), context =>
            {
                for (int i = 0; i < 2000; i++)
                    Notifications.Add(new Notification(NotificationType.Info, "count", "n" + i, false));

                var list = Notifications.GetList();
                Assert.Equal(2000, list.Count);
                Assert.Equal(42, list[0].ID);
                Assert.Equal("n1999", list[1999].Message);
                Assert.Equal(2041, list[1999].ID);
            });
        }

        /// <summary> A notify-once warning for two rigs adds one only for the rig that has none open. </summary>
        [Fact]
        public void NotifyOnceAddsOnlyForRigsWithoutAnOpenOne()
        {
            WithProgram(string.Format(TwoMiners, ""), context =>
            {
                var miners = ObjectContainer.Get<IMinerCollection>().GetAllMiners();
                Notifications.Add(new Notification(NotificationType.Warning, "offline", "down", true, miners[0]));
                Notifications.Add(new Notification(NotificationType.Warning, "offline", "down", true, TriggeredMiner.CreateTriggeredList(miners, false), true));
                Assert.Equal(new[] { 1, 2 }, Notifications.GetList().Select(n => n.MinerID));

                // All open: nothing is added; once acknowledged, the next one is.
                Notifications.Add(new Notification(NotificationType.Warning, "offline", "down", true, miners[0]));
                Assert.Equal(2, Notifications.GetList().Count);
                Notifications.AcknowledgeAll();
                Notifications.Add(new Notification(NotificationType.Warning, "offline", "down", true, miners[0]));
                Assert.Equal(3, Notifications.GetList().Count);
            });
        }

        /// <summary>
        /// Acknowledging or clearing an id that is not in the list changes nothing and fires no event
        /// rule; a mail with no cloud account set is refused, not sent.
        /// </summary>
        [Fact]
        public void AnUnknownIdOrAMissingCloudAccountChangesNothing()
        {
            WithProgram(string.Format(TwoMiners, ""), context =>
            {
                PersistentConfig<ConfigData>.Data.PredefinedRuleList.Clear();
                PersistentConfig<ConfigData>.Data.UserRuleList.Add(new UserRule
                {
                    Enabled = true,
                    ApplyAll = true,
                    TriggerList = new List<RuleTriggerBase> { new OnNotificationOperationTrigger() },
                    ActionList = new List<RuleActionBase> { new NotificationAction { NotificationType = NotificationType.Info, Message = "rule fired" } }
                });
                context.StartManagers();
                Notifications.Add(new Notification(NotificationType.Warning, "pool", "down", false));
                int id = Notifications.GetList()[0].ID;

                Notifications.Acknowledge(id + 1, null);
                Notifications.Clear(id + 1, null);
                var list = Notifications.GetList();
                Assert.False(Assert.Single(list).IsAcknowledged);

                Assert.False(context.CaldeRiaCloudService.SendMessageAsync(MessageType.Mail, "ops@example.org", "down", "pool", null, null).Result);
            });
        }
    }
}
