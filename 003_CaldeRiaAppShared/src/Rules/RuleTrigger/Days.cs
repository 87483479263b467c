/*
 * Weekday bit flags combine with OR, and All (0x7f) sets all seven day bits.
 */
using System;

namespace CaldeRia.App.Shared.Rules.RuleTrigger
{
    [Flags]
    public enum Days
    {
        None = 0x00,
        Monday = 0x01,
        Tuesday = 0x02,
        Wednesday = 0x04,
        Thursday = 0x08,
        Friday = 0x10,
        Saturday = 0x20,
        Sunday = 0x40,
        All = 0x7f
    }
}
