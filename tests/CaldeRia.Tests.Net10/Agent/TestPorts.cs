using System.Net;
using System.Net.Sockets;

namespace CaldeRia.Tests
{
    /// <summary> A free port on this machine for a server a test starts. </summary>
    public static class TestPorts
    {
        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}
