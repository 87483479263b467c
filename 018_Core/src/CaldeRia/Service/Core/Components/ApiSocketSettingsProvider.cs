using CaldeRia.Infrastructure.Components.ApiSocket;
using CaldeRia.Infrastructure.Contracts.Miner;

namespace CaldeRia.Service.Core.Components
{
    /// <summary>
    /// The miner API settings of the manager's global miner settings.
    /// </summary>
    public class ApiSocketSettingsProvider : IApiSocketSettingsProvider
    {
        public int ApiConnectionTimeout
        {
            get { return CoreContext.Instance.MinerSettings.GlobalMinerSettings.ApiConnectionTimeout; }
        }

        /// <summary>
        /// The agent's managed miners run on this machine; their addresses already say so.
        /// </summary>
        public bool ApiForceLocalhost
        {
            get { return false; }
        }

        public bool ApiConnectionRetry
        {
            get { return CoreContext.Instance.MinerSettings.GlobalMinerSettings.ApiConnectionRetry; }
        }

        public bool ApiUseLogging
        {
            get { return false; }
        }

        public string GetHostnameForApi(MinerBase miner)
        {
            return CoreContext.Instance.GetHostnameForApi(miner);
        }
    }
}
