using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using BriraRex.IntelliCom.Channel;
using BriraRex.IntelliCom.Messaging;
using BriraRex.IntelliCom.Serialize;
using CaldeRia.Infrastructure.Contracts.Commands;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.Settings;
using CaldeRia.Infrastructure.Contracts.System;
using CaldeRia.Infrastructure.ProtoBuffer;
using CaldeRia.Service.Core.Components;
using CaldeRia.Service.Platform;
using CaldeRia.Service.Platform.Linux;
using GARVARO.Infrastructure.Utils;
using Xunit;
using static CaldeRia.Infrastructure.Constants.IntelliComMinerConstants;
using static CaldeRia.Tests.TestPorts;

namespace CaldeRia.Tests.Platform
{
    /// <summary>
    /// The agent's platform and upkeep: the started agent program cleans up its software, shows
    /// the power command it would run and takes the host's upgrade; the Linux platform's
    /// processes, batch commands and archives.
    /// </summary>
    [Collection("Agent core")]
    public class AgentPlatformTests
    {
        private static string ThisRun(string log, int port)
        {
            return log.Substring(log.LastIndexOf("Listening for incoming connections on " + port + "."));
        }

        [Fact]
        public async Task StartedAgentCleansUpSoftwareShowsTheShutdownItWouldRunAndTakesTheHostUpgrade()
        {
            // The agent program as its user runs it, with its settings file, its data in a folder
            // of this test and its power actions only logged.
            string work = Path.Combine(Path.GetTempPath(), "agent-platform-" + Guid.NewGuid().ToString("N"));
            string bin = Path.Combine(work, "bin");
            string source = Path.Combine(Root(), "023_part", "bin", "Debug", "net10.0");
            foreach (string file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
            {
                string target = Path.Combine(bin, file.Substring(source.Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }
            int port = FreePort();
            File.WriteAllText(Path.Combine(bin, "appsettings.xml"), "<ServiceConfig><Port>" + port + "</Port><Password>secret</Password><LogLevel>Standard</LogLevel></ServiceConfig>");
            string software = Path.Combine(work, "data", CoreContext.GetBrandedServiceName(), "miners");
            Directory.CreateDirectory(Path.Combine(software, "cgminer.tar_1"));
            Directory.CreateDirectory(Path.Combine(software, "bfgminer.zip_2", "bin"));
            File.WriteAllText(Path.Combine(software, "cgminer.tar.gz"), "archive");
            var start = new ProcessStartInfo(Environment.ProcessPath, Path.Combine(bin, "CaldeRia.RemoteAgent.dll") + " --console") { UseShellExecute = false, RedirectStandardOutput = true };
            start.Environment["XDG_DATA_HOME"] = Path.Combine(work, "data");
            start.Environment[LinuxPlatform.NoPowerActionsVariable] = "1";
            var agent = Process.Start(start);
            try
            {
                _ = agent.StandardOutput.BaseStream.CopyToAsync(Stream.Null);
                ProtoBufferSerializer.SetRuntimeTypeModel(ProtoBufInit.GetTypeModel());
                var client = new ChannelHandler(ChannelHelper.GetNextChannelId(), "agent", new MessageSerializer(), new ChannelTimeouts());
                _ = client.TransportConnected(await Transport(port));
                await client.CommandReplyAsync<ServiceStatus>(Message.CreateCommand(MinerCommands.ConnectService, new Authentication { Password = "secret" }));
                var settings = new MinerSettings();
                var miners = new[] { new ManagedMiner { ID = 7301 }, new ManagedMiner { ID = 7302 } };
                settings.ManagedMinerList.AddRange(miners);
                await client.CommandAsync(Message.CreateCommand(MinerCommands.UpdateSettings, settings));

                // A shutdown for a miner the agent does not have is not run; cleanup, a shutdown
                // and the manager's host upgrade (a command naming no miner) are.
                await client.CommandAsync(Message.CreateCommand(MinerCommands.AddMinerCommand, new MinerCommand(MinerCommandType.ShutdownComputer) { MinerId = 7399 }));
                await client.CommandAsync(Message.CreateCommand(MinerCommands.AddMinerCommand, new MinerCommand(MinerCommandType.CleanupSoftware, miners[0])));
                await client.CommandAsync(Message.CreateCommand(MinerCommands.AddMinerCommand, new MinerCommand(MinerCommandType.ShutdownComputer, miners[1])));
                await client.CommandAsync(Message.CreateCommand(MinerCommands.AddMinerCommand, new MinerCommand(MinerCommandType.Upgrade) { MinerType = MinerType.ManagedMiner }));
                var deadline = DateTime.UtcNow.AddSeconds(20);
                string log;
                // The log of this run: a root agent's log folder keeps the earlier runs'.
                while (!(log = ThisRun(CompressHelper.Unzip((await client.CommandReplyAsync<ServiceLog>(Message.CreateCommand(ServiceCommands.GetServiceLog))).LogData), port)).Contains("Remote upgrade"))
                {
                    Assert.True(DateTime.UtcNow < deadline, "upgrade not taken");
                    await Task.Delay(200);
                }
                Assert.Contains("Command ShutdownComputer for unknown miner 7399", log);
                Assert.Contains("Computer poweroff requested, not done (" + LinuxPlatform.NoPowerActionsVariable + " is set): systemctl poweroff", log);
                Assert.Equal(new[] { Path.Combine(software, "cgminer.tar.gz") }, Directory.GetFileSystemEntries(software));
                client.Close();
            }
            finally
            {
                agent.Kill(true);
                agent.WaitForExit();
                Directory.Delete(work, true);
            }
        }

        [Fact]
        public void ATruncatedZipDownloadEndsItsExtractionAsTheSetupExpectsToDeleteIt()
        {
            string work = Path.Combine(Path.GetTempPath(), "agent-archive-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(work);
            string zip = Path.Combine(work, "miner.zip");
            using (var archive = System.IO.Compression.ZipFile.Open(zip, System.IO.Compression.ZipArchiveMode.Create))
            {
                foreach (string name in new[] { "miner", "miner.cfg" })
                {
                    using (var entry = archive.CreateEntry(name, System.IO.Compression.CompressionLevel.NoCompression).Open())
                    {
                        entry.Write(new byte[150000]);
                    }
                }
            }
            var platform = new LinuxPlatform();
            Assert.Equal(2, platform.ExtractArchive(zip, Path.Combine(work, "whole"), null));
            File.WriteAllBytes(zip, File.ReadAllBytes(zip)[..200000]);
            Assert.Throws<EndOfStreamException>(() => platform.ExtractArchive(zip, Path.Combine(work, "cut"), null));
            Directory.Delete(work, true);
        }

        [Fact]
        public void AMinerIgnoringTheStopSignalIsKilledAfterTheWaitAndBatchCommandsRunAsWritten()
        {
            var platform = new LinuxPlatform();
            var process = platform.CreateProcess();
            platform.StartProcess(process, new ProcessStartInfo("/bin/sh", "-c \"trap '' TERM; sleep 30\""), null, false, 1, new ManagedMiner(), false, null, null);
            Thread.Sleep(300);
            var watch = Stopwatch.StartNew();
            platform.GracefulTerminate(new PlatformProcesses(process), 1, false, false);
            Assert.True(process.HasExited);
            Assert.InRange(watch.Elapsed.TotalSeconds, 1, 10);

            // The commands pass to the shell with their quotes.
            string work = Path.Combine(Path.GetTempPath(), "agent-batch-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(work);
            var batch = Process.Start(platform.PrepareBatchCommands(work, "echo \"two  words\" > out.txt"));
            batch.WaitForExit();
            Assert.Equal("two  words\n", File.ReadAllText(Path.Combine(work, "out.txt")));
            Directory.Delete(work, true);
        }
    }
}
