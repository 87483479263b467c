using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using BriraRex.IntelliCom.Channel;
using BriraRex.IntelliCom.Messaging;
using CaldeRia.App.Shared.Application;
using CaldeRia.App.Shared.Audit;
using CaldeRia.App.Shared.ClientServer.Interfaces;
using CaldeRia.App.Shared.CollectionManagers;
using CaldeRia.App.Shared.Services.Facades;
using CaldeRia.Components;
using CaldeRia.Infrastructure.Constants;
using CaldeRia.Infrastructure.Contracts.Audit;
using CaldeRia.Infrastructure.Contracts.Hosts;
using CaldeRia.Infrastructure.Contracts.System;
using CaldeRia.Infrastructure.Dtos.ClientServices;
using GARVARO.Infrastructure;
using GARVARO.Infrastructure.Crypto;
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

        /// <summary> A command to the server program on a channel of its own, after signing in as user. </summary>
        private static Message Command(int port, string user, string password, string name, object content)
        {
            var channel = new ChannelHandler(ChannelHelper.GetNextChannelId(), "127.0.0.1:" + port, new MessageSerializer(), new ChannelTimeouts());
            try
            {
                _ = channel.TransportConnected(new TcpFactory(IPAddress.Loopback, port).Connect().Result);
                Assert.True(channel.CommandAsync(Message.CreateCommand(IntelliComMinerConstants.DistributedClientCommands.ConnectService, new Authentication { User = user, Password = password })).Result.Header.IsStatusOk());
                return channel.CommandAsync(Message.CreateCommand(name, content)).Result;
            }
            finally
            {
                channel.Close();
            }
        }

        private static bool Listening(int port)
        {
            try
            {
                using (new TcpClient("127.0.0.1", port))
                    return true;
            }
            catch (SocketException)
            {
                return false;
            }
        }

        [Fact]
        public void AClientUpgradesTheServersHostsOnlyAsAnAdministrator()
        {
            int agentPort = FreePort(), port = FreePort();
            string agentDir = AgentFolder(agentPort);
            string dir = Path.Combine(Path.GetTempPath(), "hostcs-" + Guid.NewGuid().ToString("N"));
            string config = Path.Combine(dir, "config", "CaldeRia");
            Directory.CreateDirectory(config);
            File.WriteAllText(Path.Combine(config, Constants.ConfigFilename), "<?xml version=\"1.0\" encoding=\"utf-8\"?><ConfigData><MinerSettings><HostList>" +
                "<Host><ID>2</ID><Description>Agent</Description><Hostname>127.0.0.1:" + agentPort + "</Hostname><EncryptedPassword>" + SimpleAES.Encrypt("secret") + "</EncryptedPassword></Host>" +
                "</HostList></MinerSettings><SecuritySettings><UserAccountList>" +
                "<UserAccount><ID>1</ID><Username>alice</Username><UserGroupID>0</UserGroupID><ApiKey>key-a</ApiKey></UserAccount>" +
                "<UserAccount><ID>2</ID><Username>bob</Username><UserGroupID>7</UserGroupID><ApiKey>key-b</ApiKey></UserAccount>" +
                "</UserAccountList><UserGroupList><UserGroup><ID>7</ID><Name>Operators</Name><Mode>FullMiner</Mode></UserGroup></UserGroupList></SecuritySettings></ConfigData>");
            File.WriteAllText(Path.Combine(config, Constants.ConfigGlobalFilename), "<ConfigGlobal><ApplicationMode>Server</ApplicationMode></ConfigGlobal>");
            var agent = Run(Path.Combine(agentDir, "CaldeRia.RemoteAgent.dll"), "--console");
            var agentLines = new BlockingCollection<string>();
            Task.Run(() => { for (string line; (line = agent.StandardOutput.ReadLine()) != null;) agentLines.Add(line); });
            var start = new ProcessStartInfo("mono", "\"" + Path.Combine(Root(), "001_CaldeRia", "bin", "Debug", "net48", "CaldeRia.exe") + "\" /serverport=" + port) { UseShellExecute = false };
            start.EnvironmentVariables["XDG_CONFIG_HOME"] = Path.Combine(dir, "config");
            start.EnvironmentVariables["XDG_DATA_HOME"] = Path.Combine(dir, "data");
            var server = Process.Start(start);
            try
            {
                var upgrade = new ListIdentityDto { Ids = new List<int> { 2 } };
                for (var until = DateTime.UtcNow.AddSeconds(60); !Listening(port) && DateTime.UtcNow < until;)
                    Thread.Sleep(500);
                var reply = Command(port, "bob", "key-b", IntelliComMinerConstants.DistributedClientCommands.Upgrade, upgrade);
                Assert.Equal(StatusCode.Unauthorized, reply.Header.Result.StatusCode);

                Assert.True(Command(port, "alice", "key-a", IntelliComMinerConstants.DistributedClientCommands.Upgrade, upgrade).Header.IsStatusOk());
                string line;
                bool upgraded = false;
                while (!upgraded && agentLines.TryTake(out line, TimeSpan.FromSeconds(30)))
                    upgraded = line.Contains("Upgrade requested");
                Assert.True(upgraded, "the agent got no upgrade");
                var audit = Assert.Single(new AuditManager(Path.Combine(dir, "data", "CaldeRia")).GetAuditByMiner(0).Result, a => a.Action == AuditAction.Upgrade);
                Assert.Equal("alice", audit.AuditUser.Username);
            }
            finally
            {
                server.Kill();
                server.WaitForExit();
                agent.Kill();
                agent.WaitForExit(5000);
                Directory.Delete(dir, true);
                Directory.Delete(agentDir, true);
            }
        }
    }
}
