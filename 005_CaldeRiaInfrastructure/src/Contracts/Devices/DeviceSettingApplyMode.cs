/*
 * Says whether a device setting applies to all devices or to each one on its own; NotSet is
 * explicitly zero, so a default value means unset.
 */
namespace CaldeRia.Infrastructure.Contracts.Devices
{
    using global::System.Runtime.Serialization;
    using ProtoBuf;

    [DataContract]
    public enum DeviceSettingApplyMode
    {
        [EnumMember]
        NotSet = 0,
        [EnumMember]
        All,
        [EnumMember]
        Individual
    }
}
