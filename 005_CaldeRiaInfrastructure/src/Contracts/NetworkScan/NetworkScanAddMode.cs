/*
 * Add modes numbered 0 to 2, with IpAddress as the default. Members carry binary, data-contract
 * and protobuf markers, so their names and numbers must stay fixed.
 */
using System;
using System.Runtime.Serialization;

namespace CaldeRia.Infrastructure.Contracts.NetworkScan
{
    [Serializable]
    [DataContract]
    [ProtoBuf.ProtoContract]    
    public enum NetworkScanAddMode
    {
        [EnumMember]
        [ProtoBuf.ProtoEnum]
        IpAddress = 0,
        [EnumMember]
        [ProtoBuf.ProtoEnum]
        Hostname = 1,
        [EnumMember]
        [ProtoBuf.ProtoEnum]
        IpLinkedHostname = 2
    }
}
