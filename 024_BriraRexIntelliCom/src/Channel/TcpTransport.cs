/*
 * Adapts a connected TcpClient to ITransport by reading and writing its network stream. On send, a
 * closed or disconnected client becomes a ServiceUnavailable CommunicationException.
 */
using System;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using BriraRex.IntelliCom.Messaging;
using BriraRex.IntelliCom.Exceptions;
using GARVARO.Infrastructure;

namespace BriraRex.IntelliCom.Channel
{
    public class TcpTransport : ITransport
    {
        private readonly TcpClient client;

        public TcpTransport(TcpClient client)
        {
            this.client = client;
        }

        public void Close()
        {
            client.Close();
        }

        public Task SendAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken)
        {
            try
            {
                // The try covers only getting the stream and starting the write. GetStream throws
                // synchronously when the client is disposed or not connected, and the catches
                // below map that to ServiceUnavailable. A failure inside the returned task reaches
                // the awaiting caller unchanged.
                return client.GetStream().WriteAsync(buffer, offset, count, cancellationToken);
            } catch (ObjectDisposedException ex)
            {
                Logger.LogException(ex, false, "SendAsync ObjectDisposedException", false);
                throw new CommunicationException(new CommunicationResult(StatusCode.ServiceUnavailable));
            } catch (InvalidOperationException ex)
            {
                Logger.LogException(ex, false, "SendAsync InvalidOperationException", false);
                throw new CommunicationException(new CommunicationResult(StatusCode.ServiceUnavailable));
            } catch (Exception ex)
            {
                Logger.LogException(ex, false, "SendAsync Exception");
                throw;
            }
        }

        public Task<int> ReadAsync(byte[] buffer, int offset, int count)
        {
            // No cancellation token is passed; a result of 0 means the remote side closed the
            // connection.
            return client.GetStream().ReadAsync(buffer, offset, count);
        }

        public Task SendAsync(byte[] buffer, CancellationToken cancellationToken)
        {
            return SendAsync(buffer, 0, buffer.Length, cancellationToken);
        }

        public string GetRemoteEndpoint()
        {
            try
            {
                // RemoteEndPoint will throws exception if not connected
                return client.Client.RemoteEndPoint.ToString();
            } catch
            {
            }
            // An empty string stands for an unknown endpoint, for example after the client is
            // closed.
            return string.Empty;
        }
    }
}
