/*
 * Groups compile-time constants for the shared application layer into nested static classes by
 * area: the API route root, pool repository endpoints, rule timing and history limits, built-in
 * security identities and web display values. Because they are const, each value is copied into
 * the calling code when it is compiled, so changing one means rebuilding any assembly that uses
 * it.
 */
namespace CaldeRia.App.Shared
{
    public static class AppConstants
    {
        public static class Api
        {
            public const string ApiRoot = "/api";
        }

        public static class Cloud
        {
            public const string PoolRepoUrl = "https://poolrepo.example/cachedprod/PoolRepository";

            public const string PoolRepoDevUrl = "https://poolrepo.example/prod/PoolRepository?dev=1";
        }

        public static class Rules
        {
            public const int CheckTriggerSeconds = 5;

            public const int PerformanceCheckTriggerSeconds = 15;

            public const int MaxHistoryCount = 200;

            public const int MaxMinerNamesInHistory = 5;
        }

        public static class Security
        {
            /// <summary>
            /// Account IDs and group IDs are separate number spaces: AdminID and AdminGroupID are
            /// both 0, and NoGroupID shares -1 with SystemID.
            /// </summary>
            public const string AdminName = "admin";

            public const int AdminID = 0;

            public const int SystemID = -1;

            public const int NoAccountID = -2;

            public const string AdminGroupName = "Administrators";

            public const int AdminGroupID = 0;

            public const int NoGroupID = -1;
        }

        public static class Web
        {
            public const int SlowMinerCount = 1000;

            public const string AppNameWeb = "CaldeRia Web";
        }
    }
}
