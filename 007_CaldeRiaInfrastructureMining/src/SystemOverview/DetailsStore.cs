using System;
using CaldeRia.Infrastructure.Mining.SystemDetails;
using GARVARO.Infrastructure;

namespace CaldeRia.Infrastructure.Mining.SystemOverview
{
    /// <summary>
    /// The downloaded details and their update event of the registered overview manager, for the
    /// coin-stat adapters.
    /// </summary>
    public static class DetailsStore
    {
        public static SystemDetailsModel DownloadedDetails
        {
            get { return ObjectContainer.Get<ISystemOverviewManager>()?.DownloadedDetails; }
        }

        public static event EventHandler DetailsUpdated
        {
            add
            {
                var manager = ObjectContainer.Get<ISystemOverviewManager>();
                if (manager != null) manager.DetailsUpdated += value;
            }
            remove
            {
                var manager = ObjectContainer.Get<ISystemOverviewManager>();
                if (manager != null) manager.DetailsUpdated -= value;
            }
        }
    }
}
