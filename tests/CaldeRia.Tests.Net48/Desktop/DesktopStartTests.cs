using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using CaldeRia.App.Shared.Application;
using CaldeRia.App.Shared.Application.Config;
using CaldeRia.App.Shared.ClientServer;
using CaldeRia.App.Shared.CollectionManagers;
using CaldeRia.App.Shared.Intelligence;
using CaldeRia.App.Shared.Mining;
using CaldeRia.App.Shared.Notifications;
using CaldeRia.App.Shared.Rules;
using CaldeRia.App.Shared.Settings;
using CaldeRia.Components;
using CaldeRia.Components.Intelligence.RuleAction;
using CaldeRia.Components.Intelligence.RuleTrigger;
using CaldeRia.Infrastructure.Contracts.Notifications;
using CaldeRia.Infrastructure.Shared.Security;
using GARVARO.Infrastructure;
using Xunit;
using static CaldeRia.Tests.TestTree;

namespace CaldeRia.Tests.Desktop
{
    public class DesktopStartTests
    {
        private const string TwoMinersOneGroup =
            "<?xml version=\"1.0\" encoding=\"utf-8\"?><ConfigData><MinerSettings><ExternalMinerList>" +
            "<ExternalMiner><ID>1</ID><Description>Rig A</Description><Hostname>127.0.0.1</Hostname><GroupID>5</GroupID></ExternalMiner>" +
            "<ExternalMiner><ID>2</ID><Description>Rig B</Description><Hostname>127.0.0.2</Hostname><GroupID>5</GroupID></ExternalMiner>" +
            "</ExternalMinerList></MinerSettings><CollectionNextIdentifier><ExternalMinerId>3</ExternalMinerId></CollectionNextIdentifier>" +
            "<MinerGroupList><MinerGroup><ID>5</ID><Description>Farm</Description></MinerGroup></MinerGroupList>" +
            "<InterfaceSettings><WebServerPort>{0}</WebServerPort><WebServerEnabled>true</WebServerEnabled></InterfaceSettings></ConfigData>";

        private static void WithDataFolder(string configText, Action<string> test)
        {
            string dir = Path.Combine(Path.GetTempPath(), "desktop-start-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, Constants.ConfigFilename), configText);
            ObjectContainer.Reset();
            try
            {
                test(dir);
            }
            finally
            {
                ObjectContainer.Reset();
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void StartLoadsTheConfigRunsItsPartsAndExitWritesItBack()
        {
            int webPort = FreePort(), hookPort = FreePort();
            WithDataFolder(string.Format(TwoMinersOneGroup, webPort), dir =>
            {
                var context = Components.AppContext.Start(new StorageManager(dir, dir));
                // The main window Main gives it (the test project does not reference WinForms).
                typeof(Components.AppContext).GetProperty("MainForm").SetValue(context,
                    Activator.CreateInstance(Type.GetType("System.Windows.Forms.Form, System.Windows.Forms, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089")));
                context.StartManagers();

                Assert.Same(context, ObjectContainer.Get<IApplContext>());
                Assert.Same(PersistentConfig<ConfigData>.Data, ObjectContainer.Get<ConfigData>());
                Assert.NotNull(ObjectContainer.Get<IRuleManager>());
                Assert.Equal(2, ObjectContainer.Get<IMinerCollection>().Count());
                Assert.Equal("Farm", Assert.Single(PersistentConfig<ConfigData>.Data.MinerGroupList).Description);
                // The default entries add the local host the file lacks.
                Assert.Single(ObjectContainer.Get<IHostCM>().GetAll());

                // The web interface's summary, with no sign-in set, counts the two miners.
                using (var web = new WebClient())
                    Assert.Contains("\"TotalCount\":2", web.DownloadString("http://127.0.0.1:" + webPort + "/api/get_summary"));

                // An event rule of this program's own trigger and action: acknowledging a
                // notification sends the webhook listing the rule's miners.
                PersistentConfig<ConfigData>.Data.UserRuleList.Add(new UserRule
                {
                    Enabled = true,
                    ApplyAll = true,
                    TriggerList = new List<RuleTriggerBase> { new OnNotificationOperationTrigger() },
                    ActionList = new List<RuleActionBase> { new WebhookAction { Url = "http://127.0.0.1:" + hookPort + "/hook/", Body = "acknowledged" } }
                });
                using (var hook = new HttpListener())
                {
                    hook.Prefixes.Add("http://127.0.0.1:" + hookPort + "/hook/");
                    hook.Start();
                    // The action waits for the reply, so the hook answers on its own thread.
                    Task<string> received = hook.GetContextAsync().ContinueWith(t =>
                    {
                        string text = new StreamReader(t.Result.Request.InputStream).ReadToEnd();
                        t.Result.Response.Close();
                        return text;
                    });
                    var notifications = ObjectContainer.Get<INotificationManager>();
                    notifications.Add(new Notification(NotificationType.Warning, "Test", "Pool down", false));
                    notifications.AcknowledgeAll();
                    Assert.True(received.Wait(TimeSpan.FromSeconds(20)));
                    Assert.StartsWith("acknowledged: Rig A", received.Result);
                    Assert.Contains("Rig B", received.Result);
                }

                // Settings change sets: the first commit raises the section's version, so a set
                // taken from the older version is refused.
                var changes = ConfigSaver.Create();
                var stale = ConfigSaver.Create();
                var gui = changes.GuiSettings;
                gui.ToolbarSize = 99;
                changes.SetGui(gui);
                var staleGui = stale.GuiSettings;
                staleGui.ToolbarSize = 50;
                stale.SetGui(staleGui);
                Assert.Equal(SaveResult.Ok, changes.SaveAsync(null, null, false).Result);
                Assert.Equal(SaveResult.ConflictError, stale.SaveAsync(null, null, false).Result);

                var miners = ObjectContainer.Get<IExternalMinerCM>();
                var miner = miners.CreateNewItem();
                miner.Description = "Rig C";
                miners.CommitItem(miner);
                context.Exit();

                Assert.True(ObjectContainer.Get<IShutdownToken>().IsShuttingDown);
                var saved = PersistentConfig<ConfigData>.LoadConfig(Path.Combine(dir, Constants.ConfigFilename)).Config;
                Assert.Equal(new[] { "Rig A", "Rig B", "Rig C" }, saved.MinerSettings.ExternalMinerList.ConvertAll(m => m.Description));
                Assert.True(Assert.Single(saved.NotificationList).IsAcknowledged);
                Assert.Equal(99, saved.GuiSettings.ToolbarSize);
                // The rule with this program's own trigger and action is stored with the rest.
                var rule = saved.UserRuleList[saved.UserRuleList.Count - 1];
                Assert.IsType<OnNotificationOperationTrigger>(Assert.Single(rule.TriggerList));
                Assert.IsType<WebhookAction>(Assert.Single(rule.ActionList));
                // The user groups always hold the administrators' group, id 0.
                Assert.Equal(PrivilegeMode.Admin, saved.SecuritySettings.UserGroupList.Find(g => g.ID == 0).Mode);
            });
        }

        [Fact]
        public void DamagedConfigStartsFromTheDefaultSettings()
        {
            WithDataFolder(string.Format(TwoMinersOneGroup, 0).Substring(0, 300), dir =>
            {
                var context = Components.AppContext.Start(new StorageManager(dir, dir));

                Assert.Empty(ObjectContainer.Get<IMinerCollection>().GetAllMiners());
                // Only the default entries: the local host and one group.
                Assert.Single(ObjectContainer.Get<IHostCM>().GetAll());
                Assert.Single(PersistentConfig<ConfigData>.Data.MinerGroupList);

                // On exit the default settings take the damaged file's place.
                context.Exit();
                Assert.Single(PersistentConfig<ConfigData>.LoadConfig(Path.Combine(dir, Constants.ConfigFilename)).Config.MinerGroupList);
            });
        }
    }
}
