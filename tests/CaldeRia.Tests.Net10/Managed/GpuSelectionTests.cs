using System;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using BriraRex.IntelliCom.Channel;
using BriraRex.IntelliCom.Messaging;
using BriraRex.IntelliCom.Serialize;
using CaldeRia.Infrastructure.Contracts.Commands;
using CaldeRia.Infrastructure.Contracts.GPU;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.Settings;
using CaldeRia.Infrastructure.Contracts.System;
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

namespace CaldeRia.Tests.Managed
{
    [Collection("Agent core")]
    public class GpuSelectionTests
    {
        /// <summary>
        /// Two SGMiner miners on the agent, on the two cards of the nvidia-smi stand-in: the one
        /// with a GPU selection (one id of no card among them) gets the selected card's id after
        /// the definition's option, the other none.
        /// </summary>
        [Fact]
        public async Task TheSelectedGpusAreOnTheMinersCommandLine()
        {
            string tools = Path.Combine(Root(), "stubs", "gpu-tools");
            string path = Environment.GetEnvironmentVariable("PATH");
            if (!path.StartsWith(tools))
                Environment.SetEnvironmentVariable("PATH", tools + ":" + path);
            string script = Path.Combine(Path.GetTempPath(), "sgminer-" + Guid.NewGuid().ToString("N"));
            File.WriteAllText(script, "#!/bin/sh\nexec sleep 60\n");

            AMSConfig.ServicePassword = "secret";
            ProtoBufferSerializer.SetRuntimeTypeModel(ProtoBufInit.GetTypeModel());
            CoreContext.Instance.PrepareServiceMode(new ShutdownToken(), new LinuxPlatform());
            var server = new ServiceChannelHandler();
            int port = Listen(p => server.Start(IPAddress.Loopback, p));
            var client = new ChannelHandler(ChannelHelper.GetNextChannelId(), "agent", new MessageSerializer(), new ChannelTimeouts());
            try
            {
                _ = client.TransportConnected(await Transport(port));
                await client.CommandReplyAsync<ServiceStatus>(Message.CreateCommand(MinerCommands.ConnectService, new Authentication { Password = "secret" }));
                var engine = new MinerEngineSettings { Type = "Sgminer", Algorithm = "x11", AutoDownload = false, EnginePath = script };
                var selected = new ManagedMiner { ID = 7601, CommandLineParams = "-I 20", EngineSettings = engine, GpuSelectionType = MinerGpuSelectionType.SelectedList };
                selected.GpuSelectionList.AddRange(new[] { 1, 5 });
                var all = new ManagedMiner { ID = 7602, CommandLineParams = "-I 20", EngineSettings = engine };
                var settings = new MinerSettings();
                settings.ManagedMinerList.Add(selected);
                settings.ManagedMinerList.Add(all);
                await client.CommandAsync(Message.CreateCommand(MinerCommands.UpdateSettings, settings));
                foreach (var miner in settings.ManagedMinerList)
                {
                    await client.CommandAsync(Message.CreateCommand(MinerCommands.AddMinerCommand, new MinerCommand(MinerCommandType.Start, miner)));
                    await client.CommandAsync(Message.CreateCommand(MinerCommands.AddMinerCommand, new MinerCommand(MinerCommandType.Restart, miner)));
                }

                var store = PersistentConfig<ServiceData>.Data.ActiveMinerStore;
                var deadline = DateTime.UtcNow.AddSeconds(30);
                while (store.GetByMinerId(selected.ID)?.PID is not > 0 || store.GetByMinerId(all.ID)?.PID is not > 0)
                {
                    Assert.True(DateTime.UtcNow < deadline, "the miners did not start");
                    await Task.Delay(200);
                }
                Assert.Equal("--kernel x11 --device 1 -I 20", store.GetByMinerId(selected.ID).ProcessStatus.Arguments);
                Assert.Equal("--kernel x11 -I 20", store.GetByMinerId(all.ID).ProcessStatus.Arguments);
                client.Close();
            }
            finally
            {
                CoreContext.Instance.Shutdown();
                server.Stop();
                File.Delete(script);
            }
        }
    }
}
