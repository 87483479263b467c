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
using CaldeRia.Components;
using CaldeRia.Infrastructure.Components.NetworkScan;
using CaldeRia.Infrastructure.Contracts.NetworkScan;
using GARVARO.Infrastructure;
using Xunit;
using static CaldeRia.Tests.TestTree;

namespace CaldeRia.Tests.Scan
{
    public class NetworkScanTests
    {
        /// <summary> Two free neighbouring ports, so one port range holds both. </summary>
        private static int FreePortPair()
        {
            while (true)
            {
                var first = new TcpListener(IPAddress.Any, 0);
                first.Start();
                int port = ((IPEndPoint)first.LocalEndpoint).Port;
                try
                {
                    var second = new TcpListener(IPAddress.Any, port + 1);
                    second.Start();
                    second.Stop();
                    return port;
                }
                catch (SocketException)
                {
                }
                finally
                {
                    first.Stop();
                }
            }
        }

        /// <summary> A listener that accepts every connection and never answers. </summary>
        private static TcpListener Silent(IPAddress address, int port)
        {
            var listener = new TcpListener(address, port);
            listener.Start();
            var held = new ConcurrentBag<TcpClient>();
            Task.Run(async () =>
            {
                while (true)
                    held.Add(await listener.AcceptTcpClientAsync());
            });
            return listener;
        }

        /// <summary> The desktop started on an empty data folder, as its start registers the host test. </summary>
        private static void WithDesktop(Action test)
        {
            string dir = Path.Combine(Path.GetTempPath(), "scan-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            ObjectContainer.Reset();
            try
            {
                Components.AppContext.Start(new StorageManager(dir, dir));
                test();
            }
            finally
            {
                ObjectContainer.Reset();
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void TheScanFindsTheAgentAtEachAddressAndNeitherTheMinerNorASilentOrClosedPort()
        {
            // The agent listens on the first port of every address of this machine; on the next
            // port a fake miner answers at 127.0.0.1, 127.0.0.2 is closed and 127.0.0.3 accepts
            // and stays silent.
            int port = FreePortPair();
            string agentDir = Path.Combine(Path.GetTempPath(), "agent-" + Guid.NewGuid().ToString("N"));
            string source = Path.Combine(Root(), "023_part", "bin", "Debug", "net10.0");
            foreach (string file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
            {
                string target = Path.Combine(agentDir, file.Substring(source.Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }
            File.WriteAllText(Path.Combine(agentDir, "appsettings.xml"), "<ServiceConfig><Port>" + port + "</Port><Password>secret</Password><LogLevel>Standard</LogLevel></ServiceConfig>");
            var agent = Run(Path.Combine(agentDir, "CaldeRia.RemoteAgent.dll"), "--console");
            var miner = Run(Path.Combine(Root(), "stubs", "FakeMiner", "bin", "Debug", "net10.0", "FakeMiner.dll"), "--port " + (port + 1));
            var silent = Silent(IPAddress.Parse("127.0.0.3"), port + 1);
            try
            {
                WithDesktop(() =>
                {
                    // The agent process may take a while to listen on a new machine.
                    for (var until = DateTime.UtcNow.AddSeconds(30); DateTime.UtcNow < until; Thread.Sleep(500))
                    {
                        try
                        {
                            new TcpClient("127.0.0.1", port).Close();
                            break;
                        }
                        catch (SocketException)
                        {
                        }
                    }

                    var found = new ConcurrentBag<ScannedNetworkMiner>();
                    var percents = new ConcurrentBag<int>();
                    var watch = Stopwatch.StartNew();
                    using (var scanner = new ManagedNetworkScanner(null))
                        scanner.FindMiners("127.0.0.1", "127.0.0.3", port, port + 1, found.Add, percents.Add, new ScanSettings { TimeoutSeconds = 2 });

                    // Without the password the agent answers AuthFailed (with no version), which
                    // counts as found.
                    Assert.Equal(new[] { "127.0.0.1:" + port, "127.0.0.2:" + port, "127.0.0.3:" + port }, found.Select(m => m.Address).OrderBy(a => a));
                    Assert.All(found, m => Assert.True(m.IsManagedMiner));
                    Assert.Equal(100, percents.Max());
                    // The silent port ends by the scan's timeout.
                    Assert.InRange(watch.Elapsed.TotalSeconds, 1.5, 15);
                });
            }
            finally
            {
                silent.Stop();
                foreach (var process in new[] { agent, miner })
                {
                    process.Kill();
                    process.WaitForExit(5000);
                }
                Directory.Delete(agentDir, true);
            }
        }

        [Fact]
        public void CancelStopsALongScanAndAMistypedRangeFindsNothing()
        {
            var silent = Silent(IPAddress.Any, 0);
            int port = ((IPEndPoint)silent.LocalEndpoint).Port;
            try
            {
                WithDesktop(() =>
                {
                    var percents = new ConcurrentBag<int>();
                    var found = new ConcurrentBag<ScannedNetworkMiner>();
                    using (var scanner = new ManagedNetworkScanner(null))
                    {
                        // 512 silent addresses, 40 at a time, take 13 rounds of 2 seconds; cancelled,
                        // only the started ones run out.
                        var scan = Task.Run(() => scanner.FindMiners("127.0.0.1", "127.0.2.0", port, port, found.Add, percents.Add, new ScanSettings { TimeoutSeconds = 2 }));
                        // Cancelled once the scan is under way (before it, there is nothing to cancel).
                        for (var until = DateTime.UtcNow.AddSeconds(10); percents.IsEmpty && DateTime.UtcNow < until;)
                            Thread.Sleep(100);
                        scanner.CancelFind();
                        // Uncancelled, the rounds left would take over 20 seconds.
                        Assert.True(scan.Wait(15000));
                        Assert.True(percents.Max() < 100);

                        // A mistyped end address is logged and the scan ends with no result.
                        scanner.FindMiners("127.0.0.1", "127.0.0.x", port, port, found.Add, percents.Add, new ScanSettings { TimeoutSeconds = 2 });
                    }
                    Assert.Empty(found);
                });
            }
            finally
            {
                silent.Stop();
            }
        }
    }
}
