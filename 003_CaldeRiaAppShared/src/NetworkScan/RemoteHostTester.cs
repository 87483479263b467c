using System;
using System.Net;
using System.Threading.Tasks;
using BriraRex.IntelliCom.Channel;
using BriraRex.IntelliCom.Messaging;
using BriraRex.IntelliCom.Serialize;
using CaldeRia.Infrastructure.Components.NetworkScan;
using CaldeRia.Infrastructure.Contracts.System;
using CaldeRia.Infrastructure.Entities;
using GARVARO.Infrastructure;
using GARVARO.Infrastructure.Utils;
using static CaldeRia.Infrastructure.Constants.IntelliComMinerConstants;

namespace CaldeRia.App.Shared.NetworkScan
{
    /// <summary>
    /// Tests whether a host's service answers at "address:port": connects over TCP and sends
    /// ConnectService with the given password, as the miner service facade does; the reply gives
    /// the state (AuthFailed without its password) and version. Null when nothing answers as a
    /// service within the timeout. Every protocol version is served by the same channel here.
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
                return await channel.CommandReplyAsync<ServiceStatus>(Message.CreateCommand(MinerCommands.ConnectService, new Authentication { Password = password ?? string.Empty }), operationTimeout).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                Logger.LogInfo("No service answers at " + hostname + ": " + ex.Message);
                return null;
            }
            finally
            {
                channel.Close();
            }
        }
    }
}
