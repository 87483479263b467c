/*
 * Serializable summary for one host id, with Total and Active counts and three lists of
 * AutoDiscoveredHost entries: Discovered, Disconnected and MacChanged. The counts are not derived
 * from the lists here, so each value is set separately, and all three lists start as null.
 */
namespace CaldeRia.Infrastructure.Entities.AutoDiscovery
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using ProtoBuf;

    [Serializable]
    [DataContract]
    [ProtoContract]
    public class AutoDiscoveryResult
    {
        public AutoDiscoveryResult()
        { }

        [DataMember]
        [ProtoMember(1)]
        public int HostId { get; set; }

        [DataMember]
        [ProtoMember(2)]
        public int Total { get; set; }

        [DataMember]
        [ProtoMember(3)]
        public int Active { get; set; }

        [DataMember]
        [ProtoMember(4)]
        public List<AutoDiscoveredHost> Discovered { get; set; }

        [DataMember]
        [ProtoMember(5)]
        public List<AutoDiscoveredHost> Disconnected { get; set; }

        [DataMember]
        [ProtoMember(6)]
        public List<AutoDiscoveredHost> MacChanged { get; set; }
    }
}
