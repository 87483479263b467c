using System.Threading.Tasks;

namespace GARVARO.Infrastructure.Utils
{
    public static class ContentDownloader
    {
        /// <summary> The text of a file on the web, or null when it could not be had. </summary>
        public static Task<string> DownloadStringFile(string url)
        {
            return WebHelper.SafeDownloadStringAsync(url, true);
        }
    }
}
