using System;
using CaldeRia.Infrastructure.Components.ApiSocket;
using CaldeRia.Infrastructure.Components.CloudConnect;
using CaldeRia.Infrastructure.Contracts.Miner;
using GARVARO.Infrastructure;

namespace CaldeRia.Infrastructure.Components.ConnectionAbstraction.TcpApi
{
    /// <summary>
    /// Sends an API command to a cloud connected miner through the Cloud Connect relay; hostname
    /// and port are the relay's business.
    /// </summary>
    public class CgApiClientCloudConnect : ICgApiClient
    {
        public void Send(MinerBase miner, string hostname, int port, string data, int timeoutSeconds, bool readOnce, bool readUntilNewline,
            ref SocketConnectionResult connectionResult)
        {
            var cloudConnector = ObjectContainer.Get<ICloudConnector>();
            if (cloudConnector == null)
                throw new InvalidOperationException("Cloud Connect is not available");

            var request = new CcApiRequest
            {
                Command = data,
                TimeoutSeconds = timeoutSeconds
            };

            connectionResult.Data = cloudConnector.Send(miner, request, CcRequestType.ApiRequest);
            connectionResult.ConnectionSuccessful = connectionResult.Data != null;
        }
    }
}
