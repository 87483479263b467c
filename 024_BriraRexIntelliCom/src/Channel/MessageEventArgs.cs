/*
 * Event data pairing a Message with an IChannel; both are set once in the constructor and exposed
 * read-only, and either may be null because the constructor does not check them.
 */
using System;
using BriraRex.IntelliCom.Messaging;

namespace BriraRex.IntelliCom.Channel
{
    public class MessageEventArgs : EventArgs
    {
        private readonly IChannel channel;
        private readonly Message message;

        public MessageEventArgs(IChannel channel, Message message)
        {
            this.message = message;
            this.channel = channel;
        }

        public IChannel Channel {
            get {
                return channel;
            }
        }

        public Message Message {
            get {
                return message;
            }
        }
    }
}
