/*
 * Adapts one GPU to ISimlpeGpu by translating between the generic AbGpu/GpuSet shapes and calls on
 * a shared NvClocking object. GetAbGpu reads the clocks, fan and power limit from NvClocking and
 * turns each into an AbParameter, scaled or expressed as a percentage against the configured
 * ranges. SetState goes the other way: it converts a percent power limit back to watts and divides
 * clocks back down before writing. The ranges start as 0..0 values until setters replace them, and
 * the power parameter is skipped until PowerRangeWatt has a positive default. ApplyDeviceSettings
 * redirects the extra device id and level id used by writes, while reads keep using
 * VendorDeviceId.
 */
using System;
using System.Linq;
using CaldeRia.Infrastructure.Contracts.Clocking;
using CaldeRia.ResourceAccess.Gpu.Shared.Entities;
using GARVARO.Infrastructure;


namespace CaldeRia.ResourceAccess.SystemMonitor.Linux.nvidia
{
    public class NvSimpleGpu : ISimlpeGpu
    {
        private readonly string m_name;
        private readonly int m_globalDeviceId;
        private readonly int m_vendorDeviceId;
        private int m_performanceLevels;
        private string m_subvendorName;
        private int m_pciBusId;

        /// <summary>
        /// Clocks read from NvClocking are multiplied by this before going into an AbParameter and
        /// divided by it on the way back, so a read of 1500 is reported as 1500000.
        /// </summary>
        public const int NvidiaClockMultiplier = 1000;

        GpuValueRange m_clockRange = new GpuValueRange(0, 0, 0, 1);
        GpuValueRange m_memoryRange = new GpuValueRange(0, 0, 0, 1);
        GpuValueRange m_powerRange = new GpuValueRange(0, 0, 0, 1);
        GpuValueRange m_voltageRange = new GpuValueRange(0, 0, 0, 1);
        /// <summary>
        /// Readonly with no setter, so every instance reports the same fan range.
        /// </summary>
        readonly GpuFanRange m_fanRange = new GpuFanRange(0, 100, 40);
        /// <summary>
        /// Power limit in watts, kept apart from PowerRange, which holds the percent scale shown to
        /// callers; its DefaultValue is the 100% reference in both GetAbGpu and SetState.
        /// </summary>
        GpuValueRange m_powerRangeWatt = new GpuValueRange(0, 0, 0, 1);

        readonly NvClocking m_nvClocking;
        /// <summary>
        /// Starts equal to vendorDeviceId and is passed to SetValues and Reset next to
        /// VendorDeviceId; ApplyDeviceSettings can change it.
        /// </summary>
        int m_realVendorDeviceId;
        int m_performanceLevelId = 1;

        public NvSimpleGpu(NvClocking nvClocking, string name, int globalDeviceId, int vendorDeviceId)
        {


            m_nvClocking = nvClocking;
            // Passed unchanged to SetValues and Reset; callers may overwrite it through the
            // setter.
            PerformanceLevels = 3;            
            m_name = name;
            m_globalDeviceId = globalDeviceId;
            m_vendorDeviceId = vendorDeviceId;
            m_realVendorDeviceId = vendorDeviceId;
        }

        public string Name
        {
            get { return m_name; }
        }

        public int GlobalDeviceId
        {
            get { return m_globalDeviceId; }
        }

        public int VendorDeviceId
        {
            get { return m_vendorDeviceId; }
        }

        public int PerformanceLevels
        {
            get { return m_performanceLevels; }
            set { m_performanceLevels = value; }
        }

        public string SubvendorName
        {
            get { return m_subvendorName; }
            set { m_subvendorName = value; }
        }


        public int PciBusId
        {
            get { return m_pciBusId; }
            set { m_pciBusId = value; }
        }



        public GpuValueRange ClockRange
        {
            get { return m_clockRange; }
            set { m_clockRange = value; }
        }

        public GpuValueRange MemoryRange
        {
            get { return m_memoryRange; }
            set { m_memoryRange = value; }
        }

        public GpuValueRange PowerRange
        {
            get { return m_powerRange; }
            set { m_powerRange = value; }
        }

        public GpuValueRange VoltageRange
        {
            get { return m_voltageRange; }
            set { m_voltageRange = value; }
        }

        public GpuFanRange FanRange
        {
            get { return m_fanRange; }
        }

        public GpuValueRange PowerRangeWatt
        {
            get { return m_powerRangeWatt; }
            set { m_powerRangeWatt = value; }
        }

        /// <summary>
        /// Returns null when GetValues fails; otherwise returns an AbGpu whose ParameterList holds
        /// only the parameters that AbParameter reports as configurable.
        /// </summary>
        public AbGpu GetAbGpu()
        {
            AbGpu adlGpu = new AbGpu
                {
                    Name = Name,
                    ID = GlobalDeviceId,
                    SupportReset = true,
                    PciBusId = PciBusId,
                    SubvendorName = SubvendorName
                };
               


            var fanSpeed = 0;
            var memoryClock = 0;
            var coreClock = 0;
            bool bAuto = true;
            int nPowerCurrent;
            double powerValue;

            // GetValues fills a fifth output that this method ignores.
            int dummy = 0;
            if (!m_nvClocking.GetValues(VendorDeviceId, ref coreClock, ref memoryClock, ref fanSpeed, ref bAuto, ref dummy))
            {
                return null;
            }


            // Read on its own and divided below by the default wattage to give a percentage.
            nPowerCurrent = m_nvClocking.GetPowerLimit(VendorDeviceId);

            if (ClockRange != null)
            {
                // Current, default, min and max all get the same multiplier, so they stay on one
                // scale: coreClock 1500 with a range default of 1400 gives 1500000 against
                // 1400000.
                var clockParameter = new AbParameter(
                    AbSettingsType.CoreClock,
                    coreClock * NvidiaClockMultiplier,
                    ClockRange.DefaultValue * NvidiaClockMultiplier,
                    ClockRange.Min * NvidiaClockMultiplier,
                    ClockRange.Max * NvidiaClockMultiplier);

                // A parameter is added only when IsConfigurable is true, otherwise it is left out
                // of the list entirely.
                if (clockParameter.IsConfigurable)
                {
                    adlGpu.ParameterList.Add(clockParameter);
                }
            }

            if (MemoryRange != null)
            {
                var ramParameter = new AbParameter(AbSettingsType.RamClock,
                                                   memoryClock * NvidiaClockMultiplier,
                                                   MemoryRange.DefaultValue * NvidiaClockMultiplier,
                                                   MemoryRange.Min * NvidiaClockMultiplier,
                                                   MemoryRange.Max * NvidiaClockMultiplier);

                if (ramParameter.IsConfigurable)
                {
                    adlGpu.ParameterList.Add(ramParameter);
                }
            }

			// Skipped until a positive default wattage is known, because that wattage is the
			// divisor.
			if (PowerRange != null && PowerRangeWatt.DefaultValue > 0)
            {
                powerValue = PowerRangeWatt.DefaultValue;
                // The current limit becomes a percent of the default: 180 W against a 200 W
                // default gives (int)(0.9 * 100) = 90, and the cast truncates any fraction.
                var powerParameter = new AbParameter(AbSettingsType.Power, (int)(nPowerCurrent / powerValue * 100), PowerRange.DefaultValue, PowerRange.Min, PowerRange.Max);
                if (powerParameter.IsConfigurable)
                {
                    adlGpu.ParameterList.Add(powerParameter);
                }
            }

            if (FanRange != null)
            {
                // Negative fan readings are reported as 0; AutoValue carries the automatic-mode
                // flag from GetValues, and automatic is marked as the default.
                var fanParameter = new AbParameter(AbSettingsType.Fan, fanSpeed > 0 ? fanSpeed : 0, FanRange.DefaultValue, FanRange.Min, FanRange.Max);
                fanParameter.AutoValue = bAuto;
				fanParameter.AutoDefaultValue = true;
                if (fanParameter.IsConfigurable)
                {
                    adlGpu.ParameterList.Add(fanParameter);
                }
            }
            return adlGpu;
        }
        /// <summary>
        /// Applies the power limit first, then clocks and fan in one SetValues call; returns true
        /// if either step reported a change, and false after a logged exception.
        /// </summary>
        public bool SetState(GpuSet gpuSet)
        {
            double nSetPowerValue;
            bool bChanged;
            try
            {

                bChanged = false;


                // Power is written only for a positive percent and when the watt range looks
                // filled in, with a default of at least 10 and a max of at least 50.
                if (gpuSet.PowerLimit?.Value > 0 && PowerRangeWatt.DefaultValue >= 10 && PowerRangeWatt.Max >= 50)
                {
                    // Percent to watts: 110% of a 200 W default gives 220. Values below Min are
                    // raised to Min, and anything within 1 W of Max or above it becomes Max, so
                    // with Max 250 a request of 249.3 becomes 250.
                    nSetPowerValue = gpuSet.PowerLimit.Value / 100.0 * PowerRangeWatt.DefaultValue;
                    if (nSetPowerValue < PowerRangeWatt.Min)
                        nSetPowerValue = PowerRangeWatt.Min;
                    if (nSetPowerValue >= PowerRangeWatt.Max - 1)
                        nSetPowerValue = PowerRangeWatt.Max;
                    nSetPowerValue = Math.Min(nSetPowerValue, PowerRangeWatt.Max);

                    // Convert.ToInt32 rounds to the nearest integer, with halves going to even, so
                    // 220.5 becomes 220.
                    bChanged = m_nvClocking.SetPowerLimit(VendorDeviceId, Convert.ToInt32(nSetPowerValue));
                }

                // Null means no fan change, -1 requests automatic control, and any other value is
                // the requested speed rounded to int.
                int? fanSpeed = null;
                if (gpuSet.Fan != null)
                    fanSpeed = gpuSet.Fan.Auto ? -1 : Convert.ToInt32(gpuSet.Fan.FanSpeed);

                // When only power, or nothing, was requested, SetValues is not called and the
                // power step's result is returned.
                if (fanSpeed == null && gpuSet.CoreClock == null && gpuSet.MemoryClock == null)
                {
                    return bChanged;
                }

                // Null clocks stay null through the null-conditional and division, so NvClocking
                // receives null for a clock that should not change. A successful SetValues returns
                // true even when the power limit was left unchanged.
                if (m_nvClocking.SetValues(VendorDeviceId, m_realVendorDeviceId, PerformanceLevels,
                                           gpuSet.CoreClock?.Value / NvidiaClockMultiplier,
                                           gpuSet.MemoryClock?.Value / NvidiaClockMultiplier,
                                           fanSpeed, m_performanceLevelId))
                {
                    return true;
                }
                return bChanged;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex, true, $"SimpleGpu SetState: {GlobalDeviceId}, {VendorDeviceId}");
            }

            return false;
        }

        /// <summary>
        /// Restores the default power limit when that default is above 10 W, then resets clocks
        /// through NvClocking; returns true if either step reported a change, and false after a
        /// logged exception.
        /// </summary>
        public bool Reset()
        {
            try
            {
                bool bChanged = false;
                if (PowerRangeWatt?.DefaultValue > 10)
                {
                    bChanged = m_nvClocking.SetPowerLimit(VendorDeviceId, PowerRangeWatt.DefaultValue);
                }
                // Passes the ClockRange and MemoryRange defaults without the multiplier, in
                // NvClocking's own scale, unlike GetAbGpu, which multiplies them.
                var bReset = m_nvClocking.Reset(VendorDeviceId, m_realVendorDeviceId, PerformanceLevels, ClockRange.DefaultValue, MemoryRange.DefaultValue);
                return bReset || bChanged;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex, true, $"SimpleGpu Reset: {GlobalDeviceId}, {VendorDeviceId}");
            }
            return false;
        }

        /// <summary>
        /// Changes only the second id and the level id passed to SetValues (and the id passed to
        /// Reset); reads and power-limit calls keep using VendorDeviceId.
        /// </summary>
        internal void ApplyDeviceSettings(int realVendorDeviceId, int performanceLevelId)
        {
            m_realVendorDeviceId = realVendorDeviceId;
            m_performanceLevelId = performanceLevelId;
        }
    }
}
