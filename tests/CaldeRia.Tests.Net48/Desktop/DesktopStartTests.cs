using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using CaldeRia.App.Shared.Application;
using CaldeRia.App.Shared.CollectionManagers;
using CaldeRia.App.Shared.Rules;
using CaldeRia.App.Shared.Settings;
using CaldeRia.Components;
using CaldeRia.Components.Intelligence.RuleAction;
using CaldeRia.Components.Intelligence.RuleTrigger;
using CaldeRia.Infrastructure.Shared.Security;
using GARVARO.Infrastructure;
using Xunit;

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
        public void StartLoadsTheConfigRegistersServicesAndExitWritesItBack()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            WithDataFolder(string.Format(TwoMinersOneGroup, port), dir =>
            {
                var context = Components.AppContext.Start(new StorageManager(dir, dir));
                context.StartManagers();

                Assert.Same(context, ObjectContainer.Get<IApplContext>());
                Assert.Same(PersistentConfig<ConfigData>.Data, ObjectContainer.Get<ConfigData>());
                Assert.NotNull(ObjectContainer.Get<App.Shared.Intelligence.INotificationManager>());
                Assert.NotNull(ObjectContainer.Get<IRuleManager>());
                Assert.Equal(2, ObjectContainer.Get<App.Shared.Mining.IMinerCollection>().Count());
                var miners = ObjectContainer.Get<IExternalMinerCM>();
                Assert.Equal(new[] { "Rig A", "Rig B" }, miners.GetAll().ConvertAll(m => m.Description));
                Assert.Equal("Farm", Assert.Single(PersistentConfig<ConfigData>.Data.MinerGroupList).Description);
                // The default entries add the local host the file lacks.
                Assert.Single(ObjectContainer.Get<IHostCM>().GetAll());
                // The web interface's summary, with no sign-in set, counts the two miners.
                using (var web = new WebClient())
                {
                    string summary = web.DownloadString("http://127.0.0.1:" + port + "/api/get_summary");
                    Assert.Contains("\"TotalCount\":2", summary);
                }

                var miner = miners.CreateNewItem();
                miner.Description = "Rig C";
                miners.CommitItem(miner);
                // A rule holding this program's own trigger and action is stored with the rest.
                PersistentConfig<ConfigData>.Data.UserRuleList.Add(new UserRule
                {
                    TriggerList = new List<RuleTriggerBase> { new IdleTrigger { InactivityTime = 60 } },
                    ActionList = new List<RuleActionBase> { new WebhookAction { Url = "http://127.0.0.1:1/hook" } }
                });
                context.Exit();

                Assert.True(ObjectContainer.Get<IShutdownToken>().IsShuttingDown);
                var saved = PersistentConfig<ConfigData>.LoadConfig(Path.Combine(dir, Constants.ConfigFilename)).Config;
                Assert.Equal(new[] { "Rig A", "Rig B", "Rig C" }, saved.MinerSettings.ExternalMinerList.ConvertAll(m => m.Description));
                Assert.Single(saved.MinerSettings.HostList);
                // The user groups always hold the administrators' group, id 0.
                Assert.Equal(PrivilegeMode.Admin, saved.SecuritySettings.UserGroupList.Find(g => g.ID == 0).Mode);
                var rule = saved.UserRuleList[saved.UserRuleList.Count - 1];
                Assert.Equal(60, Assert.IsType<IdleTrigger>(Assert.Single(rule.TriggerList)).InactivityTime);
                Assert.Equal("http://127.0.0.1:1/hook", Assert.IsType<WebhookAction>(Assert.Single(rule.ActionList)).Url);
            });
        }

        [Fact]
        public void DamagedConfigLoadsAsDefaultSettings()
        {
            // The start loads through InitConfig; the composition itself runs once a process, as
            // the collection managers take the ConfigData they find first.
            WithDataFolder(string.Format(TwoMinersOneGroup, 0).Substring(0, 300), dir =>
            {
                PersistentConfig<ConfigData>.FullFilename = Path.Combine(dir, Constants.ConfigFilename);
                PersistentConfig<ConfigData>.InitConfig();

                Assert.Empty(PersistentConfig<ConfigData>.Data.MinerSettings.ExternalMinerList);
                Assert.Empty(PersistentConfig<ConfigData>.Data.MinerGroupList);
            });
        }
    }
}
