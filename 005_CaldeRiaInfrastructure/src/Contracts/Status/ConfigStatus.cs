using System.Runtime.Serialization;
using ProtoBuf;

namespace CaldeRia.Infrastructure.Contracts.Status
{
    /// <summary>
    /// What the mining software reports about its set-up: device counts per kind and its own
    /// description.
    /// </summary>
    [DataContract]
    [ProtoContract]
    public class ConfigStatus
    {
        [DataMember]
        [ProtoMember(1)]
        public int GpuCount { get; set; }

        [DataMember]
        [ProtoMember(2)]
        public int AscCount { get; set; }

        [DataMember]
        [ProtoMember(3)]
        public int PgaCount { get; set; }

        [DataMember]
        [ProtoMember(4)]
        public int CpuCount { get; set; }

        [DataMember]
        [ProtoMember(5)]
        public string MinerDescription { get; set; }
    }
}
