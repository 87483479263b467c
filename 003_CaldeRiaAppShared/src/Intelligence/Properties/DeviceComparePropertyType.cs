/*
 * Device comparison kinds. Value is the first member and so the default.
 */
namespace CaldeRia.App.Shared.Intelligence.Properties
{
    public enum DeviceComparePropertyType
    {
        Value,
        AsicIdealHashrate
    }
}
