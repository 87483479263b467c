/*
 * Wraps a CommunicationResult as an exception and builds Message from that result's status code
 * and, when it has one, its description.
 */
using BriraRex.IntelliCom.Converter;
using BriraRex.IntelliCom.Messaging;
using System;
using System.Text;

namespace BriraRex.IntelliCom.Exceptions
{
    public class CommunicationException : Exception
    {
        public CommunicationException(CommunicationResult result)
        {
            CommunicationResult = result;
        }

        public CommunicationResult CommunicationResult { get; private set; }

        public override string Message
        {
            get
            {
                #region String Directives
                // If CommunicationResult is null, the ?. chain yields null, which interpolates as
                // empty, so only the status label is printed.
                var sb = new StringBuilder($"Communication Result Status Type: {CommunicationResult?.StatusCode.ToLongString()}");

                if (CommunicationResult?.Description != null)
                {
                    sb.Append($"\r\nDescription: {CommunicationResult.Description}");
                }
                #endregion

                return sb.ToString();
            }
        }
    }
}
