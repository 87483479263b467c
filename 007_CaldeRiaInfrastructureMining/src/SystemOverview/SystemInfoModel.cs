/*
 * Pairs an overview model with a details model in one container; both stay null until they are
 * set.
 */
using GARVARO.Infrastructure.Utils;
using CaldeRia.Infrastructure.Mining.SystemDetails;

namespace CaldeRia.Infrastructure.Mining.SystemOverview
{
    public sealed class SystemInfoModel
    {
        private SystemOverviewModel overview;
        private SystemDetailsModel details;

        public SystemInfoModel()
        {
        }

        public SystemOverviewModel SystemOverview { get { return this.overview; } set { this.overview = value; } }

        public SystemDetailsModel SystemDetails { get { return this.details; } set { this.details = value; } }
    }
}
