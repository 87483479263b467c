/*
 * Forwards miner operations for a single port to a remote service through an ApiProxyClient built
 * from that port id. Each method passes a lambda naming one service operation to CallService and
 * returns what that call yields.
 */
using System.Collections.Generic;
using CaldeRia.Infrastructure.Contracts.Pool;
using CaldeRia.Service.ApiProxy.Contracts.ServiceContracts;
using GARVARO.Infrastructure.ServiceModel;

namespace CaldeRia.Service.Core.Miner
{
    /// <summary>
    /// Class is just a wrapper around calling the CUDA console App
    /// </summary>
    public class CudaAdapter
    {
        private ApiProxyClient serviceProxy;
        private string myPortId;

        /// <summary>
        /// The port id is used twice: once to build the client, and once kept for LaunchMiner.
        /// </summary>
        public CudaAdapter(string portId)
        {
            this.myPortId = portId;
            serviceProxy = new ApiProxyClient(portId);
        }

        public bool TestConnection()
        {
            return this.serviceProxy.CallService(x => x.TestConnection());
        }

        public bool LaunchMiner( string command, string argument, string workingDir, List<SinglePool> poolList, int prioritizePoolId)
        {
            // The adapter's own port id is added to the caller's arguments, so the service learns
            // which port the miner belongs to.
            return this.serviceProxy.CallService(x => x.LaunchMiner(command, argument, workingDir, this.myPortId, poolList, prioritizePoolId));
        }

        public string Execute(string cmd)
        {
            return this.serviceProxy.CallService(x => x.Execute(cmd));
        }

        public List<string> GetConsoleOutput()
        {
            return this.serviceProxy.CallService(x => x.GetConsoleOutput());
        }

        public void Shutdown()
        {
            // Any result of the remote shutdown is discarded.
            this.serviceProxy.CallService(x => x.Shutdown());
        }
    }
}
