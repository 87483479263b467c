/*
 * Exposes the last downloaded overview and details models, raises a separate event when each one
 * changes, and offers a run trigger plus an awaitable immediate update.
 */
using CaldeRia.Infrastructure.Mining.SystemOverview;
using CaldeRia.Infrastructure.Mining.SystemDetails;
using System;
using System.Threading.Tasks;

namespace CaldeRia.Infrastructure.Mining.SystemOverview
{
    public interface ISystemOverviewManager
    {
        SystemDetailsModel DownloadedDetails { get; }
        SystemOverviewModel DownloadedOverview { get; }
        event EventHandler DetailsUpdated;
        event EventHandler OverviewUpdated;
        void PossibleRun();
        Task UpdateNow();
    }
}
