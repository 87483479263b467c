/*
 * Exception for protocol errors, carrying only a caller-supplied message.
 */
using System;

namespace BriraRex.IntelliCom.Exceptions
{
    public class ProtocolException : Exception
    {
        public ProtocolException(string message) : base(message) { }
    }
}
