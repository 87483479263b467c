using System;
using System.IO;
using System.Linq;
using System.Threading;
using CaldeRia.App.Shared.Application;
using CaldeRia.App.Shared.CollectionManagers;
using CaldeRia.App.Shared.NetworkScan;
using CaldeRia.App.Shared.Services.Facades;
using CaldeRia.Components;
using CaldeRia.Infrastructure.Contracts.NetworkScan;
using CaldeRia.Infrastructure.Entities.AutoDiscovery;
using GARVARO.Infrastructure;
using Xunit;
using static CaldeRia.Tests.TestTree;

namespace CaldeRia.Tests.Link
{
    public class AgentScanTests
    {
        [Fact]
        public void AScanStartedOnTheAgentReportsTheMinerAnsweringInItsRangeWithItsWorkerToTheDesktop()
        {
            int agentPort = FreePort(), minerPort = FreePort();
            string agentDir = AgentFolder(agentPort);
            string dir = Path.Combine(Path.GetTempPath(), "link-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, Constants.ConfigFilename), "<?xml version=\"1.0\" encoding=\"utf-8\"?><ConfigData><MinerSettings><HostList><Host><ID>2</ID><Description>Agent</Description><Hostname>127.0.0.1:" + agentPort +
                "</Hostname><IsRemoteProxy>true</IsRemoteProxy></Host></HostList></MinerSettings></ConfigData>");
            var rig = Run(Path.Combine(Root(), "stubs", "FakeMiner", "bin", "Debug", "net10.0", "FakeMiner.dll"), "--port " + minerPort + " --ghs 14000 --pool stratum+tcp://127.0.0.1:3333,rig.scan");
            var agent = Run(Path.Combine(agentDir, "CaldeRia.RemoteAgent.dll"), "--console");
            ObjectContainer.Reset();
            try
            {
                Components.AppContext.Start(new StorageManager(dir, dir));
                var host = ObjectContainer.Get<IHostCM>().GetById(2);
                host.PlainPassword = "secret";
                var report = new NetworkScanResultReport("scan-1");
                Assert.True(ObjectContainer.Get<INetworkScanReporter>().AddResultReport(report));

                // The miner's port and the closed one after it.
                var scan = new NetworkScanStart { RequestId = "scan-1", StartAddress = "127.0.0.1", EndAddress = "127.0.0.1", StartPort = minerPort, EndPort = minerPort + 1, ScanSettings = new ScanSettings { EngineType = "Cgminer" } };
                var facade = ObjectContainer.Get<IMinerServiceFacade>();
                bool started = facade.StartNetworkScanAsync(host, scan).Result;
                for (var until = DateTime.UtcNow.AddSeconds(30); !started && DateTime.UtcNow < until; started = facade.StartNetworkScanAsync(host, scan).Result)
                    Thread.Sleep(500);
                Assert.True(started);

                for (var until = DateTime.UtcNow.AddSeconds(60); report.PercentCompleted < 100 && DateTime.UtcNow < until;)
                    Thread.Sleep(200);
                Assert.Equal(100, report.PercentCompleted);
                Assert.Equal(new[] { "127.0.0.1:" + minerPort }, report.Miners.Select(m => m.Address));
                Assert.Equal("rig.scan", report.Miners[0].WorkerName);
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
    }
}
