/*
 * Performance modes; Max is an alias of Force and shares its value 1.
 */
namespace CaldeRia.ResourceAccess.SystemMonitor.Linux.nvidia
{
    public enum NvPerfMode
    {
        Untouched,
        Force,
        Auto,
        Max = Force
    }
}
