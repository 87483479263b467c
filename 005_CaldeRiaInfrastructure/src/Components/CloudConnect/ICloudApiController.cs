/*
 * Contract for handling cloud API monitoring input received for a miner.
 */
using CaldeRia.Infrastructure.Contracts.Miner;

namespace CaldeRia.Infrastructure.Components.CloudConnect
{
    public interface ICloudApiController
    {
        void ProcessCloudApiMonitoring(MinerBase miner, string input);
    }
}
