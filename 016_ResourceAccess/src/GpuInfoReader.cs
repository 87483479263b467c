/*
 * Runs one command through AmdGpuInfoReader for a GPU chosen by global index and turns its text
 * output into a TimingTable of fourteen integers. The output has to split into exactly fourteen
 * non-empty lines, and each line fills one field in order. In any other case the caller gets null,
 * and it also gets null when an exception is thrown. OverclockController uses this reader both to
 * read extra values and to read the current table before it writes a changed one back.
 */
using System;
using GARVARO.Infrastructure;
using GARVARO.Infrastructure.Utils;

internal sealed class GpuInfoReader
{
    /// <summary>
    /// Supplied by the caller and used for every command this reader runs.
    /// </summary>
    private AmdGpuInfoReader _smiProvider;

    public GpuInfoReader(AmdGpuInfoReader smiProvider)
    {
        _smiProvider = smiProvider;
    }

    /// <summary>
    /// Returns null when the output is empty, when it does not have exactly fourteen lines, or when
    /// anything throws. The printLog flag controls both the raw-output log and the exception log,
    /// so a caller passing false gets no log entries at all.
    /// </summary>
    public TimingTable ReadTimings(int globalIndex, bool printLog)
    {
        TimingTable ret = null;
        try
        {
            // The program name is the same one OverclockController.ApplySettings uses to write the
            // table back, and the argument is built from the same global index.
            string amdCommandRet = _smiProvider.ExecuteCommandOutput(StringTable.GetString(-1041902831), AmdCommands.FormatAmdPowerArg(globalIndex));
            if (!string.IsNullOrEmpty(amdCommandRet))
            {
                if (printLog)
                {
                    // Before logging, two StringTable strings in the output are both replaced by a
                    // third, which flattens the output onto fewer lines in the log.
                    Logger.LogMessage(StringTable.GetString(-1041902618) + amdCommandRet.Replace(StringTable.GetString(-1041904575), StringTable.GetString(-1041902650)).Replace(StringTable.GetString(-1041904473), StringTable.GetString(-1041902650)));
                }

                // Splitting on both '\r' and '\n' and dropping empties means CRLF and LF output
                // give the same lines, and blank lines do not count toward the fourteen.
                var lines = amdCommandRet.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
                // Any other line count is treated as unusable output, and ret stays null.
                if (lines.Length == 14)
                {
                    // Every line is converted by StringHelper.SafeToIntOnlyDigits with the same
                    // extra arguments, 0 and false.
                    ret = new TimingTable();

                    //0
                    ret.SetMemoryClock(StringHelper.SafeToIntOnlyDigits(lines[0], 0, false));
                    //1  
                    ret.SetVoltage(StringHelper.SafeToIntOnlyDigits(lines[1], 0, false));
                    //2
                    ret.SetMemoryTiming(StringHelper.SafeToIntOnlyDigits(lines[2], 0, false));
                    //3
                    ret.SetCoreTiming(StringHelper.SafeToIntOnlyDigits(lines[3], 0, false));
                    //4 
                    ret.SetPowerLevel(StringHelper.SafeToIntOnlyDigits(lines[4], 0, false));
                    //5 
                    ret.SetCoreClock(StringHelper.SafeToIntOnlyDigits(lines[5], 0, false));
                    //6
                    ret.SetMemoryVoltage(StringHelper.SafeToIntOnlyDigits(lines[6], 0, false));
                    //7  
                    ret.SetFanDuty(StringHelper.SafeToIntOnlyDigits(lines[7], 0, false));
                    //8
                    ret.SetPowerTarget(StringHelper.SafeToIntOnlyDigits(lines[8], 0, false));
                    //9   
                    ret.SetTempLimit(StringHelper.SafeToIntOnlyDigits(lines[9], 0, false));
                    //10  
                    ret.SetFanLimit(StringHelper.SafeToIntOnlyDigits(lines[10], 0, false));
                    //11
                    ret.SetHighClock(StringHelper.SafeToIntOnlyDigits(lines[11], 0, false));
                    //12
                    ret.SetLowClock(StringHelper.SafeToIntOnlyDigits(lines[12], 0, false));
                    //13 
                    ret.SetThermalOffset(StringHelper.SafeToIntOnlyDigits(lines[13], 0, false));
                }
            }
        }
        catch (Exception exc)
        {
            // Exceptions are swallowed here, so the caller only ever sees a null result.
            if (printLog)
            {
                Logger.LogException(exc, false, StringTable.GetString(-1041903559), false, true);
            }
        }

        // Null means no table was read; a non-null table has all fourteen fields set.
        return ret;
    }

    /// <summary>
    /// A plain mutable holder of the fourteen integers, in the same order as the output lines.
    /// OverclockController divides the core clock, memory clock, power target and thermal offset by
    /// 4 when it reads them, and multiplies requested levels by 4 before writing them back.
    /// </summary>
    public sealed class TimingTable
    {
        private int _memoryClock;
        private int _voltage;
        private int _memoryTiming;
        private int _coreTiming;
        private int _powerLevel;
        private int _coreClock;
        private int _memoryVoltage;
        private int _fanDuty;
        private int _powerTarget;
        private int _tempLimit;
        private int _fanLimit;
        private int _highClock;
        private int _lowClock;
        private int _thermalOffset;

        public TimingTable()
        {
        }

        public int GetMemoryClock()
        {
            return _memoryClock;
        }
        public void SetMemoryClock(int memoryClock)
        {
            this._memoryClock = memoryClock;
        }

        public int GetVoltage()
        {
            return _voltage;
        }
        public void SetVoltage(int voltage)
        {
            this._voltage = voltage;
        }

        public int GetMemoryTiming()
        {
            return _memoryTiming;
        }
        public void SetMemoryTiming(int memoryTiming)
        {
            this._memoryTiming = memoryTiming;
        }

        public int GetCoreTiming()
        {
            return _coreTiming;
        }
        public void SetCoreTiming(int coreTiming)
        {
            this._coreTiming = coreTiming;
        }

        public int GetPowerLevel()
        {
            return _powerLevel;
        }
        public void SetPowerLevel(int powerLevel)
        {
            this._powerLevel = powerLevel;
        }

        public int GetCoreClock()
        {
            return _coreClock;
        }
        public void SetCoreClock(int coreClock)
        {
            this._coreClock = coreClock;
        }

        public int GetMemoryVoltage()
        {
            return _memoryVoltage;
        }
        public void SetMemoryVoltage(int memoryVoltage)
        {
            this._memoryVoltage = memoryVoltage;
        }

        public int GetFanDuty()
        {
            return _fanDuty;
        }
        public void SetFanDuty(int fanDuty)
        {
            this._fanDuty = fanDuty;
        }

        public int GetPowerTarget()
        {
            return _powerTarget;
        }
        public void SetPowerTarget(int powerTarget)
        {
            this._powerTarget = powerTarget;
        }

        public int GetTempLimit()
        {
            return _tempLimit;
        }
        public void SetTempLimit(int tempLimit)
        {
            this._tempLimit = tempLimit;
        }

        public int GetFanLimit()
        {
            return _fanLimit;
        }
        public void SetFanLimit(int fanLimit)
        {
            this._fanLimit = fanLimit;
        }

        public int GetHighClock()
        {
            return _highClock;
        }
        public void SetHighClock(int highClock)
        {
            this._highClock = highClock;
        }

        public int GetLowClock()
        {
            return _lowClock;
        }
        public void SetLowClock(int lowClock)
        {
            this._lowClock = lowClock;
        }

        public int GetThermalOffset()
        {
            return _thermalOffset;
        }
        public void SetThermalOffset(int thermalOffset)
        {
            this._thermalOffset = thermalOffset;
        }
    }
}
