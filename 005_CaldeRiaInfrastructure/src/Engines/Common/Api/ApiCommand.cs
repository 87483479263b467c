namespace CaldeRia.Infrastructure.Engines.Common.Api
{
    /// <summary>
    /// Commands sent to a miner's API that return no data. Names are the API's own command words.
    /// </summary>
    public enum ApiCommand
    {
        shutdown = 0
    }
}
