using System;
using System.Collections.Specialized;
using System.Globalization;
using GARVARO.Infrastructure.Utils;

namespace GARVARO.Infrastructure.Web
{
    /// <summary> One GET request with its headers, through WebHelper. </summary>
    public class WebDownloader
    {
        private readonly string _url;
        private readonly string _userAgent;
        private readonly NameValueCollection _headers;

        public WebDownloader(string url, string userAgent = null) : this(url, null, userAgent)
        {
        }

        public WebDownloader(string url, NameValueCollection headers, string userAgent)
        {
            _url = url;
            _headers = headers ?? new NameValueCollection();
            _userAgent = userAgent;
        }

        public void AddHeader(string key, string value)
        {
            _headers[key] = value;
        }

        /// <summary> The response text, or null when the request failed. </summary>
        public string GetString(bool logErrors = false)
        {
            return WebHelper.SafeDownloadString(_url, logErrors, _headers, _userAgent);
        }

        /// <summary> The response read as a number, or -1, the callers' failure value, when the request fails or it is not one. </summary>
        public double GetDoubleValue()
        {
            return double.TryParse(GetString()?.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out double value) ? value : -1;
        }
    }
}
