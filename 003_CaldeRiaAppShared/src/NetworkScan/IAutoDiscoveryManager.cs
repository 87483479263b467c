using CaldeRia.Infrastructure.Cloud.IntelliFlux;
using CaldeRia.Infrastructure.Entities.AutoDiscovery;
using CaldeRia.Infrastructure.Entities.NetworkScan;
using CaldeRia.Infrastructure.Extensions;
using CaldeRia.Infrastructure.Shared.Entities.NetworkScan;
using CaldeRia.Service.Contracts.DataContracts;
using Newtonsoft.Json.Linq;

namespace CaldeRia.App.Shared.NetworkScan
{
    /// <summary>
    /// Runs auto discovery when its own conditions allow; callers may invoke it repeatedly.
    /// </summary>
    public interface IAutoDiscoveryManager
    {
        void PossibleRun();
    }
}
