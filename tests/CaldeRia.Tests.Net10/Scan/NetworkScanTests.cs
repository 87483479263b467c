using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using BriraRex.IntelliCom.Channel;
using BriraRex.IntelliCom.Messaging;
using BriraRex.IntelliCom.Serialize;
using CaldeRia.Infrastructure.Components.NetworkScan;
using CaldeRia.Infrastructure.Contracts.NetworkScan;
using CaldeRia.Infrastructure.Contracts.System;
using CaldeRia.Infrastructure.ProtoBuffer;
using CaldeRia.Service.Components;
using CaldeRia.Service.Core.Components;
using CaldeRia.Service.Platform.Linux;
using GARVARO.Infrastructure;
using Xunit;
using static CaldeRia.Infrastructure.Constants.IntelliComMinerConstants;

namespace CaldeRia.Tests.Scan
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

        private static string FakeMinerDll()
        {
            var dir = new DirectoryInfo(AppContext.BaseDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "CaldeRia.sln")))
            {
                dir = dir.Parent;
            }
            return Path.Combine(dir.FullName, "stubs", "FakeMiner", "bin", "Debug", "net10.0", "FakeMiner.dll");
        }

        private static void PrepareAgent()
        {
            AMSConfig.ServicePassword = "secret";
            ProtoBufferSerializer.SetRuntimeTypeModel(ProtoBufInit.GetTypeModel());
            CoreContext.Instance.PrepareServiceMode(new ShutdownToken(), new LinuxPlatform());
            // As the agent's start registers it.
            ObjectContainer.AddSingleton<IRemoteHostTester>(new RemoteHostTester(), false);
        }

        [Fact]
        public async Task ManagerScansARangeThroughTheAgentAndFindsOnlyTheAgent()
        {
            PrepareAgent();
            // The agent on 127.0.0.2, a miner's API (not an agent) on 127.0.0.1 at the same port,
            // nothing on 127.0.0.3.
            int port = FreePort();
            var server = new ServiceChannelHandler();
            server.Start(IPAddress.Parse("127.0.0.2"), port);
            var miner = Process.Start(new ProcessStartInfo("dotnet", FakeMinerDll() + " --port " + port) { RedirectStandardOutput = true });
            try
            {
                Assert.Contains("listening", miner.StandardOutput.ReadLine());
                var reports = new BlockingCollection<NetworkScanResult>();
                var client = new ChannelHandler(ChannelHelper.GetNextChannelId(), "agent", new MessageSerializer(), new ChannelTimeouts());
                client.OnEvent += (sender, args) =>
                {
                    if (args.Message.Header.Name == MinerCallbackEvents.ReportNetworkScanResult)
                        reports.Add(args.Message.GetContent<NetworkScanResult>());
                };
                _ = client.TransportConnected(await new TcpFactory(IPAddress.Parse("127.0.0.2"), port).Connect());
                await client.CommandReplyAsync<ServiceStatus>(Message.CreateCommand(MinerCommands.ConnectService, new Authentication { Password = "secret" }));

                var start = new NetworkScanStart { RequestId = "scan-1", StartAddress = "127.0.0.1", EndAddress = "127.0.0.3", StartPort = port, EndPort = port, ScanSettings = new ScanSettings { TimeoutSeconds = 2 } };
                var reply = await client.CommandAsync(Message.CreateCommand(MinerCommands.NetworkScanStart, start));
                Assert.True(reply.Header.IsStatusOk());

                var found = new List<ScannedNetworkMiner>();
                NetworkScanResult report;
                do
                {
                    Assert.True(reports.TryTake(out report, TimeSpan.FromSeconds(20)), "the scan did not end");
                    Assert.Equal("scan-1", report.RequestId);
                    found.AddRange(report.Result ?? new List<ScannedNetworkMiner>());
                }
                while (report.PercentCompleted < 100);

                var agent = Assert.Single(found);
                Assert.Equal("127.0.0.2:" + port, agent.Address);
                Assert.True(agent.IsManagedMiner);
                client.Close();
            }
            finally
            {
                miner.Kill();
                server.Stop();
            }
        }

        [Fact]
        public void SilentHostsTimeOutAndCancelStopsTheScan()
        {
            PrepareAgent();
            // Every loopback address accepts the connection and never answers.
            var silent = new TcpListener(IPAddress.Any, 0);
            silent.Start();
            int port = ((IPEndPoint)silent.LocalEndpoint).Port;
            var held = new ConcurrentBag<TcpClient>();
            _ = Task.Run(async () => { while (true) held.Add(await silent.AcceptTcpClientAsync()); });
            try
            {
                var scanner = new ManagedNetworkScanner(null);
                var found = new ConcurrentBag<ScannedNetworkMiner>();
                int lastPercent = 0;
                var watch = Stopwatch.StartNew();
                var cancel = Task.Delay(1500).ContinueWith(t => scanner.CancelFind());
                // 200 hosts, 40 at a time, one second each: five seconds unless cancelled.
                scanner.FindMiners("127.0.1.1", "127.0.1.200", port, port, found.Add, p => lastPercent = p, new ScanSettings { TimeoutSeconds = 1 });
                Assert.InRange(watch.Elapsed.TotalSeconds, 1, 3.5);
                Assert.InRange(lastPercent, 20, 60);
                Assert.Empty(found);
                Assert.True(held.Count >= 40);
            }
            finally
            {
                silent.Stop();
            }
        }
    }
}
