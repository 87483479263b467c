/*
 * Defines the selectable profile values for the L7 model as an enum marked for DataContract and
 * protobuf serialization, with Unknown fixed at -1.
 */
namespace CaldeRia.Infrastructure.Contracts.ASIC.AntminerL7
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
    public enum AmfProfileTypeL7
    {
        [EnumMember] Unknown = -1,
        /// <summary>
        /// Disabled gets 0, so default(AmfProfileTypeL7) and an unset field read as Disabled, not
        /// Unknown.
        /// </summary>
        [EnumMember] Disabled,

        [EnumMember] MH4800,

        [EnumMember] MH5350,

        [EnumMember] MH5850,

        [EnumMember] MH6400,

        [EnumMember] MH6900,

        [EnumMember] MH7450,

        [EnumMember] MH7980,

        [EnumMember] MH8500,

        [EnumMember] MH9020,

        [EnumMember] MH9250,

        [EnumMember] MH9500,

        [EnumMember] MH10000,

        [EnumMember] MH10500,

        [EnumMember] MH11000,

        [EnumMember] MH11500,

        /// <summary>
        /// The value rises by one per member, so MH4800 is 1 and MH12000 is 16. Inserting a member
        /// shifts every later number.
        /// </summary>
        [EnumMember] MH12000
    }
}
