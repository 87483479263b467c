using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using BriraRex.IntelliCom.Channel;
using Xunit;

namespace CaldeRia.Tests
{
    /// <summary> A free port on this machine for a server a test starts, a link to it, and the project's folder. </summary>
    public static class TestPorts
    {
        /// <summary> The project's root folder, which holds the solution and stubs/. </summary>
        public static string Root()
        {
            var dir = new DirectoryInfo(AppContext.BaseDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "CaldeRia.sln")))
                dir = dir.Parent;
            return dir.FullName;
        }

        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// Starts a server on a free port, on another one when an outgoing connection took the
        /// first in the meantime.
        /// </summary>
        public static int Listen(Action<int> start)
        {
            for (int attempt = 1; ; attempt++)
            {
                int port = FreePort();
                try
                {
                    start(port);
                    return port;
                }
                catch (SocketException) when (attempt < 5)
                {
                }
            }
        }

        /// <summary> A link to the server on this port, made again until the server listens. </summary>
        public static async Task<ITransport> Transport(int port)
        {
            var deadline = DateTime.UtcNow.AddSeconds(30);
            ITransport transport;
            while ((transport = await new TcpFactory(IPAddress.Loopback, port).Connect()) == null)
            {
                Assert.True(DateTime.UtcNow < deadline, "nothing listens on port " + port);
                await Task.Delay(100);
            }
            return transport;
        }
    }
}
