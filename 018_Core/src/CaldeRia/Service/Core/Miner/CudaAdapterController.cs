/*
 * Keeps a registry of per-port CudaAdapter instances, each paired with a process id. AddProxy
 * registers an entry, GetAdapter looks one up, and RemoveProxy or ShutdownAll tear entries down.
 * Teardown first asks the adapter to shut down, waits, and then kills the process by its id.
 * Failures during teardown are swallowed, so removal from the registry still happens.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using GARVARO.Infrastructure;

namespace CaldeRia.Service.Core.Miner
{
    public class CudaAdapterController
    {
        /// <summary>
        /// Key: The Port, Value: ProxyService
        /// </summary>
        private Dictionary<string, AdapterProxy> proxyList = new Dictionary<string, AdapterProxy>();

        /// <summary>
        /// Uses a fresh, unregistered adapter, so it works for ports that have no entry in the
        /// registry.
        /// </summary>
        public bool TestConnection(string portId)
        {
            var adapter = new CudaAdapter(portId);
            return adapter.TestConnection();
        }

        public void AddProxy(string portId, int pid)
        {
            if (!proxyList.ContainsKey(portId))
            {
                proxyList.Add(portId, new AdapterProxy(new CudaAdapter(portId), pid));
            }else
            {
                // On a duplicate port the first registration and its pid are kept unchanged.
                Logger.LogWarning("Duplicate attempt to add a proxy on port: " + portId);
            }
        }
        
        public void RemoveProxy(string portId)
        {
            if (proxyList.ContainsKey(portId))
            {
                // Must run before Remove, because ShutdownAdapter finds the pid and adapter by
                // looking up this key.
                ShutdownAdapter(portId);
                proxyList.Remove(portId);
            }
        }

        public CudaAdapter GetAdapter(string portId)
        {
            if(proxyList.ContainsKey(portId))
            {
                return proxyList[portId].Adapter;
            }
            // Unknown ports yield null rather than throwing.
            return null;
        }

        private void ShutdownAdapter(string port)
        {
            if (proxyList.ContainsKey(port))
            {
                try
                {
                    Logger.LogMessage("Removing proxy on port: " + port);
                    // If no process has this id, GetProcessById throws, and the outer catch ends
                    // the shutdown silently.
                    System.Diagnostics.Process proc = System.Diagnostics.Process.GetProcessById(proxyList[port].Pid);
                    if (proc != null)
                    {
                        try
                        {
                            // A failed graceful shutdown call is ignored so that the kill below
                            // still runs.
                            proxyList[port].Adapter.Shutdown();
                            // Leaves 500 ms between the shutdown request and the forced kill.
                            Thread.Sleep(500);
                        }
                        catch (Exception)
                        {
                        }
                        
                        proc.Kill();
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        public void ShutdownAll()
        {
            Logger.LogMessage("Removing all adapter controlled proxies (kill -9 proc)");

            // ShutdownAdapter only reads the dictionary, so enumerating it here is allowed; the
            // entries are cleared only after the loop ends.
            foreach (KeyValuePair<string, AdapterProxy> proxy in proxyList)
            {
                ShutdownAdapter(proxy.Key);
            }
            proxyList.Clear();
        }

        /// <summary>
        /// Pairs an adapter with the id of the process that Shutdown later kills.
        /// </summary>
        private sealed class AdapterProxy
        {
            public AdapterProxy(CudaAdapter adapter, int pid)
            {
                Adapter = adapter;
                Pid = pid;
            }

            public CudaAdapter Adapter { get; set; }

            public int Pid { get; set; }
        }
    }
}
