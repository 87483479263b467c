using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using BriraRex.IntelliCom.Channel;
using BriraRex.IntelliCom.Messaging;
using BriraRex.IntelliCom.Serialize;
using CaldeRia.Infrastructure.Contracts.Commands;
using CaldeRia.Infrastructure.Contracts.Devices;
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
using Xunit;
using static CaldeRia.Infrastructure.Constants.IntelliComMinerConstants;

namespace CaldeRia.Tests.Agent
{
    public class ManagedMinerTests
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

        [Fact]
        public async Task ManagerStartsAMinerOnTheAgentAndGetsItsPolledStatus()
        {
            AMSConfig.ServicePassword = "secret";
            ProtoBufferSerializer.SetRuntimeTypeModel(ProtoBufInit.GetTypeModel());
            CoreContext.Instance.PrepareServiceMode(new ShutdownToken(), new LinuxPlatform());
            int port = FreePort();
            var server = new ServiceChannelHandler();
            server.Start(IPAddress.Loopback, port);

            // The miner's API port follows its instance: the instance kept for it is chosen so
            // the port is a free one.
            int apiPort = FreePort();
            var miner = new ManagedMiner
            {
                ID = 7001,
                CommandLineParams = FakeMinerDll() + " --port " + apiPort + " --ghs 14000 --pool stratum+tcp://127.0.0.1:3333,rig",
                EngineSettings = new MinerEngineSettings { Type = "Cgminer", Algorithm = "sha256", AutoDownload = false, EnginePath = Environment.ProcessPath }
            };
            var settings = new MinerSettings();
            settings.ManagedMinerList.Add(miner);
            settings.GlobalMinerSettings.StatusQueryInterval = 1;

            var statuses = new BlockingCollection<StatusUpdate>();
            var states = new BlockingCollection<MinerState>();
            var client = new ChannelHandler(ChannelHelper.GetNextChannelId(), "agent", new MessageSerializer(), new ChannelTimeouts());
            client.OnEvent += (sender, args) =>
            {
                if (args.Message.Header.Name == MinerCallbackEvents.UpdatedStatus)
                    statuses.Add(args.Message.GetContent<StatusUpdate>());
                else if (args.Message.Header.Name == MinerCallbackEvents.ControlStateChanged)
                    states.Add(args.Message.GetContent<ControlStateChangedDto>().MinerControlState.State);
            };
            try
            {
                _ = client.TransportConnected(await new TcpFactory(IPAddress.Loopback, port).Connect());
                await client.CommandReplyAsync<ServiceStatus>(Message.CreateCommand(MinerCommands.ConnectService, new Authentication { Password = "secret" }));
                await client.CommandAsync(Message.CreateCommand(MinerCommands.UpdateSettings, settings));
                PersistentConfig<ServiceData>.Data.ActiveMinerStore.GetOrAdd(miner.ID).ProcessStatus.InstanceId = apiPort - MinerBase.DefaultApiPortNumber + 1;

                await client.CommandAsync(Message.CreateCommand(MinerCommands.AddMinerCommand, new MinerCommand(MinerCommandType.Start, miner)));
                await client.CommandAsync(Message.CreateCommand(MinerCommands.AddMinerCommand, new MinerCommand(MinerCommandType.Restart, miner)));

                StatusUpdate status;
                do
                {
                    Assert.True(statuses.TryTake(out status, TimeSpan.FromSeconds(20)), "no status with a hashrate");
                }
                while (status.MinerStatus == null || status.MinerStatus.KHash5s == 0);
                Assert.Equal(miner.ID, status.MinerId);
                Assert.Equal(14000000000.0, status.MinerStatus.KHash5s);
                Assert.Equal(DeviceType.Asic, status.DeviceStatusList[0].Type);

                await client.CommandAsync(Message.CreateCommand(MinerCommands.AddMinerCommand, new MinerCommand(MinerCommandType.Stop, miner)));
                MinerState state;
                do
                {
                    Assert.True(states.TryTake(out state, TimeSpan.FromSeconds(30)), "the miner did not stop");
                }
                while (state != MinerState.Stopped);
                Assert.Equal(0, PersistentConfig<ServiceData>.Data.ActiveMinerStore.GetByMinerId(miner.ID).PID);
                client.Close();
            }
            finally
            {
                server.Stop();
            }
        }
    }
}
