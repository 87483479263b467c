/*
 * Scans a range of network addresses for hosts that run the managed service and reports each one
 * it finds. FindMiners expands the range into an address list with NetHelper, queues one probe per
 * address on a new AsyncManager built with 40 and the filter-update callback, then waits for the
 * queue to finish. Each probe may ping the host first. It then requests the service status and,
 * for a starting, running or resuming service, passes a ScannedNetworkMiner to onMinerFound.
 * CancelFind acts on the manager of the latest scan.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using GARVARO.Infrastructure;
using GARVARO.Infrastructure.Utils;
using CI = CaldeRia.Infrastructure.Components.Intelligence;
using S = CaldeRia.Infrastructure.Contracts;
using CaldeRia.Components;
using CaldeRia.Infrastructure.Entities;
using CaldeRia.Infrastructure.Utils;

namespace CaldeRia.Services {
	internal sealed class ManagedNetworkScanner : CaldeRia.Infrastructure.Components.INetworkScanner {
		/// <summary>
		/// Manager of the most recent scan; it stays null until FindMiners first runs.
		/// </summary>
		private AsyncManager asyncManager;

		public ManagedNetworkScanner() {
		}

		#region "INetworkScanner Interface"

		/// <summary>
		/// Does nothing if no scan has started yet.
		/// </summary>
		public void CancelFind() {
			if (asyncManager != null)
				asyncManager.Cancel();
		}

		/// <summary>
		/// from, to, servicePort and timeoutSeconds only shape the address list; the probes use
		/// timeoutSecondsAgent, localAddress is not read.
		/// </summary>
		public void FindMiners(string from, string to, int servicePort, int timeoutSeconds, Action<ScannedNetworkMiner> onMinerFound, Action<int> onFilterUpdate, int timeoutSecondsAgent, string localAddress, bool quickScan) {
			if (asyncManager != null)
				asyncManager.Clear();
			asyncManager = new AsyncManager(40, onFilterUpdate);

			// Errors while building the list or running the queue are logged and swallowed, so
			// FindMiners returns normally.
			try {
				// Create list of address to scan
				List<string> addressList = NetHelper.GetIpAddressList(from, to, servicePort, timeoutSeconds);
				Logger.LogMessage(@"List generated: " + addressList.Count);

				// Create scan tasks
				foreach (string addressToScan in addressList)
					asyncManager.AddAction(() => InternalGetManagedMiner(addressToScan, onMinerFound, timeoutSecondsAgent, quickScan));

				// Wait until done
				asyncManager.RunAndWait(0);
			}
			catch (Exception ex) {
				Logger.LogException(ex);
			}
		}

		#endregion

		/// <summary>
		/// Runs once per queued address; timeoutSeconds here is the agent timeout passed by
		/// FindMiners.
		/// </summary>
		private void InternalGetManagedMiner(string address, Action<ScannedNetworkMiner> onMinerFound, int timeoutSeconds, bool quickScan) {
			Logger.LogInfo("Checking: " + address);

			try {
				// With quickScan the host, with its port removed, must answer a ping first;
				// seconds become milliseconds, e.g. 5 → 5000. Without quickScan the ping is
				// skipped.
				if (!quickScan || NetHelper.PingHost(NetHelper.RemovePortPart(address), timeoutSeconds * 1000)) {
					// A null client yields a null status, which the check below treats as not
					// found.
					S.System.ServiceStatus status = AppContext.Instance().GetServicesAccess().Client(address, timeoutSeconds).Execute(i => {
						if (i == null)
							return null;
						return i.ConnectService(null);
					});

					// Only StartPending, Running and ContinuePending count as a managed miner; any
					// other state or a null status is skipped.
					if (status != null && (status.State == S.System.ServiceState.StartPending || status.State == S.System.ServiceState.Running || status.State == S.System.ServiceState.ContinuePending)) {
						ScannedNetworkMiner nm = new ScannedNetworkMiner();
						nm.IsManagedMiner = true;
						nm.Address = address;
						// The service version is stored as the miner description.
						nm.ConfigStatus.MinerDescription = status.Version;

						// The callback runs inside the try, so an exception from it is logged like
						// a probe failure.
						onMinerFound(nm);
					}
				}
			}
			catch (Exception ex) {
				// Each probe catches its own errors, so one bad address does not reach the
				// AsyncManager.
				Logger.LogException(ex);
			}
		}
	}
}
