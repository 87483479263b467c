namespace GARVARO.Infrastructure.ReleaseManagement
{
    public enum VersionState
    {
        Unknown,
        LatestKnown,
        UpdateAvailable,
        Outdated,
        SoftwareStale,
        SecondIsNewer
    }
}
