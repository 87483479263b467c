/*
 * Describes a fan command: a positive speed sets a fixed FanSpeed, while zero or a negative value
 * switches to automatic control and leaves FanSpeed at zero.
 */
using System;

namespace CaldeRia.ResourceAccess.Gpu.Shared.Entities
{
    public class GpuFanSet
    {
        /// <summary>
        /// Defaults to automatic mode.
        /// </summary>
        public GpuFanSet() : this(0)
        {
        }

        public GpuFanSet(int fanSpeed)
        {
            if (fanSpeed > 0)
            {
                FanSpeed = Convert.ToUInt32(fanSpeed);
            }
            else
            {
                Auto = true;
            }
        }

        public GpuFanSet(uint fanSpeed)
        {
            if (fanSpeed > 0)
            {
                FanSpeed = fanSpeed;
            }
            else
            {
                Auto = true;
            }
        }

        public uint FanSpeed { get; }

        public bool Auto { get; }
    }
}
