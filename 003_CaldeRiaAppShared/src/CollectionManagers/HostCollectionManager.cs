/*
 * Manages hosts stored in configData.MinerSettings. On construction it makes every proxy-only host
 * non-Windows. It also lists proxy-capable hosts, finds a host by cloud id, and counts the miners
 * that a host serves by querying both the external and the managed miner managers. AddIdMapping
 * records old-to-new host ids so that miners' RemoteProxyHostId can be remapped.
 */
using CaldeRia.Infrastructure.Entities;
using CaldeRia.Infrastructure.Contracts.Hosts;
using GARVARO.Infrastructure;
using System.Collections.Generic;

namespace CaldeRia.App.Shared.CollectionManagers
{
    public class HostCollectionManager : CollectionManager<Host>, IHostCM
    {
        public HostCollectionManager() : base(configData.MinerSettings.HostList, configData.CollectionNextIdentifier.HostId)
        {
            SynchWithBuild();
        }

        protected override void UpdateOriginalList(List<Host> originalList, int currentHighestId)
        {
            configData.MinerSettings.HostList = originalList;
            configData.CollectionNextIdentifier.HostId = currentHighestId;
        }
        /// <summary>
        /// Runs on each construction, so a stored host with protocol Base_ProxyOnly always ends up
        /// with IsWindows false, whatever was saved.
        /// </summary>
        private void SynchWithBuild()
        {
            foreach (var host in GetAll())
            {
                if(host.ProtocolVersion == ProtocolVersion.Base_ProxyOnly)
                {
                    host.IsWindows = false;
                }
            }
        }
        public List<Host> GetRemoteProxyHosts()
        {
            // The local host is included even when it is not flagged as a remote proxy.
            return GetAll().FindAll(d=> d.IsRemoteProxy || d.IsLocal);
        }
        public int GetMinerCount(Host host)
        {
            // Adds external miners and managed miners together. A miner with no remote proxy that
            // is not cloud-connected counts toward the local host. Managed miners also count when
            // their Host is this host. A managed miner with no Host falls to the local host only
            // when it also has no proxy and no cloud connection.
            return ObjectContainer.Get<IExternalMinerCM>().GetAll().FindAll(d => d.RemoteProxyHost == host || (d.RemoteProxyHost == null && !d.CloudConnected && host.IsLocal)).Count +
                ObjectContainer.Get<IManagedMinerCM>().GetAll().FindAll(d => d.RemoteProxyHost == host || d.Host == host || (d.RemoteProxyHost == null && !d.CloudConnected && d.Host == null && host.IsLocal)).Count;
        }
        public Host GetByCloudId(string cloudId)
        {
            // Matches only cloud-connected hosts, whose cloud id is kept in Hostname.
            return GetAll().Find(d => d.IsCloudConnected() && d.Hostname == cloudId);
        }

        public override void AddIdMapping(int oldId, int newId, CollectionIdMappings idMappings)
        {
            idMappings.HostList.Add(oldId, newId);
        }
    }
}
