/*
 * Defines the selectable profile values for the S17p model as an enum marked for DataContract and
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
    public enum AmfProfileTypeS17p
    {
        [EnumMember] Unknown = -1,
        [EnumMember] Disabled,

        [EnumMember] TH520,

        [EnumMember] TH580,

        [EnumMember] TH650,

        [EnumMember] TH710,

        [EnumMember] TH780,

        [EnumMember] TH840,

        [EnumMember] TH910,

        [EnumMember] TH930,

        [EnumMember] TH950,

        /// <summary>
        /// From here the order restarts below TH950, which is 9. TH550 is 10 and TH880 is 16, so a
        /// larger value is not a larger name.
        /// </summary>
        [EnumMember] TH550,

        [EnumMember] TH600,

        [EnumMember] TH620,

        [EnumMember] TH680,

        [EnumMember] TH740,

        [EnumMember] TH800,

        [EnumMember] TH880
    }
}
