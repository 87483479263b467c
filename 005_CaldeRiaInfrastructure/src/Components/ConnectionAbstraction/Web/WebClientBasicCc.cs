using System;
using System.IO;
using System.Net;
using CaldeRia.Infrastructure.Components.CloudConnect;
using CaldeRia.Infrastructure.Contracts.Miner;
using GARVARO.Infrastructure;

namespace CaldeRia.Infrastructure.Components.ConnectionAbstraction.Web
{
    /// <summary>
    /// Web requests to a cloud connected miner, sent through the Cloud Connect relay: either a plain
    /// GET (DownloadString) or a prepared HttpWebRequest whose method, address, credentials and
    /// content type are passed on with the body.
    /// </summary>
    public class WebClientBasicCc : IWebClientBasic, IHttpWebRequest
    {
        private readonly MinerBase _miner;
        private readonly int _timeoutMs;
        private readonly HttpWebRequest _httpWebRequest;

        public WebClientBasicCc(MinerBase miner, int timeoutMs)
        {
            _miner = miner;
            _timeoutMs = timeoutMs;
        }

        public WebClientBasicCc(MinerBase miner, HttpWebRequest httpWebRequest)
        {
            _miner = miner;
            _httpWebRequest = httpWebRequest;
            _timeoutMs = httpWebRequest?.Timeout ?? 0;
            Credentials = httpWebRequest?.Credentials;
        }

        public ICredentials Credentials { get; set; }

        public string DownloadString(string address)
        {
            return Send(new CcWebRequest { Method = "GET", Url = address });
        }

        public string GetResponseString(byte[] postBody = null, bool includeErrorInResponse = false)
        {
            var request = new CcWebRequest
            {
                Method = _httpWebRequest.Method,
                Url = _httpWebRequest.RequestUri.ToString(),
                ContentType = _httpWebRequest.ContentType,
                ContentLength = postBody?.Length ?? 0,
                PostBody = postBody
            };

            return Send(request);
        }

        private string Send(CcWebRequest request)
        {
            var cloudConnector = ObjectContainer.Get<ICloudConnector>();
            if (cloudConnector == null)
                throw new InvalidOperationException("Cloud Connect is not available");

            if (_timeoutMs > 0)
                request.TimeoutSeconds = Math.Max(1, _timeoutMs / 1000);

            NetworkCredential credential = Credentials?.GetCredential(new Uri(request.Url), "Basic");
            if (credential != null)
            {
                request.Username = credential.UserName;
                request.Password = credential.Password;
            }

            return cloudConnector.Send(_miner, request, CcRequestType.WebRequest);
        }

        public void Dispose()
        {
        }
    }
}
