/*
 * Predefined device profile kinds, where None is zero and so is the default.
 */
namespace CaldeRia.Infrastructure.Contracts.Devices
{
    using global::System;

    [Serializable]
    public enum DeviceProfilePredefinedType
    {
        None,
        AmdX
    }
}
