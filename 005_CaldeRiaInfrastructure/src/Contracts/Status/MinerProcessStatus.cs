/*
 * Describes a running miner process by its launch arguments, configuration, process id, UTC start
 * time, instance id and window handle. It can be serialized through DataContract or protobuf, with
 * fixed tags 1 to 6.
 */
using ProtoBuf;
using System;
using System.Runtime.Serialization;

namespace CaldeRia.Infrastructure.Contracts.Status
{
    [DataContract]
    [ProtoContract]
    public class MinerProcessStatus
    {
        [DataMember]
        [ProtoMember(1)]
        public string Arguments { get; set; }

        [DataMember]
        [ProtoMember(2)]
        public string Configuration { get; set; }

        [DataMember]
        [ProtoMember(3)]
        public int Pid { get; set; }

        [DataMember]
        [ProtoMember(4)]
        public DateTime StartedUtc { get; set; }

        [DataMember]
        [ProtoMember(5)]
        public int InstanceId { get; set; }

        /// <summary>
        /// Stored as a long so a full 64-bit handle value fits.
        /// </summary>
        [DataMember]
        [ProtoMember(6)]
        public long MainWindowHandle { get; set; }
    }
}
