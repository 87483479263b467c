using System.Threading;
using System.Threading.Tasks;

namespace BriraRex.IntelliCom.Channel
{
    /// <summary>
    /// A connected byte stream (TCP or WebSocket) under a channel.
    /// </summary>
    public interface ITransport
    {
        void Close();

        Task SendAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken);

        Task SendAsync(byte[] buffer, CancellationToken cancellationToken);

        /// <summary>
        /// Returns 0 when the remote side has closed.
        /// </summary>
        Task<int> ReadAsync(byte[] buffer, int offset, int count);
    }
}
