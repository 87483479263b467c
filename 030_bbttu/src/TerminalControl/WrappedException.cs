/*
 * Wraps another exception in an internal type that carries the original as InnerException.
 */
using System;

namespace TerminalControl
{
    internal class WrappedException : Exception
    {
        /// <summary>
        /// Copies the inner exception's message, so a null inner throws NullReferenceException
        /// here.
        /// </summary>
        public WrappedException(Exception inner) : this(inner.Message, inner)
        {
        }

        public WrappedException(string message, Exception inner) : base(message, inner)
        {
        }
    }
}
