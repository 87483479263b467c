/*
 * Keeps the local host and external miner collections in step with the hosts the cloud service
 * lists, and sends local deletions of cloud-connected items to that service. Collection events
 * queue the hostnames of removed cloud-connected items and ask the user before such removals.
 * Proxy-connect and service-update events only raise a flag. One background thread polls the flag
 * and the queue once a second, running a sync or a server delete. The internalModification flag is
 * set around the sync's own removals so the removal handlers ignore them.
 */
using GARVARO.Infrastructure;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using CaldeRia.App.Shared.Application;
using CaldeRia.App.Shared.Application.Security;
using CaldeRia.App.Shared.Audit;
using CaldeRia.App.Shared.CollectionManagers;
using CaldeRia.App.Shared.Services;
using CaldeRia.Infrastructure.Cloud.Client;
using CaldeRia.Infrastructure.Contracts;
using CaldeRia.Infrastructure.Contracts.Audit;
using CaldeRia.Infrastructure.Contracts.Hosts;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Entities;
using CaldeRia.Localization;
using CaldeRia.Infrastructure.Cloud.Remote;
using CaldeRia.ResourceAccess.Data.Audit;

namespace CaldeRia.App.Shared.Cloud.CloudConnect
{
    public class CloudMinerManager : ICloudMinerManager
    {
		/// <summary>
		/// Set by event handlers and cleared by the worker just before a sync, so a request that
		/// arrives during a sync causes one more sync on a later pass.
		/// </summary>
		private bool update;
		/// <summary>
		/// True only around RemoveAndCommit calls in UpdateCloudMiners, so sync-driven removals are
		/// neither queued as server deletions nor shown to the user as a question.
		/// </summary>
		private bool internalModification;
		/// <summary>
		/// Each entry is one batch of hostnames (cloud ids) from one removal event; the worker
		/// takes at most one batch per one-second pass.
		/// </summary>
		private ConcurrentQueue<List<string>> deleteHostsQueue = new ConcurrentQueue<List<string>>();

        private ISecurityManager security;
		private IHostCM hosts;
		private IExternalMinerCM externalMiners;
		private IUiLink link;

        /// <summary>
        /// Handlers are attached before the worker starts; the thread is a background thread, so it
        /// does not keep the process alive on exit.
        /// </summary>
        public CloudMinerManager()
        {
            security = ObjectContainer.Get<ISecurityManager>();
			hosts = ObjectContainer.Get<IHostCM>();
			externalMiners = ObjectContainer.Get<IExternalMinerCM>();
			link = ObjectContainer.Get<IUiLink>();

			externalMiners.Removed += ExternalMiners_Removed;
			externalMiners.BeforeRemoveCommit += ExternalMiners_BeforeRemoveCommit;
            hosts.Removed += Hosts_Removed;
            hosts.BeforeRemoveCommit += Hosts_BeforeRemoveCommit;
			ObjectContainer.Get<IMultiChannelProvider>().MinerProxyConnected += CloudMinerManager_MinerProxyConnected;
			ObjectContainer.Get<IServiceAdapterEvents>().CloudMinersUpdateEvent += CloudMinerManager_CloudMinersUpdateEvent;

			GARVARO.Infrastructure.Logger.LogMessage("CloudMinerManager created");
			Thread worker = new Thread(ProccessDeleteQueue);
			worker.Name = "CloudMinerManager delete queue";
			worker.IsBackground = true;
			worker.Start();
        }

        /// <summary>
        /// Only cloud-connected hosts go into the batch, and an empty batch is not queued; for
        /// example, removing three hosts of which one is cloud-connected queues a one-name list.
        /// </summary>
        private void Hosts_Removed(object sender, List<Host> e)
        {
			if (internalModification)
				return;
	        List<string> hostnames = new List<string>();
	        foreach (Host ms in e)
	        {
		        if (ms.IsCloudConnected())
			        hostnames.Add(ms.Hostname);
	        }
	        if (hostnames.Count > 0)
		        deleteHostsQueue.Enqueue(hostnames);
        }

		/// <summary>
		/// Asks at most one question, as soon as any listed host is cloud-connected; a "no" answer
		/// cancels the whole removal. Ids with no matching host are skipped, and off the UI thread
		/// no question is asked, so the removal goes ahead.
		/// </summary>
		private void Hosts_BeforeRemoveCommit(object sender, BeforeRemoveArgs e)
		{
			if (internalModification || link.InvokeRequired)
				return;
			bool showMsg = false;
			foreach (int id in e.RemoveList)
			{
				Host host = hosts.GetById(id);
				if (host == null)
					continue;
				if (host.IsCloudConnected())
				{
					showMsg = true;
					break;
				}
			}
			if (showMsg && !link.ShowQuestion(Loc.GetString("removehostmcquestion") + Environment.NewLine + Loc.GetString("removehostmcwarning"), true))
			{
				e.Cancel = true;
			}

		}

		/// <summary>
		/// Same check as for hosts, with the miner question text followed by the shared warning
		/// text.
		/// </summary>
		private void ExternalMiners_BeforeRemoveCommit(object sender, BeforeRemoveArgs e)
        {
	        if (internalModification || link.InvokeRequired)
		        return;
	        bool showMsg = false;
	        foreach (int id in e.RemoveList)
	        {
		        ExternalMiner mn = externalMiners.GetById(id);
		        if (mn == null)
			        continue;
		        if (mn.CloudConnected)
		        {
			        showMsg = true;
			        break;
		        }
	        }
			if (showMsg && !link.ShowQuestion(Loc.GetString("removeminermcquestion") + Environment.NewLine + Loc.GetString("removehostmcwarning"), true))
			{
				e.Cancel = true;
			}

		}

	    /// <summary>
	    /// Mirrors Hosts_Removed, using the miner's CloudConnected flag.
	    /// </summary>
	    private void ExternalMiners_Removed(object sender, List<ExternalMiner> e)
	    {
		    if (internalModification)
			    return;
		    List<string> hostnames = new List<string>();
		    foreach (ExternalMiner ms in e)
		    {
			    if (ms.CloudConnected)
				    hostnames.Add(ms.Hostname);
		    }
		    if (hostnames.Count > 0)
			    deleteHostsQueue.Enqueue(hostnames);
	    }


	    private void CloudMinerManager_CloudMinersUpdateEvent(object sender, EventArgs e)
	    {
		    UpdateCache();
	    }

	    private void CloudMinerManager_MinerProxyConnected(object sender, EventArgs e)
    	{
			Logger.LogMessage("CloudMinerManager get Miner Proxy connected event");
    		UpdateCache();

    	}

		/// <summary>
		/// Several requests before the worker's next pass collapse into a single sync.
		/// </summary>
		private void UpdateCache()
		{
			this.update = true;
			Logger.LogMessage("CloudMinerManager has requested cloud miner cache update");
		}

		/// <summary>
		/// Runs until shutdown. An exception is logged and the loop goes on, but a batch already
		/// dequeued is not queued again. A non-OK answer is likewise only logged.
		/// </summary>
		private void ProccessDeleteQueue()
		{
			TimedBlocker blocker = new TimedBlocker(0, 5);
			while (!ObjectContainer.Get<IShutdownToken>().IsShuttingDown)
			{
				try
				{
					if (this.update && blocker.TryPass())
					{
						this.update = false;
						// Blocking here keeps syncs and server deletions from overlapping on this
						// thread.
						this.UpdateCloudMiners().GetAwaiter().GetResult();
					}
					if (this.deleteHostsQueue.TryDequeue(out List<string> list))
					{
						Logger.LogMessage("Dequeued delete cloudIds of " + list.Count.ToString());
						RemoteHostHandler apiClient = ObjectContainer.Get<IMultiChannelProvider>().GetApiClient();
						// Stays as the result when there is no API client, so that case is logged
						// as a failure too.
						HttpStatusCode code = HttpStatusCode.PreconditionFailed;
						if (apiClient != null)
						{
							code = apiClient.RemoveHosts(list).GetAwaiter().GetResult();
						}
						if (code != HttpStatusCode.OK)
						{
							Logger.LogMessage(string.Format("Failed to delete on server the list of hosts. Code: {0} ({1})", code, (int)code));
						}
					}
				}
				catch (Exception ex)
				{
					Logger.LogMessage("ProccessDeleteQueue exception: " + ex.Message);
				}
				ObjectContainer.Get<IShutdownToken>().SleepSecondsObserveShutdown(1);
			}
		}


		/// <summary>
		/// Local items are keyed by Hostname, which sync-created items hold as the cloud id; two
		/// local cloud-connected items with the same hostname make ToDictionary throw. A null
		/// response or list returns with nothing changed. Remote types other than External and
		/// Internal are neither added nor kept by type. Their ids still go into remotes, so a local
		/// item with such an id is not deleted. Example: remote {A External, B Internal}, local
		/// miners {A, C}, no local hosts; C is removed and host B is added.
		/// </summary>
		public async Task UpdateCloudMiners()
		{
			RemoteHostsModel responce = null;
			RemoteHostHandler apiClient = ObjectContainer.Get<IMultiChannelProvider>().GetApiClient();
			if (apiClient != null)
			{
				responce = await apiClient.GetRemoteHosts();
			}
			if (responce?.RemoteHosts == null)
				return;
			Dictionary<string, ExternalMiner> localMiners = externalMiners.GetAllCopy().
				Where(d => d.CloudConnected).ToDictionary(d => d.Hostname);
			Dictionary<string, Host> localHosts = hosts.GetAllCopy().
				Where(d => d.IsCloudConnected()).ToDictionary(d => d.Hostname);
			HashSet<string> remotes = new HashSet<string>();
			List<ExternalMiner> minersToAdd = new List<ExternalMiner>();
			List<Host> hostsToAdd = new List<Host>();
			foreach (RemoteHostModel hostModel in responce.RemoteHosts)
			{
				if (hostModel.RemoteType == RemoteType.External)
				{
					//miner
					if (!localMiners.ContainsKey(hostModel.CloudId))
					{
						//add
						ExternalMiner em = externalMiners.CreateNewItem();
						em.CloudConnected = true;
						em.Hostname = hostModel.CloudId;
						em.MacAddress = hostModel.Macaddr;
						em.Description = hostModel.GetDescription();
						minersToAdd.Add(em);
					}

				}
				else if (hostModel.RemoteType == RemoteType.Internal)
				{
					//host
					if (!localHosts.ContainsKey(hostModel.CloudId))
					{
						//add
						Host h = hosts.CreateNewItem();
						h.Description = hostModel.GetDescription();
						h.Hostname = hostModel.CloudId;
						// The cloud's protocol: a host counts as cloud-connected (and is matched by later syncs) only on it.
						h.ProtocolVersion = ProtocolVersion.WebSocket;
						hostsToAdd.Add(h);
					}
				}
				//else we have a new version of service that supports more types that this build does not knows
				//Then we take no action.
				remotes.Add(hostModel.CloudId);
			}
			//delete the ones that not exist remotely
			List<int> externalDelete = new List<int>();
			// Each deleted miner gets its own audit record; deleted hosts get none.
			IAuditManager auditManager = ObjectContainer.Get<IAuditManager>();
			foreach (KeyValuePair<string, ExternalMiner> kvPair in localMiners)
			{
				if (!remotes.Contains(kvPair.Key))
				{
					externalDelete.Add(kvPair.Value.ID);
					auditManager.AddAudit(new AuditRecord(AuditCategory.Miner, AuditAction.Delete, kvPair.Value.ID),
						this.security.GetAuditUser(AuditSource.Service));
				}
			}
			if (externalDelete.Count > 0)
			{
				Logger.LogMessage("Removing " + externalDelete.Count);
				// Stops the removal handlers from queuing these ids for deletion on the server,
				// which would be a round trip for items the server no longer lists.
				this.internalModification = true;
				externalMiners.RemoveAndCommit(externalDelete);
				this.internalModification = false;
			}
			List<int> hostsDelete = new List<int>();
			foreach (KeyValuePair<string, Host> kvPair in localHosts)
			{
				if (!remotes.Contains(kvPair.Key))
				{
					hostsDelete.Add(kvPair.Value.ID);
				}
			}
			if (hostsDelete.Count > 0)
			{
				Logger.LogMessage("Removing hosts " + hostsDelete.Count);
				this.internalModification = true;
				hosts.RemoveAndCommit(hostsDelete);
				this.internalModification = false;
			}

			// Additions are saved only after both deletions.
			Logger.LogMessage("Adding miners " + minersToAdd.Count + " hosts " + hostsToAdd.Count);
			if (minersToAdd.Count > 0)
			{
				externalMiners.SaveItems(minersToAdd);
				// One audit record with id 0 covers all added miners, which are passed along with
				// it.
				auditManager.AddAudit(new AuditRecord(AuditCategory.Miner, AuditAction.Added, 0),
					this.security.GetAuditUser(AuditSource.Service), minersToAdd);
			}
			if (hostsToAdd.Count > 0)
			{
				hosts.SaveItems(hostsToAdd);
				// Added hosts are recorded as a Miner Update, with id 0 and no item list.
				auditManager.AddAudit(new AuditRecord(AuditCategory.Miner, AuditAction.Update, 0),
					this.security.GetAuditUser(AuditSource.Service));
			}
			// The application context is saved only when something was added or removed.
			if (minersToAdd.Count + hostsToAdd.Count + externalDelete.Count + hostsDelete.Count > 0)
			{
				ObjectContainer.Get<IApplContext>().SaveForceUiThread();
			}
		}
    }
}
