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

namespace CaldeRia.Tests.Bench
{
    public class BenchmarkLinkTests
    {
        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private static string Root()
        {
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "CaldeRia.sln")))
            {
                dir = dir.Parent;
            }
            return dir.FullName;
        }

        /// <summary> The agent's output folder copied to a temp folder with its settings file beside it. </summary>
        private static string AgentFolder(int port)
        {
            string source = Path.Combine(Root(), "023_part", "bin", "Debug", "net10.0");
            string dir = Path.Combine(Path.GetTempPath(), "agent-" + Guid.NewGuid().ToString("N"));
            foreach (string file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
            {
                string target = Path.Combine(dir, file.Substring(source.Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }
            File.WriteAllText(Path.Combine(dir, "appsettings.xml"), "<ServiceConfig><Port>" + port + "</Port><Password>secret</Password><LogLevel>Standard</LogLevel></ServiceConfig>");
            return dir;
        }

        /// <summary> The miner software the agent runs: a start script for the fake miner. </summary>
        private static string MinerScript(string dir)
        {
            string script = Path.Combine(dir, "cgminer");
            string fakeMiner = Path.Combine(Root(), "stubs", "FakeMiner", "bin", "Debug", "net10.0", "FakeMiner.dll");
            File.WriteAllText(script, "#!/bin/sh\nexec dotnet \"" + fakeMiner + "\" \"$@\"\n");
            Process.Start("chmod", "+x \"" + script + "\"").WaitForExit();
            return script;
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
                    "<HostList><Host><ID>2</ID><Description>Agent</Description><Hostname>127.0.0.1:" + agentPort + "</Hostname></Host></HostList></MinerSettings>" +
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

                // A benchmark of the two algorithms the profile's engines mine: sha256 on the custom
                // pool is measured at the fake miner's 500 GH/s, scrypt has no pool and is left out.
                var profile = new ProfitProfile { ID = 1, Description = "Bench" };
                profile.ProfitEngineList.Add(new ProfitEngineSettings { EngineType = "Cgminer", Enabled = true, AutoDownload = false, EnginePath = script, CommandLineParams = "--ghs 500" });
                profile.AlgorithmSettingsList.Add(new AlgorithmSettings("sha256"));
                profile.AlgorithmSettingsList.Add(new AlgorithmSettings("scrypt"));
                var pool = new SinglePool { ID = 5, Description = "Custom", Coin = new Coin { Algorithm = "sha256" } };
                var manager = new BenchmarkManager(miner);
                var list = manager.GetBenchmarkList(profile, false, false, BenchmarkPoolMode.SingleCustom, pool);
                Assert.True(list.Single(e => e.GetAlgorithm() == "scrypt").IsMissingPool);
                var results = new BlockingCollection<HashRateUpdate>();
                var completed = new ManualResetEventSlim();
                manager.HashRateUpdated += (s, e) => results.Add(e);
                manager.Completed += (s, e) => completed.Set();
                manager.Start(profile, BenchmarkDuration.Immediate, null, list.FindAll(e => e.CanShow), false, null, false, BenchmarkPoolMode.SingleCustom, pool);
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
