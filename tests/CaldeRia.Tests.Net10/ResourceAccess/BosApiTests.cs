using System;
using System.Linq;
using System.Threading.Tasks;
using Braiins.Bos.V1;
using CaldeRia.ResourceAccess.Bos;
using Grpc.Core;
using Xunit;

namespace CaldeRia.Tests.Net10.ResourceAccess
{
    // BosApi always dials port 50051; one stand-in miner listens there on the loopback address.
    public sealed class BosServerFixture : IDisposable
    {
        public BosServer Server { get; } = new BosServer("127.0.0.1", 50051, "root", "secret");

        public BosServerFixture()
        {
            Server.Start();
        }

        public void Dispose()
        {
            Server.Dispose();
        }
    }

    public class BosApiTests : IClassFixture<BosServerFixture>
    {
        private const string Ip = "127.0.0.1";
        private readonly BosServer server;

        public BosApiTests(BosServerFixture fixture)
        {
            server = fixture.Server;
        }

        private async Task<BosApi> Login()
        {
            var token = await new BosApi(Ip, null).GetToken("root", "secret");
            Assert.False(string.IsNullOrEmpty(token));
            return new BosApi(Ip, token);
        }

        [Fact]
        public async Task StepsPowerTargetAndReadsDetails()
        {
            var api = await Login();
            await api.SetSleepMode(false);
            var before = server.PowerTarget;

            Assert.True(await api.IncrementPowerTarget(200));
            Assert.True(await api.DecrementPowerTarget(500));
            Assert.Equal(before - 300, server.PowerTarget);

            var details = await api.GetDetails();
            Assert.Equal(server.MacAddress, details.MacAddress);
            Assert.False(details.IsPaused);
            Assert.Equal((int) before - 300, details.EstimatedPowerUsage);
        }

        [Fact]
        public async Task SetupPoolsReplacesFactoryGroup()
        {
            var api = await Login();

            Assert.True(await api.SetupPools("stratum+tcp://127.0.0.1:3333", "w1", "x", "", "", "", "stratum+tcp://127.0.0.1:3334", "w3", "y"));

            var group = Assert.Single(server.PoolGroups);
            Assert.Equal("Stratum", group.Name);
            Assert.Equal(new[] {"w1", "w3"}, group.Pools.Select(p => p.User).ToArray());
        }

        // A miner with no pool groups that refuses the update with the given code and any create.
        private class RefusingPools : PoolService.PoolServiceBase
        {
            private readonly StatusCode updateCode;
            public RefusingPools(StatusCode updateCode) { this.updateCode = updateCode; }
            public override Task<GetPoolGroupsResponse> GetPoolGroups(GetPoolGroupsRequest request, ServerCallContext context) => Task.FromResult(new GetPoolGroupsResponse());
            public override Task<UpdatePoolGroupResponse> UpdatePoolGroup(UpdatePoolGroupRequest request, ServerCallContext context) => throw new RpcException(new Status(updateCode, "refused"));
            public override Task<CreatePoolGroupResponse> CreatePoolGroup(CreatePoolGroupRequest request, ServerCallContext context) => throw new RpcException(new Status(StatusCode.AlreadyExists, "pool group exists"));
        }

        private class NoGroups : ConfigurationService.ConfigurationServiceBase
        {
            public override Task<GetMinerConfigurationResponse> GetMinerConfiguration(GetMinerConfigurationRequest request, ServerCallContext context) => Task.FromResult(new GetMinerConfigurationResponse());
        }

        [Theory]
        [InlineData(StatusCode.NotFound)]
        [InlineData(StatusCode.InvalidArgument)]
        public async Task SetupPoolsReportsPoolsTheMinerDidNotSave(StatusCode updateCode)
        {
            var miner = new Server
            {
                Services = { PoolService.BindService(new RefusingPools(updateCode)), ConfigurationService.BindService(new NoGroups()) },
                Ports = { new ServerPort("127.0.0.31", 50051, ServerCredentials.Insecure) }
            };
            miner.Start();
            try
            {
                Assert.False(await new BosApi("127.0.0.31", "token").SetupPools("stratum+tcp://127.0.0.1:3333", "w1", "x", "", "", "", "", "", ""));
            }
            finally
            {
                await miner.ShutdownAsync();
            }
        }
    }
}
