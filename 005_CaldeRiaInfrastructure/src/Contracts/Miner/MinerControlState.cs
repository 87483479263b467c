using System;
using System.Runtime.Serialization;
using ProtoBuf;

namespace CaldeRia.Infrastructure.Contracts.Miner
{
    /// <summary>
    /// Runtime control state of a miner: process state, API connection, ping result and the last
    /// error. Sent to clients in ControlStateChangedDto.
    /// </summary>
    [Serializable]
    [DataContract]
    [ProtoContract]
    public class MinerControlState
    {
        [DataMember]
        [ProtoMember(1)]
        public MinerState State { get; set; }

        [DataMember]
        [ProtoMember(2)]
        public MinerApiState ApiState { get; set; }

        [DataMember]
        [ProtoMember(3)]
        public string Error { get; set; }

        [DataMember]
        [ProtoMember(4)]
        public bool PendingCommand { get; set; }

        [DataMember]
        [ProtoMember(5)]
        public PingState PingState { get; set; }

        [DataMember]
        [ProtoMember(6)]
        public string Version { get; set; }

        /// <summary>
        /// Set while the miner's address still has to be pinged in the next bulk ping round.
        /// </summary>
        public bool ShouldPing { get; set; }

        public string PrepareLog()
        {
            return "\r\nState=" + State + "\r\nApiState=" + ApiState + "\r\nPingState=" + PingState + "\r\nPendingCommand=" + PendingCommand
                + (string.IsNullOrEmpty(Error) ? string.Empty : "\r\nError=" + Error);
        }
    }
}
