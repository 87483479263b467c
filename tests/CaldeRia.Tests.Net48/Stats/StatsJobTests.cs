using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using CaldeRia.App.Shared.Application;
using CaldeRia.App.Shared.Audit;
using CaldeRia.App.Shared.ClientServer.Interfaces;
using CaldeRia.App.Shared.CollectionManagers;
using CaldeRia.App.Shared.Intelligence.History;
using CaldeRia.App.Shared.Mining;
using CaldeRia.App.Shared.Services.Facades;
using CaldeRia.App.Shared.Settings;
using CaldeRia.Components;
using CaldeRia.Infrastructure.Contracts.Audit;
using CaldeRia.Infrastructure.Contracts.Commands;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.System;
using CaldeRia.ResourceAccess.Data.Statistics;
using GARVARO.Infrastructure;
using GARVARO.Sqlite;
using GARVARO.Sqlite.Commands;
using Xunit;
using static CaldeRia.Tests.TestTree;

namespace CaldeRia.Tests.Stats
{
    public class StatsJobTests
    {
        private static string Miner(int id, int port)
        {
            return "<ExternalMiner><ID>" + id + "</ID><Description>Rig " + id + "</Description><Hostname>127.0.0.1:" + port + "</Hostname><RemoteProxyHostId>2</RemoteProxyHostId><EngineType>Cgminer</EngineType></ExternalMiner>";
        }

        /// <summary>
        /// The day before the start, as the statistics store keeps it: a sample every five minutes
        /// from 24 hours back to 2 hours back; rigs 1 and 2 at 10 and 20 TH/s (in kH/s) and 60 and
        /// 70 degrees, rig 3 down (its address is wrong) with no hashrate and no temperature.
        /// </summary>
        private static void SeedDay(string dir)
        {
            new StatisticsStore(dir).InitializeStore(60);
            var command = new CommandContext { SqlCommand = "INSERT INTO Stats (MinerId, Ts, Hashrate, Temp, ExtraTemp, Profit, Revenue, Power, Up, Software, Pool, Coin) VALUES (@m, @ts, @h, @t, 0, 0, 0, @p, @up, '', '', '')" };
            var helper = new TimestampHelper(60);
            for (var time = DateTime.UtcNow.AddHours(-24); time < DateTime.UtcNow.AddHours(-2); time = time.AddMinutes(5))
            {
                foreach (int id in new[] { 1, 2, 3 })
                {
                    var values = new StringPairList();
                    values.Add("@m", id.ToString(CultureInfo.InvariantCulture));
                    values.Add("@ts", helper.GetSlot(time).ToString(CultureInfo.InvariantCulture));
                    values.Add("@h", (id == 3 ? 0 : id * 1e10).ToString("R", CultureInfo.InvariantCulture));
                    values.Add("@t", (id == 3 ? 0 : 50 + id * 10).ToString(CultureInfo.InvariantCulture));
                    values.Add("@p", (id == 3 ? 0 : id * 1000).ToString(CultureInfo.InvariantCulture));
                    values.Add("@up", id == 3 ? "0" : "1");
                    command.Items.Add(new DbCommandItem(values));
                }
            }
            Assert.True(new DatabaseConnection(dir, StatisticsStore.DatabaseFilename, null).ExecuteCommands(new List<CommandContext> { command }));
        }

        /// <summary>
        /// The desktop start with two fake rigs behind the agent and a third whose address answers
        /// nothing: the history thread adds each rig's sample to the statistics store, the day's
        /// hourly totals come back for the graph, and disabling the third rig is audited.
        /// </summary>
        [Fact]
        public void ADayOfTwoFakeRigsIsDrawnAsOneGraph_AndDisablingTheThirdIsAudited()
        {
            int agentPort = FreePort(), portA = FreePort(), portB = FreePort(), portNone = FreePort();
            string agentDir = AgentFolder(agentPort);
            string dir = Path.Combine(Path.GetTempPath(), "stats-job-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, Constants.ConfigFilename),
                "<?xml version=\"1.0\" encoding=\"utf-8\"?><ConfigData><MinerSettings><ExternalMinerList>" + Miner(1, portA) + Miner(2, portB) + Miner(3, portNone) +
                "</ExternalMinerList><HostList><Host><ID>2</ID><Description>Agent</Description><Hostname>127.0.0.1:" + agentPort + "</Hostname><IsRemoteProxy>true</IsRemoteProxy></Host></HostList></MinerSettings>" +
                "<CollectionNextIdentifier><ExternalMinerId>4</ExternalMinerId></CollectionNextIdentifier></ConfigData>");
            SeedDay(dir);
            string fakeMiner = Path.Combine(Root(), "stubs", "FakeMiner", "bin", "Debug", "net10.0", "FakeMiner.dll");
            var rigA = Run(fakeMiner, "--port " + portA + " --ghs 14000 --pool stratum+tcp://127.0.0.1:3333,rig.a");
            var rigB = Run(fakeMiner, "--port " + portB + " --ghs 28000 --pool stratum+tcp://127.0.0.1:3333,rig.b");
            var agent = Run(Path.Combine(agentDir, "CaldeRia.RemoteAgent.dll"), "--console");
            ObjectContainer.Reset();
            Components.AppContext context = null;
            try
            {
                context = Components.AppContext.Start(new StorageManager(dir, dir));
                var config = PersistentConfig<ConfigData>.Data;
                config.PredefinedRuleList.Clear();
                config.MinerSettings.GlobalMinerSettings.StatusQueryInterval = 1;
                var host = ObjectContainer.Get<IHostCM>().GetById(2);
                host.PlainPassword = "secret";
                var facade = ObjectContainer.Get<IMinerServiceFacade>();
                for (var until = DateTime.UtcNow.AddSeconds(30); facade.TestService(host, "secret").State == ServiceState.ServiceUnavailable && DateTime.UtcNow < until;)
                    Thread.Sleep(500);
                Assert.True(facade.UpdateSettingsAsync(host, config.MinerSettings).Result);
                context.StartManagers();

                // The user disables the rig that answers nothing.
                var miners = ObjectContainer.Get<IMinerCollection>().GetAllMiners().OrderBy(m => m.ID).ToList();
                ObjectContainer.Get<IMinerCS>().EnableDisableConnectionAsync(new List<MinerBase> { miners[2] }, MinerCommandType.DisableConnection, new AuditUser(4, "admin", AuditSource.Application)).Wait();

                // The program writes no sample in its first 90 seconds, while the rigs connect.
                var history = ObjectContainer.Get<IHistoryCS>();
                for (var until = DateTime.UtcNow.AddSeconds(110); DateTime.UtcNow < until && !history.GetLongTermHistory(miners, 3, 60).Result.Any(e => e.Hashrate > 0);)
                    Thread.Sleep(1000);

                var day = history.GetLongTermHistory(miners, 1440, 3600).Result;
                Assert.InRange(day.Count, 25, 26);
                // An hour of the day: the rigs' hashrate and power add up; the temperature is their
                // average, the down rig's 0 left out.
                var noon = day[day.Count / 2];
                Assert.Equal(3e10, noon.Hashrate);
                Assert.Equal(3000, noon.Power);
                Assert.Equal(65, noon.Temperature);
                // This hour holds what the running program sampled from the rigs: 14 and 28 TH/s.
                Assert.Equal(4.2e10, day.Last().Hashrate, 0);

                var graph = new GraphMerge();
                foreach (var miner in miners.Take(2))
                    graph.Add(GraphType.Hashrate, "BTC", 3600, 1000, history.GetLongTermHistory(miner, 1440, 3600).Result.Select(e => e.Hashrate).ToList());
                var line = graph.GetHashrateForCoin("BTC");
                Assert.Equal(1e12, line.ValueFactor);
                Assert.Equal(30, line.Values[line.Values.Count / 2]);
                Assert.Equal(42, line.Values.Last(), 0);

                // The down rig was sampled as down, the others as up.
                var uptime = ObjectContainer.Get<IStatisticsStore>().GetStatsHistory(new HashSet<int> { 1, 3 }, DateTime.UtcNow.AddMinutes(-5), DateTime.UtcNow.AddMinutes(1)).MinerStatsEntries;
                Assert.Equal(1, uptime.Single(m => m.MinerId == 1).Uptime);
                Assert.Equal(0, uptime.Single(m => m.MinerId == 3).Uptime);

                // The change is recorded for the user, shown with its action's text.
                var audit = ObjectContainer.Get<IAuditCS>();
                var entry = Assert.Single(audit.GetAuditByMiner(3).Result);
                Assert.Equal(AuditAction.Disabled, entry.Action);
                Assert.Equal("admin", entry.AuditUser.Username);
                Assert.Equal("Disable", LocAudit.GetAction(entry.Action));
                Assert.Empty(audit.GetAuditByMiner(1).Result);
            }
            finally
            {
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
    }
}
