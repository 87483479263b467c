using System.Threading.Tasks;
using BriraRex.IntelliCom.Messaging;

namespace BriraRex.IntelliCom.Channel
{
    /// <summary>
    /// A connection to a remote machine that commands, replies and events are sent on.
    /// </summary>
    public interface IChannel
    {
        int Id { get; }

        object Context { get; set; }

        string RemoteEndPoint { get; }

        Task SendMessageAsync(Message message);

        Task<StatusCode> TrySendMessageAsync(Message message);

        Task<Message> CommandAsync(Message message, int timeoutMs = 0);

        Task<T> CommandReplyAsync<T>(Message message, int timeoutMs = 0) where T : class;

        void Close();
    }
}
