using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using BriraRex.IntelliCom.Channel;
using BriraRex.IntelliCom.Messaging;
using BriraRex.IntelliCom.Serialize;
using CaldeRia.Infrastructure.Contracts.Commands;
using CaldeRia.Infrastructure.Contracts.Messages;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.NetworkScan;
using CaldeRia.Infrastructure.Contracts.Settings;
using CaldeRia.Infrastructure.Contracts.System;
using CaldeRia.Infrastructure.Dtos;
using CaldeRia.Infrastructure.ProtoBuffer;
using CaldeRia.Service.Components;
using CaldeRia.Service.Core.Components;
using CaldeRia.Service.Platform.Linux;
using GARVARO.Infrastructure;
using Newtonsoft.Json.Linq;
using Xunit;
using static CaldeRia.Infrastructure.Constants.IntelliComMinerConstants;
using static CaldeRia.Tests.TestPorts;

namespace CaldeRia.Tests.Agent
{
    [Collection("Agent core")]
    public class MinerApiTests
    {
        private static Process FakeMiner(int port)
        {
            var dir = new DirectoryInfo(AppContext.BaseDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "CaldeRia.sln")))
            {
                dir = dir.Parent;
            }
            var miner = Process.Start(new ProcessStartInfo(Environment.ProcessPath, Path.Combine(dir.FullName, "stubs", "FakeMiner", "bin", "Debug", "net10.0", "FakeMiner.dll") + " --port " + port) { RedirectStandardOutput = true });
            miner.StandardOutput.ReadLine();
            return miner;
        }

        /// <summary>
        /// A manager connected to a new agent server, collecting the events of one name.
        /// </summary>
        private static async Task<(ServiceChannelHandler, ChannelHandler)> ConnectManager<T>(string eventName, BlockingCollection<T> events)
        {
            AMSConfig.ServicePassword = "secret";
            ProtoBufferSerializer.SetRuntimeTypeModel(ProtoBufInit.GetTypeModel());
            CoreContext.Instance.PrepareServiceMode(new ShutdownToken(), new LinuxPlatform());
            var server = new ServiceChannelHandler();
            int agentPort = Listen(p => server.Start(IPAddress.Loopback, p));
            var client = new ChannelHandler(ChannelHelper.GetNextChannelId(), "agent", new MessageSerializer(), new ChannelTimeouts());
            client.OnEvent += (sender, args) =>
            {
                if (args.Message.Header.Name == eventName)
                    events.Add(args.Message.GetContent<T>());
            };
            _ = client.TransportConnected(await new TcpFactory(IPAddress.Loopback, agentPort).Connect());
            await client.CommandReplyAsync<ServiceStatus>(Message.CreateCommand(MinerCommands.ConnectService, new Authentication { Password = "secret" }));
            return (server, client);
        }

        [Fact]
        public async Task ApiRequestOfTheManagerPassesToAMinerOnTheNetworkAndItsAnswerComesBack()
        {
            int port = FreePort();
            var rig = FakeMiner(port);
            var messages = new BlockingCollection<GeneralMessageDto>();
            var (server, client) = await ConnectManager(MinerCallbackEvents.GeneralMessage, messages);
            try
            {
                var miner = new ExternalMiner { ID = 7201, Hostname = "127.0.0.1:" + port, EngineType = "Cgminer" };
                var settings = new MinerSettings();
                settings.ExternalMinerList.Add(miner);
                await client.CommandAsync(Message.CreateCommand(MinerCommands.UpdateSettings, settings));

                await client.CommandAsync(Message.CreateCommand(MinerCommands.AddMinerCommand, new MinerCommand(MinerCommandType.ApiCommand, miner) { Parameter = "{\"command\":\"pools\"}", ConnectionId = 3 }));

                Assert.True(messages.TryTake(out var message, TimeSpan.FromSeconds(30)), "no API answer");
                var answer = Assert.IsType<ExecuteApiResponseMessage>(message.Message);
                Assert.Equal(7201, answer.MinerId);
                Assert.Equal(3, answer.ConnectionId);
                Assert.Equal("S", (string)JObject.Parse(answer.Response)["STATUS"][0]["STATUS"]);
                client.Close();
            }
            finally
            {
                server.Stop();
                rig.Kill();
            }
        }

        [Fact]
        public async Task NetworkScanOfTheAgentFindsTheMinersAnsweringTheirApi()
        {
            // Two miners on the first and last port of the range, nothing on the one between.
            int port = FreePort();
            var first = FakeMiner(port);
            var last = FakeMiner(port + 2);
            var results = new BlockingCollection<NetworkScanResult>();
            var (server, client) = await ConnectManager(MinerCallbackEvents.ReportNetworkScanResult, results);
            try
            {

                await client.CommandAsync(Message.CreateCommand(MinerCommands.NetworkScanStart, new NetworkScanStart { RequestId = "scan-1", StartAddress = "127.0.0.1", EndAddress = "127.0.0.1", StartPort = port, EndPort = port + 2, ScanSettings = new ScanSettings { EngineType = "Cgminer" } }));

                Assert.True(results.TryTake(out var result, TimeSpan.FromSeconds(30)), "no scan result");
                Assert.Equal("scan-1", result.RequestId);
                Assert.Equal(100, result.PercentCompleted);
                var found = result.Result.Select(m => m.Address).ToList();
                Assert.Equal(2, found.Count);
                Assert.Contains("127.0.0.1:" + port, found);
                Assert.Contains("127.0.0.1:" + (port + 2), found);
                client.Close();
            }
            finally
            {
                server.Stop();
                first.Kill();
                last.Kill();
            }
        }
    }
}
