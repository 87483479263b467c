using CaldeRia.Infrastructure.Contracts.Status;

namespace CaldeRia.Infrastructure.Engines.Common.Integration
{
    /// <summary>
    /// Turns one miner API response into the status the program reports.
    /// </summary>
    public interface IApiIntegrationManager
    {
        ConfigStatus GetConfig();

        void UpdateStatus(ref StatusUpdate data);
    }
}
