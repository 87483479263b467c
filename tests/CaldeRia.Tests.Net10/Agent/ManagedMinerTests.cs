using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Formats.Tar;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using BriraRex.IntelliCom.Channel;
using BriraRex.IntelliCom.Messaging;
using BriraRex.IntelliCom.Serialize;
using CaldeRia.Infrastructure.Contracts.Commands;
using CaldeRia.Infrastructure.Contracts.Devices;
using CaldeRia.Infrastructure.Contracts.Messages;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.Settings;
using CaldeRia.Infrastructure.Contracts.Status;
using CaldeRia.Infrastructure.Contracts.System;
using CaldeRia.Infrastructure.Dtos;
using CaldeRia.Infrastructure.Entities.Engines;
using CaldeRia.Infrastructure.ProtoBuffer;
using CaldeRia.Service.Components;
using CaldeRia.Service.Core.Components;
using CaldeRia.Service.Core.Settings;
using CaldeRia.Service.Platform.Linux;
using GARVARO.Infrastructure;
using GARVARO.Infrastructure.Utils;
using Xunit;
using static CaldeRia.Infrastructure.Constants.IntelliComMinerConstants;
using static CaldeRia.Tests.TestPorts;

namespace CaldeRia.Tests.Agent
{
    [Collection("Agent core")]
    public class ManagedMinerTests
    {
        private static string Stub(string name) => Path.Combine(Root(), "stubs", name, "bin", "Debug", "net10.0");

        private static string FakeMinerDll()
        {
            return Path.Combine(Stub("FakeMiner"), "FakeMiner.dll");
        }

        /// <summary>
        /// The engine path of a miner run by dotnet: a script in its own folder, as the agent
        /// writes the miner's console log beside its engine.
        /// </summary>
        internal static string DotnetEngine()
        {
            string dir = Path.Combine(Path.GetTempPath(), "dotnet-engine-" + Environment.ProcessId);
            Directory.CreateDirectory(dir);
            string script = Path.Combine(dir, "dotnet-miner");
            File.WriteAllText(script, "#!/bin/sh\nexec " + Environment.ProcessPath + " \"$@\"\n");
            File.SetUnixFileMode(script, UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);
            return script;
        }

        /// <summary>
        /// Connects a manager to a new agent server and collects the status and control state
        /// events of the miners.
        /// </summary>
        private static async Task<(ServiceChannelHandler, ChannelHandler)> ConnectManager(BlockingCollection<StatusUpdate> statuses, BlockingCollection<ControlStateChangedDto> states, BlockingCollection<MessageBase> messages = null)
        {
            AMSConfig.ServicePassword = "secret";
            ProtoBufferSerializer.SetRuntimeTypeModel(ProtoBufInit.GetTypeModel());
            CoreContext.Instance.PrepareServiceMode(new ShutdownToken(), new LinuxPlatform());
            var server = new ServiceChannelHandler();
            int port = Listen(p => server.Start(IPAddress.Loopback, p));
            var client = new ChannelHandler(ChannelHelper.GetNextChannelId(), "agent", new MessageSerializer(), new ChannelTimeouts());
            client.OnEvent += (sender, args) =>
            {
                if (args.Message.Header.Name == MinerCallbackEvents.UpdatedStatus)
                    statuses.Add(args.Message.GetContent<StatusUpdate>());
                else if (args.Message.Header.Name == MinerCallbackEvents.ControlStateChanged)
                    states.Add(args.Message.GetContent<ControlStateChangedDto>());
                else if (args.Message.Header.Name == MinerCallbackEvents.GeneralMessage)
                    messages?.Add(args.Message.GetContent<GeneralMessageDto>().Message);
            };
            _ = client.TransportConnected(await Transport(port));
            await client.CommandReplyAsync<ServiceStatus>(Message.CreateCommand(MinerCommands.ConnectService, new Authentication { Password = "secret" }));
            return (server, client);
        }

        private static StatusUpdate WaitForHashrate(BlockingCollection<StatusUpdate> statuses, int minerId)
        {
            StatusUpdate status;
            do
            {
                Assert.True(statuses.TryTake(out status, TimeSpan.FromSeconds(20)), "no status with a hashrate");
            }
            while (status.MinerId != minerId || status.MinerStatus == null || status.MinerStatus.KHash5s == 0);
            return status;
        }

        private static void WaitForState(BlockingCollection<ControlStateChangedDto> states, int minerId, MinerState expected)
        {
            ControlStateChangedDto state;
            do
            {
                Assert.True(states.TryTake(out state, TimeSpan.FromSeconds(30)), "miner " + minerId + " never reached " + expected);
            }
            while (state.MinerId != minerId || state.MinerControlState.State != expected);
        }

        [Fact]
        public async Task MinerSoftwareIsDownloadedInstalledAndStartedAndAMissingDownloadIsAnError()
        {
            // The software archive: a start script (not executable, as archives keep no mode)
            // beside the fake miner, served by the web stand-in as an outside download.
            string work = Path.Combine(Path.GetTempPath(), "agent-install-" + Guid.NewGuid().ToString("N"));
            string content = Path.Combine(work, "content");
            string served = Path.Combine(work, "web", "downloads.example", "miners");
            Directory.CreateDirectory(content);
            Directory.CreateDirectory(served);
            foreach (string file in Directory.GetFiles(Stub("FakeMiner")))
                File.Copy(file, Path.Combine(content, Path.GetFileName(file)));
            File.WriteAllText(Path.Combine(content, "cgminer"), "#!/bin/sh\nexec " + Environment.ProcessPath + " \"$(dirname \"$0\")/FakeMiner.dll\" \"$@\"\n");
            File.SetUnixFileMode(Path.Combine(content, "cgminer"), UnixFileMode.UserRead | UnixFileMode.UserWrite);
            using (var gz = new GZipStream(File.Create(Path.Combine(served, "fakeminer.tar.gz")), CompressionLevel.Optimal))
            using (var tar = new TarWriter(gz, TarEntryFormat.Ustar))
                foreach (string file in Directory.GetFiles(content))
                    tar.WriteEntry(file, Path.GetFileName(file));
            string zip = Path.Combine(CoreContext.GetRootDataFolder(), "fakeminer.tar.gz");
            if (File.Exists(zip))
                File.Delete(zip);
            if (Directory.Exists(zip.Replace(".gz", "_")))
                Directory.Delete(zip.Replace(".gz", "_"), true);
            // A download that is no archive at all.
            var noArchive = new byte[300000];
            new Random(1).NextBytes(noArchive);
            File.WriteAllBytes(Path.Combine(served, "broken.tar.gz"), noArchive);
            if (File.Exists(Path.Combine(CoreContext.GetRootDataFolder(), "broken.tar.gz")))
                File.Delete(Path.Combine(CoreContext.GetRootDataFolder(), "broken.tar.gz"));
            Logger.Init(Path.Combine(work, "log"), "agent");

            int webPort = FreePort();
            var web = Process.Start(new ProcessStartInfo(Environment.ProcessPath, Path.Combine(Stub("WebStandIn"), "WebStandIn.dll") + " " + Path.Combine(work, "web") + " " + webPort) { RedirectStandardOutput = true });
            WebHelper.RedirectBaseUrl = "http://127.0.0.1:" + webPort + "/";
            var statuses = new BlockingCollection<StatusUpdate>();
            var states = new BlockingCollection<ControlStateChangedDto>();
            var messages = new BlockingCollection<MessageBase>();
            var (server, client) = await ConnectManager(statuses, states, messages);
            try
            {
                web.StandardOutput.ReadLine();
                int apiPort = FreePort();
                var installed = new ManagedMiner
                {
                    ID = 7002,
                    CommandLineParams = "--port " + apiPort,
                    EngineSettings = new MinerEngineSettings { Type = "Cgminer", Algorithm = "sha256" },
                    UseBatchCommands = true,
                    BatchCommands = "echo before start > batch.txt",
                    UseBatchCommandsAfterStop = true,
                    BatchCommandsAfterStop = "echo after stop >> batch.txt"
                };
                // The software definitions hold no download for this engine.
                var notDownloadable = new ManagedMiner { ID = 7003, EngineSettings = new MinerEngineSettings { Type = "Bfgminer", Algorithm = "sha256" } };
                var notExtractable = new ManagedMiner { ID = 7005, EngineSettings = new MinerEngineSettings { Type = "Sgminer", Algorithm = "sha256" } };
                var settings = new MinerSettings();
                settings.ManagedMinerList.Add(installed);
                settings.ManagedMinerList.Add(notDownloadable);
                settings.ManagedMinerList.Add(notExtractable);
                settings.GlobalMinerSettings.StatusQueryInterval = 1;
                settings.SoftwareDefinition.EngineList.Add(new EngineInfo { EngineType = "Cgminer", Name = "CGMiner", Executable = "cgminer", DownloadUrl = "https://downloads.example/miners/fakeminer.tar.gz" });
                settings.SoftwareDefinition.EngineList.Add(new EngineInfo { EngineType = "Sgminer", Name = "SGMiner", Executable = "sgminer", DownloadUrl = "https://downloads.example/miners/broken.tar.gz" });
                await client.CommandAsync(Message.CreateCommand(MinerCommands.UpdateSettings, settings));
                PersistentConfig<ServiceData>.Data.ActiveMinerStore.GetOrAdd(installed.ID).ProcessStatus.InstanceId = apiPort - MinerBase.DefaultApiPortNumber + 1;
                foreach (var miner in new[] { installed, notDownloadable })
                {
                    await client.CommandAsync(Message.CreateCommand(MinerCommands.AddMinerCommand, new MinerCommand(MinerCommandType.Start, miner)));
                    await client.CommandAsync(Message.CreateCommand(MinerCommands.AddMinerCommand, new MinerCommand(MinerCommandType.Restart, miner)));
                }

                WaitForState(states, notDownloadable.ID, MinerState.Error);
                Assert.Equal(14000000000.0, WaitForHashrate(statuses, installed.ID).MinerStatus.KHash5s);
                Assert.True(File.Exists(Path.Combine(zip.Replace(".gz", "_"), "awesome_instance.xml")));

                // Downloaded but not extracted, the software counts as not installed.
                await client.CommandAsync(Message.CreateCommand(MinerCommands.AddMinerCommand, new MinerCommand(MinerCommandType.Start, notExtractable)));
                await client.CommandAsync(Message.CreateCommand(MinerCommands.AddMinerCommand, new MinerCommand(MinerCommandType.Restart, notExtractable)));
                WaitForState(states, notExtractable.ID, MinerState.Error);
                Assert.Contains(" software Sgminer could not be installed", File.ReadAllText(Path.Combine(work, "log", "agent.log")));

                while (states.TryTake(out _)) { }
                await client.CommandAsync(Message.CreateCommand(MinerCommands.AddMinerCommand, new MinerCommand(MinerCommandType.Stop, installed)));
                WaitForState(states, installed.ID, MinerState.Stopped);
                Assert.Equal("before start\nafter stop\n", File.ReadAllText(Path.Combine(zip.Replace(".gz", "_"), "batch.txt")));

                // The help run asks the installed software for its help text.
                await client.CommandAsync(Message.CreateCommand(MinerCommands.AddMinerCommand, new MinerCommand(MinerCommandType.AdvancedMinerDll, installed)));
                Assert.Contains("Usage: FakeMiner", WaitForMessage<MinerHelpMessage>(messages, m => m.MinerId == installed.ID).Output);

                // The service's stop stops its miners.
                await client.CommandAsync(Message.CreateCommand(MinerCommands.AddMinerCommand, new MinerCommand(MinerCommandType.Restart, installed)));
                WaitForHashrate(statuses, installed.ID);
                var process = Process.GetProcessById(PersistentConfig<ServiceData>.Data.ActiveMinerStore.GetByMinerId(installed.ID).PID);
                CoreContext.Instance.Shutdown();
                Assert.True(process.HasExited);
                client.Close();
            }
            finally
            {
                server.Stop();
                WebHelper.RedirectBaseUrl = null;
                web.Kill();
                Directory.Delete(work, true);
            }
        }

        [Fact]
        public async Task ManagerStartsAMinerOnTheAgentAndGetsItsPolledStatus()
        {
            var statuses = new BlockingCollection<StatusUpdate>();
            var states = new BlockingCollection<ControlStateChangedDto>();
            var (server, client) = await ConnectManager(statuses, states);
            try
            {
                // The miner's API port follows its instance: the instance kept for it is chosen
                // so the port is a free one.
                int apiPort = FreePort();
                var miner = new ManagedMiner
                {
                    ID = 7001,
                    CommandLineParams = FakeMinerDll() + " --port " + apiPort + " --ghs 14000 --pool stratum+tcp://127.0.0.1:3333,rig",
                    EngineSettings = new MinerEngineSettings { Type = "Cgminer", Algorithm = "sha256", AutoDownload = false, EnginePath = DotnetEngine() }
                };
                var settings = new MinerSettings();
                settings.ManagedMinerList.Add(miner);
                settings.GlobalMinerSettings.StatusQueryInterval = 1;
                await client.CommandAsync(Message.CreateCommand(MinerCommands.UpdateSettings, settings));
                PersistentConfig<ServiceData>.Data.ActiveMinerStore.GetOrAdd(miner.ID).ProcessStatus.InstanceId = apiPort - MinerBase.DefaultApiPortNumber + 1;

                await client.CommandAsync(Message.CreateCommand(MinerCommands.AddMinerCommand, new MinerCommand(MinerCommandType.Start, miner)));
                await client.CommandAsync(Message.CreateCommand(MinerCommands.AddMinerCommand, new MinerCommand(MinerCommandType.Restart, miner)));

                StatusUpdate status = WaitForHashrate(statuses, miner.ID);
                Assert.Equal(14000000000.0, status.MinerStatus.KHash5s);
                Assert.Equal(DeviceType.Asic, status.DeviceStatusList[0].Type);
                Assert.True(status.SystemStatus.IsLinux);
                Assert.Contains("FakeMiner listening on 127.0.0.1:" + apiPort, CompressHelper.Unzip(status.ConsoleStatus.TextData));

                // Killed, the miner ends with an error code and the watchdog starts it again.
                int firstPid = PersistentConfig<ServiceData>.Data.ActiveMinerStore.GetByMinerId(miner.ID).PID;
                Process.GetProcessById(firstPid).Kill();
                await WaitForRestart(miner.ID, firstPid);
                while (statuses.TryTake(out _)) { }
                WaitForHashrate(statuses, miner.ID);

                // Asked to quit over its API, it ends on its own with no error code, and is
                // started again as well.
                int secondPid = PersistentConfig<ServiceData>.Data.ActiveMinerStore.GetByMinerId(miner.ID).PID;
                using (var api = new TcpClient("127.0.0.1", apiPort))
                {
                    api.GetStream().Write(System.Text.Encoding.ASCII.GetBytes("quit"));
                    api.GetStream().CopyTo(Stream.Null);
                }
                await WaitForRestart(miner.ID, secondPid);
                while (statuses.TryTake(out _)) { }
                WaitForHashrate(statuses, miner.ID);

                while (states.TryTake(out _)) { }
                await client.CommandAsync(Message.CreateCommand(MinerCommands.AddMinerCommand, new MinerCommand(MinerCommandType.Stop, miner)));
                WaitForState(states, miner.ID, MinerState.Stopped);
                Assert.Equal(0, PersistentConfig<ServiceData>.Data.ActiveMinerStore.GetByMinerId(miner.ID).PID);
                client.Close();
            }
            finally
            {
                server.Stop();
            }
        }

        private static async Task WaitForRestart(int minerId, int oldPid)
        {
            var restartDeadline = DateTime.UtcNow.AddSeconds(30);
            while (PersistentConfig<ServiceData>.Data.ActiveMinerStore.GetByMinerId(minerId).PID is int pid && (pid == oldPid || pid == 0))
            {
                Assert.True(DateTime.UtcNow < restartDeadline, "the watchdog did not restart the miner");
                await Task.Delay(200);
            }
        }

        private static T WaitForMessage<T>(BlockingCollection<MessageBase> messages, Func<T, bool> isIt) where T : MessageBase
        {
            MessageBase message;
            do
            {
                Assert.True(messages.TryTake(out message, TimeSpan.FromSeconds(30)), "no " + typeof(T).Name);
            }
            while (!(message is T found && isIt(found)));
            return (T)message;
        }

        [Fact]
        public async Task DiagnosticsAndBenchmarkOfAMinerAreSentToTheManager()
        {
            var messages = new BlockingCollection<MessageBase>();
            var (server, client) = await ConnectManager(new BlockingCollection<StatusUpdate>(), new BlockingCollection<ControlStateChangedDto>(), messages);
            try
            {
                int apiPort = FreePort();
                var miner = new ManagedMiner
                {
                    ID = 7004,
                    CommandLineParams = FakeMinerDll() + " --port " + apiPort + " --ghs 500",
                    EngineSettings = new MinerEngineSettings { Type = "Cgminer", Algorithm = "sha256", AutoDownload = false, EnginePath = DotnetEngine() }
                };
                var settings = new MinerSettings();
                settings.ManagedMinerList.Add(miner);
                await client.CommandAsync(Message.CreateCommand(MinerCommands.UpdateSettings, settings));
                PersistentConfig<ServiceData>.Data.ActiveMinerStore.GetOrAdd(miner.ID).ProcessStatus.InstanceId = apiPort - MinerBase.DefaultApiPortNumber + 1;
                await client.CommandAsync(Message.CreateCommand(MinerCommands.AddMinerCommand, new MinerCommand(MinerCommandType.Start, miner)));

                // Diagnostics: the machine's details, then what the miner printed in 2 s.
                await client.CommandAsync(Message.CreateCommand(MinerCommands.AddMinerCommand, new MinerCommand(MinerCommandType.RestartPC, miner) { Parameter = "2" }));
                var diagnostics = WaitForMessage<DiagnosticsMessage>(messages, m => m.MinerId == miner.ID);
                Assert.Contains("Operating system: ", diagnostics.Output);
                Assert.Contains("FakeMiner listening on 127.0.0.1:" + apiPort, diagnostics.Output);

                // Benchmark: partial results every 5 samples, then the final one once 6 samples
                // had a hashrate.
                var benchmark = new BenchmarkCommand { MinerId = miner.ID, EngineSettings = miner.EngineSettings, CommandLineParams = miner.CommandLineParams, MaxTime = 30, Samples = 6 };
                await client.CommandAsync(Message.CreateCommand(MinerCommands.AddMinerCommand, benchmark));
                var partial = WaitForMessage<BenchmarkMessage>(messages, m => m.MinerId == miner.ID);
                Assert.True(partial.IsPartialUpdate);
                var final = WaitForMessage<BenchmarkMessage>(messages, m => m.MinerId == miner.ID && !m.IsPartialUpdate);
                Assert.Equal(500000000000.0, final.Hashrate);
                client.Close();
            }
            finally
            {
                server.Stop();
            }
        }
    }
}
