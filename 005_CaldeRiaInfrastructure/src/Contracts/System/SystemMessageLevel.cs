/*
 * Message levels numbered from ErrorDialog 0 to InfoNotification 3.
 */
using System.Runtime.Serialization;
using ProtoBuf;

namespace CaldeRia.Infrastructure.Contracts.System
{
    [DataContract]
    [ProtoContract(ImplicitFields = ImplicitFields.AllPublic)]
    public enum SystemMessageLevel
    {
        [EnumMember]
        ErrorDialog,

        [EnumMember]
        InfoDialog,

        [EnumMember]
        WarningNotification,

        [EnumMember]
        InfoNotification,
        /// <summary>
        /// Error holds ErrorDialog's value 0, so it is also the default level.
        /// </summary>
        Error = ErrorDialog
    }
}
