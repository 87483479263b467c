namespace BriraRex.IntelliCom
{
    /// <summary>
    /// Holds statistical information about sent and received messages.
    /// </summary>
    public class Counters
    {
        /// <summary>
        /// Creates a new instance.
        /// </summary>
        public Counters()
        {
            // Reset creates both counter sets, so Sent and Received are never null once
            // constructed.
            this.Reset();
        }

        /// <summary>
        /// Counter statistics for sent messages.
        /// </summary>
        public MessageCounters Sent { get; private set; }

        /// <summary>
        /// Counter statistics for received messages.
        /// </summary>
        public MessageCounters Received { get; private set; }

        /// <summary>
        /// Numbers of connections established.
        /// Client only.
        /// </summary>
        public int ConnectCount { get; set; }

        /// <summary>
        /// Numbers of times the connection has been lost (timeouts).
        /// Client only.
        /// </summary>
        public int DisconnectCount { get; set; }

        /// <summary>
        /// Resets the sent and received message counters to 0.
        /// </summary>
        public void Reset()
        {
            // Reset swaps in new objects instead of zeroing the old ones, so anyone holding an
            // earlier Sent or Received reference keeps the old totals and sees no later counts.
            // ConnectCount and DisconnectCount are left unchanged.
            this.Sent = new MessageCounters();
            this.Received = new MessageCounters();
        }

        /// <summary>
        /// Holds a individual set of counters for messages sent or received
        /// </summary>
        public class MessageCounters
        {
            /// <summary>
            /// Total number of messages of type Event.
            /// </summary>
            public int EventCount { get; set; }

            /// <summary>
            /// Total number of messages of type Command.
            /// </summary>
            public int CommandCount { get; set; }

            /// <summary>
            /// Total number of messages of type Reply.
            /// </summary>
            public int ReplyCount { get; set; }
        }
    }
}
