namespace CaldeRia.Infrastructure.Mining.SystemOverview
{
    /// <summary>
    /// Overview section for ASIC firmware; only stored.
    /// </summary>
    public class AsicFirmwareOverview : SystemVersionBase
    {
    }
}
