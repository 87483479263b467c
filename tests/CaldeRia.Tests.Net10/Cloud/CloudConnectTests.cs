using System.Collections.Generic;
using System.Linq;
using CaldeRia.Infrastructure.Cloud.Client;
using CaldeRia.Infrastructure.Cloud.Remote;
using CaldeRia.Infrastructure.Contracts;
using Xunit;

namespace CaldeRia.Tests.Cloud
{
    [Collection(CloudApiCollection.Name)]
    public class CloudConnectTests
    {
        private readonly CloudApiServer server;

        public CloudConnectTests(CloudApiServer server)
        {
            this.server = server;
        }

        [Fact]
        public void TwoHostsConnect_ByPasswordAndBySecurityToken_AreListed_AndOneIsRemoved()
        {
            var setup = new CloudConnectSetup(this.server.BaseUrl);
            string apiUrl = MinerProxyConstants.GetApiUrl(this.server.BaseUrl);
            string accountToken = new RemoteHostHandler(apiUrl).GetToken(CloudApiServer.Email, CloudApiServer.Password).Result.AccessToken;

            var wrong = setup.SetupToken(true, CloudApiServer.Email, "wrong-password", null, "rig-x").Result;
            var first = setup.SetupToken(true, CloudApiServer.Email, CloudApiServer.Password, null, "rig-a").Result;
            var second = setup.SetupToken(false, null, null, accountToken, "rig-b").Result;

            Assert.Equal(ResultCode.Unauthorized, wrong.ResultCode);
            Assert.Null(wrong.Data.CloudId);
            Assert.Equal(ResultCode.OK, first.ResultCode);
            Assert.Equal(ResultCode.OK, second.ResultCode);
            var account = new RemoteHostHandler(apiUrl, accountToken);
            List<RemoteHostModel> hosts = account.GetRemoteHosts().Result.RemoteHosts;
            Assert.Equal(new[] { "rig-a", "rig-b" }, hosts.Select(h => h.GetDescription()));
            Assert.Equal(new[] { first.Data.CloudId, second.Data.CloudId }, hosts.Select(h => h.CloudId));
            Assert.All(hosts, h => Assert.Equal(RemoteType.Internal, h.RemoteType));
            Assert.True(setup.IsValidToken(first.Data.PlainCloudToken).Result);

            setup.RemoveToken(first.Data.CloudId, first.Data.PlainCloudToken).Wait();

            Assert.Equal(second.Data.CloudId, account.GetRemoteHosts().Result.RemoteHosts.Single().CloudId);
            Assert.False(setup.IsValidToken(first.Data.PlainCloudToken).Result);
            Assert.True(setup.IsValidToken(second.Data.PlainCloudToken).Result);
        }

        [Fact]
        public void SetupToken_WithoutServer_IsNetworkError_NotUnauthorized()
        {
            var result = new CloudConnectSetup("http://127.0.0.1:" + CloudApiServer.FreePort()).SetupToken(true, CloudApiServer.Email, CloudApiServer.Password, null).Result;

            Assert.Equal(ResultCode.NetworkError, result.ResultCode);
            Assert.Null(result.Data.PlainCloudToken);
        }

        [Fact]
        public void WsUrl_FollowsTheProxyScheme()
        {
            Assert.Equal("ws://127.0.0.1:9/ws/miner", MinerProxyConstants.GetWsUrl("http://127.0.0.1:9"));
            Assert.Equal("wss://proxy.example/ws/miner", MinerProxyConstants.GetWsUrl("https://proxy.example"));
        }
    }
}
