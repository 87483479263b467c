/*
 * Contract for sending cloud-connect requests and registering a monitoring handler. Send is
 * synchronous, keyed by miner with a typed request kind, and returns text. SendAsync is keyed by
 * cloud id with a string kind and returns a result object.
 */
using System.Threading.Tasks;
using CaldeRia.Infrastructure.Contracts.Miner;

namespace CaldeRia.Infrastructure.Components.CloudConnect
{
    public interface ICloudConnector
    {
        string Send(MinerBase miner, ICcRequest request, CcRequestType requestType, bool readResponse = true);
        Task<T> SendAsync<T>(string cloudId, ICcRequest request, string requestType, bool readResponse = true) where T : class;
        void RegisterApiMonitoring(ICloudApiController apiController);
        void ProcessCloudApiMonitoring(MinerBase miner, string cloudApiMonitoring);
    }
}
