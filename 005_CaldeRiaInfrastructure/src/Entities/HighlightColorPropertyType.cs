/*
 * Highlight colour categories for binary, data-contract and protobuf serialization, numbered by
 * position: None 0, Info 1, Info2 through Info9 as 2 to 9, Warning 10 and Error 11.
 */
using System;
using System.Runtime.Serialization;
using ProtoBuf;

namespace CaldeRia.Infrastructure.Entities
{
    [Serializable]
    [DataContract]
    [ProtoContract]
    public enum HighlightColorPropertyType
    {
        /// <summary>
        /// None is 0, the value of an unset field.
        /// </summary>
        [EnumMember]
        [ProtoEnum]
        None,

        [EnumMember]
        [ProtoEnum]
        Info,

        [EnumMember]
        [ProtoEnum]
        Info2,

        [EnumMember]
        [ProtoEnum]
        Info3,

        [EnumMember]
        [ProtoEnum]
        Info4,

        [EnumMember]
        [ProtoEnum]
        Info5,

        [EnumMember]
        [ProtoEnum]
        Info6,

        [EnumMember]
        [ProtoEnum]
        Info7,

        [EnumMember]
        [ProtoEnum]
        Info8,

        [EnumMember]
        [ProtoEnum]
        Info9,

        /// <summary>
        /// Appending after Error keeps every earlier value; inserting before Warning would shift
        /// both Warning and Error.
        /// </summary>
        [EnumMember]
        [ProtoEnum]
        Warning,

        [EnumMember]
        [ProtoEnum]
        Error
    }
}
