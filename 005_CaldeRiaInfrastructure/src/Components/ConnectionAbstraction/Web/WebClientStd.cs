using System;
using System.Net;
using System.Net.Security;

namespace CaldeRia.Infrastructure.Components.ConnectionAbstraction.Web
{
    /// <summary>
    /// WebClient for direct requests: a timeout (0 keeps the default), an optional bearer token,
    /// certificate validation that can be switched off, and Expect: 100-continue that can be
    /// switched off.
    /// </summary>
    public class WebClientStd : WebClient, IWebClientBasic, IWebClientFull
    {
        private readonly int _timeoutMs;
        private readonly bool _validateCertificate;
        private readonly string _authBearer;
        private readonly bool _disableExpect100;

        public WebClientStd(int timeoutMs, bool validateCertificate, string authBearer, bool disableExpect100)
        {
            _timeoutMs = timeoutMs;
            _validateCertificate = validateCertificate;
            _authBearer = authBearer;
            _disableExpect100 = disableExpect100;
        }

        protected override WebRequest GetWebRequest(Uri address)
        {
            WebRequest request = base.GetWebRequest(new Uri(GARVARO.Infrastructure.Utils.WebHelper.GetEffectiveUrl(address.ToString())));

            if (_timeoutMs > 0)
                request.Timeout = _timeoutMs;

            if (!string.IsNullOrEmpty(_authBearer))
                request.Headers[HttpRequestHeader.Authorization] = "Bearer " + _authBearer;

            if (request is HttpWebRequest httpRequest)
            {
                if (_timeoutMs > 0)
                    httpRequest.ReadWriteTimeout = _timeoutMs;

                if (_disableExpect100)
                    httpRequest.ServicePoint.Expect100Continue = false;

                if (!_validateCertificate)
                    httpRequest.ServerCertificateValidationCallback = (sender, certificate, chain, errors) => true;
            }

            return request;
        }
    }
}
