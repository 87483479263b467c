/*
 * Firmware identifiers, with None at 0 as the value of any unset field.
 */
namespace CaldeRia.Infrastructure.Contracts.Status
{
    public enum KnownFirmware
    {
        None,
        Marathon,
        BraiinsOsPlus,
        Luxor,
    }
}
