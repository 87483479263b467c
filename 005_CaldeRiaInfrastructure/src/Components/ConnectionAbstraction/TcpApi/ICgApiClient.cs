/*
 * Contract for sending a string to a miner's TCP API at a given host and port. Send returns
 * nothing, so its outcome comes back only through the ref connectionResult.
 */
using CaldeRia.Infrastructure.Components.ApiSocket;
using CaldeRia.Infrastructure.Contracts.Miner;

namespace CaldeRia.Infrastructure.Components.ConnectionAbstraction.TcpApi
{
    public interface ICgApiClient
    {
        void Send(
            MinerBase miner,
            string hostname,
            int port,
            string data,
            int timeoutSeconds,
            bool readOnce,
            bool readUntilNewline,
            ref SocketConnectionResult connectionResult);
    }
}
