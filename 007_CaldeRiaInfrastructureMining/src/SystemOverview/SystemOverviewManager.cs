using System;
using System.Threading.Tasks;
using CaldeRia.Infrastructure.Entities;
using CaldeRia.Infrastructure.Mining.SystemDetails;
using GARVARO.Infrastructure;
using GARVARO.Infrastructure.Web;
using Newtonsoft.Json;

namespace CaldeRia.Infrastructure.Mining.SystemOverview
{
    /// <summary>
    /// Downloads the system overview and the system details from the service; PossibleRun does so at most once an
    /// hour. A download that fails keeps what was there.
    /// </summary>
    public class SystemOverviewManager : ISystemOverviewManager
    {
        private readonly TimedBlocker timedBlocker = new TimedBlocker(60);

        public SystemDetailsModel DownloadedDetails { get; private set; }

        public SystemOverviewModel DownloadedOverview { get; private set; }

        public event EventHandler DetailsUpdated;

        public event EventHandler OverviewUpdated;

        public void PossibleRun()
        {
            if (this.timedBlocker.TryPass())
            {
                this.UpdateNow();
            }
        }

        public Task UpdateNow()
        {
            return Task.Run(() =>
            {
                SystemOverviewModel overview = Download<SystemOverviewModel>(CommonConstants.Cloud.SystemOverviewUrl);
                if (overview != null)
                {
                    this.DownloadedOverview = overview;
                    this.OverviewUpdated?.Invoke(this, EventArgs.Empty);
                }

                SystemDetailsModel details = Download<SystemDetailsModel>(CommonConstants.Cloud.SystemDetailsUrl);
                if (details != null)
                {
                    this.DownloadedDetails = details;
                    this.DetailsUpdated?.Invoke(this, EventArgs.Empty);
                }
            });
        }

        private static T Download<T>(string url) where T : class
        {
            string json = new WebDownloader(url).GetString(true);
            try
            {
                return json == null ? null : JsonConvert.DeserializeObject<T>(json);
            }
            catch (JsonException ex)
            {
                Logger.LogException(ex, true, "SystemOverviewManager " + url);
                return null;
            }
        }
    }
}
