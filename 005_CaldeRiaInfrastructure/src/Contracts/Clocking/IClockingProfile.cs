/*
 * Common clocking-profile contract: a read-only Type, a settable ID and a description text.
 */
using System;

namespace CaldeRia.Infrastructure.Contracts.Clocking
{
    public interface IClockingProfile
    {
        ClockingProfileType Type { get; }
        int ID { get; set; }
        string GetDescription();
    }
}
