/*
 * Wraps calls to a remote HTTP API whose root URL is fixed at construction. It obtains tokens with
 * a username and password or a cloud id, reads token and host data, checks authorization and
 * deletes hosts. Each public method creates its own JSON client through HttpClientFactory and
 * disposes it when the call ends. The four token-creation methods share PostHostInfo, which throws
 * on any status other than OK, while the read methods catch every exception and return null.
 * Methods that rely on the stored bearer token need it passed to the constructor.
 */
namespace CaldeRia.Infrastructure.Cloud.Client
{
    using Auth;
    using Newtonsoft.Json;
    using Remote;
    using System;
    using System.Collections.Generic;
    using System.Net;
    using System.Net.Http;
    using System.Net.Http.Headers;
    using System.Text;
    using System.Threading.Tasks;

    public class RemoteHostHandler
    {
        /// <summary>
        /// Prefix for every request; paths such as "/login" are appended by plain string
        /// concatenation, with no separator added.
        /// </summary>
        private readonly string urlBase;

        /// <summary>
        /// Authorizes VerifyAuth, GetRemoteHosts and RemoveHosts; it stays null when the
        /// constructor gets only the URL.
        /// </summary>
        private readonly string bearerToken;

        public RemoteHostHandler(string apiBaseUrl, string token = null)
        {
            this.urlBase = apiBaseUrl;
            this.bearerToken = token;
        }

        /// <summary>
        /// Posts the host info to /login/remoteAgent using the username and password; a status
        /// other than OK surfaces as an HttpResponseException from PostHostInfo.
        /// </summary>
        public async Task<TokenModel> CreateRemoteAgentToken(string username, string password, RemoteHostInfoModel remoteHostInfo)
        {
            using (var httpClient = HttpClientFactory.CreateForJson(username, password))
            {
                return await this.PostHostInfo(httpClient, remoteHostInfo, this.urlBase + "/login/remoteAgent").ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Same request as the overload above, but the cloud id is sent as a Bearer authorization
        /// header instead of credentials.
        /// </summary>
        public async Task<TokenModel> CreateRemoteAgentToken(string cloudId, RemoteHostInfoModel remoteHostInfo)
        {
            using (var httpClient = HttpClientFactory.CreateForJson(new AuthenticationHeaderValue("Bearer", cloudId)))
            {
                return await this.PostHostInfo(httpClient, remoteHostInfo, this.urlBase + "/login/remoteAgent").ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Targets /login/remoteAsic; unlike the agent variants it awaits without
        /// ConfigureAwait(false), so the continuation resumes on the captured context.
        /// </summary>
        public async Task<TokenModel> CreateRemoteAsicToken(string username, string password, RemoteHostInfoModel remoteHostInfo)
        {
            using (var httpClient = HttpClientFactory.CreateForJson(username, password))
            {
                return await this.PostHostInfo(httpClient, remoteHostInfo, this.urlBase + "/login/remoteAsic");
            }
        }

        public async Task<TokenModel> CreateRemoteAsicToken(string cloudId, RemoteHostInfoModel remoteHostInfo)
        {
            using (var httpClient = HttpClientFactory.CreateForJson(new AuthenticationHeaderValue("Bearer", cloudId)))
            {
                return await this.PostHostInfo(httpClient, remoteHostInfo, this.urlBase + "/login/remoteAsic");
            }
        }

        /// <summary>
        /// Posts with no body; any exception from the request or from ReadBodyJson is caught and
        /// becomes null, so callers cannot tell a network error from a bad reply.
        /// </summary>
        public async Task<TokenModel> GetToken(string username, string password)
        {
            var url = this.urlBase + "/login";

            using (var httpClient = HttpClientFactory.CreateForJson(username, password))
            {
                try
                {
                    var response = await httpClient.PostAsync(url, null);
                    return await response.ReadBodyJson<TokenModel>();
                }
                catch
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Reads the same path as GetRemoteHosts but deserializes into a TokenModel, authenticated
        /// with the given token rather than the stored one.
        /// </summary>
        public async Task<TokenModel> GetTokenInfo(string accessToken)
        {
            var url = this.urlBase + "/api/v1/remoteHost";

            using (var httpClient = HttpClientFactory.CreateForJson(accessToken))
            {
                try
                {
                    var response = await httpClient.GetAsync(url);
                    return await response.ReadBodyJson<TokenModel>();
                }
                catch
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Returns the raw status code; exceptions from SendAsync are not caught here, unlike in
        /// the read methods.
        /// </summary>
        public async Task<HttpStatusCode> VerifyAuth()
        {
            var url = this.urlBase + "/login";

            using (var httpClient = HttpClientFactory.CreateForJson(this.bearerToken))
            {
                var request = new HttpRequestMessage
                {
                    Method = HttpMethod.Get,
                    RequestUri = new Uri(url)
                };

                var response = await httpClient.SendAsync(request);

                // A null response is reported as RequestTimeout.
                return response != null ? response.StatusCode : HttpStatusCode.RequestTimeout;
            }
        }

        public async Task<RemoteHostsModel> GetRemoteHosts()
        {
            var url = this.urlBase + "/api/v1/remoteHost";

            using (var httpClient = HttpClientFactory.CreateForJson(this.bearerToken))
            {
                try
                {
                    var response = await httpClient.GetAsync(url);
                    return await response.ReadBodyJson<RemoteHostsModel>();
                }
                catch
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// The id list travels as a JSON array body, for example ["a","b"]; an explicit
        /// HttpRequestMessage is built because HttpClient.DeleteAsync takes no content.
        /// </summary>
        public async Task<HttpStatusCode> RemoveHosts(List<string> cloudIdList)
        {
            var url = this.urlBase + "/api/v1/remoteHost";

            using (var httpClient = HttpClientFactory.CreateForJson(this.bearerToken))
            {
                var request = new HttpRequestMessage
                {
                    Content = new StringContent(
                        JsonConvert.SerializeObject(cloudIdList),
                        Encoding.UTF8,
                        "application/json"),
                    Method = HttpMethod.Delete,
                    RequestUri = new Uri(url)
                };

                var response = await httpClient.SendAsync(request);

                // As in VerifyAuth, a null response maps to RequestTimeout, and send exceptions
                // propagate to the caller.
                if (response == null)
                {
                    return HttpStatusCode.RequestTimeout;
                }

                return response.StatusCode;
            }
        }

        private async Task<TokenModel> PostHostInfo(HttpClient httpClient, RemoteHostInfoModel remoteHostInfo, string url)
        {
            // A null host info still produces a request, carrying an empty model.
            if (remoteHostInfo == null)
            {
                remoteHostInfo = new RemoteHostInfoModel();
            }

            HttpContent content = new JsonContent(remoteHostInfo, Encoding.UTF8);
            var response = await httpClient.PostAsync(url, content).ConfigureAwait(false);

            // Treating a null response as RequestTimeout sends it down the throwing path below.
            var sCode = response != null ? response.StatusCode : HttpStatusCode.RequestTimeout;
            if (sCode == HttpStatusCode.OK)
            {
                return await response.ReadBodyJson<TokenModel>().ConfigureAwait(false);
            }

            // The message pairs the status name with its number, so Unauthorized gives
            // "Unauthorized(401)".
            throw new HttpResponseException(sCode, $"{sCode}({(int)sCode})");
        }
    }
}
