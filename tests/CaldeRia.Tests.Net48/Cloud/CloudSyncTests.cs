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
            "<UserRuleList><UserRule><ID>7</ID><Description>night</Description><Enabled>true</Enabled></UserRule></UserRuleList></ConfigData>";

        private readonly CloudApiServer server;

        public CloudSyncTests(CloudApiServer server)
        {
            this.server = server;
        }

        private static void WithProgram(Action<Components.AppContext> test)
        {
            string dir = Path.Combine(Path.GetTempPath(), "cloud-sync-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, Constants.ConfigFilename), TwoMinersOneRule);
            ObjectContainer.Reset();
            var context = Components.AppContext.Start(new StorageManager(dir, dir));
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
            WithProgram(context =>
            {
                var config = ObjectContainer.Get<ConfigData>();
                config.RegistrationSettings.Email = CloudApiServer.Email;
                config.InterfaceSettings.CloudPlainPassword = CloudApiServer.Password;
                config.InterfaceSettings.CloudState = CloudState.EnableAll;
                ClientServerConstants.CloudBaseUrl = this.server.BaseUrl;
                // The cloud manager's first sync comes ten seconds after the start.
                context.StartManagers();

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
                    while (sw.Elapsed < TimeSpan.FromSeconds(40) && (upload?["state"] == null || upload["config"] == null))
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
                    Assert.True(config.InterfaceSettings.CloudLastSendSuccessUtc > DateTime.UtcNow.AddMinutes(-1), "last send");
                }
            });
        }
    }
}
