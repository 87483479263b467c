using System;
using System.Net;
using System.Net.WebSockets;
using System.Threading;
using System.Threading.Tasks;
using BriraRex.IntelliCom.Messaging;
using BriraRex.IntelliCom.Exceptions;
using GARVARO.Infrastructure;


namespace BriraRex.IntelliCom.Channel
{
    /// <summary>
    /// Creates WebSocket transports authenticated with a bearer token and a TenantId header.
    /// </summary>
    public class WebsocketFactory : ITransportFactory
    {
        private readonly string token;
        private readonly string cloudId;
        private readonly string endpoint;


        public WebsocketFactory(string uri, string token, string cloudId)
        {
            this.token = token;
            this.cloudId = cloudId;
            endpoint = uri;
        }


        public string Endpoint {
            get {
                return endpoint;
            }
        }

        public async Task<ITransport> Connect()
        {
            var client = new ClientWebSocket();
            try
            {
                // A zero interval turns off the client's automatic keep-alive pings.
                client.Options.KeepAliveInterval = TimeSpan.FromSeconds(0);
                client.Options.SetBuffer(WebSocketConstants.MaxReceiveBuffer, WebSocketConstants.MaxReceiveBuffer);
                client.Options.SetRequestHeader("Authorization", "Bearer " + token);
                client.Options.SetRequestHeader("TenantId", cloudId);
#if NET
                // On .NET the refused handshake carries no WebException; its status is kept here.
                client.Options.CollectHttpResponseDetails = true;
#endif
                // No cancellation token, so the connect attempt runs until it succeeds or the
                // socket fails.
                try
                {
                    await client.ConnectAsync(new Uri(Endpoint), CancellationToken.None).ConfigureAwait(false);
                }
                catch
                {
                    client.Dispose();
                    throw;
                }
                return new WebsocketTransport(client);
            } catch (WebSocketException ex)
            {
                var message = ex.Message;
                // A WebException here carries the HTTP handshake response, which may hold a server
                // description header.
                if (ex.InnerException is WebException)
                {
                    var woex = (WebException)ex.InnerException;
                    message = woex.Message;
                    if (woex.Response is HttpWebResponse)
                    {
                        var response = (HttpWebResponse)woex.Response;
                        const string headerName = "X-Result-Description";
                        var headerValue = response.Headers[headerName];
                        if (!string.IsNullOrEmpty(headerValue))
                        {
                            message += " , " + headerName + ": " + headerValue;
                        }
                        // A 401 is thrown rather than logged so the caller can stop retrying with
                        // the same token.
                        if (response.StatusCode == HttpStatusCode.Unauthorized)
                        {
                            throw new CommunicationException(new CommunicationResult(StatusCode.Unauthorized, message));
                        }
                    }
                }
#if NET
                else if (client.HttpStatusCode == HttpStatusCode.Unauthorized)
                {
                    throw new CommunicationException(new CommunicationResult(StatusCode.Unauthorized, message));
                }
#endif
                else
                {
                    // Error 997 with no inner exception is treated as a connection timeout and
                    // reported as Unauthorized.
                    if (ex.InnerException == null && ex.ErrorCode == 997)
                    {
                        //System error 997 is an overlapped I/O event that could mean a connection timeout, really lame behavior.
                        message += " Connection timeout, okhttp + nginx behind azure";
                        throw new CommunicationException(new CommunicationResult(StatusCode.Unauthorized, message));
                    }
                }
                Logger.LogWarning("WebSocket Error to " + Endpoint + ", error: " + message);
            }
            // Any other WebSocket failure yields null instead of an exception.
            return null;
        }
    }
}
