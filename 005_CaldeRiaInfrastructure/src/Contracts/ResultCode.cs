/*
 * Outcome codes serialisable through DataContract and ProtoBuf, ranging from failures to success,
 * plus the stages of an SSH connection and its commands.
 */
using System.Runtime.Serialization;
using ProtoBuf;

namespace CaldeRia.Infrastructure.Contracts
{
    [DataContract]
    [ProtoContract]
    public enum ResultCode
    {
        /// <summary>
        /// Unnumbered members count up from None at 0, so Success is 5 and NotFound is 10.
        /// Inserting a member here would shift every later value.
        /// </summary>
        [EnumMember]
        [ProtoEnum]
        None,

        [EnumMember]
        [ProtoEnum]
        GeneralFailure,

        //common auth problem
        [EnumMember]
        [ProtoEnum]
        AuthFailure,

        //device possibly offline
        [EnumMember]
        [ProtoEnum]
        ConnectionFailure,

        [EnumMember]
        [ProtoEnum]
        ExecutionFailure,

        [EnumMember]
        [ProtoEnum]
        Success,

        [EnumMember]
        [ProtoEnum]
        NotSupported,

        [EnumMember]
        [ProtoEnum]
        Rejected,             // software has made the decision to reject, eg pools not supported

        [EnumMember]
        [ProtoEnum]
        InvalidParameter,

        [EnumMember]
        [ProtoEnum]
        InvalidFile,

        [EnumMember]
        [ProtoEnum]
        NotFound,
        /// <summary>
        /// These aliases share numbers with the members they name: OK equals Success (5), and both
        /// GeneralError and Error equal GeneralFailure (1). They carry no serialisation attributes.
        /// </summary>
        OK = Success,
        GeneralError = GeneralFailure,
        Unauthorized = AuthFailure,
        NetworkError = ConnectionFailure,
        Error = GeneralFailure,
        // Stages of an SSH connection and its commands.
        [EnumMember]
        [ProtoEnum]
        Connecting = 11,
        /// <summary>
        /// The stage values are pinned, running from Connecting at 11, right after NotFound, to
        /// Done at 17, so they never overlap the outcome codes.
        /// </summary>
        [EnumMember]
        [ProtoEnum]
        TryingToLogin = 12,
        [EnumMember]
        [ProtoEnum]
        Login = 13,
        [EnumMember]
        [ProtoEnum]
        SshSession = 14,
        [EnumMember]
        [ProtoEnum]
        LoginSuccess = 15,
        [EnumMember]
        [ProtoEnum]
        SendingCommands = 16,
        [EnumMember]
        [ProtoEnum]
        Done = 17
    }
}
