using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using CaldeRia.App.Shared.Application;
using CaldeRia.App.Shared.CollectionManagers;
using CaldeRia.App.Shared.Mining;
using CaldeRia.App.Shared.MiningUi.Presentation;
using CaldeRia.App.Shared.Pools;
using CaldeRia.App.Shared.Services.Facades;
using CaldeRia.App.Shared.Settings;
using CaldeRia.App.Shared.StatusProcessing;
using CaldeRia.Components;
using CaldeRia.Infrastructure.Components.Currency;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.Status;
using CaldeRia.Infrastructure.Contracts.System;
using GARVARO.Infrastructure;
using Xunit;
using static CaldeRia.Tests.TestTree;

namespace CaldeRia.Tests.Monitor
{
    public class AssumedPoolTests
    {
        private const string Main = "stratum+tcp://main.pool.test:3333", Backup = "stratum+tcp://backup.pool.test:4444", Other = "stratum+tcp://other.pool.test:5555";

        /// <summary> A Bitcoin coin and the generic coin of its algorithm; the user's backup pool mines the first. </summary>
        private const string CoinsAndPool =
            "<SinglePoolList><SinglePool><ID>1</ID><Description>Backup pool</Description><Url>" + Backup + "</Url><WorkerName>rig.a</WorkerName>" +
            "<CoinRef><Class>PreDefined</Class><ShortName>BTC</ShortName><Algorithm>sha256</Algorithm></CoinRef></SinglePool></SinglePoolList>";

        private const string Coins =
            "<PredefinedCoinList><Coin><Class>PreDefined</Class><ShortName>BTC</ShortName><Name>Bitcoin</Name><Algorithm>sha256</Algorithm></Coin>" +
            "<Coin><Class>Generic</Class><ShortName>[sha256]</ShortName><Name>SHA-256</Name><Algorithm>sha256</Algorithm></Coin></PredefinedCoinList>";

        private static string Config(string miners, string hosts)
        {
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?><ConfigData><MinerSettings><ExternalMinerList>" + miners + "</ExternalMinerList>" + CoinsAndPool + hosts +
                "</MinerSettings>" + Coins + "<CollectionNextIdentifier><ExternalMinerId>3</ExternalMinerId><SinglePoolId>2</SinglePoolId></CollectionNextIdentifier></ConfigData>";
        }

        private static string Miner(int id, int port)
        {
            return "<ExternalMiner><ID>" + id + "</ID><Description>Rig " + id + "</Description><Hostname>127.0.0.1:" + port + "</Hostname><RemoteProxyHostId>2</RemoteProxyHostId><EngineType>Cgminer</EngineType></ExternalMiner>";
        }

        private static void Ask(int port, string command)
        {
            using (var client = new TcpClient("127.0.0.1", port))
            {
                var stream = client.GetStream();
                byte[] request = Encoding.ASCII.GetBytes(command);
                stream.Write(request, 0, request.Length);
                new StreamReader(stream).ReadToEnd();
            }
        }

        /// <summary>
        /// The desktop start with two fake rigs behind the agent: rig 1 lists the main pool, which
        /// is off, and the user's backup pool, which it mines on; rig 2 mines on a pool nobody
        /// defined. The miner views show the backup pool by its name with its coin, and the other
        /// pool by its host, which is now an auto pool. Then rig 2 stops answering: it is counted
        /// and shown as offline, while rig 1's hashrate and temperature stay in the texts and tiles.
        /// </summary>
        [Fact]
        public void TheMinerViewsShowThePoolEachFakeRigMinesOnAndItsCoin_AndARigThatStopsAnsweringAsOffline()
        {
            int agentPort = FreePort(), portA = FreePort(), portB = FreePort();
            string agentDir = AgentFolder(agentPort);
            string dir = Path.Combine(Path.GetTempPath(), "monitor-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, Constants.ConfigFilename), Config(Miner(1, portA) + Miner(2, portB),
                "<HostList><Host><ID>2</ID><Description>Agent</Description><Hostname>127.0.0.1:" + agentPort + "</Hostname><IsRemoteProxy>true</IsRemoteProxy></Host></HostList>"));
            string fakeMiner = Path.Combine(Root(), "stubs", "FakeMiner", "bin", "Debug", "net10.0", "FakeMiner.dll");
            var rigA = Run(fakeMiner, "--port " + portA + " --pool " + Main + ",rig.a --pool " + Backup + ",rig.a");
            var rigB = Run(fakeMiner, "--port " + portB + " --pool " + Other + ",rig.b");
            Ask(portA, "disablepool|0");
            var agent = Run(Path.Combine(agentDir, "CaldeRia.RemoteAgent.dll"), "--console");
            ObjectContainer.Reset();
            // The miner views keep the coin store of the first start in the process; this start's goes there meanwhile.
            FieldInfo shownStore = typeof(MinerPresentation).GetField("CoinStore", BindingFlags.NonPublic | BindingFlags.Static);
            object firstStore = null;
            Components.AppContext context = null;
            try
            {
                context = Components.AppContext.Start(new StorageManager(dir, dir));
                firstStore = shownStore.GetValue(null);
                shownStore.SetValue(null, ObjectContainer.Get<ICoinStore>());
                var config = PersistentConfig<ConfigData>.Data;
                config.MinerSettings.GlobalMinerSettings.StatusQueryInterval = 1;
                var host = ObjectContainer.Get<IHostCM>().GetById(2);
                host.PlainPassword = "secret";
                var facade = ObjectContainer.Get<IMinerServiceFacade>();
                for (var until = DateTime.UtcNow.AddSeconds(30); facade.TestService(host, "secret").State == ServiceState.ServiceUnavailable && DateTime.UtcNow < until;)
                    Thread.Sleep(500);
                Assert.True(facade.UpdateSettingsAsync(host, config.MinerSettings).Result);
                // The agent waited for its settings; now it runs.
                Assert.Equal(ServiceState.Running, host.ServiceStatus.State);

                var miners = ObjectContainer.Get<IMinerCollection>();
                MinerBase one = miners.GetById(1), two = miners.GetById(2);
                for (var until = DateTime.UtcNow.AddSeconds(60); DateTime.UtcNow < until && (one.PrimaryAssumePool == null || two.PrimaryAssumePool == null);)
                    Thread.Sleep(500);

                Assert.Equal("Backup pool", MinerPresentation.GetPoolDescription(one, false));
                Assert.Equal("Bitcoin (BTC) - sha256", new MinerPresentation(one, null).GetPrimaryCoin().GetDisplayName(true, true));
                Assert.Equal("sha256", one.LastKnownAlgorithm);
                Assert.Equal("other.pool.test", MinerPresentation.GetPoolDescription(two, false));
                // The main pool rig 1 lists is nobody's either.
                Assert.Equal(new[] { Main, Other }, ObjectContainer.Get<IAutoPoolManager>().GetAutoPoolListCopy().Select(p => p.Url).OrderBy(u => u));

                // Rig 2 stops answering: the agent reports its API disconnected, and the time is kept.
                DateTime stopped = DateTime.UtcNow;
                rigB.Kill();
                rigB.WaitForExit(5000);
                for (var until = DateTime.UtcNow.AddSeconds(30); DateTime.UtcNow < until && two.IsRunningState;)
                    Thread.Sleep(500);
                Assert.Equal(MinerApiState.Disconnected, two.ControlState.ApiState);
                Assert.InRange(two.InterfaceDisconnectedTimeUtc, stopped, DateTime.UtcNow);
                Assert.Equal(DateTime.MaxValue, one.InterfaceDisconnectedTimeUtc);
                // Rig 1's texts: its 14 TH/s and its board's 60 degrees; rig 2 has no temperature left.
                var shownOne = new MinerPresentation(one, null);
                Assert.StartsWith("<b>14.00TH</b>", shownOne.GetSpeed().CombinedDisplay);
                Assert.Equal("60 °C", shownOne.GetTemperature(true));
                Assert.Contains("\n60 °C\n", shownOne.GetControlState());
                var shownTwo = new MinerPresentation(two, null);
                Assert.Equal(string.Empty, shownTwo.GetTemperature(true));
                Assert.Empty(shownTwo.GetSpeed().CombinedDisplay);

                // The dashboard: one rig of two running, its hashrate and temperature under its algorithm and coin.
                var dashboard = new DashboardPresentation(null);
                Assert.Equal(1, dashboard.RunningCount);
                Assert.Equal(2, dashboard.TotalCount);
                var algorithm = Assert.Single(dashboard.TopAlgs);
                Assert.Equal("sha256", algorithm.CoinAlgorithm);
                Assert.Equal(1.4e13, algorithm.HashRate5s);
                Assert.Equal(60, algorithm.Temperature);
                Assert.Equal("BTC", Assert.Single(dashboard.TopCoins).Coin.ShortName);
                Assert.Equal(new[] { 0, 0, 1 }, new[] { dashboard.GpuCount, dashboard.PgaCount, dashboard.AsicCount });
                // The main window's dashboard, loaded as the window shows it, fills its tiles from these figures;
                // the tile formats are hidden texts, so each tile shows its format's id.
                var control = (System.ComponentModel.Component)Activator.CreateInstance(typeof(Components.AppContext).Assembly.GetType("DashboardControl"));
                control.GetType().BaseType.GetMethod("OnLoad", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { EventArgs.Empty });
                Func<string, string> tile = name =>
                {
                    object panel = control.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(control);
                    return (string)panel.GetType().GetProperty("Text").GetValue(panel);
                };
                for (var until = DateTime.UtcNow.AddSeconds(10); DateTime.UtcNow < until && tile("minerTile") != "-1533189730";)
                    Thread.Sleep(200);
                Assert.Equal("-1533189730", tile("minerTile"));
                Assert.Equal("-1533189705", tile("statusTile"));
            }
            finally
            {
                if (firstStore != null)
                    shownStore.SetValue(null, firstStore);
                context?.Exit();
                Thread.Sleep(2000);
                ObjectContainer.Reset();
                foreach (var process in new[] { agent, rigA, rigB })
                {
                    if (!process.HasExited) process.Kill();
                    process.WaitForExit(5000);
                }
                Directory.Delete(dir, true);
                Directory.Delete(agentDir, true);
            }
        }

        /// <summary>
        /// The desktop as its user starts it, with a rig under the agent in its config and no call
        /// of the test's own, the agent coming up after it: the start sends the agent the rig once
        /// it answers, and the rig's status comes back.
        /// </summary>
        [Fact]
        public void TheStartSendsTheAgentItsRigsOnceItAnswersAndTheirStatusesComeBack()
        {
            int agentPort = FreePort(), port = FreePort();
            string agentDir = AgentFolder(agentPort);
            string dir = Path.Combine(Path.GetTempPath(), "monitor-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, Constants.ConfigFilename), Config(Miner(1, port),
                "<HostList><Host><ID>2</ID><Description>Agent</Description><Hostname>127.0.0.1:" + agentPort + "</Hostname><IsRemoteProxy>true</IsRemoteProxy><EncryptedPassword>" +
                GARVARO.Infrastructure.Crypto.SimpleAES.Encrypt("secret") + "</EncryptedPassword></Host></HostList>"));
            var rig = Run(Path.Combine(Root(), "stubs", "FakeMiner", "bin", "Debug", "net10.0", "FakeMiner.dll"), "--port " + port + " --pool " + Backup + ",rig.a");
            System.Diagnostics.Process agent = null;
            ObjectContainer.Reset();
            Components.AppContext context = null;
            try
            {
                context = Components.AppContext.Start(new StorageManager(dir, dir));
                context.StartManagers();
                agent = Run(Path.Combine(agentDir, "CaldeRia.RemoteAgent.dll"), "--console");
                MinerBase one = ObjectContainer.Get<IMinerCollection>().GetById(1);
                for (var until = DateTime.UtcNow.AddSeconds(90); DateTime.UtcNow < until && one.PrimaryAssumePool == null;)
                    Thread.Sleep(500);
                Assert.Equal("Backup pool", MinerPresentation.GetPoolDescription(one, false));
                Assert.Equal(ServiceState.Running, ObjectContainer.Get<IHostCM>().GetById(2).ServiceStatus.State);
            }
            finally
            {
                context?.Exit();
                Thread.Sleep(2000);
                ObjectContainer.Reset();
                foreach (var process in new[] { agent, rig })
                {
                    if (process == null) continue;
                    if (!process.HasExited) process.Kill();
                    process.WaitForExit(5000);
                }
                Directory.Delete(dir, true);
                Directory.Delete(agentDir, true);
            }
        }

        private static PoolStatus Pool(int id, string url, string user, bool started, int priority, string algorithm = null)
        {
            return new PoolStatus { RuntimeId = id, Url = url, User = user, State = started ? PoolState.Enabled : PoolState.Disabled, Priority = priority, CoinAlgorithm = algorithm };
        }

        /// <summary> The desktop start with one rig and no agent; the test hands the rig's statuses to the start's status processing. </summary>
        private static void WithOneRig(Action<MinerBase, IMinerStatusProcessing> test)
        {
            string dir = Path.Combine(Path.GetTempPath(), "monitor-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, Constants.ConfigFilename), Config("<ExternalMiner><ID>1</ID><Description>Rig 1</Description><Hostname>127.0.0.1</Hostname></ExternalMiner>", string.Empty));
            ObjectContainer.Reset();
            try
            {
                Components.AppContext.Start(new StorageManager(dir, dir));
                test(ObjectContainer.Get<IMinerCollection>().GetById(1), ObjectContainer.Get<IMinerStatusProcessing>());
            }
            finally
            {
                ObjectContainer.Reset();
                Directory.Delete(dir, true);
            }
        }

        /// <summary>
        /// Of the pools a rig reports, only a started one can be the one it mines on, the lowest
        /// priority number first; an update without pools keeps what the last one gave.
        /// </summary>
        [Fact]
        public void TheStartedPoolOfLowestPriorityIsAssumed_AndAnUpdateWithoutPoolsKeepsIt()
        {
            WithOneRig((rig, processing) =>
            {
                processing.UpdateStatus(1, new StatusUpdate(1) { PoolStatusList = new List<PoolStatus> {
                    Pool(0, Main, "rig.a", false, 0), Pool(1, Other, "rig.a", true, 2), Pool(2, Backup, "rig.a", true, 1) } });
                Assert.Equal(Backup, rig.PrimaryAssumePool.Url);
                Assert.Equal("BTC", rig.PrimaryAssumeCoin.ShortName);

                processing.UpdateStatus(1, new StatusUpdate(1));
                Assert.Equal(Backup, rig.PrimaryAssumePool.Url);

                processing.UpdateStatus(1, new StatusUpdate(1) { PoolStatusList = new List<PoolStatus> { Pool(0, Main, "rig.a", false, 0) } });
                Assert.Null(rig.PrimaryAssumePool);
                Assert.False(rig.PrimaryAssumeCoin.IsAny);
                Assert.Equal("sha256", rig.LastKnownAlgorithm);
            });
        }

        /// <summary>
        /// A reported pool the user defined (same URL and worker) is that pool, carrying the rig's
        /// runtime id, and no copy of it is made; an unknown pool is added to the auto pools once,
        /// with the coin of its algorithm, and found there on the next update.
        /// </summary>
        [Fact]
        public void AKnownPoolIsReused_AndAnUnknownPoolIsAddedOnceWithTheCoinOfItsAlgorithm()
        {
            WithOneRig((rig, processing) =>
            {
                var pools = ObjectContainer.Get<ISinglePoolCM>();
                var autoPools = ObjectContainer.Get<IAutoPoolManager>();
                // The backup pool under another worker is not the user's pool.
                processing.UpdateStatus(1, new StatusUpdate(1) { PoolStatusList = new List<PoolStatus> {
                    Pool(0, Backup.ToUpperInvariant().Replace("STRATUM+TCP", "stratum+ssl"), "rig.a", true, 0), Pool(1, Other, "rig.a", true, 1, "sha256"), Pool(2, Backup, "rig.b", false, 2) } });
                Assert.Same(pools.GetById(1), rig.PrimaryAssumePool);
                Assert.Equal(0, pools.GetById(1).PoolRuntimeIds[1]);
                Assert.False(rig.IsPrimaryAssumePoolMultipleHits);

                processing.UpdateStatus(1, new StatusUpdate(1) { PoolStatusList = new List<PoolStatus> { Pool(3, Other, "rig.a", true, 0, "sha256") } });
                Assert.Equal(1, pools.Count());
                var added = autoPools.GetAutoPoolListCopy();
                Assert.Equal(new[] { Other, Backup }, added.Select(p => p.Url));
                Assert.Same(added[0], rig.PrimaryAssumePool);
                Assert.Equal(3, added[0].PoolRuntimeIds[1]);
                Assert.Equal(CoinClass.Algo, rig.PrimaryAssumeCoin.Class);
                Assert.Equal("sha256", rig.PrimaryAssumeCoin.Algorithm);
                // The address shown for a pool keeps its host whole.
                Assert.Equal("other.pool.test:5555", CaldeRia.Infrastructure.Contracts.Pool.PoolBase.UrlStripProtocol(Other));
            });
        }
    }
}
