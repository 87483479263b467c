namespace CaldeRia.Infrastructure.Engines.Common.Api
{
    /// <summary>
    /// What an API controller found at one address and port during a scan.
    /// </summary>
    public class ControllerScanResult
    {
    }
}
