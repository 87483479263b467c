using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using CaldeRia.App.Shared.Benchmark;
using CaldeRia.App.Shared.Application;
using CaldeRia.App.Shared.CollectionManagers;
using CaldeRia.App.Shared.CommandProcessing;
using CaldeRia.App.Shared.ProfitSwitching.Profile;
using CaldeRia.App.Shared.Services;
using CaldeRia.App.Shared.Services.Facades;
using CaldeRia.App.Shared.Settings;
using CaldeRia.Components;
using CaldeRia.Infrastructure.Components.Currency;
using CaldeRia.Infrastructure.Contracts.Hosts;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.Pool;
using CaldeRia.Infrastructure.Contracts.Settings;
using CaldeRia.Infrastructure.Contracts.System;
using GARVARO.Infrastructure;
using Xunit;
using static CaldeRia.Tests.TestTree;

namespace CaldeRia.Tests.Bench
{
    public class BenchmarkLinkTests
    {
        /// <summary> The miner software the agent runs: a start script for the fake miner. </summary>
        private static string MinerScript(string dir)
        {
            string script = Path.Combine(dir, "cgminer");
            string fakeMiner = Path.Combine(Root(), "stubs", "FakeMiner", "bin", "Debug", "net10.0", "FakeMiner.dll");
            File.WriteAllText(script, "#!/bin/sh\nexec dotnet \"" + fakeMiner + "\" \"$@\"\n");
            Process.Start("chmod", "+x \"" + script + "\"").WaitForExit();
            return script;
        }

        private static string Pool(int id, string coin, string algorithm)
        {
            return "<SinglePool><ID>" + id + "</ID><Url>stratum+tcp://127.0.0.1:3333</Url><WorkerName>rig</WorkerName><CoinRef><Class>PreDefined</Class><ShortName>" + coin + "</ShortName><Algorithm>" + algorithm + "</Algorithm></CoinRef></SinglePool>";
        }

        private static T Take<T>(BlockingCollection<T> items, int seconds)
        {
            T item;
            Assert.True(items.TryTake(out item, TimeSpan.FromSeconds(seconds)), "nothing came back");
            return item;
        }

        [Fact]
        public void TheDesktopBenchmarksAMinerOnTheAgentAndGetsItsDiagnosticsHelpAndGpuReport()
        {
            int agentPort = FreePort();
            string agentDir = AgentFolder(agentPort);
            string dir = Path.Combine(Path.GetTempPath(), "bench-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            var agent = Process.Start(new ProcessStartInfo("dotnet", "\"" + Path.Combine(agentDir, "CaldeRia.RemoteAgent.dll") + "\" --console") { UseShellExecute = false, RedirectStandardOutput = true });
            agent.StandardOutput.ReadLine();
            ObjectContainer.Reset();
            try
            {
                string script = MinerScript(dir);
                File.WriteAllText(Path.Combine(dir, Constants.ConfigFilename), "<?xml version=\"1.0\" encoding=\"utf-8\"?><ConfigData><MinerSettings><ManagedMinerList><ManagedMiner><ID>1</ID><Description>Rig</Description><HostId>2</HostId>" +
                    "<EngineSettings><Type>Cgminer</Type><Algorithm>sha256</Algorithm><AutoDownload>false</AutoDownload><EnginePath>" + script + "</EnginePath></EngineSettings></ManagedMiner></ManagedMinerList>" +
                    "<HostList><Host><ID>2</ID><Description>Agent</Description><Hostname>127.0.0.1:" + agentPort + "</Hostname></Host></HostList>" +
                    "<SinglePoolList>" + Pool(5, "BTC", "sha256") + Pool(6, "LTC", "scrypt") + "</SinglePoolList><GroupPoolList><GroupPool><ID>1</ID><Type>Group</Type><PoolMapList>" +
                    "<PoolMapping><PoolId>5</PoolId></PoolMapping><PoolMapping><PoolId>6</PoolId></PoolMapping></PoolMapList></GroupPool></GroupPoolList></MinerSettings>" +
                    "<CollectionNextIdentifier><ManagedMinerId>2</ManagedMinerId></CollectionNextIdentifier></ConfigData>");
                Components.AppContext.Start(new StorageManager(dir, dir));
                var host = ObjectContainer.Get<IHostCM>().GetById(2);
                host.PlainPassword = "secret";
                var settings = PersistentConfig<ConfigData>.Data.MinerSettings;
                var miner = settings.ManagedMinerList[0];
                miner.UpdateLinkedObjects();

                var facade = ObjectContainer.Get<IMinerServiceFacade>();
                var state = facade.TestService(host, "secret").State;
                for (var until = DateTime.UtcNow.AddSeconds(30); state == ServiceState.ServiceUnavailable && DateTime.UtcNow < until; state = facade.TestService(host, "secret").State)
                    Thread.Sleep(500);
                Assert.True(facade.UpdateSettingsAsync(host, settings).Result);

                var events = ObjectContainer.Get<IServiceAdapterEvents>();
                var help = new BlockingCollection<string>();
                var diagnostics = new BlockingCollection<DiagnosticsEventArgs>();
                var gpuReport = new BlockingCollection<string>();
                events.MinerHelpEvent += (s, e) => help.Add(e);
                events.DiagnosticsEvent += (s, e) => diagnostics.Add(e);
                events.GpuDiagnosticsEvent += (s, e) => gpuReport.Add(e ?? string.Empty);

                // The agent takes the miner in; the help, diagnostics and GPU report come back to the desktop.
                var commands = ObjectContainer.Get<IMinerCmdFacadeFactory>().Create(false, false, true);
                commands.Start(commands.ById(1));
                commands.Help(commands.ById(1));
                Assert.Contains("Usage: FakeMiner", Take(help, 30));
                commands.Diagnostics(commands.ById(1), 2);
                var report = Take(diagnostics, 30);
                Assert.Same(miner, report.Miner);
                Assert.Contains("Operating system: ", report.Output);
                Assert.Contains("FakeMiner listening on 127.0.0.1:4028", report.Output);
                commands.DiagnosticsGpu(commands.ById(1));
                Take(gpuReport, 30);

                // The profile switches to its group of a BTC and an LTC pool: in the default and the
                // AllProfit mode sha256 and scrypt are listed on them, x11 (no pool) is not; sha256
                // is measured at the fake miner's 500 GH/s.
                var profile = new ProfitProfile { ID = 1, Description = "Bench" };
                profile.ProfitEngineList.Add(new ProfitEngineSettings { EngineType = "Cgminer", Enabled = true, AutoDownload = false, EnginePath = script, CommandLineParams = "--ghs 500" });
                profile.ProfitEngineList.Add(new ProfitEngineSettings { EngineType = "Sgminer", Enabled = true });
                foreach (string algorithm in new[] { "sha256", "scrypt", "x11" })
                    profile.AlgorithmSettingsList.Add(new AlgorithmSettings(algorithm));
                profile.SwitchingProfile = new SwitchingProfile { UseCustom = true, CustomPoolType = PoolType.Group, CustomPoolId = 1 };
                var manager = new BenchmarkManager(miner);
                foreach (var mode in new[] { BenchmarkPoolMode.AllEnabledProfit, BenchmarkPoolMode.AllProfit })
                {
                    var entries = manager.GetBenchmarkList(profile, false, false, mode, null);
                    Assert.Equal(3, entries.Count(e => e.CanShow && (e.GetAlgorithm() == "sha256" || e.GetAlgorithm() == "scrypt")));
                    Assert.True(entries.Single(e => e.GetAlgorithm() == "x11").IsMissingPool);
                }
                var list = manager.GetBenchmarkList(profile, false, false, BenchmarkPoolMode.AllEnabledProfit, null);
                var results = new BlockingCollection<HashRateUpdate>();
                var completed = new ManualResetEventSlim();
                manager.HashRateUpdated += (s, e) => results.Add(e);
                manager.Completed += (s, e) => completed.Set();
                manager.Start(profile, BenchmarkDuration.Immediate, null, list.FindAll(e => e.GetAlgorithm() == "sha256"), false, null, false, BenchmarkPoolMode.AllEnabledProfit, null);
                Assert.True(completed.Wait(TimeSpan.FromSeconds(90)));
                var result = results.Last();
                Assert.Equal("sha256", result.Algorithm);
                Assert.Equal(500, result.HashRate.Hashrate);
                Assert.Equal(MetricPrefix.Giga, result.HashRate.Metric);
                manager.Dispose();
            }
            finally
            {
                ObjectContainer.Reset();
                agent.Kill();
                agent.WaitForExit(5000);
                Directory.Delete(dir, true);
                Directory.Delete(agentDir, true);
            }
        }
    }
}
