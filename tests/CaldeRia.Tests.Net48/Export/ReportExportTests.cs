using System;
using System.IO;
using System.Threading;
using CaldeRia.App.Shared.Application;
using CaldeRia.App.Shared.CollectionManagers;
using CaldeRia.App.Shared.Mining;
using CaldeRia.App.Shared.Services.Facades;
using CaldeRia.App.Shared.Settings;
using CaldeRia.Components;
using GARVARO.Infrastructure;
using Xunit;
using static CaldeRia.Tests.TestTree;

namespace CaldeRia.Tests.Export
{
    public class ReportExportTests
    {
        [Fact]
        public void TheDebugReportOfARigUnderTheAgentHoldsTheAnswerOfEachReportCommandInTheDataFolder()
        {
            int agentPort = FreePort(), minerPort = FreePort();
            string agentDir = AgentFolder(agentPort);
            string dir = OneRigUnderAgentFolder(agentPort, minerPort);
            var rig = Run(Path.Combine(Root(), "stubs", "FakeMiner", "bin", "Debug", "net10.0", "FakeMiner.dll"), "--port " + minerPort + " --ghs 14000 --pool stratum+tcp://pool.test:3333,worker1");
            var agent = Run(Path.Combine(agentDir, "CaldeRia.RemoteAgent.dll"), "--console");
            ObjectContainer.Reset();
            try
            {
                Components.AppContext.Start(new StorageManager(dir, dir));
                var host = ObjectContainer.Get<IHostCM>().GetById(2);
                host.PlainPassword = "secret";
                var settings = PersistentConfig<ConfigData>.Data.MinerSettings;
                Assert.True(PushSettings(host, settings));

                ObjectContainer.Get<IApiReportFactory>().Create(null).GenerateAndOpen(ObjectContainer.Get<IMinerCollection>().GetById(1));
                string file = Path.Combine(dir, "DebugMinerStatus.txt");
                for (var until = DateTime.UtcNow.AddSeconds(30); !File.Exists(file) && DateTime.UtcNow < until; )
                    Thread.Sleep(200);

                string report = File.ReadAllText(file);
                int summary = report.IndexOf("Command: summary:"), devs = report.IndexOf("Command: devs:"), pools = report.IndexOf("Command: pools:");
                Assert.True(summary >= 0 && summary < devs && devs < pools, report);
                Assert.Contains("MHS 5s=14000000", report.Substring(summary, devs - summary));
                Assert.Contains("Name=FakeAsic", report.Substring(devs, pools - devs));
                Assert.Contains("URL=stratum+tcp://pool.test:3333,User=worker1", report.Substring(pools));
            }
            finally
            {
                ObjectContainer.Reset();
                foreach (var process in new[] { agent, rig })
                {
                    process.Kill();
                    process.WaitForExit(5000);
                }
                Directory.Delete(dir, true);
                Directory.Delete(agentDir, true);
            }
        }

        [Fact]
        public void ARigWhoseAgentDoesNotAnswerGetsNoReportAndNoFile()
        {
            string dir = OneRigUnderAgentFolder(FreePort(), FreePort());
            ObjectContainer.Reset();
            try
            {
                Components.AppContext.Start(new StorageManager(dir, dir));
                var miner = ObjectContainer.Get<IMinerCollection>().GetById(1);
                var report = ObjectContainer.Get<IApiReportFactory>().Create(null);
                report.GenerateAndOpen(miner);

                // Started after the export, with the same wait for the agent's answer, so it fails after it.
                var failure = Assert.Throws<AggregateException>(() => report.GetReportBlocked(miner));
                Assert.IsType<TimeoutException>(failure.InnerException);
                Thread.Sleep(500);
                Assert.False(File.Exists(Path.Combine(dir, "DebugMinerStatus.txt")));
            }
            finally
            {
                ObjectContainer.Reset();
                Directory.Delete(dir, true);
            }
        }
    }
}
