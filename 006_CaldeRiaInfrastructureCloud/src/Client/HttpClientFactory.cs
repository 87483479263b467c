using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;

namespace CaldeRia.Infrastructure.Cloud.Client
{
    public static class HttpClientFactory
    {
        /// <summary>
        /// Every client sends Accept: application/json; a null header value leaves Authorization
        /// unset.
        /// </summary>
        public static HttpClient CreateForJson(AuthenticationHeaderValue authHeaderValue)
        {
            return new HttpClient
            {
                DefaultRequestHeaders =
            {
                Authorization = authHeaderValue,
                Accept = { new MediaTypeWithQualityHeaderValue("application/json") }
            }

            };
        }

        /// <summary>
        /// An empty user sends no Authorization header. Otherwise Basic auth encodes
        /// "user:password" as ISO-8859-1 and Base64.
        /// </summary>
        public static HttpClient CreateForJson(string user, string password)
        {
            AuthenticationHeaderValue authHeader = null;

            if (!String.IsNullOrEmpty(user))
            {
                var userInfoBytes = Convert.ToBase64String(Encoding.GetEncoding("ISO-8859-1")
                                        .GetBytes(user + ":" + password));

                authHeader = new AuthenticationHeaderValue("Basic", userInfoBytes);
            }

            return CreateForJson(authHeader);

        }

        /// <summary>
        /// An empty or null bearer gives a client with no Authorization header.
        /// </summary>
        public static HttpClient CreateForJson(string bearer)
        {

            AuthenticationHeaderValue authHeader = null;
            if (!string.IsNullOrEmpty(bearer))
            {
                authHeader = new AuthenticationHeaderValue("Bearer", bearer);
            }

            return CreateForJson(authHeader);
        }

    }
}
