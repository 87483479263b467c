using System;
using System.Net;
using System.Threading.Tasks;
using BriraRex.IntelliCom.Channel;
using BriraRex.IntelliCom.Messaging;
using CaldeRia.Infrastructure.Components.NetworkScan;
using CaldeRia.Infrastructure.Contracts.System;
using CaldeRia.Infrastructure.Entities;
using GARVARO.Infrastructure;
using GARVARO.Infrastructure.Utils;
using static CaldeRia.Infrastructure.Constants.IntelliComMinerConstants;

namespace CaldeRia.Service.Components
{
    /// <summary>
    /// Tests whether an agent answers at "address:port": connects over TCP and sends
    /// ConnectService with the given password; the agent's reply gives its state (AuthFailed
    /// without its password) and version. Null when nothing answers as an agent within the
    /// timeout. Every protocol version is served by the same protobuf server here.
    /// </summary>
    public class RemoteHostTester : IRemoteHostTester
    {
        public ServiceStatus TestHost(string hostname, string password, ProtocolVersion protocolVersion, int operationTimeout)
        {
            return TestHostAsync(hostname, password, protocolVersion, operationTimeout).GetAwaiter().GetResult();
        }

        public async Task<ServiceStatus> TestHostAsync(string hostname, string password, ProtocolVersion protocolVersion, int operationTimeout)
        {
            var channel = new ChannelHandler(ChannelHelper.GetNextChannelId(), hostname, new MessageSerializer(), new ChannelTimeouts());
            try
            {
                var connect = new TcpFactory(IPAddress.Parse(NetHelper.RemovePortPart(hostname)), NetHelper.GetPortPart(hostname)).Connect();
                if (await Task.WhenAny(connect, Task.Delay(operationTimeout)).ConfigureAwait(false) != connect)
                {
                    // A connection made after the timeout is closed at once.
                    _ = connect.ContinueWith(late => late.Result?.Close(), TaskContinuationOptions.OnlyOnRanToCompletion);
                    return null;
                }
                if (connect.Result == null)
                {
                    return null;
                }

                _ = channel.TransportConnected(connect.Result);
                return await channel.CommandReplyAsync<ServiceStatus>(Message.CreateCommand(MinerCommands.ConnectService, new Authentication { Password = password }), operationTimeout).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                Logger.LogInfo("No agent answers at " + hostname + ": " + ex.Message);
                return null;
            }
            finally
            {
                channel.Close();
            }
        }
    }
}
