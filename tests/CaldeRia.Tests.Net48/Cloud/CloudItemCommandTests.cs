using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using CaldeRia.App.Shared.Application;
using CaldeRia.App.Shared.Cloud;
using CaldeRia.App.Shared.Settings;
using CaldeRia.App.Shared.Settings.Cloud;
using CaldeRia.Components;
using CaldeRia.Infrastructure.Cloud.CommandModels;
using GARVARO.Infrastructure;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace CaldeRia.Tests.Cloud
{
    [Collection(CloudApiCollection.Name)]
    public class CloudItemCommandTests
    {
        private const string TwoMinersOneManualRule =
            "<?xml version=\"1.0\" encoding=\"utf-8\"?><ConfigData><MinerSettings><ExternalMinerList>" +
            "<ExternalMiner><ID>1</ID><Description>Rig A</Description><Hostname>127.0.0.1</Hostname></ExternalMiner>" +
            "<ExternalMiner><ID>2</ID><Description>Rig B</Description><Hostname>127.0.0.2</Hostname></ExternalMiner>" +
            "</ExternalMinerList></MinerSettings><CollectionNextIdentifier><ExternalMinerId>3</ExternalMinerId></CollectionNextIdentifier>" +
            "<UserRuleList><UserRule><ID>7</ID><Description>night</Description><Enabled>true</Enabled><TriggerManual>true</TriggerManual></UserRule></UserRuleList></ConfigData>";

        private readonly CloudApiServer server;

        public CloudItemCommandTests(CloudApiServer server)
        {
            this.server = server;
        }

        private static WebCommand Command(WebCommandType type, object parameters)
        {
            return new WebCommand(type, JsonConvert.SerializeObject(parameters));
        }

        [Fact]
        public void StartedProgram_AppliesTheMinerAndRuleChangesQueuedInTheCloud_SavesAndUploadsThem()
        {
            string dir = Path.Combine(Path.GetTempPath(), "cloud-items-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, Constants.ConfigFilename), TwoMinersOneManualRule);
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

                using (var portal = new WebClient { BaseAddress = this.server.BaseUrl })
                {
                    portal.Headers[HttpRequestHeader.Authorization] = "Basic " + Convert.ToBase64String(Encoding.ASCII.GetBytes(CloudApiServer.Email + ":" + CloudApiServer.Password));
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
            }
            finally
            {
                context.Exit();
                Thread.Sleep(1500);
                ObjectContainer.Reset();
                Directory.Delete(dir, true);
            }
        }
    }
}
