using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using CaldeRia.App.Shared.Cloud;
using CaldeRia.App.Shared.Cloud.CloudConnect;
using CaldeRia.App.Shared.CollectionManagers;
using CaldeRia.App.Shared.Services;
using CaldeRia.App.Shared.Settings;
using CaldeRia.App.Shared.Settings.Cloud;
using CaldeRia.Components;
using CaldeRia.Infrastructure.Cloud.Client;
using CaldeRia.Infrastructure.Cloud.Remote;
using CaldeRia.Infrastructure.Contracts;
using CaldeRia.Infrastructure.Entities;
using GARVARO.Infrastructure;
using Xunit;

namespace CaldeRia.Tests.Cloud
{
    /// <summary>
    /// The desktop's start signs in to the cloud with its account and takes the hosts and miners
    /// registered there (an agent paired with e-mail and password, an ASIC), and drops one the cloud
    /// no longer lists. The other account, so the cloud sync tests' account keeps no cloud host.
    /// </summary>
    [Collection(CloudApiCollection.Name)]
    public class CloudConnectStartTests
    {
        private readonly CloudApiServer server;

        public CloudConnectStartTests(CloudApiServer server)
        {
            this.server = server;
        }

        private void WithProgram(string password, Action<CloudChannelProvider> test)
        {
            string dir = Path.Combine(Path.GetTempPath(), "cloud-connect-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            ObjectContainer.Reset();
            var context = Components.AppContext.Start(new StorageManager(dir, dir));
            try
            {
                var config = ObjectContainer.Get<ConfigData>();
                config.RegistrationSettings.Email = CloudApiServer.OtherEmail;
                config.InterfaceSettings.CloudPlainPassword = password;
                config.InterfaceSettings.CloudState = CloudState.EnableAll;
                ClientServerConstants.CloudBaseUrl = this.server.BaseUrl;
                context.StartManagers();
                test((CloudChannelProvider)ObjectContainer.Get<IMultiChannelProvider>());
            }
            finally
            {
                context.Exit();
                Thread.Sleep(1500);
                ObjectContainer.Reset();
                Directory.Delete(dir, true);
            }
        }

        private static bool Until(Func<bool> done)
        {
            var sw = Stopwatch.StartNew();
            while (!done() && sw.Elapsed < TimeSpan.FromSeconds(20))
                Thread.Sleep(250);
            return done();
        }

        [Fact]
        public void StartedProgram_TakesTheAccountsCloudHosts_AndDropsOneRemovedInTheCloud()
        {
            string apiUrl = MinerProxyConstants.GetApiUrl(this.server.BaseUrl);
            var agent = new CloudConnectSetup(this.server.BaseUrl).SetupToken(true, CloudApiServer.OtherEmail, CloudApiServer.Password, null, "rig room agent").Result;
            var asic = new RemoteHostHandler(apiUrl).CreateRemoteAsicToken(CloudApiServer.OtherEmail, CloudApiServer.Password,
                new RemoteHostInfoModel { Hostname = "s19", Ipaddr = "127.0.0.9", Macaddr = "02:00:00:00:00:09" }).Result;
            Assert.Equal(ResultCode.OK, agent.ResultCode);

            WithProgram(CloudApiServer.Password, cloud =>
            {
                var hosts = ObjectContainer.Get<IHostCM>();
                var miners = ObjectContainer.Get<IExternalMinerCM>();
                Assert.True(Until(() => hosts.GetByCloudId(agent.Data.CloudId) != null && miners.GetByCloudId(asic.CloudId) != null));

                Assert.Equal("rig room agent", hosts.GetByCloudId(agent.Data.CloudId).Description);
                Assert.Equal(ProtocolVersion.WebSocket, hosts.GetByCloudId(agent.Data.CloudId).ProtocolVersion);
                Assert.Equal("127.0.0.9", miners.GetByCloudId(asic.CloudId).Description);
                Assert.Equal("02:00:00:00:00:09", miners.GetByCloudId(asic.CloudId).MacAddress);

                // Removed in the cloud: the next connection drops it here, and keeps the agent.
                Assert.Equal(HttpStatusCode.OK, cloud.GetApiClient().RemoveHosts(new List<string> { asic.CloudId }).Result);
                Assert.True(cloud.Connect().Result);
                Assert.True(Until(() => miners.GetByCloudId(asic.CloudId) == null));
                Assert.NotNull(hosts.GetByCloudId(agent.Data.CloudId));
            });
        }

        [Fact]
        public void WrongCloudPassword_IsRefused_AndTakesNoCloudHost()
        {
            var agent = new CloudConnectSetup(this.server.BaseUrl).SetupToken(true, CloudApiServer.OtherEmail, "wrong-password", null).Result;
            Assert.Equal(ResultCode.Unauthorized, agent.ResultCode);
            Assert.Null(agent.Data.CloudId);

            WithProgram("wrong-password", cloud =>
            {
                Assert.False(cloud.Connect().Result);
                Assert.False(cloud.IsCloudProxyConnected);
                Assert.Null(cloud.GetApiClient());
                Assert.Empty(ObjectContainer.Get<IHostCM>().GetAll().Where(h => h.IsCloudConnected()));
            });
        }
    }
}
