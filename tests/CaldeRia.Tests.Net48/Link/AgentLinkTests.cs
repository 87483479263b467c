using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using CaldeRia.App.Shared.Application;
using CaldeRia.App.Shared.CollectionManagers;
using CaldeRia.App.Shared.Mining;
using CaldeRia.App.Shared.Services.Facades;
using CaldeRia.App.Shared.Settings;
using CaldeRia.Components;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.System;
using GARVARO.Infrastructure;
using Xunit;

namespace CaldeRia.Tests.Link
{
    public class AgentLinkTests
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

        /// <summary> Runs a net10 program of the tree (the agent, a fake miner) and waits for its first line. </summary>
        private static Process Run(string dll, string arguments)
        {
            var process = Process.Start(new ProcessStartInfo("dotnet", "\"" + dll + "\" " + arguments) { UseShellExecute = false, RedirectStandardOutput = true });
            process.StandardOutput.ReadLine();
            return process;
        }

        /// <summary> The agent's output folder copied to a temp folder with its settings file beside it. </summary>
        private static string AgentFolder(int port, string password)
        {
            string source = Path.Combine(Root(), "023_part", "bin", "Debug", "net10.0");
            string dir = Path.Combine(Path.GetTempPath(), "agent-" + Guid.NewGuid().ToString("N"));
            foreach (string file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
            {
                string target = Path.Combine(dir, file.Substring(source.Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }
            File.WriteAllText(Path.Combine(dir, "appsettings.xml"), "<ServiceConfig><Port>" + port + "</Port><Password>" + password + "</Password><LogLevel>Standard</LogLevel></ServiceConfig>");
            return dir;
        }

        private static string Miner(int id, int apiPort)
        {
            return "<ExternalMiner><ID>" + id + "</ID><Description>Rig " + id + "</Description><Hostname>127.0.0.1:" + apiPort + "</Hostname><RemoteProxyHostId>2</RemoteProxyHostId></ExternalMiner>";
        }

        [Fact]
        public void TheDesktopPushesItsMinersToTheAgentAndGetsTheirHashratesAndARefusedPasswordGetsNothing()
        {
            int agentPort = FreePort(), portA = FreePort(), portB = FreePort();
            string agentDir = AgentFolder(agentPort, "secret");
            string dir = Path.Combine(Path.GetTempPath(), "link-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, Constants.ConfigFilename),
                "<?xml version=\"1.0\" encoding=\"utf-8\"?><ConfigData><MinerSettings><ExternalMinerList>" + Miner(1, portA) + Miner(2, portB) +
                "</ExternalMinerList><HostList><Host><ID>2</ID><Description>Agent</Description><Hostname>127.0.0.1:" + agentPort + "</Hostname><IsRemoteProxy>true</IsRemoteProxy></Host></HostList></MinerSettings>" +
                "<CollectionNextIdentifier><ExternalMinerId>3</ExternalMinerId></CollectionNextIdentifier></ConfigData>");
            string fakeMiner = Path.Combine(Root(), "stubs", "FakeMiner", "bin", "Debug", "net10.0", "FakeMiner.dll");
            var rigA = Run(fakeMiner, "--port " + portA + " --ghs 14000 --pool stratum+tcp://127.0.0.1:3333,rig.a");
            var rigB = Run(fakeMiner, "--port " + portB + " --ghs 28000 --pool stratum+tcp://127.0.0.1:3333,rig.b");
            var agent = Run(Path.Combine(agentDir, "CaldeRia.RemoteAgent.dll"), "--console");
            ObjectContainer.Reset();
            try
            {
                Components.AppContext.Start(new StorageManager(dir, dir));
                var facade = ObjectContainer.Get<IMinerServiceFacade>();
                var host = ObjectContainer.Get<IHostCM>().GetById(2);
                var settings = PersistentConfig<ConfigData>.Data.MinerSettings;
                settings.ExternalMinerList.ForEach(m => m.EngineType = "Cgminer");
                settings.GlobalMinerSettings.StatusQueryInterval = 1;

                // A wrong service password: the agent refuses it and the settings are not sent.
                host.PlainPassword = "wrong";
                Assert.Equal(ServiceState.AuthFailed, facade.TestService(host, "wrong").State);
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
            }
            finally
            {
                ObjectContainer.Reset();
                foreach (var process in new[] { agent, rigA, rigB })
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
