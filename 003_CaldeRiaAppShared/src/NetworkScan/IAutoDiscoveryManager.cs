/*
 * Declares a single PossibleRun entry point for network auto discovery.
 */
using CaldeRia.Infrastructure.Entities.AutoDiscovery;
using Newtonsoft.Json.Linq;

namespace CaldeRia.App.Shared.NetworkScan
{
    public interface IAutoDiscoveryManager
    {
        void PossibleRun();
    }
}
