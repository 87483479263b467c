// Local stand-in for the cloud proxy that a paired agent connects to: it pairs the agent (profile.dat), accepts its WebSocket at /ws/miner checking the bearer token and tenant id, sends it commands and prints the replies.
using System;
using System.Net;
using System.Threading.Tasks;
using BriraRex.IntelliCom.Channel;
using BriraRex.IntelliCom.Messaging;
using CaldeRia.Infrastructure.Cloud.AgentConfig;

namespace WebSocketPeer
{
    internal static class Program
    {
        private const string Usage = "WebSocketPeer profile <agent folder> <cloud id> <token>\n" +
                                     "WebSocketPeer serve <port> <cloud id> <token> [command ...]";

        private static async Task<int> Main(string[] args)
        {
            if (args.Length >= 4 && args[0] == "profile")
            {
                ProfileConfig.Init(args[1]);
                ProfileConfig.Data.CloudId = args[2];
                ProfileConfig.Data.PlainCloudToken = args[3];
                return ProfileConfig.Save() ? 0 : 1;
            }
            if (args.Length >= 4 && args[0] == "serve")
            {
                return await Serve(Convert.ToInt32(args[1]), args[2], args[3], args[4..]);
            }
            Console.Error.WriteLine(Usage);
            return 2;
        }

        /// <summary>
        /// Serves one agent connection: refuses (401) any with another token or tenant, runs the
        /// commands on the first one accepted, then closes it.
        /// </summary>
        private static async Task<int> Serve(int port, string cloudId, string token, string[] commands)
        {
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Console.WriteLine("listening on 127.0.0.1:" + port);
            while (true)
            {
                var context = await listener.GetContextAsync();
                var request = context.Request;
                if (!request.IsWebSocketRequest || request.Url.AbsolutePath.TrimEnd('/') != "/ws/miner")
                {
                    context.Response.StatusCode = 404;
                    context.Response.Close();
                    continue;
                }
                if (request.Headers["Authorization"] != "Bearer " + token || request.Headers["TenantId"] != cloudId)
                {
                    Console.WriteLine("refused " + request.RemoteEndPoint + ": token or tenant id does not match");
                    context.Response.StatusCode = 401;
                    context.Response.Close();
                    continue;
                }

                var webSocket = (await context.AcceptWebSocketAsync(null)).WebSocket;
                Console.WriteLine("agent connected from " + request.RemoteEndPoint);
                var channel = new ChannelHandler(ChannelHelper.GetNextChannelId(), request.RemoteEndPoint.ToString(), new MessageSerializer(), new ChannelTimeouts());
                var reading = channel.TransportConnected(new WebsocketTransport(webSocket));
                foreach (var command in commands)
                {
                    var reply = await channel.CommandAsync(Message.CreateCommand(command));
                    Console.WriteLine(reply.Header + ", " + (reply.Data?.Length ?? 0) + " bytes");
                }
                channel.Close();
                await reading;
                listener.Stop();
                return 0;
            }
        }
    }
}
