/*
 * Defines the selectable profile values for the L3p model as an enum marked for DataContract and
 * protobuf serialization, with Unknown fixed at -1 and Disabled taking 0.
 */
namespace CaldeRia.Infrastructure.Contracts.ASIC.AntminerL3p
{
    #region Usings

    using global::System;
    using global::System.Runtime.Serialization;

    using CaldeRia.Infrastructure.Contracts.ASIC;

    using ProtoBuf;

    #endregion

    [Serializable]
    [DataContract]
    [ProtoContract(ImplicitFields = ImplicitFields.AllPublic)]
    public enum AmfProfileTypeL3p
    {
        [EnumMember] Unknown = -1,
        [EnumMember] Disabled,

        /// <summary>
        /// The profiles count up from 1 in declaration order, so MH500 is 1 and MH715 is 8.
        /// </summary>
        [EnumMember] MH500,

        [EnumMember] MH505,

        [EnumMember] MH540,

        [EnumMember] MH605,

        [EnumMember] MH625,

        [EnumMember] MH645,

        [EnumMember] MH690,

        [EnumMember] MH715
    }
}
