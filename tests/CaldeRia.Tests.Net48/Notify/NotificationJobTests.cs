using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using CaldeRia.App.Shared.Account;
using CaldeRia.App.Shared.Application;
using CaldeRia.App.Shared.Cloud;
using CaldeRia.App.Shared.Intelligence;
using CaldeRia.App.Shared.Notifications;
using CaldeRia.App.Shared.Rules;
using CaldeRia.App.Shared.Rules.RuleAction;
using CaldeRia.App.Shared.Rules.RuleTrigger;
using CaldeRia.App.Shared.Settings;
using CaldeRia.Components;
using CaldeRia.Components.Intelligence.RuleAction;
using CaldeRia.Components.Intelligence.RuleTrigger;
using CaldeRia.Infrastructure.Contracts.Notifications;
using CaldeRia.Infrastructure.Shared.Security;
using CaldeRia.Tests.Cloud;
using GARVARO.Infrastructure;
using Newtonsoft.Json.Linq;
using Xunit;
using static CaldeRia.Tests.TestTree;

namespace CaldeRia.Tests.Notify
{
    [Collection(CloudApiCollection.Name)]
    public class NotificationJobTests
    {
        private readonly CloudApiServer server;

        public NotificationJobTests(CloudApiServer server)
        {
            this.server = server;
        }

        internal const string TwoMiners =
            "<?xml version=\"1.0\" encoding=\"utf-8\"?><ConfigData><MinerSettings><ExternalMinerList>" +
            "<ExternalMiner><ID>1</ID><Description>Rig A</Description><Hostname>127.0.0.1</Hostname></ExternalMiner>" +
            "<ExternalMiner><ID>2</ID><Description>Rig B</Description><Hostname>127.0.0.2</Hostname></ExternalMiner>" +
            "</ExternalMinerList></MinerSettings><CollectionNextIdentifier><ExternalMinerId>3</ExternalMinerId></CollectionNextIdentifier>" +
            "<IgnoreRulesOnStartup>0</IgnoreRulesOnStartup>{0}</ConfigData>";

        /// <summary> The desktop started on the config text, with the main window Main gives it (the test project does not reference WinForms). </summary>
        internal static void WithProgram(string configText, Action<Components.AppContext> test)
        {
            string dir = Path.Combine(Path.GetTempPath(), "notify-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, Constants.ConfigFilename), configText);
            ObjectContainer.Reset();
            var context = Components.AppContext.Start(new StorageManager(dir, dir));
            typeof(Components.AppContext).GetProperty("MainForm").SetValue(context,
                Activator.CreateInstance(Type.GetType("System.Windows.Forms.Form, System.Windows.Forms, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089")));
            try
            {
                test(context);
            }
            finally
            {
                context.Exit();
                Thread.Sleep(1500);
                ObjectContainer.Reset();
                Directory.Delete(dir, true);
            }
        }

        private static bool WaitFor(Func<bool> done)
        {
            for (var until = DateTime.UtcNow.AddSeconds(40); !done() && DateTime.UtcNow < until;)
                Thread.Sleep(500);
            return done();
        }

        /// <summary>
        /// A rule publishes a warning for each of two rigs, its placeholders filled with the rig and
        /// the notification's own id; each goes out as mail, SMS and Telegram through the cloud
        /// message service (the stand-in) and as a webhook to a local server. A user group that may
        /// see Rig A alone acknowledges all: only Rig A's is acknowledged, and the event rule sends
        /// Rig A's Telegram; the administrator clears the rest.
        /// </summary>
        [Fact]
        public void RulesWarningGoesOutOnEveryChannelAndAUserGroupAcknowledgesOnlyItsRigs()
        {
            int hookPort = FreePort();
            var hookBodies = new List<string>();
            string cloudBaseUrl = ClientServerConstants.CloudBaseUrl;
            using (var hook = new HttpListener())
            {
                hook.Prefixes.Add("http://127.0.0.1:" + hookPort + "/hook/");
                hook.Start();
                new Thread(() =>
                {
                    while (hook.IsListening)
                    {
                        try
                        {
                            var call = hook.GetContext();
                            lock (hookBodies) hookBodies.Add(new StreamReader(call.Request.InputStream).ReadToEnd());
                            call.Response.Close();
                        }
                        catch (Exception) { return; }
                    }
                }) { IsBackground = true }.Start();
                try
                {
                    WithProgram(string.Format(TwoMiners, ""), context =>
                    {
                        var config = PersistentConfig<ConfigData>.Data;
                        config.PredefinedRuleList.Clear();
                        config.NotificationSettings.WarningSendMail = config.NotificationSettings.WarningSendSms = true;
                        config.NotificationSettings.WarningSendTelegram = config.NotificationSettings.WarningSendWebhook = true;
                        config.NotificationSettings.SmsToNumber = "+15550100";
                        config.NotificationSettings.WebhooksUrl = "http://127.0.0.1:" + hookPort + "/hook/";
                        config.NotificationSettings.WebhooksMethod = "POST";
                        config.SmtpServerSettings.ToAddress = "ops@example.org";
                        config.RegistrationSettings.Email = CloudApiServer.Email;
                        config.InterfaceSettings.CloudPlainPassword = CloudApiServer.Password;
                        ClientServerConstants.CloudBaseUrl = this.server.BaseUrl;
                        // The placeholder tokens are hidden strings, here their ids as text.
                        config.UserRuleList.Add(new UserRule
                        {
                            Description = "hourly check",
                            Enabled = true,
                            ApplyAll = true,
                            TriggerList = new List<RuleTriggerBase> { new TimeTrigger { IsInterval = true } },
                            ActionList = new List<RuleActionBase> { new NotificationAction { NotificationType = NotificationType.Warning, Message = "look at " + StringLookup.cxm(-1533277923) + " #" + StringLookup.cxm(-1533278016) } }
                        });
                        config.UserRuleList.Add(new UserRule
                        {
                            Description = "on acknowledge",
                            Enabled = true,
                            ApplyAll = true,
                            TriggerList = new List<RuleTriggerBase> { new OnNotificationOperationTrigger { TriggerClear = false } },
                            ActionList = new List<RuleActionBase> { new TelegramAction { Message = "acknowledged" } }
                        });
                        context.StartManagers();

                        var notifications = ObjectContainer.Get<INotificationManager>();
                        Assert.True(WaitFor(() => notifications.GetList().Count == 2));
                        var published = notifications.GetList().OrderBy(n => n.MinerID).ToList();
                        Assert.Equal(new[] { "look at Rig A #" + published[0].ID, "look at Rig B #" + published[1].ID }, published.Select(n => n.Message));
                        Assert.Equal(published[0].ID + 1, published[1].ID);

                        // Rig A's user group acknowledges all it sees.
                        var rigAOnly = new UserGroup { ID = 3, Name = "Rig A crew", Mode = PrivilegeMode.FullMiner, Set = PrivilegeSet.Specify, SelectedMinerList = new List<int> { 1 } };
                        notifications.AcknowledgeAll(rigAOnly);
                        Assert.Equal(new[] { true, false }, notifications.GetList().OrderBy(n => n.MinerID).Select(n => n.IsAcknowledged));

                        JArray sent = null;
                        Assert.True(WaitFor(() =>
                        {
                            using (var portal = new WebClient())
                            {
                                portal.Headers[HttpRequestHeader.Authorization] = "Basic " + Convert.ToBase64String(Encoding.ASCII.GetBytes(CloudApiServer.Email + ":" + CloudApiServer.Password));
                                sent = (JArray)JObject.Parse(portal.DownloadString(this.server.BaseUrl + "/portal/state"))["messages"] ?? new JArray();
                            }
                            return sent.Count >= 7 && hookBodies.Count >= 2;
                        }), "sent " + sent);
                        // Types: 1 mail, 2 SMS, 4 Telegram.
                        var mails = sent.Where(m => (int)m["type"] == 1).ToList();
                        Assert.Equal(2, mails.Count);
                        Assert.All(mails, m => Assert.Equal("ops@example.org", (string)m["to"]));
                        Assert.Contains(mails, m => ((string)m["subject"]).StartsWith("Rig A") && ((string)m["subject"]).EndsWith("hourly check") && (string)m["body"] == "look at Rig A #" + published[0].ID);
                        Assert.Equal(new[] { "+15550100", "+15550100" }, sent.Where(m => (int)m["type"] == 2).Select(m => (string)m["to"]));
                        var telegrams = sent.Where(m => (int)m["type"] == 4).Select(m => (string)m["body"]).ToList();
                        Assert.Equal(3, telegrams.Count);
                        Assert.Contains("Rig A: acknowledged", telegrams);
                        lock (hookBodies)
                            Assert.Contains(hookBodies, b => b.StartsWith("Rig B") && b.EndsWith("look at Rig B #" + published[1].ID));

                        notifications.ClearAll();
                        Assert.Empty(notifications.GetList());
                    });
                }
                finally
                {
                    ClientServerConstants.CloudBaseUrl = cloudBaseUrl;
                }
            }
        }

        /// <summary> Rules publish from worker threads at once: every notification is kept, each with an id of its own. </summary>
        [Fact]
        public void NotificationsPublishedFromSeveralThreadsAtOnceAreAllKeptWithIdsOfTheirOwn()
        {
            WithProgram(string.Format(TwoMiners, ""), context =>
            {
                var notifications = ObjectContainer.Get<INotificationManager>();
                var threads = Enumerable.Range(0, 8).Select(t => new Thread(() =>
                {
                    for (int i = 0; i < 200; i++)
                        notifications.Add(new Notification(NotificationType.Info, "rig check", "rig note " + t + "/" + i, false));
                })).ToList();
                threads.ForEach(t => t.Start());
                threads.ForEach(t => t.Join());

                var kept = notifications.GetList();
                Assert.Equal(1600, kept.Count);
                Assert.Equal(1600, kept.Select(n => n.ID).Distinct().Count());
            });
        }
    }
}
