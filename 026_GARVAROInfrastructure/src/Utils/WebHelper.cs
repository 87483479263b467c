using System;
using System.Collections.Specialized;
using System.Net;
using System.Text;
using System.Threading.Tasks;

namespace GARVARO.Infrastructure.Utils
{
    /// <summary>
    /// Web requests that log failures and return null instead of throwing.
    /// </summary>
    public static class WebHelper
    {
        /// <summary>
        /// When set (from the environment variable CALDERIA_WEB_REDIRECT, e.g. http://127.0.0.1:8180/),
        /// every outside request goes to this server instead, the host and path kept as its path.
        /// </summary>
        public static string RedirectBaseUrl { get; set; } = Environment.GetEnvironmentVariable("CALDERIA_WEB_REDIRECT");

        /// <summary> The address a request really goes to, after RedirectBaseUrl. </summary>
        public static string GetEffectiveUrl(string url)
        {
            if (string.IsNullOrEmpty(RedirectBaseUrl) || !Uri.TryCreate(url, UriKind.Absolute, out var uri) || uri.IsLoopback)
                return url;
            return RedirectBaseUrl.TrimEnd('/') + "/" + uri.Host + uri.PathAndQuery;
        }

        internal static WebClient CreateClient(NameValueCollection headers, string userAgent)
        {
            var client = new WebClient { Encoding = Encoding.UTF8 };
            if (headers != null)
            {
                foreach (string key in headers.AllKeys)
                {
                    if (!string.Equals(key, "Host", StringComparison.OrdinalIgnoreCase)) client.Headers[key] = headers[key];
                }
            }
            if (!string.IsNullOrEmpty(userAgent)) client.Headers[HttpRequestHeader.UserAgent] = userAgent;
            return client;
        }

        private static void LogFailure(Exception ex, string url, bool logErrors)
        {
            if (logErrors) Logger.LogException(ex, true, "Web request " + url);
            else Logger.LogWarning("Web request " + url + " failed: " + ex.Message);
        }

        public static string SafeDownloadString(string url, bool logErrors = false, NameValueCollection headers = null, string userAgent = null)
        {
            try
            {
                using (var client = CreateClient(headers, userAgent))
                {
                    return client.DownloadString(GetEffectiveUrl(url));
                }
            }
            catch (Exception ex)
            {
                LogFailure(ex, url, logErrors);
                return null;
            }
        }

        public static Task<string> SafeDownloadStringAsync(string url, bool logErrors = false)
        {
            return Task.Run(() => SafeDownloadString(url, logErrors));
        }

        public static string SafePostJson(string url, string json, bool logErrors = false, NameValueCollection headers = null)
        {
            try
            {
                using (var client = CreateClient(headers, null))
                {
                    client.Headers[HttpRequestHeader.ContentType] = "application/json";
                    return client.UploadString(GetEffectiveUrl(url), json ?? string.Empty);
                }
            }
            catch (Exception ex)
            {
                LogFailure(ex, url, logErrors);
                return null;
            }
        }

        public static string SafePostForm(string url, NameValueCollection form, bool logErrors = false)
        {
            try
            {
                using (var client = CreateClient(null, null))
                {
                    return Encoding.UTF8.GetString(client.UploadValues(GetEffectiveUrl(url), form));
                }
            }
            catch (Exception ex)
            {
                LogFailure(ex, url, logErrors);
                return null;
            }
        }

        public static bool SafeDownloadFile(string url, string targetPath, bool logErrors = false)
        {
            try
            {
                using (var client = CreateClient(null, null))
                {
                    client.DownloadFile(GetEffectiveUrl(url), targetPath);
                    return true;
                }
            }
            catch (Exception ex)
            {
                LogFailure(ex, url, logErrors);
                return false;
            }
        }

        /// <summary> Downloads in the background and then calls done with whether it worked. </summary>
        public static void SafeDownloadFileAsync(string url, string targetPath, Action<bool> done, bool logErrors = false)
        {
            Task.Run(() => done?.Invoke(SafeDownloadFile(url, targetPath, logErrors)));
        }
    }
}
