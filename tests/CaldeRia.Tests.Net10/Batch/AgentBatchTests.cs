using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using BriraRex.IntelliCom.Channel;
using BriraRex.IntelliCom.Messaging;
using BriraRex.IntelliCom.Serialize;
using CaldeRia.Infrastructure.Contracts;
using CaldeRia.Infrastructure.Contracts.Commands.Batch;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.Settings;
using CaldeRia.Infrastructure.Contracts.System;
using CaldeRia.Infrastructure.Dtos;
using CaldeRia.Infrastructure.ProtoBuffer;
using CaldeRia.Service.Components;
using CaldeRia.Service.Core.Components;
using CaldeRia.Service.Platform.Linux;
using GARVARO.Infrastructure;
using Xunit;
using static CaldeRia.Infrastructure.Constants.IntelliComMinerConstants;
using static CaldeRia.Tests.TestPorts;

namespace CaldeRia.Tests.Batch
{
    /// <summary>
    /// The ASIC batch job as the manager runs it: the command sent to the agent, which runs it on the miners of its
    /// settings (stubs/AsicWeb on 127.0.0.5 and 127.0.0.6) and reports the result back.
    /// </summary>
    [Collection("Agent core")]
    public class AgentBatchTests
    {
        [Fact]
        public async Task ManagerSendsALedCommandToTwoAntminersOfTheAgentAndGetsOneResultEach()
        {
            var dir = new DirectoryInfo(AppContext.BaseDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "CaldeRia.sln")))
                dir = dir.Parent;
            var asicWeb = Process.Start(new ProcessStartInfo("dotnet", "\"" + Path.Combine(dir.FullName, "stubs", "AsicWeb", "bin", "Debug", "net10.0", "AsicWeb.dll") + "\" 127.0.0.5=antminer,root,root 127.0.0.6=antminer,root,other")
            {
                RedirectStandardOutput = true,
                UseShellExecute = false
            });
            Assert.StartsWith("AsicWeb", asicWeb.StandardOutput.ReadLine());
            Assert.StartsWith("AsicWeb", asicWeb.StandardOutput.ReadLine());

            AMSConfig.ServicePassword = "secret";
            ProtoBufferSerializer.SetRuntimeTypeModel(ProtoBufInit.GetTypeModel());
            CoreContext.Instance.PrepareServiceMode(new ShutdownToken(), new LinuxPlatform());
            var server = new ServiceChannelHandler();
            int port = Listen(p => server.Start(IPAddress.Loopback, p));

            // The second miner's web password is not the default one the settings give.
            var settings = new MinerSettings();
            settings.ExternalMinerList.Add(new ExternalMiner { ID = 1000000051, Hostname = "127.0.0.5:4028" });
            settings.ExternalMinerList.Add(new ExternalMiner { ID = 1000000052, Hostname = "127.0.0.6:4028" });
            var results = new BlockingCollection<BatchResult>();
            var client = new ChannelHandler(ChannelHelper.GetNextChannelId(), "agent", new MessageSerializer(), new ChannelTimeouts());
            client.OnEvent += (sender, args) =>
            {
                if (args.Message.Header.Name == MinerCallbackEvents.ReportBatchResult)
                    results.Add(args.Message.GetContent<ReportBatchResultDto>().BatchResult);
            };
            try
            {
                _ = client.TransportConnected(await new TcpFactory(IPAddress.Loopback, port).Connect());
                await client.CommandReplyAsync<ServiceStatus>(Message.CreateCommand(MinerCommands.ConnectService, new Authentication { Password = "secret" }));
                await client.CommandAsync(Message.CreateCommand(MinerCommands.UpdateSettings, settings));
                var command = new BatchAmfPropertyCommand { PropertyType = AntminerWebPropertyType.LedFlash, Value = true, RequestId = "led-1", MinerList = new System.Collections.Generic.List<int> { 1000000051, 1000000052 } };
                await client.CommandAsync(Message.CreateCommand(MinerCommands.BatchMinerCommand, command));

                Assert.True(results.TryTake(out BatchResult result, TimeSpan.FromSeconds(30)), "no batch result");
                Assert.Equal("led-1", result.RequestId);
                Assert.Equal(ResultCode.Success, result.ResultList[0].ResultCode);
                Assert.Equal(ResultCode.AuthFailure, result.ResultList[1].ResultCode);
                Assert.Equal(1000000052, result.ResultList[1].MinerId);
                client.Close();
            }
            finally
            {
                CoreContext.Instance.Shutdown();
                server.Stop();
                asicWeb.Kill();
                asicWeb.WaitForExit();
            }
        }
    }
}
