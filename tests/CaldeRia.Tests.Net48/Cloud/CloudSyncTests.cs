using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using CaldeRia.App.Shared.Application;
using CaldeRia.App.Shared.Cloud;
using CaldeRia.App.Shared.CollectionManagers;
using CaldeRia.App.Shared.Mining;
using CaldeRia.App.Shared.Settings;
using CaldeRia.App.Shared.Settings.Cloud;
using CaldeRia.Components;
using CaldeRia.Infrastructure.Cloud.CommandModels;
using CaldeRia.Infrastructure.Cloud.WebModels;
using GARVARO.Infrastructure;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace CaldeRia.Tests.Cloud
{
    [Collection(CloudApiCollection.Name)]
    public class CloudSyncTests
    {
        private const string TwoMinersOneRule =
            "<?xml version=\"1.0\" encoding=\"utf-8\"?><ConfigData><MinerSettings><ExternalMinerList>" +
            "<ExternalMiner><ID>1</ID><Description>Rig A</Description><Hostname>127.0.0.1</Hostname></ExternalMiner>" +
            "<ExternalMiner><ID>2</ID><Description>Rig B</Description><Hostname>127.0.0.2</Hostname></ExternalMiner>" +
            "</ExternalMinerList></MinerSettings><CollectionNextIdentifier><ExternalMinerId>3</ExternalMinerId></CollectionNextIdentifier>" +
            "<UserRuleList><UserRule><ID>7</ID><Description>night</Description><Enabled>true</Enabled><TriggerManual>true</TriggerManual></UserRule></UserRuleList></ConfigData>";

        private readonly CloudApiServer server;

        public CloudSyncTests(CloudApiServer server)
        {
            this.server = server;
        }

        /// <summary> The program started on the two miners and the rule, signed in to the cloud stand-in; its first sync comes ten seconds after the start. </summary>
        private void WithProgram(Action<ConfigData, string> test)
        {
            string dir = Path.Combine(Path.GetTempPath(), "cloud-sync-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, Constants.ConfigFilename), TwoMinersOneRule);
            ObjectContainer.Reset();
            var context = Components.AppContext.Start(new StorageManager(dir, dir));
            try
            {
                var config = ObjectContainer.Get<ConfigData>();
                config.RegistrationSettings.Email = CloudApiServer.Email;
                config.InterfaceSettings.CloudPlainPassword = CloudApiServer.Password;
                config.InterfaceSettings.CloudState = CloudState.EnableAll;
                ClientServerConstants.CloudBaseUrl = this.server.BaseUrl;
                context.StartManagers();
                test(config, dir);
            }
            finally
            {
                context.Exit();
                Thread.Sleep(1500);
                ObjectContainer.Reset();
                Directory.Delete(dir, true);
            }
        }

        private static WebCommand Command(WebCommandType type, object parameters, string subAccountId = null)
        {
            return new WebCommand(type, JsonConvert.SerializeObject(parameters), subAccountId);
        }

        /// <summary> The account owner's side of the cloud: its portal routes. </summary>
        private WebClient Portal()
        {
            var client = new WebClient { BaseAddress = this.server.BaseUrl };
            client.Headers[HttpRequestHeader.Authorization] = "Basic " +
                Convert.ToBase64String(Encoding.GetEncoding("ISO-8859-1").GetBytes(CloudApiServer.Email + ":" + CloudApiServer.Password));
            return client;
        }

        [Fact]
        public void StartedProgram_RunsTheCommandsQueuedInTheCloud_AndUploadsItsState()
        {
            WithProgram((config, dir) =>
            {
                using (WebClient portal = Portal())
                {
                    // The last one names a sub-account the program does not have: it is skipped.
                    string commands = JsonConvert.SerializeObject(new[]
                    {
                        Command(WebCommandType.MinerDisabled, new WebMinerParam(new[] { 1, 2 })),
                        Command(WebCommandType.CustomTriggerRuleDisable, new IdIntNameModel(7, "night")),
                        Command(WebCommandType.MinerEnabled, new WebMinerParam(2), "stranger@example.org")
                    });
                    portal.UploadString("/portal/commands", commands);

                    var miners = ObjectContainer.Get<IMinerCollection>();
                    JObject upload = null;
                    var sw = Stopwatch.StartNew();
                    // The stand-in keeps what an earlier program uploaded: this one's state is there once it was sent.
                    var started = DateTime.UtcNow;
                    while (sw.Elapsed < TimeSpan.FromSeconds(40) && (config.InterfaceSettings.CloudLastSendSuccessUtc < started || upload?["state"] == null || upload["config"] == null))
                    {
                        Thread.Sleep(500);
                        try
                        {
                            upload = JObject.Parse(portal.DownloadString("/portal/state"));
                        }
                        catch (WebException)
                        {
                            // nothing uploaded yet
                        }
                    }

                    Assert.NotNull(upload?["state"]);
                    Assert.False(miners.GetById(1).Enabled);
                    Assert.False(miners.GetById(2).Enabled);
                    Assert.False(ObjectContainer.Get<IUserRuleCM>().GetById(7).Enabled);
                    Assert.Equal(2, (int)upload["miners"]);
                    Assert.Equal(config.InterfaceSettings.CloudSite, (int)upload["site"]);
                    Assert.Equal(2, (int)upload["state"]["MinerCount"]);
                    Assert.Contains("Rig B", upload["state"]["IndexModel"].ToString());
                    Assert.NotNull(upload["config"]);
                    Assert.True(config.InterfaceSettings.CloudLastSendSuccessUtc > started, "last send");
                }
            });
        }

        [Fact]
        public void StartedProgram_AppliesTheMinerAndRuleChangesQueuedInTheCloud_SavesAndUploadsThem()
        {
            WithProgram((config, dir) =>
            {
                using (WebClient portal = Portal())
                {
                    // The last one names a miner the program does not have: it changes nothing.
                    portal.UploadString("/portal/commands", JsonConvert.SerializeObject(new[]
                    {
                        Command(WebCommandType.ExternalMinerUpdate, new { id = 2, description = "Rig B (rack 4)", hostname = "127.0.0.2" }),
                        Command(WebCommandType.RuleUpdate, new { id = 7, description = "night shift", enabled = false }),
                        Command(WebCommandType.ExternalMinerRemove, new { id = "99" })
                    }));

                    JObject state = null;
                    var sw = Stopwatch.StartNew();
                    while (sw.Elapsed < TimeSpan.FromSeconds(40) && !(state?["IndexModel"]?.ToString().Contains("night shift") ?? false))
                    {
                        Thread.Sleep(500);
                        try
                        {
                            state = (JObject)JObject.Parse(portal.DownloadString("/portal/state"))["state"];
                        }
                        catch (WebException)
                        {
                            // nothing uploaded yet
                        }
                    }

                    Assert.Equal(2, (int)state["MinerCount"]);
                    Assert.Contains("Rig B (rack 4)", state["IndexModel"]["GroupList"].ToString());
                    Assert.Equal("night shift", (string)state["IndexModel"]["ManualActionList"][0]["Name"]);
                    string saved = File.ReadAllText(Path.Combine(dir, Constants.ConfigFilename));
                    Assert.Contains("<Description>Rig B (rack 4)</Description>", saved);
                    Assert.Contains("<Description>Rig A</Description>", saved);
                    Assert.Contains("<Description>night shift</Description>", saved);
                    Assert.False(config.UserRuleList.Find(r => r.ID == 7).Enabled);
                }
            });
        }
    }
}
