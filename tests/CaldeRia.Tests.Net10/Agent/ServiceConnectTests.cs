using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using BriraRex.IntelliCom.Channel;
using BriraRex.IntelliCom.Messaging;
using BriraRex.IntelliCom.Serialize;
using CaldeRia.Infrastructure.Contracts.Settings;
using CaldeRia.Infrastructure.Contracts.Status.System;
using CaldeRia.Infrastructure.Contracts.System;
using CaldeRia.Infrastructure.ProtoBuffer;
using CaldeRia.Service.Components;
using CaldeRia.Service.Core.Components;
using CaldeRia.Service.Platform.Linux;
using GARVARO.Infrastructure;
using Xunit;
using static CaldeRia.Infrastructure.Constants.IntelliComMinerConstants;
using static CaldeRia.Tests.TestPorts;

namespace CaldeRia.Tests.Agent
{
    [Collection("Agent core")]
    public class ServiceConnectTests
    {
        [Fact]
        public async Task ManagerIsServedOnlyAfterConnectingWithTheServicePassword()
        {
            AMSConfig.ServicePassword = "secret";
            ProtoBufferSerializer.SetRuntimeTypeModel(ProtoBufInit.GetTypeModel());
            CoreContext.Instance.PrepareServiceMode(new ShutdownToken(), new LinuxPlatform());
            var server = new ServiceChannelHandler();
            int port = Listen(p => server.Start(IPAddress.Loopback, p));
            try
            {
                var serializer = new MessageSerializer();
                var client = new ChannelHandler(ChannelHelper.GetNextChannelId(), "agent", serializer, new ChannelTimeouts());
                _ = client.TransportConnected(await Transport(port));

                var refused = await client.CommandReplyAsync<ServiceStatus>(Message.CreateCommand(MinerCommands.ConnectService, new Authentication { Password = "wrong" }));
                Assert.Equal(ServiceState.AuthFailed, refused.State);
                var denied = await client.CommandAsync(Message.CreateCommand(ServiceCommands.GetSystemStatus));
                Assert.Equal(StatusCode.Unauthorized, denied.Header.Result.StatusCode);

                var accepted = await client.CommandReplyAsync<ServiceStatus>(Message.CreateCommand(MinerCommands.ConnectService, new Authentication { Password = "secret" }));
                Assert.Equal(ServiceState.WaitingSettings, accepted.State);
                var status = await client.CommandReplyAsync<SystemStatus>(Message.CreateCommand(ServiceCommands.GetSystemStatus));
                Assert.True(status.IsLinux);
                Assert.Equal(System.Environment.MachineName, status.MachineName);

                var pushed = await client.CommandAsync(Message.CreateCommand(MinerCommands.UpdateSettings, new MinerSettings()));
                Assert.True(pushed.Header.IsStatusOk());
                var running = await client.CommandReplyAsync<ServiceStatus>(Message.CreateCommand(MinerCommands.ConnectService, new Authentication { Password = "secret" }));
                Assert.Equal(ServiceState.Running, running.State);
                client.Close();
            }
            finally
            {
                server.Stop();
            }
        }
    }
}
