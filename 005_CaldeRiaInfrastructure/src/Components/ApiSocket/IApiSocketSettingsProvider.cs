/*
 * Contract exposing API socket connection settings, and resolving the hostname to use for a given
 * miner's API.
 */
using CaldeRia.Infrastructure.Contracts.Miner;

namespace CaldeRia.Infrastructure.Components.ApiSocket
{
    public interface IApiSocketSettingsProvider
    {
        int ApiConnectionTimeout { get; }

        bool ApiForceLocalhost { get; }

        bool ApiConnectionRetry { get; }

        bool ApiUseLogging { get; }

        string GetHostnameForApi(MinerBase miner);
    }
}
