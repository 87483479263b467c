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
using CaldeRia.Infrastructure.Contracts.NetworkScan;
using CaldeRia.Infrastructure.Contracts.System;
using CaldeRia.Infrastructure.ProtoBuffer;
using CaldeRia.Service.Components;
using CaldeRia.Service.Core.Components;
using CaldeRia.Service.Platform.Linux;
using GARVARO.Infrastructure;
using Xunit;
using static CaldeRia.Infrastructure.Constants.IntelliComMinerConstants;

namespace CaldeRia.Tests.Agent
{
    [Collection("Agent core")]
    public class NetworkScanTests
    {
        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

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

        [Fact]
        public async Task NetworkScanOfTheAgentFindsTheMinersAnsweringTheirApi()
        {
            // Two miners on the first and last port of the range, nothing on the one between.
            int port = FreePort();
            var first = FakeMiner(port);
            var last = FakeMiner(port + 2);
            AMSConfig.ServicePassword = "secret";
            ProtoBufferSerializer.SetRuntimeTypeModel(ProtoBufInit.GetTypeModel());
            CoreContext.Instance.PrepareServiceMode(new ShutdownToken(), new LinuxPlatform());
            int agentPort = FreePort();
            var server = new ServiceChannelHandler();
            server.Start(IPAddress.Loopback, agentPort);
            var results = new BlockingCollection<NetworkScanResult>();
            var client = new ChannelHandler(ChannelHelper.GetNextChannelId(), "agent", new MessageSerializer(), new ChannelTimeouts());
            client.OnEvent += (sender, args) =>
            {
                if (args.Message.Header.Name == MinerCallbackEvents.ReportNetworkScanResult)
                    results.Add(args.Message.GetContent<NetworkScanResult>());
            };
            try
            {
                _ = client.TransportConnected(await new TcpFactory(IPAddress.Loopback, agentPort).Connect());
                await client.CommandReplyAsync<ServiceStatus>(Message.CreateCommand(MinerCommands.ConnectService, new Authentication { Password = "secret" }));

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
