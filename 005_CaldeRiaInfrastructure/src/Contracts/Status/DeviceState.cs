/*
 * Device states Disabled 0 to Sick 3; Hashing equals Enabled and IdleNegative equals Dead.
 */
namespace CaldeRia.Infrastructure.Contracts.Status
{
    public enum DeviceState
    {
        Disabled,
        Enabled,
        Dead,
        Sick,
        Hashing = Enabled,
        IdleNegative = Dead,
    }
}
