/*
 * Scans a range of addresses and ports for hosts that answer as managed miners. FindMiners expands
 * the range into address strings and queues one TestHost call per address on a thread manager
 * allowing 40 at once. It then blocks until all have run, passing progress to the caller. Each
 * test can ping first, then asks the remote host tester for the service state. CancelFind and
 * Dispose stop a scan through the same thread manager field.
 */
using System;
using CaldeRia.Infrastructure.Contracts.NetworkScan;
using CaldeRia.Infrastructure.Contracts.System;
using CaldeRia.Infrastructure.Entities;
using GARVARO.Infrastructure;
using GARVARO.Infrastructure.Utils;

namespace CaldeRia.Infrastructure.Components.NetworkScan
{
    /// <summary>
    /// Implements managed miner finding
    /// Checks responsiveness of hosts in an address range
    /// </summary>
    public class ManagedNetworkScanner : INetworkScanner
    {
        private readonly ProtocolVersion _protoType;

        public ManagedNetworkScanner(string engineType)
        {
            // The protocol is fixed at construction: V3 only for the engine type equal to the
            // crowd-mode public pool constant, and V2 for any other value.
            _protoType = engineType == Entities.Constants.CrowdModePublicPoolEngineEx
                             ? ProtocolVersion.V3
                             : ProtocolVersion.V2;
        }

        public int MinimumRemovalTime => 3600; //1hr

        private ThreadManager _threadManager;
        private readonly IRemoteHostTester _remoteTester = ObjectContainer.Get<IRemoteHostTester>();

        public void CancelFind()
        {
            if (_threadManager != null)
            {
                _threadManager.Cancel();
            }
        }

        public void Dispose()
        {
            CancelFind();
        }

        public void FindMiners(string startAddress,
            string endAddress,
            int startPort,
            int endPort,
            Action<ScannedNetworkMiner> scanResult,
            Action<int> percentDoneReport,
            ScanSettings scanSettings, Action<string> disconnectedFound = null)
        {
            // Without a registered host tester the scan returns at once, with no results and no
            // progress reported.
            if (_remoteTester == null)
            {
                return;
            }

            // The previous scan's manager is cleared before it is replaced, because the field
            // holds only the latest manager and that is the one CancelFind reaches.
            if (_threadManager != null)
            {
                _threadManager.Clear();
            }

            _threadManager = new ThreadManager(40, percentDoneReport); //Allow up to 40 in parallel

            try
            {
                var allLookupItems = NetHelper.GetIpAddressList(startAddress, endAddress, startPort, endPort);

                Logger.LogMessage("Address to resolve: " + allLookupItems.Count);

                foreach (var lookupItem in allLookupItems)
                {
                    // A local copy keeps each queued lambda bound to its own address.
                    var item = lookupItem;
                    _threadManager.AddAction(() => TestHost(item, scanResult, scanSettings.TimeoutSeconds,
                        scanSettings.PingFirst));
                }

                // Blocks the caller until every queued test finishes. Errors while building or
                // running the list are logged, not thrown.
                _threadManager.RunAndWait();
            }
            catch (Exception ex)
            {
                Logger.LogException(ex, true);
            }
        }

        private void TestHost(string address,
                              Action<ScannedNetworkMiner> scanResult, int timeoutSeconds,
            bool ping)
        {
            // Timeouts arrive in seconds and are passed on in milliseconds, so 5 becomes 5000.
            // With ping on, the port part is removed before pinging, and a host that does not
            // answer is skipped without a remote test.
            Logger.LogInfo("Checking address: " + address);

            try
            {
                // ReSharper disable once InvertIf - better readability with regular if
                if (ping && !NetHelper.PingHost(NetHelper.RemovePortPart(address), timeoutSeconds * 1000))
                {
                    return;
                }

                var tResult = _remoteTester.TestHost(address,
                    null, _protoType,
                    timeoutSeconds * 1000);

                // ReSharper disable once InvertIf - plain "if" for better readability
                if (tResult != null)
                {
                    // AuthFailed is reported just like Running and WaitingSettings. Any other
                    // state, or a null result, reports nothing.
                    if (tResult.State == ServiceState.AuthFailed ||
                        tResult.State == ServiceState.Running ||
                        tResult.State == ServiceState.WaitingSettings)
                    {
                        var result = new ScannedNetworkMiner
                        {
                            IsManagedMiner = true,
                            Address = address
                        };

                        // The version string returned by the test becomes the miner description.
                        result.ConfigStatus.MinerDescription = tResult.Version;


                        scanResult(result);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex, true);
            }
        }
    }
}
