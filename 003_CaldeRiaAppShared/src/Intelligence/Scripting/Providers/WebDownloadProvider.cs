using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using CaldeRia.ScriptInterface;
using GARVARO.Infrastructure;
using GARVARO.Infrastructure.Utils;
using GARVARO.Infrastructure.Web;
using Newtonsoft.Json.Linq;

namespace CaldeRia.App.Shared.Intelligence.Scripting.Providers
{
    /// <summary>
    /// Downloads for scripts and dynamic values. A failed request gives null (0 for a number).
    /// </summary>
    public class WebDownloadProvider : IWebDownloadProvider
    {
        public double GetDouble(string url)
        {
            return new WebDownloader(url).GetDoubleValue();
        }

        public JObject GetJson(string url)
        {
            string text = GetString(url);
            try
            {
                return string.IsNullOrEmpty(text) ? null : JObject.Parse(text);
            }
            catch (Exception ex)
            {
                Logger.LogWarning("Reply of " + url + " is no JSON object: " + ex.Message);
                return null;
            }
        }

        public string GetString(string url)
        {
            return WebHelper.SafeDownloadString(url);
        }

        public string GetStringEx(string url, Dictionary<string, string> headers = null, string userAgent = null, int timeoutMs = 0)
        {
            try
            {
                var request = (HttpWebRequest)WebRequest.Create(WebHelper.GetEffectiveUrl(url));
                if (timeoutMs > 0)
                {
                    request.Timeout = timeoutMs;
                    request.ReadWriteTimeout = timeoutMs;
                }
                if (!string.IsNullOrEmpty(userAgent))
                {
                    request.UserAgent = userAgent;
                }
                if (headers != null)
                {
                    foreach (var header in headers)
                    {
                        request.Headers[header.Key] = header.Value;
                    }
                }

                using (var response = request.GetResponse())
                using (var reader = new StreamReader(response.GetResponseStream()))
                {
                    return reader.ReadToEnd();
                }
            }
            catch (Exception ex)
            {
                Logger.LogWarning("Web request " + url + " failed: " + ex.Message);
                return null;
            }
        }
    }
}
