using System;
using System.IO;
using System.Net.Sockets;
using System.Text;
using CaldeRia.Infrastructure.Components.ApiSocket;
using CaldeRia.Infrastructure.Contracts.Miner;

namespace CaldeRia.Infrastructure.Components.ConnectionAbstraction.TcpApi
{
    /// <summary>
    /// Sends an API command straight to the miner over TCP (cgminer-style API: the command is
    /// written, the reply is read until the miner closes the connection, or only once, or up to the
    /// first newline). A connection that cannot be made in time throws.
    /// </summary>
    public class CgApiClientDefault : ICgApiClient
    {
        public void Send(MinerBase miner, string hostname, int port, string data, int timeoutSeconds, bool readOnce, bool readUntilNewline,
            ref SocketConnectionResult connectionResult)
        {
            int timeoutMs = Math.Max(1, timeoutSeconds) * 1000;

            using (TcpClient client = new TcpClient())
            {
                var connect = client.ConnectAsync(hostname, port);
                if (!connect.Wait(timeoutMs) || !client.Connected)
                {
                    throw new TimeoutException("Connection to " + hostname + ":" + port + " timed out");
                }

                connectionResult.ConnectionSuccessful = true;
                client.ReceiveTimeout = timeoutMs;
                client.SendTimeout = timeoutMs;

                NetworkStream stream = client.GetStream();
                byte[] request = Encoding.ASCII.GetBytes(data ?? string.Empty);
                stream.Write(request, 0, request.Length);
                stream.Flush();

                using (MemoryStream response = new MemoryStream())
                {
                    byte[] buffer = new byte[8192];
                    try
                    {
                        int read;
                        while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            response.Write(buffer, 0, read);
                            if (readOnce || (readUntilNewline && Array.IndexOf(buffer, (byte)'\n', 0, read) >= 0))
                                break;
                        }
                    }
                    finally
                    {
                        // What arrived before a read timeout is kept.
                        connectionResult.Data = Encoding.ASCII.GetString(response.ToArray());
                    }
                }
            }
        }
    }
}
