using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using GARVARO.Infrastructure;

namespace CaldeRia.App.Shared.ClientServer.Server
{
    /// <summary>
    /// Listens, while started, for the address a miner broadcasts when its IP report button is
    /// pressed, and logs each report with the address it came from.
    /// </summary>
    public sealed class AntminerIpReporter
    {
        /// <summary> The UDP port miners broadcast their IP report to. </summary>
        public const int Port = 14235;

        private readonly object sync = new object();
        private UdpClient listener;

        public void Start()
        {
            lock (sync)
            {
                if (listener != null)
                {
                    return;
                }
                listener = new UdpClient(new IPEndPoint(IPAddress.Any, Port));
                Receive(listener).FireAndForget(nameof(AntminerIpReporter));
            }
        }

        public void Stop()
        {
            lock (sync)
            {
                listener?.Close();
                listener = null;
            }
        }

        private static async Task Receive(UdpClient client)
        {
            try
            {
                while (true)
                {
                    var received = await client.ReceiveAsync().ConfigureAwait(false);
                    Logger.LogMessage("IP report from " + received.RemoteEndPoint.Address + ": " + Encoding.ASCII.GetString(received.Buffer).Trim());
                }
            }
            catch (Exception ex) when (ex is ObjectDisposedException || ex is SocketException)
            {
                // Stopped.
            }
        }
    }
}
