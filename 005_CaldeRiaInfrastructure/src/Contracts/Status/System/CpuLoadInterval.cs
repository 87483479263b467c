/*
 * Explicit values 1, 5 and 15; the default 0 matches no member.
 */
namespace CaldeRia.Infrastructure.Contracts.Status.System
{
    public enum CpuLoadInterval
    {
        Interval1Min = 1,

        Interval5Min = 5,

        Interval15Min = 15,

        /// <summary>
        /// Same value 5 as Interval5Min, so the two compare equal.
        /// </summary>
        Interval5Sec = Interval5Min,
    }
}
