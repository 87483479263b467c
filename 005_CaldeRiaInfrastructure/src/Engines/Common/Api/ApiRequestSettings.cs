namespace CaldeRia.Infrastructure.Engines.Common.Api
{
    /// <summary>
    /// Options for one request to a miner's API; null means the controller's defaults.
    /// </summary>
    public class ApiRequestSettings
    {
    }
}
