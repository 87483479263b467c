/*
 * Protobuf message that pairs a miner id (field 1) with its new MinerControlState (field 2). Both
 * properties only wrap private backing fields.
 */
namespace CaldeRia.Infrastructure.Dtos
{
    using Contracts.Miner;
    using ProtoBuf;

    [ProtoContract]
    public class ControlStateChangedDto
    {
        private int minerId;
        private MinerControlState minerControlState;

        public ControlStateChangedDto()
        { }

        [ProtoMember(1)]
        public int MinerId
        {
            get => minerId;
            set => minerId = value;
        }

        [ProtoMember(2)]
        public MinerControlState MinerControlState
        {
            get => minerControlState;
            set => minerControlState = value;
        }
    }
}
