/*
 * Long-based message kinds numbered 0 to 5. It shares its name with the MessageModels enum, but
 * there the same numbers name other members, so values cannot be cast from one to the other.
 */
using System.Runtime.Serialization;

namespace CaldeRia.Infrastructure.Contracts.Messages
{
    [DataContract]
    [ProtoBuf.ProtoContract(ImplicitFields = ProtoBuf.ImplicitFields.AllFields)]
    public enum MessageType : long
    {
        [EnumMember]
        Benchmark = 0,
        [EnumMember]
        Diagnostics = 1,
        [EnumMember]
        GpuDiagnostics = 2,
        [EnumMember]
        MinerHelp = 3,
        [EnumMember]
        ApiReport = 4,
        [EnumMember]
        ExecuteApiResponse = 5
    }
}
