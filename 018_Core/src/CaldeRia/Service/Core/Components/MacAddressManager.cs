using System.Collections.Concurrent;
using System.Collections.Generic;
using CaldeRia.Infrastructure.Contracts.Miner;
using GARVARO.Infrastructure;
using GARVARO.Infrastructure.Network;
using GARVARO.Infrastructure.Utils;

namespace CaldeRia.Service.Core.Components
{
    /// <summary>
    /// The MAC addresses of the external miners, looked up in this machine's ARP cache.
    /// </summary>
    public class MacAddressManager
    {
        private readonly ConcurrentDictionary<int, string> macByMinerId = new ConcurrentDictionary<int, string>();

        public void PopulateMacAddresses(List<ExternalMiner> miners)
        {
            Singleton<ArpCacheManager>.Instance.PossibleRun();
            foreach (var miner in miners)
            {
                string mac = Singleton<ArpCacheManager>.Instance.GetMacForIp(NetHelper.RemovePortPart(miner.GetHostname()));
                if (!string.IsNullOrEmpty(mac))
                {
                    macByMinerId[miner.ID] = mac;
                }
            }
        }

        /// <summary>
        /// Null when the miner's address is not known.
        /// </summary>
        public string GetMacAddressForMinerId(int minerId)
        {
            string mac;
            return macByMinerId.TryGetValue(minerId, out mac) ? mac : null;
        }
    }
}
