/*
 * Long-based with implicit values: SSH 0, Web 1, Auto 2, RestoreCache 3. SSH is therefore the
 * default of an unset field.
 */
using System.Runtime.Serialization;

namespace CaldeRia.Infrastructure.Contracts.Commands.Batch
{
    [DataContract]
    [ProtoBuf.ProtoContract(ImplicitFields = ProtoBuf.ImplicitFields.AllFields)]
    public enum CommandMethodType : long
    {
        [EnumMember]
        SSH,
        [EnumMember]
        Web,
        [EnumMember]
        Auto,
        [EnumMember]
        RestoreCache
    }
}
