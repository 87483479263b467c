using System;
using Grpc.Core;

namespace CaldeRia.ResourceAccess.Bos
{
    /// <summary>
    /// An insecure gRPC channel to one miner, shut down when disposed.
    /// </summary>
    public class MinerChannel : IDisposable
    {
        private readonly Channel channel;

        public MinerChannel(string ip, int port)
        {
            channel = new Channel(ip, port, ChannelCredentials.Insecure);
        }

        public Channel GetChannel()
        {
            return channel;
        }

        public void Dispose()
        {
            channel.ShutdownAsync().Wait();
        }
    }
}
