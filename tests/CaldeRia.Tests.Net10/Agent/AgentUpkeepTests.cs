using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using BriraRex.IntelliCom.Channel;
using BriraRex.IntelliCom.Messaging;
using BriraRex.IntelliCom.Serialize;
using CaldeRia.Infrastructure.Contracts.Commands;
using CaldeRia.Infrastructure.Contracts.Messages;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.Settings;
using CaldeRia.Infrastructure.Contracts.Status;
using CaldeRia.Infrastructure.Contracts.System;
using CaldeRia.Infrastructure.Dtos;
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
    /// <summary>
    /// The manager's upkeep commands to an agent: pause and resume of all mining, software
    /// cleanup, reboot, and the GPU report.
    /// </summary>
    [Collection("Agent core")]
    public class AgentUpkeepTests
    {
        private static string Stub(string name) => Path.Combine(Root(), "stubs", name);

        private static T Wait<T>(BlockingCollection<T> items, Func<T, bool> isIt, string what)
        {
            T item;
            do
            {
                Assert.True(items.TryTake(out item, TimeSpan.FromSeconds(40)), what);
            }
            while (!isIt(item));
            return item;
        }

        /// <summary>
        /// A manager connected to a new agent server, with two fake miners in the agent's settings.
        /// </summary>
        private static async Task<(ServiceChannelHandler, ChannelHandler, ManagedMiner[])> Connect(BlockingCollection<StatusUpdate> statuses, BlockingCollection<ControlStateChangedDto> states, BlockingCollection<MessageBase> messages)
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
                    messages.Add(args.Message.GetContent<GeneralMessageDto>().Message);
            };
            _ = client.TransportConnected(await Transport(port));
            await client.CommandReplyAsync<ServiceStatus>(Message.CreateCommand(MinerCommands.ConnectService, new Authentication { Password = "secret" }));

            var settings = new MinerSettings();
            settings.GlobalMinerSettings.StatusQueryInterval = 1;
            settings.GlobalMinerSettings.AutostartDelay = 0;
            var miners = new ManagedMiner[2];
            for (int i = 0; i < miners.Length; i++)
            {
                int apiPort = FreePort();
                miners[i] = new ManagedMiner
                {
                    ID = 7101 + i,
                    Autostart = true,
                    CommandLineParams = Path.Combine(Stub("FakeMiner"), "bin", "Debug", "net10.0", "FakeMiner.dll") + " --port " + apiPort + " --ghs " + (100 * (i + 1)),
                    EngineSettings = new MinerEngineSettings { Type = "Cgminer", Algorithm = "sha256", AutoDownload = false, EnginePath = ManagedMinerTests.DotnetEngine() }
                };
                settings.ManagedMinerList.Add(miners[i]);
                PersistentConfig<ServiceData>.Data.ActiveMinerStore.GetOrAdd(miners[i].ID).ProcessStatus.InstanceId = apiPort - MinerBase.DefaultApiPortNumber + 1;
            }
            await client.CommandAsync(Message.CreateCommand(MinerCommands.UpdateSettings, settings));
            foreach (var miner in miners)
            {
                await client.CommandAsync(Message.CreateCommand(MinerCommands.AddMinerCommand, new MinerCommand(MinerCommandType.Start, miner)));
            }
            return (server, client, miners);
        }

        [Fact]
        public async Task ManagerPausesAndResumesAllMiningCleansUpSoftwareAndARebootIsOnlyLogged()
        {
            string logFolder = Path.Combine(Path.GetTempPath(), "agent-upkeep-" + Guid.NewGuid().ToString("N"));
            Logger.Init(logFolder, CoreContext.GetBrandedServiceName());
            Environment.SetEnvironmentVariable(LinuxPlatform.NoPowerActionsVariable, "1");
            var statuses = new BlockingCollection<StatusUpdate>();
            var states = new BlockingCollection<ControlStateChangedDto>();
            var (server, client, miners) = await Connect(statuses, states, new BlockingCollection<MessageBase>());
            try
            {
                // Both miners start on their own (autostart); a resume starts both again after a pause
                // sent for one of them.
                foreach (var miner in miners)
                    Wait(statuses, s => s.MinerId == miner.ID && s.MinerStatus?.KHash5s > 0, "miner " + miner.ID + " did not start");
                await client.CommandAsync(Message.CreateCommand(MinerCommands.AddMinerCommand, new MinerCommand(MinerCommandType.PauseMining, miners[0])));
                foreach (var miner in miners)
                    Wait(states, s => s.MinerId == miner.ID && s.MinerControlState.State == MinerState.Stopped, "miner " + miner.ID + " not paused");
                while (statuses.TryTake(out _)) { }
                await client.CommandAsync(Message.CreateCommand(MinerCommands.AddMinerCommand, new MinerCommand(MinerCommandType.ResumeMining, miners[1])));
                Assert.Equal(200000000.0, Wait(statuses, s => s.MinerId == miners[1].ID && s.MinerStatus?.KHash5s > 0, "not resumed").MinerStatus.KHash5s);
                Wait(statuses, s => s.MinerId == miners[0].ID && s.MinerStatus?.KHash5s > 0, "not resumed");
                await client.CommandAsync(Message.CreateCommand(MinerCommands.AddMinerCommand, new MinerCommand(MinerCommandType.PauseMining, miners[0])));
                foreach (var miner in miners)
                    Wait(states, s => s.MinerId == miner.ID && s.MinerControlState.State == MinerState.Stopped, "miner " + miner.ID + " not paused");

                // Cleanup removes the installed software's folders; a reboot only shows its command.
                string installed = Path.Combine(CoreContext.GetRootDataFolder(), "old-software_");
                Directory.CreateDirectory(installed);
                await client.CommandAsync(Message.CreateCommand(MinerCommands.AddMinerCommand, new MinerCommand(MinerCommandType.CleanupSoftware, miners[0])));
                await client.CommandAsync(Message.CreateCommand(MinerCommands.AddMinerCommand, new MinerCommand(MinerCommandType.RebootComputer, miners[0])));
                var deadline = DateTime.UtcNow.AddSeconds(20);
                string log;
                while (!(log = CompressHelper.Unzip((await client.CommandReplyAsync<ServiceLog>(Message.CreateCommand(ServiceCommands.GetServiceLog))).LogData)).Contains("not done"))
                {
                    Assert.True(DateTime.UtcNow < deadline, "reboot not logged");
                    await Task.Delay(200);
                }
                Assert.Contains("systemctl reboot", log);
                Assert.False(Directory.Exists(installed));
                client.Close();
            }
            finally
            {
                CoreContext.Instance.Shutdown();
                server.Stop();
            }
        }

        [Fact]
        public async Task GpuReportSentToTheManagerCountsTheCardsAndABenchmarkOfAMiningMinerIsRefused()
        {
            var path = Environment.GetEnvironmentVariable("PATH");
            if (!path.StartsWith(Stub("gpu-tools")))
                Environment.SetEnvironmentVariable("PATH", Stub("gpu-tools") + ":" + path);
            var statuses = new BlockingCollection<StatusUpdate>();
            var messages = new BlockingCollection<MessageBase>();
            var (server, client, miners) = await Connect(statuses, new BlockingCollection<ControlStateChangedDto>(), messages);
            try
            {
                // The report reads the cards the status of the running miners has found.
                Wait(statuses, s => s.MinerId == miners[1].ID && s.SystemStatus != null, "no status");
                await client.CommandAsync(Message.CreateCommand(MinerCommands.AddMinerCommand, new MinerCommand(MinerCommandType.ToggleDebugOutput, miners[1])));
                var report = (GpuDiagnosticsMessage)Wait(messages, m => m is GpuDiagnosticsMessage g && g.MinerId == miners[1].ID, "no GPU report");
                // Its labels are hidden strings (shown as their ids); the first line ends with the
                // number of cards, the two of the nvidia-smi stand-in.
                Assert.EndsWith("2", report.Output.Split('\n')[0]);

                // A benchmark of a miner that is mining is refused: its result is empty.
                await client.CommandAsync(Message.CreateCommand(MinerCommands.AddMinerCommand, new BenchmarkCommand { MinerId = miners[1].ID, EngineSettings = miners[1].EngineSettings, CommandLineParams = miners[1].CommandLineParams, MaxTime = 30, Samples = 2 }));
                var benchmark = (BenchmarkMessage)Wait(messages, m => m is BenchmarkMessage b && b.MinerId == miners[1].ID && !b.IsPartialUpdate, "no benchmark result");
                Assert.Equal(0, benchmark.Hashrate);
                client.Close();
            }
            finally
            {
                CoreContext.Instance.Shutdown();
                server.Stop();
            }
        }
    }
}
