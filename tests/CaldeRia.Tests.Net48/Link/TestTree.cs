using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;

namespace CaldeRia.Tests
{
    /// <summary> What the tests that start the tree's programs share: free ports, the tree's root, a started program, an agent folder. </summary>
    public static class TestTree
    {
        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public static string Root()
        {
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "CaldeRia.sln")))
            {
                dir = dir.Parent;
            }
            return dir.FullName;
        }

        /// <summary> Runs a net10 program of the tree (the agent, a fake miner) and waits for its first line. </summary>
        public static Process Run(string dll, string arguments)
        {
            var process = Process.Start(new ProcessStartInfo("dotnet", "\"" + dll + "\" " + arguments) { UseShellExecute = false, RedirectStandardOutput = true });
            process.StandardOutput.ReadLine();
            return process;
        }

        /// <summary> The agent's output folder copied to a temp folder with its settings file beside it. </summary>
        public static string AgentFolder(int port, string password = "secret")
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

        /// <summary> A data folder whose settings hold one external rig under the agent at the port given. </summary>
        public static string OneRigUnderAgentFolder(int agentPort, int minerPort)
        {
            string dir = Path.Combine(Path.GetTempPath(), "link-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, CaldeRia.App.Shared.Application.Constants.ConfigFilename), "<?xml version=\"1.0\" encoding=\"utf-8\"?><ConfigData><MinerSettings><ExternalMinerList><ExternalMiner><ID>1</ID><Description>Rig 1</Description><Hostname>127.0.0.1:" + minerPort +
                "</Hostname><RemoteProxyHostId>2</RemoteProxyHostId><EngineType>Cgminer</EngineType></ExternalMiner></ExternalMinerList><HostList><Host><ID>2</ID><Description>Agent</Description><Hostname>127.0.0.1:" + agentPort +
                "</Hostname><IsRemoteProxy>true</IsRemoteProxy></Host></HostList></MinerSettings><CollectionNextIdentifier><ExternalMinerId>2</ExternalMinerId></CollectionNextIdentifier></ConfigData>");
            return dir;
        }

        /// <summary> Sends the host the settings through the desktop's facade, again until the agent is up (30 seconds at most). </summary>
        public static bool PushSettings(CaldeRia.Infrastructure.Contracts.Hosts.Host host, CaldeRia.Infrastructure.Contracts.Settings.MinerSettings settings)
        {
            var facade = GARVARO.Infrastructure.ObjectContainer.Get<CaldeRia.App.Shared.Services.Facades.IMinerServiceFacade>();
            bool pushed = facade.UpdateSettingsAsync(host, settings).Result;
            for (var until = DateTime.UtcNow.AddSeconds(30); !pushed && DateTime.UtcNow < until; pushed = facade.UpdateSettingsAsync(host, settings).Result)
                System.Threading.Thread.Sleep(500);
            return pushed;
        }
    }
}
