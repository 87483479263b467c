using GARVARO.Infrastructure.Utils;

namespace GARVARO.Infrastructure.Web
{
    public class HttpRequestHelper
    {
        /// <summary> Posts the data as a form body; the response text, or null when the request failed. </summary>
        public string PerformPost(string url, string data)
        {
            try
            {
                using (var client = WebHelper.CreateClient(null, null))
                {
                    client.Headers[System.Net.HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded";
                    return client.UploadString(WebHelper.GetEffectiveUrl(url), data ?? string.Empty);
                }
            }
            catch (System.Exception ex)
            {
                Logger.LogException(ex, true, "PerformPost " + url);
                return null;
            }
        }
    }
}
