/*
 * Protobuf message that reports a system message about a miner. It carries the miner id, a
 * SystemMessageLevel, the text, and the engine type, algorithm and pool id involved, in fields 1
 * to 6. All properties are plain wrappers over private fields with no checks.
 */
namespace CaldeRia.Infrastructure.Dtos
{
    using Contracts.System;
    using ProtoBuf;

    [ProtoContract]
    public class SystemMessageDto
    {
        private int minerId;
        private SystemMessageLevel systemMessageLevel;
        private string message;
        private string minerEngineType;
        private string algorithm;
        private int poolId;

        public SystemMessageDto()
        { }

        [ProtoMember(1)]
        public int MinerId
        {
            get => minerId;
            set => minerId = value;
        }

        [ProtoMember(2)]
        public SystemMessageLevel SystemMessageLevel
        {
            get => systemMessageLevel;
            set => systemMessageLevel = value;
        }

        [ProtoMember(3)]
        public string Message
        {
            get => message;
            set => message = value;
        }

        /// <summary>
        /// Engine type and algorithm are free strings rather than enums, so any value, including
        /// null, passes through unchanged.
        /// </summary>
        [ProtoMember(4)]
        public string MinerEngineType
        {
            get => minerEngineType;
            set => minerEngineType = value;
        }

        [ProtoMember(5)]
        public string Algorithm
        {
            get => algorithm;
            set => algorithm = value;
        }

        [ProtoMember(6)]
        public int PoolId
        {
            get => poolId;
            set => poolId = value;
        }
    }
}
