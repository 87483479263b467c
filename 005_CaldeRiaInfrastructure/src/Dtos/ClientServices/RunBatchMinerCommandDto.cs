/*
 * Protobuf contract that sends one BatchMinerCommand to every miner listed in MinerList.
 */
using ProtoBuf;
using CaldeRia.Infrastructure.Contracts.Commands;

namespace CaldeRia.Infrastructure.Dtos.ClientServices
{
    [ProtoContract]
    public sealed class RunBatchMinerCommandDto
    {
        public RunBatchMinerCommandDto()
        {

        }

        [ProtoMember(1)]
        public ListIdentityDto MinerList { get; set; }

        [ProtoMember(2)]
        public BatchMinerCommand BatchMinerCommand { get; set; }
    }
}
