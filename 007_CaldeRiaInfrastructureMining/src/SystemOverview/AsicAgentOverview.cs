namespace CaldeRia.Infrastructure.Mining.SystemOverview
{
    /// <summary>
    /// Overview section for the ASIC agent; only stored.
    /// </summary>
    public class AsicAgentOverview : SystemVersionBase
    {
    }
}
