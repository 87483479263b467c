/*
 * Holds the status of each cloud host and a container for a list of them. Each class can be
 * written by DataContract, binary and protobuf serializers, and uses fixed protobuf field numbers.
 * CloudHostStatus copies Version and State from a ServiceStatus when one is given. The two miner
 * counts are set separately.
 */
namespace CaldeRia.Infrastructure.Dtos
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using Contracts.System;
    using ProtoBuf;

    [Serializable]
    [DataContract]
    [ProtoContract]
    public class CloudHostStatus
    {
        public CloudHostStatus()
        { }

        public CloudHostStatus(string cloudId, ServiceStatus status)
        {
            CloudId = cloudId;
            // A null status leaves Version null and State at its default value, so only CloudId is
            // filled in.
            if (status != null)
            {
                Version = status.Version;
                State = status.State;
            }
        }

        /// <summary>
        /// Protobuf field numbers 1 to 5 identify these members on the wire, so changing them stops
        /// earlier data from reading back correctly.
        /// </summary>
        [DataMember]
        [ProtoMember(1)]
        public string CloudId { get; set; }

        [DataMember]
        [ProtoMember(2)]
        public string Version { get; set; }

        [DataMember]
        [ProtoMember(3)]
        public ServiceState State { get; set; }

        [DataMember]
        [ProtoMember(4)]
        public int ManagedMinerCount { get; set; }

        [DataMember]
        [ProtoMember(5)]
        public int ExternalMinerCount { get; set; }
    }

    [Serializable]
    [DataContract]
    [ProtoContract]
    public class CloudHostStatusDto
    {
        public CloudHostStatusDto()
        { }

        [DataMember]
        [ProtoMember(1)]
        public string Version { get; set; }

        [DataMember]
        [ProtoMember(2)]
        public List<CloudHostStatus> HostStatusList { get; set; }
    }
}
