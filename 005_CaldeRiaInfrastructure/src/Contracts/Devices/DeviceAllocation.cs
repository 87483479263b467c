/*
 * Two-value choice between using all devices and using specified GPUs, marked for both
 * protobuf-net and DataContract serialization.
 */
namespace CaldeRia.Infrastructure.Contracts.Devices
{
    using global::System.Runtime.Serialization;
    using ProtoBuf;

    [ProtoContract, DataContract]
    public enum DeviceAllocation
    {
        [ProtoEnum, EnumMember]
        AllDevices,
        [ProtoEnum, EnumMember]
        SpecifyGpus,
    }
}
