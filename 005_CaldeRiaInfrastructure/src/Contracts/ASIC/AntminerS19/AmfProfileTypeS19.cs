/*
 * Defines three separate profile enums for S19 variants, each marked for DataContract and protobuf
 * serialization. In each one Unknown is -1, Disabled is 0, and the profiles count up from 1.
 * Several names appear in more than one enum with different numbers, so only a conversion by name
 * keeps the meaning.
 */
namespace CaldeRia.Infrastructure.Contracts.ASIC.AntminerS19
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
    public enum AmfProfileTypeS19
    {
        [EnumMember] Unknown = -1,
        [EnumMember] Disabled,

        [EnumMember] TH78,

        [EnumMember] TH85,

        /// <summary>
        /// TH91 is 3 here but 6 in AmfProfileTypeS19_126, so a plain numeric cast between these
        /// enums lands on a different profile.
        /// </summary>
        [EnumMember] TH91,

        [EnumMember] TH99,

        [EnumMember] TH102,

        [EnumMember] TH105,

        [EnumMember] TH110,

        [EnumMember] TH115,

        [EnumMember] TH120,

        [EnumMember] TH124
    }

    /// <summary>
    /// Here the values run from TH67 = 1 to TH130 = 14.
    /// </summary>
    [Serializable]
    [DataContract]
    [ProtoContract(ImplicitFields = ImplicitFields.AllPublic)]
    public enum AmfProfileTypeS19_126
    {
        [EnumMember] Unknown = -1,
        [EnumMember] Disabled,

        [EnumMember] TH67,

        [EnumMember] TH71,

        [EnumMember] TH76,

        [EnumMember] TH81,

        [EnumMember] TH86,

        [EnumMember] TH91,

        [EnumMember] TH96,

        [EnumMember] TH101,

        [EnumMember] TH105,

        [EnumMember] TH110,

        [EnumMember] TH115,

        [EnumMember] TH120,

        [EnumMember] TH125,

        [EnumMember] TH130
    }

    /// <summary>
    /// Here the values run from TH64 = 1 to TH110 = 15. TH67, TH76 and others also appear in
    /// AmfProfileTypeS19_126, but with different values.
    /// </summary>
    [Serializable]
    [DataContract]
    [ProtoContract(ImplicitFields = ImplicitFields.AllPublic)]
    public enum AmfProfileTypeS19_88
    {
        [EnumMember] Unknown = -1,
        [EnumMember] Disabled,

        [EnumMember] TH64,

        [EnumMember] TH67,

        [EnumMember] TH70,

        [EnumMember] TH73,

        [EnumMember] TH76,

        [EnumMember] TH80,

        [EnumMember] TH84,

        [EnumMember] TH86,

        [EnumMember] TH89,

        [EnumMember] TH93,

        [EnumMember] TH96,

        [EnumMember] TH100,

        [EnumMember] TH103,

        [EnumMember] TH106,

        [EnumMember] TH110
    }
}
