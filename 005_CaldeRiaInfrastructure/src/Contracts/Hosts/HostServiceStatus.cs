/*
 * Pairs a host id with that host's ServiceStatus, so a status can be sent for a specific host
 * through DataContract or protobuf serialization.
 */
using GARVARO.Infrastructure;
using ProtoBuf;
using System.Runtime.Serialization;
using CaldeRia.Infrastructure.Contracts.System;

namespace CaldeRia.Infrastructure.Contracts.Hosts
{
    [DataContract]
    [ProtoContract]
    public sealed class HostServiceStatus
    {
        /// <summary>
        /// Serializers need this parameterless constructor. HostId stays 0 and ServiceStatus stays
        /// null until they are set.
        /// </summary>
        public HostServiceStatus()
        {

        }

        public HostServiceStatus(int hostId, ServiceStatus serviceStatus)
        {
            HostId = hostId;
            ServiceStatus = serviceStatus;
        }

        private int hostId;
        /// <summary>
        /// Tags 1 and 2 must stay fixed for peers that already read this contract.
        /// </summary>
        [DataMember]
        [ProtoMember(1)]
        public int HostId
        {
            get
            {
                return hostId;
            }
            set
            {
                hostId = value;
            }
        }

        private ServiceStatus serviceStatus;
        [DataMember]
        [ProtoMember(2)]
        public ServiceStatus ServiceStatus
        {
            get
            {
                return serviceStatus;
            }
            set
            {
                serviceStatus = value;
            }
        }
    }
}
