/*
 * Adapts a WebSocket to ITransport, sending every buffer as one complete binary message. Sends and
 * the closing handshake are serialised by a single-slot semaphore, because a WebSocket allows only
 * one outstanding send at a time.
 */
using System;
using System.Net.WebSockets;
using System.Threading;
using System.Threading.Tasks;
using BriraRex.IntelliCom.Messaging;

namespace BriraRex.IntelliCom.Channel
{
    public class WebsocketTransport : ITransport
    {
        private readonly WebSocket webSocket;
        private readonly SemaphoreSlim sendLock = new SemaphoreSlim(1, 1);

        public WebsocketTransport(WebSocket webSocket)
        {
            this.webSocket = webSocket;
        }

        public void Close()
        {
            // Blocks synchronously until any in-flight send finishes, then sends the close frame;
            // errors are swallowed since Abort below tears the socket down either way.
            sendLock.Wait();
            try
            {
                webSocket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "client disconnect", CancellationToken.None)
                    .ConfigureAwait(false).GetAwaiter().GetResult();
            } catch (Exception)
            {
            } finally
            {
                sendLock.Release();
            }
            webSocket.Abort();
        }

        public async Task<int> ReadAsync(byte[] buffer, int offset, int count)
        {
            var result = await webSocket.ReceiveAsync(new ArraySegment<byte>(buffer, offset, count), CancellationToken.None)
                .ConfigureAwait(false);
            // A close frame is reported as 0 bytes, the same signal a stream gives at its end;
            // EndOfMessage is not examined, so one message can arrive over several reads.
            if (result == null || result.CloseStatus.HasValue || result.MessageType == WebSocketMessageType.Close)
            {
                return 0; // finish
            }
            return result.Count;
        }

        public async Task SendAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken)
        {
            await sendLock.WaitAsync(cancellationToken).ConfigureAwait(false);
            try
            {
                await webSocket.SendAsync(new ArraySegment<byte>(buffer, offset, count), WebSocketMessageType.Binary, true,
                    cancellationToken).ConfigureAwait(false);
            } finally
            {
                sendLock.Release();
            }
        }

        public Task SendAsync(byte[] buffer, CancellationToken cancellationToken)
        {
            return SendAsync(buffer, 0, buffer.Length, cancellationToken);
        }
    }
}
