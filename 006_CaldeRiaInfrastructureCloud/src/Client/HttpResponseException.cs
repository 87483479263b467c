using System;
using System.Net;

namespace CaldeRia.Infrastructure.Cloud.Client
{
    /// <summary>
    /// Carries the HTTP status so callers can branch on it, for example 401 to Unauthorized.
    /// </summary>
    public class HttpResponseException : Exception
    {
        private readonly HttpStatusCode _status;

        public HttpResponseException(HttpStatusCode status, string message) : base(message)
        {
            _status = status;
        }

        public HttpStatusCode Status => _status;
    }
}
