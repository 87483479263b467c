/*
 * Device properties a rule trigger can read; the enum is serializable, so keep the numbers
 * unchanged.
 */
using System;

namespace CaldeRia.App.Shared.Rules.RuleTrigger
{
    [Serializable]
    public enum DevicePropertyType 
    {
        GpuCoreClock = 0,
        GpuMemoryClock = 1,
        AsicAdditional = 2,
        AsicVoltage = 3,
        AsicFreq = 4
    }
}
