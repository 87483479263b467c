/*
 * Pool states Disabled 0, Enabled 1, MarkedDelete 2, Dead 3 and LESEnabled 4.
 */
using ProtoBuf;

namespace CaldeRia.Infrastructure.Contracts.Status
{
    [ProtoContract(ImplicitFields = ImplicitFields.AllPublic)]
    public enum PoolState
    {
        Disabled,
        Enabled,
        MarkedDelete,
        Dead,
        LESEnabled,
        /// <summary>
        /// Each alias shares its target's value, so ReportedAsWorking cannot be told apart from
        /// Enabled or Active.
        /// </summary>
        Active = Enabled,
        LESDisabled = Disabled,
        Failed = Dead,
        ReportedAsWorking = Enabled,
        ReportedAsNotWorking = Disabled
    }
}
