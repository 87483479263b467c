/*
 * Miner states numbered 0 to 11. ManualStopped, not Undefined (8), is 0 and therefore the default
 * of an unset field.
 */
using System.Runtime.Serialization;

namespace CaldeRia.Infrastructure.Contracts.Miner
{
    [DataContract]
    [ProtoBuf.ProtoContract(ImplicitFields = ProtoBuf.ImplicitFields.AllFields)]
    public enum MinerState
    {
        [EnumMember]
        ManualStopped = 0,
        [EnumMember]
        Stopped = 1,
        [EnumMember]
        Starting = 2,
        [EnumMember]
        Executing = 3,
        [EnumMember]
        Stopping = 4,
        [EnumMember]
        Connected = 5,
        [EnumMember]
        Removed = 6,
        [EnumMember]
        Paused = 7,
        [EnumMember]
        Undefined = 8,
        [EnumMember]
        Standby = 9,
        [EnumMember]
        Failed = 10,
        [EnumMember]
        PendingActivation = 11,
        /// <summary>
        /// Aliases share numbers. Started, Enabled and Mining all equal Executing (3), and Disabled
        /// equals Paused (7), so a test for Enabled also matches a state set as Mining.
        /// </summary>
        Inactive = Stopped,
        Connecting = Starting,
        Mining = Executing,
        Disabled = Paused,
        Started = Executing,
        Enabled = Executing,
        Error = Failed
    }
}
