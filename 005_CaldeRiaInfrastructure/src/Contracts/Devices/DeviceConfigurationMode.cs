/*
 * Three device configuration modes, marked Serializable, with values 0 to 2 in declaration order.
 */
namespace CaldeRia.Infrastructure.Contracts.Devices
{
    using System = global::System;
    [System.Serializable]
    public enum DeviceConfigurationMode
    {
        Single,
        MultipleAutoDetect,
        MultipleSpecify,
    }
}
