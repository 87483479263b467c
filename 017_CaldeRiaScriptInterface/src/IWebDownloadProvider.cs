/*
 * Declares URL fetches that return a double, a JSON object or a string; GetStringEx adds optional
 * headers, a user agent and a timeout.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace CaldeRia.ScriptInterface
{
    public interface IWebDownloadProvider
    {
        double GetDouble(string url);

        JObject GetJson(string url);

        string GetString(string url);

        string GetStringEx(string url, Dictionary<string, string> headers = null, string userAgent = null, int timeoutMs = 0);
    }
}
