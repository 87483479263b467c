/*
 * Carries one MinerCommandType together with the miner list it is paired with, as a protobuf-only
 * request.
 */
namespace CaldeRia.Infrastructure.Dtos.ClientServices
{
    using CaldeRia.Infrastructure.Contracts.Commands;

    using ProtoBuf;

    [ProtoContract()]
    public sealed class ExecuteMinerActionDto
    {
        private MinerCommandType _minerCommandType;
        private ListIdentityDto _minerList;

        public ExecuteMinerActionDto()
        {
        }

        /// <summary>
        /// When unset, the command holds its type's default value and MinerList is null. A receiver
        /// therefore cannot tell a missing command from the default one.
        /// </summary>
        [ProtoMember(1)]
        public MinerCommandType MinerCommandType
        {
            get { return _minerCommandType; }
            set { _minerCommandType = value; }
        }

        [ProtoMember(2)]
        public ListIdentityDto MinerList
        {
            get { return _minerList; }
            set { _minerList = value; }
        }
    }
}
