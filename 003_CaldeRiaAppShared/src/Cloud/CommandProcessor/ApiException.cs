using System;

namespace CaldeRia.App.Shared.Cloud.CommandProcessor
{
    /// <summary>
    /// A web command refused with a reason for the caller; the processor hands it on instead of
    /// logging it.
    /// </summary>
    public class ApiException : Exception
    {
        public ApiException(string message) : base(message)
        {
        }
    }
}
