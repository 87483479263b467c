using System.Runtime.Serialization;
using ProtoBuf;

namespace CaldeRia.Infrastructure.Contracts.Commands
{
    /// <summary>
    /// A pool operation (PoolCommandType) on one pool of a miner.
    /// </summary>
    [DataContract]
    [ProtoContract]
    public class PoolCommand : MinerCommand
    {
        public PoolCommand() : base(MinerCommandType.PoolCommand)
        {
        }

        public PoolCommand(PoolCommandType poolCommandType, int poolId) : this()
        {
            PoolCommandType = poolCommandType;
            PoolId = poolId;
        }

        [DataMember]
        [ProtoMember(1)]
        public PoolCommandType PoolCommandType { get; set; }

        [DataMember]
        [ProtoMember(2)]
        public int PoolId { get; set; }
    }
}
