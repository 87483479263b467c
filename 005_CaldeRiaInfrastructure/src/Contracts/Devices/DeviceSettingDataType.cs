/*
 * Tags the kind of value a device setting holds. Only EnumMember marks it, so DataContract
 * serialization writes the member names rather than their numbers.
 */
namespace CaldeRia.Infrastructure.Contracts.Devices
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Runtime.Serialization;
    using ProtoBuf;

    [DataContract]
    public enum DeviceSettingDataType
    {
        [EnumMember]
        String,
        [EnumMember]
        Number,
        [EnumMember]
        Percent,
        [EnumMember]
        Bool,
        [EnumMember]
        List
    }
}
