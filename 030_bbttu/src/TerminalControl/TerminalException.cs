/*
 * An exception that code in this assembly can raise with a message; the other two constructors are
 * reachable only from subclasses.
 */
using System;
using System.Runtime.Serialization;

namespace TerminalControl
{
    [Serializable]
    internal class TerminalException : Exception
    {
        protected TerminalException()
        {
        }

        internal TerminalException(string message) : base(message)
        {
        }

        /// <summary>
        /// Restores the exception from serialized data when it is deserialized.
        /// </summary>
        protected TerminalException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
