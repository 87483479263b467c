using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using CaldeRia.App.Shared.Application;
using CaldeRia.App.Shared.ClientServer.Interfaces;
using CaldeRia.App.Shared.CollectionManagers;
using CaldeRia.App.Shared.Mining;
using CaldeRia.App.Shared.Services.Facades;
using CaldeRia.App.Shared.Settings;
using CaldeRia.Components;
using CaldeRia.Infrastructure.Contracts;
using CaldeRia.Infrastructure.Contracts.Audit;
using CaldeRia.Infrastructure.Contracts.Commands.Batch;
using CaldeRia.Infrastructure.Contracts.Hosts;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.Settings;
using CaldeRia.Infrastructure.Contracts.System;
using GARVARO.Infrastructure;
using Xunit;
using static CaldeRia.Tests.TestTree;

namespace CaldeRia.Tests.Link
{
    public class AgentLinkTests
    {
        private static string Miner(int id, string hostname)
        {
            return "<ExternalMiner><ID>" + id + "</ID><Description>Rig " + id + "</Description><Hostname>" + hostname + "</Hostname><RemoteProxyHostId>2</RemoteProxyHostId></ExternalMiner>";
        }

        [Fact]
        public void TheDesktopPushesItsMinersToTheAgentGetsTheirHashratesAndRunsABatchThroughItAndARefusedPasswordGetsNothing()
        {
            int agentPort = FreePort(), portA = FreePort(), portB = FreePort();
            string agentDir = AgentFolder(agentPort, "secret");
            string dir = Path.Combine(Path.GetTempPath(), "link-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, Constants.ConfigFilename),
                "<?xml version=\"1.0\" encoding=\"utf-8\"?><ConfigData><MinerSettings><ExternalMinerList>" + Miner(1, "127.0.0.1:" + portA) + Miner(2, "127.0.0.1:" + portB) + Miner(3, "127.0.0.5:4028") + Miner(4, "127.0.0.6:4028") +
                "</ExternalMinerList><HostList><Host><ID>2</ID><Description>Agent</Description><Hostname>127.0.0.1:" + agentPort + "</Hostname><IsRemoteProxy>true</IsRemoteProxy></Host></HostList></MinerSettings>" +
                "<CollectionNextIdentifier><ExternalMinerId>5</ExternalMinerId></CollectionNextIdentifier></ConfigData>");
            string fakeMiner = Path.Combine(Root(), "stubs", "FakeMiner", "bin", "Debug", "net10.0", "FakeMiner.dll");
            var rigA = Run(fakeMiner, "--port " + portA + " --ghs 14000 --pool stratum+tcp://127.0.0.1:3333,rig.a");
            var rigB = Run(fakeMiner, "--port " + portB + " --ghs 28000 --pool stratum+tcp://127.0.0.1:3333,rig.b");
            // Two Antminers' web interfaces; the second one's password is not the default.
            var asicWeb = Run(Path.Combine(Root(), "stubs", "AsicWeb", "bin", "Debug", "net10.0", "AsicWeb.dll"), "127.0.0.5=antminer,root,root 127.0.0.6=antminer,root,other");
            asicWeb.StandardOutput.ReadLine();
            var agent = Run(Path.Combine(agentDir, "CaldeRia.RemoteAgent.dll"), "--console");
            ObjectContainer.Reset();
            try
            {
                Components.AppContext.Start(new StorageManager(dir, dir));
                var facade = ObjectContainer.Get<IMinerServiceFacade>();
                var host = ObjectContainer.Get<IHostCM>().GetById(2);
                var settings = PersistentConfig<ConfigData>.Data.MinerSettings;
                settings.ExternalMinerList.Take(2).ToList().ForEach(m => m.EngineType = "Cgminer");
                settings.GlobalMinerSettings.StatusQueryInterval = 1;

                // A wrong service password: the agent refuses it and the settings are not sent.
                host.PlainPassword = "wrong";
                // The agent process may take a while to listen on a new machine.
                var state = facade.TestService(host, "wrong").State;
                for (var until = DateTime.UtcNow.AddSeconds(30); state == ServiceState.ServiceUnavailable && DateTime.UtcNow < until; state = facade.TestService(host, "wrong").State)
                    Thread.Sleep(500);
                Assert.Equal(ServiceState.AuthFailed, state);
                Assert.False(facade.UpdateSettingsAsync(host, settings).Result);

                host.PlainPassword = "secret";
                Assert.Equal(ServiceState.WaitingSettings, facade.TestService(host, "secret").State);
                Assert.True(facade.UpdateSettingsAsync(host, settings).Result);
                Assert.NotNull(ObjectContainer.Get<ISystemServiceFacade>().GetSystemStatus(host));

                // The agent polls both rigs and sends their status into the desktop's miners.
                var miners = ObjectContainer.Get<IMinerCollection>();
                var deadline = DateTime.UtcNow.AddSeconds(30);
                while (DateTime.UtcNow < deadline && !new[] { 1, 2 }.All(id => miners.GetById(id).StatusUpdate?.MinerStatus?.KHash5s > 0))
                {
                    Thread.Sleep(200);
                }
                Assert.Equal(14000000000.0, miners.GetById(1).StatusUpdate.MinerStatus.KHash5s);
                Assert.Equal(28000000000.0, miners.GetById(2).StatusUpdate.MinerStatus.KHash5s);

                // A LED batch from the desktop's BatchCS runs on the agent, which reports one result per Antminer.
                var asics = new List<MinerBase> { miners.GetById(3), miners.GetById(4) };
                asics.ForEach(m => m.UpdateLinkedObjects());
                var results = new BlockingCollection<BatchResult>();
                ObjectContainer.Get<IBatchCS>().RunCommand(asics, new BatchAmfPropertyCommand { PropertyType = AntminerWebPropertyType.LedFlash, Value = true }, new AuditUser(5, "op", AuditSource.Application), results.Add);
                BatchResult result;
                Assert.True(results.TryTake(out result, TimeSpan.FromSeconds(30)));
                Assert.Equal(ResultCode.Success, result.ResultList.Single(r => r.MinerId == 3).ResultCode);
                Assert.Equal(ResultCode.AuthFailure, result.ResultList.Single(r => r.MinerId == 4).ResultCode);
            }
            finally
            {
                ObjectContainer.Reset();
                foreach (var process in new[] { agent, asicWeb, rigA, rigB })
                {
                    process.Kill();
                    process.WaitForExit(5000);
                }
                Directory.Delete(dir, true);
                Directory.Delete(agentDir, true);
            }
        }

        [Fact]
        public void AHostWhoseServiceDoesNotAnswerGetsNothingAndTestsUnavailable()
        {
            var host = new Host { Hostname = "127.0.0.1:" + FreePort(), PlainPassword = "secret" };
            var facade = new MinerServiceFacade();

            Assert.False(facade.UpdateSettingsAsync(host, new MinerSettings()).Result);
            Assert.Equal(ServiceState.ServiceUnavailable, facade.TestService(host, "secret").State);
        }
    }
}
