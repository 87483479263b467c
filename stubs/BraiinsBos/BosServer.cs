// Stand-in for a Braiins OS miner: a local gRPC server of the API subset in proto/bos.proto, keeping the miner's state in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Grpc.Core;

namespace Braiins.Bos.V1
{
    public class BosServer : IDisposable
    {
        private readonly object sync = new object();
        private readonly Server server;
        private readonly string username;
        private readonly string password;
        private string token;
        private int nextUid = 1;

        public string MacAddress { get; set; } = "02:00:00:00:00:01";
        public bool IsPaused { get; set; }
        public bool IsLocating { get; private set; }
        public int RebootCount { get; private set; }
        public ulong DefaultPowerTarget { get; set; } = 3000;
        public ulong MinPowerTarget { get; set; } = 500;
        public ulong MaxPowerTarget { get; set; } = 5000;
        public ulong PowerTarget { get; private set; }
        public List<PoolGroupConfiguration> PoolGroups { get; } = new List<PoolGroupConfiguration>();

        public BosServer(string host, int port, string username, string password)
        {
            this.username = username;
            this.password = password;
            PowerTarget = DefaultPowerTarget;
            PoolGroups.Add(new PoolGroupConfiguration { Uid = "factory", Name = "Factory", Quota = new Quota { Value = 1 } });
            server = new Server
            {
                Services =
                {
                    AuthenticationService.BindService(new Authentication(this)),
                    MinerService.BindService(new Miner(this)),
                    PerformanceService.BindService(new Performance(this)),
                    PoolService.BindService(new Pools(this)),
                    ConfigurationService.BindService(new Configuration(this)),
                    ActionsService.BindService(new Actions(this))
                },
                Ports = { new ServerPort(host, port, ServerCredentials.Insecure) }
            };
        }

        public void Start()
        {
            server.Start();
        }

        public void Dispose()
        {
            server.ShutdownAsync().Wait();
        }

        private void CheckToken(ServerCallContext context)
        {
            var header = context.RequestHeaders.FirstOrDefault(h => h.Key == "authorization");
            lock (sync)
            {
                if (token == null || header == null || header.Value != token)
                    throw new RpcException(new Status(StatusCode.Unauthenticated, "invalid token"));
            }
        }

        private SetPowerTargetResponse SetTarget(long watt)
        {
            if (watt < (long) MinPowerTarget || watt > (long) MaxPowerTarget)
                throw new RpcException(new Status(StatusCode.OutOfRange, "power target out of range"));
            PowerTarget = (ulong) watt;
            return new SetPowerTargetResponse { PowerTarget = new Power { Watt = PowerTarget } };
        }

        private class Authentication : AuthenticationService.AuthenticationServiceBase
        {
            private readonly BosServer s;
            public Authentication(BosServer s) { this.s = s; }

            public override async Task<LoginResponse> Login(LoginRequest request, ServerCallContext context)
            {
                if (request.Username != s.username || request.Password != s.password)
                    throw new RpcException(new Status(StatusCode.Unauthenticated, "wrong username or password"));
                string t;
                lock (s.sync)
                    t = s.token = Guid.NewGuid().ToString("N");
                await context.WriteResponseHeadersAsync(new Metadata { { "authorization", t } }).ConfigureAwait(false);
                return new LoginResponse { Token = t };
            }
        }

        private class Miner : MinerService.MinerServiceBase
        {
            private readonly BosServer s;
            public Miner(BosServer s) { this.s = s; }

            public override Task<GetMinerDetailsResponse> GetMinerDetails(GetMinerDetailsRequest request, ServerCallContext context)
            {
                s.CheckToken(context);
                lock (s.sync)
                    return Task.FromResult(new GetMinerDetailsResponse
                    {
                        MacAddress = s.MacAddress,
                        Status = s.IsPaused ? MinerStatus.Paused : MinerStatus.Normal
                    });
            }

            public override Task<GetMinerStatsResponse> GetMinerStats(GetMinerStatsRequest request, ServerCallContext context)
            {
                s.CheckToken(context);
                lock (s.sync)
                    return Task.FromResult(new GetMinerStatsResponse
                    {
                        PowerStats = new PowerStats { ApproximatedConsumption = new Power { Watt = s.IsPaused ? 0 : s.PowerTarget } }
                    });
            }
        }

        private class Performance : PerformanceService.PerformanceServiceBase
        {
            private readonly BosServer s;
            public Performance(BosServer s) { this.s = s; }

            public override Task<SetPowerTargetResponse> SetDefaultPowerTarget(SetDefaultPowerTargetRequest request, ServerCallContext context)
            {
                s.CheckToken(context);
                lock (s.sync)
                {
                    // Save alone stores the default without applying it.
                    if (request.SaveAction == SaveAction.Save)
                        return Task.FromResult(new SetPowerTargetResponse { PowerTarget = new Power { Watt = s.DefaultPowerTarget } });
                    return Task.FromResult(s.SetTarget((long) s.DefaultPowerTarget));
                }
            }

            public override Task<SetPowerTargetResponse> SetPowerTarget(SetPowerTargetRequest request, ServerCallContext context)
            {
                s.CheckToken(context);
                lock (s.sync)
                    return Task.FromResult(s.SetTarget((long) request.PowerTarget.Watt));
            }

            public override Task<SetPowerTargetResponse> IncrementPowerTarget(IncrementPowerTargetRequest request, ServerCallContext context)
            {
                s.CheckToken(context);
                lock (s.sync)
                    return Task.FromResult(s.SetTarget((long) s.PowerTarget + (long) request.PowerTargetIncrement.Watt));
            }

            public override Task<SetPowerTargetResponse> DecrementPowerTarget(DecrementPowerTargetRequest request, ServerCallContext context)
            {
                s.CheckToken(context);
                lock (s.sync)
                    return Task.FromResult(s.SetTarget((long) s.PowerTarget - (long) request.PowerTargetDecrement.Watt));
            }
        }

        private class Pools : PoolService.PoolServiceBase
        {
            private readonly BosServer s;
            public Pools(BosServer s) { this.s = s; }

            public override Task<GetPoolGroupsResponse> GetPoolGroups(GetPoolGroupsRequest request, ServerCallContext context)
            {
                s.CheckToken(context);
                lock (s.sync)
                    return Task.FromResult(new GetPoolGroupsResponse { PoolGroups = { s.PoolGroups.Select(g => g.Clone()) } });
            }

            public override Task<CreatePoolGroupResponse> CreatePoolGroup(CreatePoolGroupRequest request, ServerCallContext context)
            {
                s.CheckToken(context);
                lock (s.sync)
                {
                    var group = request.Group.Clone();
                    if (string.IsNullOrEmpty(group.Uid))
                        group.Uid = "group-" + s.nextUid++;
                    if (s.PoolGroups.Any(g => g.Uid == group.Uid))
                        throw new RpcException(new Status(StatusCode.AlreadyExists, "pool group exists"));
                    s.PoolGroups.Add(group);
                    return Task.FromResult(new CreatePoolGroupResponse { Group = group.Clone() });
                }
            }

            public override Task<UpdatePoolGroupResponse> UpdatePoolGroup(UpdatePoolGroupRequest request, ServerCallContext context)
            {
                s.CheckToken(context);
                lock (s.sync)
                {
                    int i = s.PoolGroups.FindIndex(g => g.Uid == request.Group.Uid);
                    if (i < 0)
                        throw new RpcException(new Status(StatusCode.NotFound, "pool group not found"));
                    s.PoolGroups[i] = request.Group.Clone();
                    return Task.FromResult(new UpdatePoolGroupResponse { Group = request.Group.Clone() });
                }
            }

            public override Task<RemovePoolGroupResponse> RemovePoolGroup(RemovePoolGroupRequest request, ServerCallContext context)
            {
                s.CheckToken(context);
                lock (s.sync)
                {
                    if (s.PoolGroups.RemoveAll(g => g.Uid == request.Uid) == 0)
                        throw new RpcException(new Status(StatusCode.NotFound, "pool group not found"));
                    return Task.FromResult(new RemovePoolGroupResponse());
                }
            }
        }

        private class Configuration : ConfigurationService.ConfigurationServiceBase
        {
            private readonly BosServer s;
            public Configuration(BosServer s) { this.s = s; }

            public override Task<GetMinerConfigurationResponse> GetMinerConfiguration(GetMinerConfigurationRequest request, ServerCallContext context)
            {
                s.CheckToken(context);
                lock (s.sync)
                    return Task.FromResult(new GetMinerConfigurationResponse { PoolGroups = { s.PoolGroups.Select(g => g.Clone()) } });
            }
        }

        private class Actions : ActionsService.ActionsServiceBase
        {
            private readonly BosServer s;
            public Actions(BosServer s) { this.s = s; }

            public override Task<PauseMiningResponse> PauseMining(PauseMiningRequest request, ServerCallContext context)
            {
                s.CheckToken(context);
                lock (s.sync)
                    s.IsPaused = true;
                return Task.FromResult(new PauseMiningResponse());
            }

            public override Task<ResumeMiningResponse> ResumeMining(ResumeMiningRequest request, ServerCallContext context)
            {
                s.CheckToken(context);
                lock (s.sync)
                    s.IsPaused = false;
                return Task.FromResult(new ResumeMiningResponse());
            }

            public override Task<RebootResponse> Reboot(RebootRequest request, ServerCallContext context)
            {
                s.CheckToken(context);
                lock (s.sync)
                    s.RebootCount++;
                return Task.FromResult(new RebootResponse());
            }

            public override Task<LocateDeviceStatusResponse> SetLocateDeviceStatus(SetLocateDeviceStatusRequest request, ServerCallContext context)
            {
                s.CheckToken(context);
                lock (s.sync)
                    s.IsLocating = request.Enable;
                return Task.FromResult(new LocateDeviceStatusResponse { Enabled = request.Enable });
            }
        }
    }
}
