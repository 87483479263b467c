using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;
using BriraRex.IntelliCom.Messaging;
using GARVARO.Infrastructure;

namespace BriraRex.IntelliCom.Infrastructure
{
    /// <summary>
    /// Hands received frames to their channel's handler on the thread pool. Commands and events of
    /// one channel are handled in the order they arrived; replies are handled at once, so that a
    /// handler waiting for a reply on its own channel does not block it.
    /// </summary>
    public class MessageDispatcher
    {
        private readonly ConcurrentDictionary<int, Task> channelQueues = new ConcurrentDictionary<int, Task>();

        /// <summary>
        /// The frame is read before this returns, because the caller reuses the buffer.
        /// </summary>
        public void Enqueue2(int channelId, MessageSerializer serializer, Action<Message> handler, byte[] frame, int contentLen, int headerLen)
        {
            Message message = serializer.DeserializeMessage(frame, contentLen, headerLen);

            if (message.Header.MessageType == MessageType.Reply)
            {
                Task.Run(() => Handle(channelId, handler, message));
                return;
            }

            channelQueues.AddOrUpdate(channelId,
                id => Task.Run(() => Handle(id, handler, message)),
                (id, last) => last.ContinueWith(t => Handle(id, handler, message), TaskScheduler.Default));
        }

        private static void Handle(int channelId, Action<Message> handler, Message message)
        {
            try
            {
                handler(message);
            }
            catch (Exception ex)
            {
                Logger.LogException(ex, true, string.Format("MessageDispatcher: channel {0}, message {1}", channelId, message.Header));
            }
        }
    }
}
