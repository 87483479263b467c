/*
 * Lists fan control modes, manual or automatic, with Unknown as the zero default.
 */
namespace CaldeRia.ResourceAccess.SystemMonitor.Linux.AMD
{
    public enum AmdFanMode
    {
        Unknown = 0,
        Manual = 1,
        Auto = 2
    }


}
