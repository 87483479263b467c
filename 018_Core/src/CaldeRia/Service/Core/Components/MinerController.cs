using System.Collections.Generic;
using System.Linq;
using CaldeRia.Infrastructure.Contracts.Miner;

namespace CaldeRia.Service.Core.Components
{
    /// <summary>
    /// The miners of this service, as the settings from the manager define them.
    /// </summary>
    public class MinerController
    {
        private readonly CoreContext core;

        public MinerController(CoreContext core)
        {
            this.core = core;
        }

        public List<MinerBase> GetAllMiners()
        {
            var settings = core.MinerSettings;
            return settings.ManagedMinerList.Cast<MinerBase>().Concat(settings.ExternalMinerList).ToList();
        }
    }
}
