using System;
using GARVARO.Infrastructure.ReleaseManagement;

namespace GARVARO.Infrastructure.Utils
{
    public static class VersionHelper
    {
        public static VersionState CompareVersion(Version first, Version second)
        {
            return second != null && (first == null || second > first) ? VersionState.SecondIsNewer : VersionState.LatestKnown;
        }

        /// <summary> The version as major.minor.build. </summary>
        public static string GetVersionDisplay(string version)
        {
            return Version.TryParse(version, out Version parsed) ? parsed.ToString(Math.Max(2, Math.Min(3, version.Split('.').Length))) : version;
        }
    }
}
