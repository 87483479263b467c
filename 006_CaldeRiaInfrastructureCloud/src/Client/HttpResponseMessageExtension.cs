using System;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace CaldeRia.Infrastructure.Cloud.Client
{
    public static class HttpResponseMessageExtension
    {
        /// <summary>
        /// Returns default(T) for an empty body; a non-success status throws before any parsing.
        /// </summary>
        public static async Task<T> ReadBodyJson<T>(this HttpResponseMessage response )
        {
            var body0 = await response.ReadBody();
            if (!String.IsNullOrEmpty(body0))
            {
                return JsonConvert.DeserializeObject<T>(body0);
            }

            return default(T);
        }

        public static async Task<string> ReadBody(this HttpResponseMessage response)
        {
            // Throws HttpRequestException on a non-success status, so the body is read only from
            // successful responses.
            response.EnsureSuccessStatusCode();
            return await response.Content.ReadAsStringAsync();
        }
    }
}
