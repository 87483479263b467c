using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using CaldeRia.App.Shared.Application;
using CaldeRia.App.Shared.CollectionManagers;
using CaldeRia.App.Shared.CommandProcessing;
using CaldeRia.App.Shared.Services.Facades;
using CaldeRia.App.Shared.Settings;
using CaldeRia.Components;
using CaldeRia.Infrastructure.Contracts.GPU;
using CaldeRia.Infrastructure.Contracts.Hosts;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.System;
using GARVARO.Infrastructure;
using GARVARO.Infrastructure.Utils;
using Xunit;
using static CaldeRia.Tests.TestTree;

namespace CaldeRia.Tests.Managed
{
    public class ManagedMinerLinkTests
    {
        private static Process Start(string file, string arguments, string dir, int webPort)
        {
            var info = new ProcessStartInfo(file, arguments) { UseShellExecute = false, RedirectStandardOutput = true };
            info.EnvironmentVariables["CALDERIA_WEB_REDIRECT"] = "http://127.0.0.1:" + webPort + "/";
            info.EnvironmentVariables["XDG_DATA_HOME"] = Path.Combine(dir, "data");
            info.EnvironmentVariables["PATH"] = Path.Combine(Root(), "stubs", "gpu-tools") + ":" + Environment.GetEnvironmentVariable("PATH");
            var process = Process.Start(info);
            process.StandardOutput.ReadLine();
            return process;
        }

        /// <summary> Waits for the console the agent sent into the miner's status to show the text. </summary>
        private static string WaitForConsole(MinerBase miner, string text)
        {
            string console = null;
            for (var until = DateTime.UtcNow.AddSeconds(60); DateTime.UtcNow < until; Thread.Sleep(200))
            {
                console = miner.StatusUpdate?.ConsoleStatus?.TextData == null ? null : CompressHelper.Unzip(miner.StatusUpdate.ConsoleStatus.TextData);
                if (console != null && Regex.IsMatch(console, text))
                    return console;
            }
            throw new Xunit.Sdk.XunitException("the console never showed " + text + ": " + console);
        }

        [Fact]
        public void TheDesktopStartsAManagedMinerTheAgentInstallsRunsOnTheSelectedGpuRestartsAndStops()
        {
            int agentPort = FreePort(), webPort = FreePort(), apiPort = FreePort();
            string agentDir = AgentFolder(agentPort);
            string dir = Path.Combine(Path.GetTempPath(), "managed-" + Guid.NewGuid().ToString("N"));
            // The software archive on the web stand-in: the fake miner and a start script, which
            // the archive keeps not executable.
            string content = Directory.CreateDirectory(Path.Combine(dir, "content")).FullName;
            string served = Directory.CreateDirectory(Path.Combine(dir, "web", "downloads.example", "miners")).FullName;
            foreach (string file in Directory.GetFiles(Path.Combine(Root(), "stubs", "FakeMiner", "bin", "Debug", "net10.0")))
                File.Copy(file, Path.Combine(content, Path.GetFileName(file)));
            File.WriteAllText(Path.Combine(content, "sgminer"), "#!/bin/sh\nexec dotnet \"$(dirname \"$0\")/FakeMiner.dll\" \"$@\"\n");
            Process.Start("tar", "cJf " + Path.Combine(served, "sgminer.tar.xz") + " -C " + content + " .").WaitForExit();
            // The agent's software definition names the download and the option for the GPU ids.
            File.WriteAllText(Path.Combine(agentDir, "software.json"), "{ \"Version\": 1, \"Software\": [ { \"EngineType\": \"Sgminer\", \"Name\": \"SGMiner\", " +
                "\"AlgorithmArgumentMap\": { \"x11\": \"--kernel x11\" }, \"GpuSelect\": { \"VendorFlags\": \"Amd, Nvidia\", \"IdSeparator\": \",\", \"Argument\": \"--device\" }, " +
                "\"Linux\": { \"Executable\": \"sgminer\", \"InstancePath\": \"\", \"Versions\": [ { \"Version\": \"5.6.1\", \"DownloadUrl\": \"https://downloads.example/miners/sgminer.tar.xz\" } ] } } ], " +
                "\"Algorithm\": [ { \"Algorithm\": \"x11\", \"Name\": \"X11\" } ] }");
            File.WriteAllText(Path.Combine(dir, Constants.ConfigFilename), "<?xml version=\"1.0\" encoding=\"utf-8\"?><ConfigData><MinerSettings><ManagedMinerList><ManagedMiner><ID>1</ID><Description>Rig</Description><HostId>2</HostId>" +
                "<EngineSettings><Type>Sgminer</Type><Algorithm>x11</Algorithm><AutoDownload>true</AutoDownload></EngineSettings><CommandLineParams>--port " + apiPort + "</CommandLineParams>" +
                "<UseBatchCommands>true</UseBatchCommands><BatchCommands>echo before start &gt;&gt; batch.txt</BatchCommands><UseBatchCommandsAfterStop>true</UseBatchCommandsAfterStop><BatchCommandsAfterStop>echo after stop &gt;&gt; batch.txt</BatchCommandsAfterStop></ManagedMiner></ManagedMinerList>" +
                "<HostList><Host><ID>2</ID><Description>Agent</Description><Hostname>127.0.0.1:" + agentPort + "</Hostname></Host></HostList></MinerSettings>" +
                "<CollectionNextIdentifier><ManagedMinerId>2</ManagedMinerId></CollectionNextIdentifier></ConfigData>");
            var web = Start("dotnet", "\"" + Path.Combine(Root(), "stubs", "WebStandIn", "bin", "Debug", "net10.0", "WebStandIn.dll") + "\" \"" + Path.Combine(dir, "web") + "\" " + webPort, dir, webPort);
            // The agent's console log goes to a file, so no unread pipe stops it.
            var agent = Start("sh", "-c 'echo; exec dotnet \"" + Path.Combine(agentDir, "CaldeRia.RemoteAgent.dll") + "\" --console > " + dir + "/agent.out 2>&1'", dir, webPort);
            ObjectContainer.Reset();
            int pid = 0;
            try
            {
                Components.AppContext.Start(new StorageManager(dir, dir));
                var host = ObjectContainer.Get<IHostCM>().GetById(2);
                host.PlainPassword = "secret";
                var settings = PersistentConfig<ConfigData>.Data.MinerSettings;
                settings.GlobalMinerSettings.StatusQueryInterval = 1;
                var miner = settings.ManagedMinerList[0];
                miner.UpdateLinkedObjects();
                // The second card of the nvidia-smi stand-in, and an id no card has.
                miner.GpuSelectionType = MinerGpuSelectionType.SelectedList;
                miner.GpuSelectionList.AddRange(new[] { 1, 5 });
                var facade = ObjectContainer.Get<IMinerServiceFacade>();
                var state = facade.TestService(host, "secret").State;
                for (var until = DateTime.UtcNow.AddSeconds(30); state == ServiceState.ServiceUnavailable && DateTime.UtcNow < until; state = facade.TestService(host, "secret").State)
                    Thread.Sleep(500);
                Assert.True(facade.UpdateSettingsAsync(host, settings).Result);

                // Downloaded, extracted, made executable and started with the algorithm's and the
                // GPU's arguments; its console comes back to the desktop.
                var commands = ObjectContainer.Get<IMinerCmdFacadeFactory>().Create(false, false, true);
                commands.Start(commands.ById(1));
                commands.Restart(commands.ById(1));
                string console = WaitForConsole(miner, "FakeMiner listening on 127.0.0.1:" + apiPort);
                Assert.Contains("sgminer --kernel x11 --device 1 --port " + apiPort + " as pid", console);
                pid = int.Parse(Regex.Match(console, "as pid (\\d+)", RegexOptions.RightToLeft).Groups[1].Value);

                // Killed, it is started again.
                Process.GetProcessById(pid).Kill();
                console = WaitForConsole(miner, "as pid (?!" + pid + "\\b)\\d+[\\s\\S]*FakeMiner listening");
                pid = int.Parse(Regex.Match(console, "as pid (\\d+)", RegexOptions.RightToLeft).Groups[1].Value);

                // Stopped on command, with the batch commands before its starts and after its stops.
                commands.Stop(commands.ById(1));
                string batch = null;
                for (var until = DateTime.UtcNow.AddSeconds(30); DateTime.UtcNow < until && (batch == null || !batch.EndsWith("after stop\n")); Thread.Sleep(200))
                    batch = Directory.GetFiles(Path.Combine(dir, "data"), "batch.txt", SearchOption.AllDirectories).Select(File.ReadAllText).FirstOrDefault();
                Assert.Equal("before start\nafter stop\nbefore start\nafter stop\n", batch);
                Assert.False(Directory.Exists("/proc/" + pid));
            }
            finally
            {
                ObjectContainer.Reset();
                foreach (var process in new[] { agent, web })
                {
                    process.Kill();
                    process.WaitForExit(5000);
                }
                if (pid != 0 && Directory.Exists("/proc/" + pid))
                    Process.GetProcessById(pid).Kill();
                Directory.Delete(dir, true);
                Directory.Delete(agentDir, true);
            }
        }
    }
}
