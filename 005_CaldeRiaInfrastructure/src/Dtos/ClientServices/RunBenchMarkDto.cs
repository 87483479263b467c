/*
 * Protobuf contract that runs a BenchmarkCommand on one miner, given by MinerId.
 */
using ProtoBuf;
using CaldeRia.Infrastructure.Contracts.Commands;

namespace CaldeRia.Infrastructure.Dtos.ClientServices
{
    [ProtoContract]
    public sealed class RunBenchMarkDto
    {
        public RunBenchMarkDto()
        {

        }

        [ProtoMember(1)]
        public int MinerId { get; set; }

        [ProtoMember(2)]
        public BenchmarkCommand BenchmarkCommand { get; set; }
    }
}
