/*
 * Opens TCP connections to one fixed IP endpoint and wraps each connected TcpClient in a
 * TcpTransport; a socket failure is logged and reported as a null transport rather than an
 * exception.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using GARVARO.Infrastructure;

namespace BriraRex.IntelliCom.Channel
{
    public class TcpFactory : ITransportFactory
    {
        private IPEndPoint endpoint;

        public TcpFactory(IPEndPoint endpoint)
        {
            this.endpoint = endpoint;
        }

        public TcpFactory(IPAddress address, int port)
            : this(new IPEndPoint(address, port))
        {
        }

        /// <summary>
        ///     IPAddress or Domain Name
        /// </summary>
        public string EndpointAddress {
            get {
                // Returns the address in numeric form, since the endpoint holds an IPAddress
                // rather than a host name.
                return endpoint.Address.ToString();
            }
        }

        public string Endpoint {
            get {
                return EndpointAddress + ":" + endpoint.Port.ToString();
            }
        }
        public async Task<ITransport> Connect()
        {
            TcpClient client = null;
            try
            {
                client = new TcpClient();
                client.ReceiveTimeout = 120000; // 2 min
                client.SendTimeout = 120000; // 2 min

                await client.ConnectAsync(endpoint.Address, endpoint.Port).ConfigureAwait(false);
                return new TcpTransport(client);
            }
            catch (SocketException ex)
            {
                // The half-built client is disposed so its socket is not left open; the method
                // then falls through to return null.
                Logger.LogWarning("Failed to connect to " + Endpoint + ", error: " + ex.SocketErrorCode.ToString());
                if (client != null)
                {
                    ((IDisposable)client).Dispose();
                }
            }
            return null;
        }
    }
}
