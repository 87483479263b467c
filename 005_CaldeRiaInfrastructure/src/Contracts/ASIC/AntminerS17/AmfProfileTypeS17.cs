/*
 * Defines the selectable profile values for the S17 model as an enum marked for DataContract and
 * protobuf serialization, with Unknown at -1 and Disabled at 0.
 */
namespace CaldeRia.Infrastructure.Contracts.ASIC.AntminerS17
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
    public enum AmfProfileTypeS17
    {
        [EnumMember] Unknown = -1,
        [EnumMember] Disabled,

        [EnumMember] TH380,

        [EnumMember] TH430,

        [EnumMember] TH480,

        [EnumMember] TH530,

        [EnumMember] TH580,

        [EnumMember] TH620,

        [EnumMember] TH650,

        [EnumMember] TH670,

        [EnumMember] TH700,

        [EnumMember] TH720,

        [EnumMember] TH740,

        [EnumMember] TH770,

        [EnumMember] TH800,

        /// <summary>
        /// TH550, TH600 and TH630 are 14, 15 and 16 and follow TH800 at 13. Numeric order therefore
        /// does not follow the number in the name, so compare profiles by name, not by value.
        /// </summary>
        [EnumMember] TH550,

        [EnumMember] TH600,

        [EnumMember] TH630
    }
}
