/*
 * Long-based with implicit values, so LedFlash is 0 and Temperature is 4. Inserting a member
 * mid-list renumbers every later one.
 */
using System.Runtime.Serialization;

namespace CaldeRia.Infrastructure.Contracts.Commands.Batch
{
    [DataContract]
    [ProtoBuf.ProtoContract(ImplicitFields = ProtoBuf.ImplicitFields.AllFields)]
    public enum AntminerWebPropertyType : long
    {
        [EnumMember]
        LedFlash,
        [EnumMember]
        SleepMode,
        [EnumMember]
        ClearLog,
        [EnumMember]
        Power,
        [EnumMember]
        Temperature
    }
}
