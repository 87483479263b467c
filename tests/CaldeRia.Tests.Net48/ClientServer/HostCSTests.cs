using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using CaldeRia.App.Shared.Application;
using CaldeRia.App.Shared.ClientServer.Interfaces;
using CaldeRia.App.Shared.CollectionManagers;
using CaldeRia.App.Shared.Services.Facades;
using CaldeRia.Components;
using CaldeRia.Infrastructure.Contracts.Audit;
using CaldeRia.Infrastructure.Contracts.Hosts;
using CaldeRia.Infrastructure.Contracts.System;
using GARVARO.Infrastructure;
using GARVARO.Infrastructure.Utils;
using Xunit;
using static CaldeRia.Tests.TestTree;

namespace CaldeRia.Tests.ClientServer
{
    public class HostCSTests
    {
        private static readonly FieldInfo ProgramVersion = typeof(AssemblyHelper).GetField("_version", BindingFlags.Static | BindingFlags.NonPublic);

        [Fact]
        public void UpgradingTwoHostsReachesTheAgentThatAnswers_SkipsTheOneThatDoesNot_AndIsAuditedOnceUnderTheUser()
        {
            int agentPort = FreePort(), closedPort = FreePort();
            string agentDir = AgentFolder(agentPort);
            string dir = Path.Combine(Path.GetTempPath(), "hostcs-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, Constants.ConfigFilename), "<?xml version=\"1.0\" encoding=\"utf-8\"?><ConfigData><MinerSettings><HostList>" +
                "<Host><ID>2</ID><Description>Agent</Description><Hostname>127.0.0.1:" + agentPort + "</Hostname><IsRemoteProxy>true</IsRemoteProxy></Host>" +
                "<Host><ID>3</ID><Description>Nobody</Description><Hostname>127.0.0.1:" + closedPort + "</Hostname><IsRemoteProxy>true</IsRemoteProxy></Host>" +
                "</HostList></MinerSettings></ConfigData>");
            var agent = Run(Path.Combine(agentDir, "CaldeRia.RemoteAgent.dll"), "--console");
            var agentLines = new BlockingCollection<string>();
            Task.Run(() => { for (string line; (line = agent.StandardOutput.ReadLine()) != null;) agentLines.Add(line); });
            ObjectContainer.Reset();
            // The program's own version (the test runner has no entry assembly to give one).
            ProgramVersion.SetValue(null, new Version(1, 2, 3, 0));
            try
            {
                Components.AppContext.Start(new StorageManager(dir, dir));
                var hosts = ObjectContainer.Get<IHostCM>();
                var agentHost = hosts.GetById(2);
                agentHost.PlainPassword = "secret";
                var facade = ObjectContainer.Get<IMinerServiceFacade>();
                for (var until = DateTime.UtcNow.AddSeconds(30); facade.TestService(agentHost, "secret").State == ServiceState.ServiceUnavailable && DateTime.UtcNow < until;)
                    Thread.Sleep(500);

                ObjectContainer.Get<IHostCS>().Upgrade(new[] { agentHost, hosts.GetById(3) }.ToList(), new AuditUser(4, "admin", AuditSource.Application));

                string line;
                bool upgraded = false;
                while (!upgraded && agentLines.TryTake(out line, TimeSpan.FromSeconds(30)))
                    upgraded = line.Contains("Upgrade requested");
                Assert.True(upgraded, "the agent got no upgrade");
                var audit = Assert.Single(ObjectContainer.Get<IAuditCS>().GetAuditByMiner(0).Result, a => a.Action == AuditAction.Upgrade);
                Assert.Equal(AuditCategory.CloudInfo, audit.Category);
                Assert.Equal("admin", audit.AuditUser.Username);
                Assert.Equal("1.2.3.0", audit.Data);
            }
            finally
            {
                ObjectContainer.Reset();
                ProgramVersion.SetValue(null, null);
                agent.Kill();
                agent.WaitForExit(5000);
                Directory.Delete(dir, true);
                Directory.Delete(agentDir, true);
            }
        }
    }
}
