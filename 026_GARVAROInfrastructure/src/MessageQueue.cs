using System.Collections.Concurrent;
using System.Threading;

namespace GARVARO.Infrastructure
{
    /// <summary> A queue whose reader waits for the next item until the program shuts down. </summary>
    public class MessageQueue<T>
    {
        private readonly BlockingCollection<T> _items = new BlockingCollection<T>();
        private readonly IShutdownToken _shutdownToken;

        public MessageQueue(IShutdownToken shutdownToken)
        {
            _shutdownToken = shutdownToken;
        }

        public void Enqueue(T item)
        {
            _items.Add(item);
        }

        /// <summary> The next item, or default once shutdown has begun. </summary>
        public T BlockingDequeue()
        {
            while (_shutdownToken == null || !_shutdownToken.IsShuttingDown)
            {
                if (_items.TryTake(out T item, 1000)) return item;
            }
            return default(T);
        }
    }
}
