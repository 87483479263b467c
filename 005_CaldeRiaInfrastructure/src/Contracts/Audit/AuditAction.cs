/*
 * Names the kinds of action recorded in audit entries, as an enum serialized by protobuf-net and
 * DataContractSerializer. Only Unknown has an explicit value (0), and every later member takes the
 * previous value plus one, so Add is 1 and UpgradeInternal is 64. Six trailing aliases reuse
 * existing values under second names. Because the values depend on position, new members can only
 * be appended after UpgradeInternal. Inserting or removing one shifts every value after it and
 * changes the meaning of stored data.
 */
using System.Runtime.Serialization;
using ProtoBuf;

namespace CaldeRia.Infrastructure.Contracts.Audit
{
    [ProtoContract]
    [DataContract]
    public enum AuditAction
    {
        [EnumMember]
        [ProtoEnum]
        Unknown = 0,

        [EnumMember]
        [ProtoEnum]
        Add,

        [EnumMember]
        [ProtoEnum]
        Remove,

        [EnumMember]
        [ProtoEnum]
        Save,

        [EnumMember]
        [ProtoEnum]
        Notes,

        /// <summary>
        /// TagsObsolete must keep its slot at 5. Removing it would move Enabled from 6 to 5 and
        /// shift every later member by one.
        /// </summary>
        [EnumMember]
        [ProtoEnum]
        TagsObsolete,

        [EnumMember]
        [ProtoEnum]
        Enabled,

        [EnumMember]
        [ProtoEnum]
        Disabled,

        [EnumMember]
        [ProtoEnum]
        Upgrade,

        [EnumMember]
        [ProtoEnum]
        Start,

        [EnumMember]
        [ProtoEnum]
        Stop,

        [EnumMember]
        [ProtoEnum]
        Restart,

        [EnumMember]
        [ProtoEnum]
        ShutdownComputer,

        [EnumMember]
        [ProtoEnum]
        Reboot,

        [EnumMember]
        [ProtoEnum]
        Sleep,

        [EnumMember]
        [ProtoEnum]
        ManualAction,

        [EnumMember]
        [ProtoEnum]
        ExecuteRemoteCommand,

        [EnumMember]
        [ProtoEnum]
        Diagnostics,

        [EnumMember]
        [ProtoEnum]
        Benchmark,

        [EnumMember]
        [ProtoEnum]
        Change,

        [EnumMember]
        [ProtoEnum]
        PrioritizePool,

        [EnumMember]
        [ProtoEnum]
        Backup,

        [EnumMember]
        [ProtoEnum]
        Restore,

        [EnumMember]
        [ProtoEnum]
        Clear,

        [EnumMember]
        [ProtoEnum]
        ConfigureAsic,

        [EnumMember]
        [ProtoEnum]
        GpuClockingLower,

        [EnumMember]
        [ProtoEnum]
        ProfitSwitching,

        [EnumMember]
        [ProtoEnum]
        ResumeMining,

        [EnumMember]
        [ProtoEnum]
        ApplyExternalTemplate,

        [EnumMember]
        [ProtoEnum]
        ApplyManagedTemplate,

        [EnumMember]
        [ProtoEnum]
        ApplyProfitProfile,

        [EnumMember]
        [ProtoEnum]
        RemoveAll,

        [EnumMember]
        [ProtoEnum]
        CurtailPause,

        [EnumMember]
        [ProtoEnum]
        CurtailResume,
        /// <summary>
        /// Counting on from Add at 1, SignIn is 34 and SignOut is 35. Login and Logout below are
        /// the same two values.
        /// </summary>
        [EnumMember]
        [ProtoEnum]
        SignIn,
        [EnumMember]
        [ProtoEnum]
        SignOut,
        [EnumMember]
        [ProtoEnum]
        Append,
        [EnumMember]
        [ProtoEnum]
        Approve,
        [EnumMember]
        [ProtoEnum]
        ChangeGroup,
        [EnumMember]
        [ProtoEnum]
        Delete,
        [EnumMember]
        [ProtoEnum]
        Downgrade,
        [EnumMember]
        [ProtoEnum]
        Export,
        [EnumMember]
        [ProtoEnum]
        Import,
        [EnumMember]
        [ProtoEnum]
        Join,
        [EnumMember]
        [ProtoEnum]
        Leave,
        [EnumMember]
        [ProtoEnum]
        MinerChanged,
        [EnumMember]
        [ProtoEnum]
        NewTag,
        [EnumMember]
        [ProtoEnum]
        Reject,
        [EnumMember]
        [ProtoEnum]
        Release,
        [EnumMember]
        [ProtoEnum]
        Rename,
        [EnumMember]
        [ProtoEnum]
        Renew,
        [EnumMember]
        [ProtoEnum]
        Report,
        [EnumMember]
        [ProtoEnum]
        RequestJoin,
        [EnumMember]
        [ProtoEnum]
        RequestLeave,
        [EnumMember]
        [ProtoEnum]
        Reset,
        [EnumMember]
        [ProtoEnum]
        Revive,
        [EnumMember]
        [ProtoEnum]
        Set,
        [EnumMember]
        [ProtoEnum]
        Subscribe,
        [EnumMember]
        [ProtoEnum]
        SwitchAlgorithm,
        [EnumMember]
        [ProtoEnum]
        TagAdded,
        [EnumMember]
        [ProtoEnum]
        TagDeleted,
        [EnumMember]
        [ProtoEnum]
        TagsChanged,
        [EnumMember]
        [ProtoEnum]
        Unsubscribe,
        [EnumMember]
        [ProtoEnum]
        Update,
        [EnumMember]
        [ProtoEnum]
        UpgradeInternal,
        /// <summary>
        /// These aliases carry no EnumMember or ProtoEnum attribute and add no new values. Added
        /// equals Add (1), Enable equals Enabled (6), Disable equals Disabled (7), Login equals
        /// SignIn (34), Logout equals SignOut (35), and ExecutedManual equals ManualAction (15).
        /// Because two names share each value, ToString cannot show which name was used, and a
        /// switch that lists both names of one pair does not compile.
        /// </summary>
        Added = Add,
        Enable = Enabled,
        Disable = Disabled,
        Login = SignIn,
        Logout = SignOut,
        ExecutedManual = ManualAction
    }
}
