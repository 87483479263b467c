using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using CaldeRia.App.Shared.Application;
using CaldeRia.App.Shared.CollectionManagers;
using CaldeRia.App.Shared.ProfitSwitching;
using CaldeRia.App.Shared.Mining;
using CaldeRia.App.Shared.Services;
using CaldeRia.App.Shared.Services.Facades;
using CaldeRia.App.Shared.Settings;
using CaldeRia.Components;
using CaldeRia.Infrastructure.Components;
using CaldeRia.Infrastructure.Components.Currency;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.Settings;
using CaldeRia.Infrastructure.Contracts.System;
using CaldeRia.Infrastructure.Mining.SystemOverview;
using CaldeRia.Tests.Mining;
using GARVARO.Infrastructure;
using Newtonsoft.Json.Linq;
using Xunit;

namespace CaldeRia.Tests.Profit
{
    [Collection(WebStandInCollection.Name)]
    public class ProfitSwitchingJobTests
    {
        private const string Etc = "stratum+tcp://127.0.0.1:3333", Exp = "stratum+tcp://127.0.0.1:4444", Unknown = "stratum+tcp://127.0.0.1:5555", Myc = "stratum+tcp://127.0.0.1:6666";

        private readonly WebStandInServer server;

        public ProfitSwitchingJobTests(WebStandInServer server)
        {
            this.server = server;
        }

        /// <summary> The fake miner's pools in its priority order, from its own API. </summary>
        private static string[] PoolOrder(int port)
        {
            using (var client = new TcpClient("127.0.0.1", port))
            {
                var stream = client.GetStream();
                byte[] request = Encoding.ASCII.GetBytes("{\"command\":\"pools\"}");
                stream.Write(request, 0, request.Length);
                var reply = new StringBuilder();
                var buffer = new byte[4096];
                int read;
                while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
                    reply.Append(Encoding.ASCII.GetString(buffer, 0, read));
                return JObject.Parse(reply.ToString().TrimEnd('\0'))["POOLS"].OrderBy(p => (int)p["Priority"]).Select(p => (string)p["URL"]).ToArray();
            }
        }

        private static string Miner(int id, int port)
        {
            return "<ExternalMiner><ID>" + id + "</ID><Description>Rig " + id + "</Description><Hostname>127.0.0.1:" + port + "</Hostname><RemoteProxyHostId>2</RemoteProxyHostId>" +
                "<EngineType>Cgminer</EngineType><EnableProfitSwitching>true</EnableProfitSwitching></ExternalMiner>";
        }

        [Fact]
        public void TheStartGivesAFakeMinerItsPoolsInTheOrderTheirServedCoinsEarn_AndSavesTheRanking()
        {
            server.Serve("api.vendor.example/prod/SystemOverview", "{}");
            server.Serve("api.vendor.example/cachedprod/SystemDetails",
                "{\"Coins\":{\"Version\":3,\"List\":[{\"ShortName\":\"ETC\",\"Name\":\"Ethereum Classic\",\"Algorithm\":\"etchash\"},{\"ShortName\":\"EXP\",\"Name\":\"Expanse\",\"Algorithm\":\"etchash\"}]}}");
            server.Serve("whattomine.com/coins.json", "{\"coins\":{" +
                "\"EthereumClassic\":{\"id\":162,\"tag\":\"ETC\",\"algorithm\":\"etchash\",\"block_time\":13.5,\"block_reward\":2.56,\"difficulty\":1.8e15,\"exchange_rate\":0.00041,\"exchange_vol\":35}," +
                "\"Expanse\":{\"id\":154,\"tag\":\"EXP\",\"algorithm\":\"etchash\",\"block_time\":15,\"block_reward\":2,\"difficulty\":1e14,\"exchange_rate\":0.0001,\"exchange_vol\":3}}}");
            server.Serve("whattomine.com/calculators.json", "{\"coins\":{}}");

            int agentPort = TestTree.FreePort(), portA = TestTree.FreePort();
            string agentDir = TestTree.AgentFolder(agentPort);
            string dir = Path.Combine(Path.GetTempPath(), "profit-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, Constants.ConfigFilename),
                "<?xml version=\"1.0\" encoding=\"utf-8\"?><ConfigData><MinerSettings><ExternalMinerList>" + Miner(1, portA) +
                "</ExternalMinerList><SinglePoolList><SinglePool><ID>1</ID><Url>" + Myc + "</Url><CoinRef><Class>CoinUser</Class><ShortName>MYC</ShortName><Algorithm>etchash</Algorithm></CoinRef></SinglePool></SinglePoolList><HostList><Host><ID>2</ID><Description>Agent</Description><Hostname>127.0.0.1:" + agentPort + "</Hostname><IsRemoteProxy>true</IsRemoteProxy></Host></HostList></MinerSettings>" +
                "<CollectionNextIdentifier><ExternalMinerId>2</ExternalMinerId><SinglePoolId>2</SinglePoolId></CollectionNextIdentifier></ConfigData>");
            string fakeMiner = Path.Combine(TestTree.Root(), "stubs", "FakeMiner", "bin", "Debug", "net10.0", "FakeMiner.dll");
            // The unregistered edition runs one rig. It mines ETC first and also lists a pool whose coin nothing knows, which is left out of the ranking,
            // and a pool of the settings whose coin is a user coin made after it, ranked by the user coin's figures.
            var rigA = TestTree.Run(fakeMiner, "--port " + portA + " --pool " + Etc + ",rig.a --pool " + Exp + ",rig.a --pool " + Unknown + ",rig.a --pool " + Myc + ",rig.a");
            var agent = TestTree.Run(Path.Combine(agentDir, "CaldeRia.RemoteAgent.dll"), "--console");
            ObjectContainer.Reset();
            // The store reads the user coins through an ObjectLoader, which keeps the first collection of the process: this program's is taken.
            typeof(ObjectLoader<IUserCoinCM>).GetField("objInstance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            try
            {
                var context = Components.AppContext.Start(new StorageManager(dir, dir));
                var config = PersistentConfig<ConfigData>.Data;
                config.MinerSettings.GlobalMinerSettings.StatusQueryInterval = 1;
                config.ProfitSwitchingSettings.SwitchingInterval = 1;
                config.CoinSettings.CoinStatProviderList = new System.Collections.Generic.List<CoinStatProvider> { CoinStatProvider.WhatToMine };
                ObjectContainer.Get<ISystemOverviewManager>().UpdateNow().Wait();

                // The default AMD and Nvidia profiles are there; the rigs get one of their own with an etchash hashrate.
                var profiles = ObjectContainer.Get<IProfitProfileCM>();
                Assert.Contains(profiles.GetAll(), p => p.PredefinedType == ProfitProfilePredefinedType.Amd);
                Assert.Contains(profiles.GetAll(), p => p.PredefinedType == ProfitProfilePredefinedType.Nvidia);
                var profile = profiles.CreateNewItem();
                profile.Description = "Rigs";
                profile.AlgorithmSettingsList.Add(new AlgorithmSettings("etchash", 500, MetricPrefix.Mega));
                profiles.CommitItem(profile);
                var coins = ObjectContainer.Get<ICoinStore>();
                var pools = ObjectContainer.Get<ISinglePoolCM>();
                foreach (var pool in new[] { Tuple.Create(Etc, "ETC"), Tuple.Create(Exp, "EXP") })
                {
                    var singlePool = pools.CreateNewItem();
                    singlePool.Url = pool.Item1;
                    singlePool.Coin = coins.GetCoinByName(pool.Item2, "etchash");
                    pools.CommitItem(singlePool);
                }
                var userCoins = ObjectContainer.Get<IUserCoinCM>();
                var myc = userCoins.CreateNewItem();
                myc.ShortName = "MYC";
                myc.Algorithm = "etchash";
                myc.Difficulty = 1e15;
                myc.Reward = 2;
                myc.ValueInBtc = true;
                myc.ValueBtc = 0.0005;
                userCoins.CommitItem(myc);
                foreach (var miner in config.MinerSettings.ExternalMinerList)
                    miner.ProfitProfileId = profile.ID;

                var facade = ObjectContainer.Get<IMinerServiceFacade>();
                var host = ObjectContainer.Get<IHostCM>().GetById(2);
                host.PlainPassword = "secret";
                // The agent process may take a while to listen.
                for (var until = DateTime.UtcNow.AddSeconds(30); facade.TestService(host, "secret").State == ServiceState.ServiceUnavailable && DateTime.UtcNow < until;)
                    Thread.Sleep(500);
                Assert.True(facade.UpdateSettingsAsync(host, config.MinerSettings).Result);
                context.StartManagers();

                // The agent reports the rig's status and its API connection state.
                var miner1 = ObjectContainer.Get<IMinerCollection>().GetById(1);
                for (var until = DateTime.UtcNow.AddSeconds(30); DateTime.UtcNow < until && !(miner1.StatusUpdate?.PoolStatusList?.Count > 0);)
                    Thread.Sleep(200);
                miner1.UpdateLinkedObjects();

                // The rig gets the ranked pools in that order, the unranked one after them.
                var ranked = new[] { Exp, Myc, Etc, Unknown };
                var deadline = DateTime.UtcNow.AddSeconds(60);
                while (DateTime.UtcNow < deadline && !PoolOrder(portA).SequenceEqual(ranked))
                    Thread.Sleep(500);
                Assert.Equal(ranked, PoolOrder(portA));
                Assert.True(miner1.Enabled);

                var history = ObjectContainer.Get<IProfitSwitchingManager>().GetLastDecisionExternal(1).Single().ProfitDecision.PoolProfitList;
                Assert.Equal(new[] { Exp, Myc, Etc }, history.Select(p => p.Pool.Url));
                Assert.True(history[0].Profit > history[1].Profit && history[1].Profit > history[2].Profit);
                Assert.True(File.Exists(Path.Combine(dir, "ProfitHistory.db")));
            }
            finally
            {
                ObjectContainer.Get<IApplContext>()?.Exit();
                ObjectContainer.Reset();
                foreach (var process in new[] { agent, rigA })
                {
                    process.Kill();
                    process.WaitForExit(5000);
                }
                Directory.Delete(dir, true);
                Directory.Delete(agentDir, true);
            }
        }
    }
}
