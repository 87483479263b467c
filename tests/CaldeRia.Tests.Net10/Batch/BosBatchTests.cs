using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using Braiins.Bos.V1;
using BriraRex.IntelliCom.Channel;
using BriraRex.IntelliCom.Messaging;
using BriraRex.IntelliCom.Serialize;
using CaldeRia.Infrastructure.Components.Asic;
using CaldeRia.Infrastructure.Contracts;
using CaldeRia.Infrastructure.Contracts.ASIC.AsicTuning;
using CaldeRia.Infrastructure.Contracts.Commands.Batch;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.Settings;
using CaldeRia.Infrastructure.Contracts.System;
using CaldeRia.Infrastructure.Dtos;
using CaldeRia.Infrastructure.Engines.Common;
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
    /// Batch commands on Braiins OS miners, run by the agent over the miners' gRPC API against stubs/BraiinsBos
    /// (port 50051 on 127.0.0.21 and 127.0.0.22; web login root/root, which the agent's settings give by default).
    /// </summary>
    [Collection("Agent core")]
    public class BosBatchTests
    {
        private static ExternalMiner Miner(int id, string host)
        {
            return new ExternalMiner { ID = id, Hostname = host + ":4028", AsicHardware = AsicHardwareType.BraiinsOsPlus };
        }

        [Fact]
        public async Task ManagerSendsABosTargetPowerToTwoMinersOfTheAgentAndAWrongPasswordFailsOnlyItsMiner()
        {
            using var right = new BosServer("127.0.0.21", 50051, "root", "root");
            using var wrong = new BosServer("127.0.0.22", 50051, "root", "other");
            right.Start();
            wrong.Start();

            AMSConfig.ServicePassword = "secret";
            ProtoBufferSerializer.SetRuntimeTypeModel(ProtoBufInit.GetTypeModel());
            CoreContext.Instance.PrepareServiceMode(new ShutdownToken(), new LinuxPlatform());
            var server = new ServiceChannelHandler();
            int port = Listen(p => server.Start(IPAddress.Loopback, p));

            var settings = new MinerSettings();
            settings.ExternalMinerList.Add(Miner(1000000061, "127.0.0.21"));
            settings.ExternalMinerList.Add(Miner(1000000062, "127.0.0.22"));
            var results = new BlockingCollection<BatchResult>();
            var client = new ChannelHandler(ChannelHelper.GetNextChannelId(), "agent", new MessageSerializer(), new ChannelTimeouts());
            client.OnEvent += (sender, args) =>
            {
                if (args.Message.Header.Name == MinerCallbackEvents.ReportBatchResult)
                    results.Add(args.Message.GetContent<ReportBatchResultDto>().BatchResult);
            };
            try
            {
                _ = client.TransportConnected(await Transport(port));
                await client.CommandReplyAsync<ServiceStatus>(Message.CreateCommand(MinerCommands.ConnectService, new Authentication { Password = "secret" }));
                await client.CommandAsync(Message.CreateCommand(MinerCommands.UpdateSettings, settings));
                var command = new BatchAsicTuningCommand { BosTuning = new BosTuning { TargetPower = 2200 }, RequestId = "bos-1", MinerList = new List<int> { 1000000061, 1000000062 } };
                await client.CommandAsync(Message.CreateCommand(MinerCommands.BatchMinerCommand, command));

                Assert.True(results.TryTake(out BatchResult result, TimeSpan.FromSeconds(30)), "no batch result");
                Assert.Equal("bos-1", result.RequestId);
                Assert.Equal(new[] { ResultCode.Success, ResultCode.AuthFailure }, result.ResultList.ConvertAll(r => r.ResultCode));
                Assert.Equal(1000000062, result.ResultList[1].MinerId);
                Assert.Equal(2200UL, right.PowerTarget);
                Assert.Equal(wrong.DefaultPowerTarget, wrong.PowerTarget);
                client.Close();
            }
            finally
            {
                CoreContext.Instance.Shutdown();
                server.Stop();
            }
        }

        [Fact]
        public void DecrementBelowTheLeastPausesOnlyWithFallbackAndLedGoesOverTheApi()
        {
            using var bos = new BosServer("127.0.0.21", 50051, "root", "root");
            bos.Start();
            CoreContext.Instance.PrepareServiceMode(new ShutdownToken(), new LinuxPlatform());
            try
            {
                var executor = new AsicBatchExecutor(ObjectContainer.Get<IEngineContext>());
                var miners = new List<MinerBase> { Miner(71, "127.0.0.21") };
                BatchResult refused = executor.Run(new BatchAsicTuningCommand { BosTuning = new BosTuning { UseDecrementPower = true, DecrementPower = 2800 } }, miners);
                bool pausedBefore = bos.IsPaused;
                BatchResult paused = executor.Run(new BatchAsicTuningCommand { BosTuning = new BosTuning { UseDecrementPower = true, DecrementPower = 2800, FallbackToPause = true } }, miners);
                BatchResult led = executor.Run(new BatchAmfPropertyCommand { PropertyType = AntminerWebPropertyType.LedFlash, Value = true }, miners);

                Assert.Equal(ResultCode.ExecutionFailure, refused.ResultList[0].ResultCode);
                Assert.False(pausedBefore);
                Assert.Equal(ResultCode.Success, paused.ResultList[0].ResultCode);
                Assert.True(bos.IsPaused);
                Assert.Equal(bos.DefaultPowerTarget, bos.PowerTarget);
                Assert.Equal(ResultCode.Success, led.ResultList[0].ResultCode);
                Assert.True(bos.IsLocating);
            }
            finally
            {
                CoreContext.Instance.Shutdown();
            }
        }
    }
}
