using ProtoBuf;
using CaldeRia.Infrastructure.Contracts.Commands;

namespace CaldeRia.Infrastructure.Dtos.ClientServices
{
    /// <summary>
    /// Runs one miner command against every miner in MinerList.
    /// </summary>
    [ProtoContract]
    public sealed class RunMinerCommandDto
    {
        public RunMinerCommandDto()
        {

        }

        [ProtoMember(1)]
        public ListIdentityDto MinerList { get; set; }

        [ProtoMember(2)]
        public MinerCommand MinerCommand { get; set; }

        /// <summary>
        /// Only passed through on the wire; the contract does not say how it interacts with
        /// UseBatch.
        /// </summary>
        [ProtoMember(3)]
        public bool UseAsync { get; set; }

        /// <summary>
        /// This field determines if the command should be batched with other commands.
        /// </summary>
        [ProtoMember(4)]
        public bool UseBatch { get; set; }  
    }
}
