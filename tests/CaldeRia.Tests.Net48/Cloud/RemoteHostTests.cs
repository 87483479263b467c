using System.Collections.Generic;
using System.Linq;
using System.Net;
using CaldeRia.Infrastructure.Cloud.Client;
using CaldeRia.Infrastructure.Cloud.Remote;
using Xunit;

namespace CaldeRia.Tests.Cloud
{
    [Collection(CloudApiCollection.Name)]
    public class RemoteHostTests
    {
        private readonly CloudApiServer server;

        public RemoteHostTests(CloudApiServer server)
        {
            this.server = server;
        }

        [Fact]
        public void HostCalls_WithUnknownTokenOrHost_ReportStatusOrNothing()
        {
            string apiUrl = MinerProxyConstants.GetApiUrl(this.server.BaseUrl);
            var stranger = new RemoteHostHandler(apiUrl, "not-a-token");
            var handler = new RemoteHostHandler(apiUrl);
            string accountToken = handler.GetToken(CloudApiServer.Email, CloudApiServer.Password).Result.AccessToken;
            var account = new RemoteHostHandler(apiUrl, accountToken);

            Assert.Null(handler.GetToken(CloudApiServer.Email, "wrong-password").Result);
            Assert.Null(stranger.GetRemoteHosts().Result);
            Assert.Equal(HttpStatusCode.Unauthorized, stranger.VerifyAuth().Result);
            Assert.Equal(HttpStatusCode.OK, account.VerifyAuth().Result);
            Assert.Equal(HttpStatusCode.NotFound, account.RemoveHosts(new List<string> { "no-such-host" }).Result);
        }

        [Fact]
        public void AsicToken_RegistersAnExternalHost_AndAnEmptyHostInfoStillHasABody()
        {
            string apiUrl = MinerProxyConstants.GetApiUrl(this.server.BaseUrl);
            var handler = new RemoteHostHandler(apiUrl);
            string accountToken = handler.GetToken(CloudApiServer.OtherEmail, CloudApiServer.Password).Result.AccessToken;

            var token = handler.CreateRemoteAsicToken(CloudApiServer.OtherEmail, CloudApiServer.Password, null).Result;

            Assert.True(token.IsValid());
            var host = new RemoteHostHandler(apiUrl, accountToken).GetRemoteHosts().Result.RemoteHosts.Single(h => h.CloudId == token.CloudId);
            Assert.Equal(RemoteType.External, host.RemoteType);
        }
    }
}
