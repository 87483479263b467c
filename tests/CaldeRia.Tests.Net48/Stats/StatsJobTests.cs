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
using CaldeRia.App.Shared.Rules;
using CaldeRia.App.Shared.Rules.RuleAction;
using CaldeRia.App.Shared.Rules.RuleTrigger;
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
        /// The two days before the start, as the statistics store keeps them: a sample every five
        /// minutes from 48 hours back to 2 hours back; rigs 1 and 2 at 10 and 20 TH/s (in kH/s), 1
        /// and 2 kW, 60 and 70 degrees, except rig 1 at 5 TH/s for the last 4 hours; rig 3 down
        /// (its address is wrong), with no hashrate and no temperature; and rig 2 up for half of the
        /// hour 3.5 hours back, at 2 TH/s.
        /// </summary>
        private static void SeedDays(string dir)
        {
            new StatisticsStore(dir).InitializeStore(60);
            var command = new CommandContext { SqlCommand = "INSERT INTO Stats (MinerId, Ts, Hashrate, Temp, ExtraTemp, Profit, Revenue, Power, Up, Software, Pool, Coin) VALUES (@m, @ts, @h, @t, 0, 0, 0, @p, @up, '', '', '')" };
            var helper = new TimestampHelper(60);
            int halfUpHour = helper.ToTimestamp(DateTime.UtcNow.AddHours(-3.5)) / 3600;
            for (var time = DateTime.UtcNow.AddHours(-48); time < DateTime.UtcNow.AddHours(-2); time = time.AddMinutes(5))
            {
                foreach (int id in new[] { 1, 2, 3 })
                {
                    var values = new StringPairList();
                    values.Add("@m", id.ToString(CultureInfo.InvariantCulture));
                    values.Add("@ts", helper.GetSlot(time).ToString(CultureInfo.InvariantCulture));
                    bool halfUp = id == 2 && helper.ToTimestamp(time) / 3600 == halfUpHour;
                    values.Add("@h", (id == 3 ? 0 : id == 1 && time > DateTime.UtcNow.AddHours(-6) ? 5e9 : halfUp ? 2e9 : id * 1e10).ToString("R", CultureInfo.InvariantCulture));
                    values.Add("@t", (id == 3 ? 0 : 50 + id * 10).ToString(CultureInfo.InvariantCulture));
                    values.Add("@p", (id == 3 ? 0 : id * 1000).ToString(CultureInfo.InvariantCulture));
                    values.Add("@up", id == 3 ? "0" : halfUp ? "0.5" : "1");
                    command.Items.Add(new DbCommandItem(values));
                }
            }
            Assert.True(new DatabaseConnection(dir, StatisticsStore.DatabaseFilename, null).ExecuteCommands(new List<CommandContext> { command }));
        }

        /// <summary>
        /// The desktop start with a fake rig behind the agent, a second rig the unregistered edition
        /// leaves disabled (its one licence is the first rig's) and a third whose address answers
        /// nothing: the history thread adds the rig's sample to the statistics store, the day's
        /// hourly totals come back for the graph, the rule on the hashrate trend changes the rig whose
        /// hashrate fell, and that change and the user's disabling the third rig are audited.
        /// </summary>
        [Fact]
        public void ADayOfTwoFakeRigsIsDrawnAsOneGraph_TheRigWhoseHashrateFellIsChangedByRule_AndChangesAreAudited()
        {
            int agentPort = FreePort(), portA = FreePort(), portB = FreePort(), portNone = FreePort();
            string agentDir = AgentFolder(agentPort);
            string dir = Path.Combine(Path.GetTempPath(), "stats-job-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, Constants.ConfigFilename),
                "<?xml version=\"1.0\" encoding=\"utf-8\"?><ConfigData><MinerSettings><ExternalMinerList>" + Miner(1, portA) + Miner(2, portB).Replace("<EngineType>", "<Enabled>false</Enabled><EngineType>") + Miner(3, portNone) +
                "</ExternalMinerList><HostList><Host><ID>2</ID><Description>Agent</Description><Hostname>127.0.0.1:" + agentPort + "</Hostname><IsRemoteProxy>true</IsRemoteProxy></Host></HostList></MinerSettings>" +
                "<ExternalTemplateList><ExternalMiner><ID>1</ID><Description>Slow rigs</Description><StatusQueryInterval>7</StatusQueryInterval></ExternalMiner></ExternalTemplateList>" +
                "<IgnoreRulesOnStartup>0</IgnoreRulesOnStartup><CollectionNextIdentifier><ExternalMinerId>4</ExternalMinerId><ExternalTemplateId>2</ExternalTemplateId></CollectionNextIdentifier></ConfigData>");
            SeedDays(dir);
            string fakeMiner = Path.Combine(Root(), "stubs", "FakeMiner", "bin", "Debug", "net10.0", "FakeMiner.dll");
            var rigA = Run(fakeMiner, "--port " + portA + " --ghs 14000 --pool stratum+tcp://127.0.0.1:3333,rig.a");
            var agent = Run(Path.Combine(agentDir, "CaldeRia.RemoteAgent.dll"), "--console");
            ObjectContainer.Reset();
            Components.AppContext context = null;
            try
            {
                context = Components.AppContext.Start(new StorageManager(dir, dir));
                var config = PersistentConfig<ConfigData>.Data;
                config.PredefinedRuleList.Clear();
                config.MinerSettings.GlobalMinerSettings.StatusQueryInterval = 1;
                // The user disables the rig that answers nothing before the agent runs the rigs.
                var miners = ObjectContainer.Get<IMinerCollection>().GetAllMiners().OrderBy(m => m.ID).ToList();
                ObjectContainer.Get<IMinerCS>().EnableDisableConnectionAsync(new List<MinerBase> { miners[2] }, MinerCommandType.DisableConnection, new AuditUser(4, "admin", AuditSource.Application)).Wait();
                var host = ObjectContainer.Get<IHostCM>().GetById(2);
                host.PlainPassword = "secret";
                var facade = ObjectContainer.Get<IMinerServiceFacade>();
                for (var until = DateTime.UtcNow.AddSeconds(30); facade.TestService(host, "secret").State == ServiceState.ServiceUnavailable && DateTime.UtcNow < until;)
                    Thread.Sleep(500);
                Assert.True(facade.UpdateSettingsAsync(host, config.MinerSettings).Result);
                // Rigs whose hashrate of the last hours is 20 % below that of the past week get the
                // template of the slow rigs.
                var rules = ObjectContainer.Get<IUserRuleCM>();
                var rule = rules.CreateNewItem();
                rule.Description = "slow rigs";
                rule.Enabled = true;
                rule.ApplyAll = true;
                rule.TriggerList = new List<RuleTriggerBase> { new HashrateTrendTrigger { PercentDrop = 20 } };
                rule.ActionList = new List<RuleActionBase> { new ApplyExternalTemplateAction { TemplateId = 1 } };
                rules.CommitItem(rule);
                context.StartManagers();

                // The program writes no sample in its first 90 seconds, while the rigs connect.
                var history = ObjectContainer.Get<IHistoryCS>();
                var audit = ObjectContainer.Get<IAuditCS>();
                for (var until = DateTime.UtcNow.AddSeconds(120); DateTime.UtcNow < until && !(history.GetLongTermHistory(miners, 3, 60).Result.Any(e => e.Hashrate > 0) && audit.GetAuditByMiner(1).Result.Count > 0);)
                    Thread.Sleep(1000);

                var day = history.GetLongTermHistory(miners, 1440, 3600).Result;
                Assert.InRange(day.Count, 25, 26);
                // An hour of the day: the rigs' hashrate and power add up; the temperature is their
                // average, the down rig's 0 left out.
                var noon = day[day.Count / 2];
                Assert.Equal(3e10, noon.Hashrate);
                Assert.Equal(3000, noon.Power);
                Assert.Equal(65, noon.Temperature);
                // This hour holds what the running program sampled from the rig: 14 TH/s.
                Assert.Equal(1.4e10, day.Last(e => e.Hashrate > 0).Hashrate, 0);

                var graph = new GraphMerge();
                foreach (var miner in miners.Take(2))
                    graph.Add(GraphType.Hashrate, "BTC", 3600, 1000, history.GetLongTermHistory(miner, 1440, 3600).Result.Select(e => e.Hashrate).ToList());
                var line = graph.GetHashrateForCoin("BTC");
                Assert.Equal(1e12, line.ValueFactor);
                Assert.Equal(30, line.Values[line.Values.Count / 2]);
                Assert.Equal(14, line.Values.Last(), 0);
                Assert.True(miners[0].Enabled);

                // The figures the statistics trigger compares: rig 1's hashrate five seconds ago.
                Assert.Equal(1.4e10, MiningStats.GetKHash5s(miners[0], 5));

                // The down rig was sampled as down, the others as up.
                var uptime = ObjectContainer.Get<IStatisticsStore>().GetStatsHistory(new HashSet<int> { 1, 3 }, DateTime.UtcNow.AddMinutes(-5), DateTime.UtcNow.AddMinutes(1)).MinerStatsEntries;
                Assert.Equal(1, uptime.Single(m => m.MinerId == 1).Uptime);
                Assert.Equal(0, uptime.Single(m => m.MinerId == 3).Uptime);

                // The user's change is recorded for the user, shown with its action's text.
                var entry = Assert.Single(audit.GetAuditByMiner(3).Result);
                Assert.Equal(AuditAction.Disabled, entry.Action);
                Assert.Equal("admin", entry.AuditUser.Username);
                Assert.Equal("Disable", LocAudit.GetAction(entry.Action));
                // The rule changed rig 1, whose hashrate fell by half, recorded for the rule; rig 2
                // held its hashrate in every hour it was up throughout (the half hour does not count).
                entry = audit.GetAuditByMiner(1).Result.Last();
                Assert.Equal(AuditAction.MinerChanged, entry.Action);
                Assert.Equal(AuditSource.Rule, entry.AuditUser.Source);
                Assert.Equal("Slow rigs", entry.Data);
                Assert.Equal(7, miners[0].StatusQueryInterval);
                Assert.Empty(audit.GetAuditByMiner(2).Result);
            }
            finally
            {
                context?.Exit();
                Thread.Sleep(2000);
                ObjectContainer.Reset();
                foreach (var process in new[] { agent, rigA })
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
