/*
 * Reads sensor values, power limits and a supported-power value for one GPU chosen by global
 * index, and applies clocks, voltage, power limit, timing-table values and fan speed to it. Every
 * command goes through AmdGpuInfoReader except in ReadFanCurve, which calls the process helper
 * directly. Text output is cut apart with StringHelper, using marker strings from StringTable.
 * ApplySettings is the write path: it may rewrite the timing table that GpuInfoReader reads, then
 * issues clock commands chosen by ApplyMode, then runs a final command whose result it returns,
 * and sets the fan speed last.
 */
using System;
using System.Linq;
using GARVARO.Infrastructure;
using GARVARO.Infrastructure.Utils;

internal sealed class OverclockController
{
    /// <summary>
    /// Runs commands and returns their output, and also looks up the device folder index that the
    /// fan paths need.
    /// </summary>
    private AmdGpuInfoReader _smiProvider;
    /// <summary>
    /// Used directly only by ReadFanCurve.
    /// </summary>
    private IProcessHelper _processHelper;

    /// <summary>
    /// Creates one ProcessHelper and passes that same instance to the AmdGpuInfoReader, so both
    /// paths start processes through one helper.
    /// </summary>
    public OverclockController()
    {
        _processHelper = new ProcessHelper();
        _smiProvider = new AmdGpuInfoReader(
            _processHelper, 
            new DirectoryHelper(), 
            new FileHelper()
        );
    }

    public OverclockController(AmdGpuInfoReader smiProvider, IProcessHelper processHelper)
    {
        _smiProvider = smiProvider;
        _processHelper = processHelper;
    }

    /// <summary>
    /// Returns true only when the command gives output and parsing does not throw. The three ref
    /// values are overwritten by ParseGpuOutput, and the four out values stay 0 unless preference
    /// is AmdUtil or AmdGpuMonitor and a timing table could be read.
    /// </summary>
    public bool TryReadClocks(int globalIndex, ApplyMode preference, ref int temperature, ref int fanPercent, ref int fanRpm, out int hotspot, out int mem, out int power, out int tdpMinimum)
    {
        // The argument is kept in a variable so that the error log further down can report it
        // along with the raw output.
        var extendedSmiKey = AmdCommands.FormatAmdOverdriveMemoryArg(globalIndex);

        var nvidiaSmiRet = _smiProvider.ExecuteCommandOutput(StringTable.GetString(-1041905501), extendedSmiKey);

        // The out values are zeroed before the early return so that every path assigns them. If
        // the output is empty, the ref values keep whatever the caller passed in.
        hotspot = 0;
        mem = 0;
        power = 0;
        tdpMinimum = 0;

        if (string.IsNullOrEmpty(nvidiaSmiRet))
        {
            return false;
        }

        try
        {
            ParseGpuOutput(nvidiaSmiRet, out temperature, out fanPercent, out fanRpm);

            if (preference == ApplyMode.AmdUtil || preference == ApplyMode.AmdGpuMonitor)
            {
                var helper = new GpuInfoReader(_smiProvider);
                var gpuInfo = helper.ReadTimings(globalIndex, false);
                if (gpuInfo != null)
                {
                    // Timing-table values are divided by 4 with integer division, so a core clock
                    // field of 4003 gives a hotspot of 1000. Voltage is passed through unscaled.
                    hotspot = gpuInfo.GetCoreClock() / 4;
                    mem = gpuInfo.GetMemoryClock() / 4;
                    power = gpuInfo.GetVoltage();
                    tdpMinimum = gpuInfo.GetPowerTarget() / 4;
                    // A fan RPM of 0 from the parsed output is replaced by the thermal offset
                    // divided by 4, but only in AmdGpuMonitor mode.
                    if (preference == ApplyMode.AmdGpuMonitor && fanRpm == 0)
                    {
                        fanRpm = gpuInfo.GetThermalOffset() / 4;
                    }
                }
            }

            Logger.LogInfo(string.Format(StringTable.GetString(-1041902421), globalIndex, temperature, fanPercent, fanRpm), null);

            return true;
        }
        catch (Exception exc)
        {
            Logger.LogException(exc, true, null, false, true);
        }

        // This line is reached only after an exception, because the success path has already
        // returned.
        Logger.LogError(string.Format(StringTable.GetString(-1041902384), globalIndex, extendedSmiKey, Environment.NewLine, nvidiaSmiRet), false);
        return false;
    }

    /// <summary>
    /// Cuts the raw output into three sections at StringTable markers and reads one integer from
    /// each through SafeGetLastMiddlePart and SafeToIntOnlyDigits. The fan-speed section is
    /// whatever follows its marker, up to a cut-off marker if one is present.
    /// </summary>
    internal void ParseGpuOutput(string raw, out int temperature, out int fanPercent, out int fanRpm)
    {
        string sectionEdge = StringHelper.SafeGetMiddlePart(raw, StringTable.GetString(-1041902313), StringTable.GetString(-1041902331), StringComparison.Ordinal);
        string sectionFanSpeed = StringHelper.GetStringAfter(raw, StringTable.GetString(-1041902331));
        string sectionPower = StringHelper.SafeGetMiddlePart(raw, StringTable.GetString(-1041902213), StringTable.GetString(-1041902233), StringComparison.Ordinal);

        // When the usual end marker is missing but a different marker is present, the other layout
        // is used. That marker ends the edge section and starts the power section, and both
        // sections get trailing padding removed with TrimUnits.
        if (!raw.Contains(StringTable.GetString(-1041902331)) && raw.Contains(StringTable.GetString(-1041902252)))
        {
            sectionEdge = StringHelper.SafeGetMiddlePart(raw, StringTable.GetString(-1041902313), StringTable.GetString(-1041902252), StringComparison.Ordinal);
            sectionEdge = TrimUnits(sectionEdge);
            // In this layout there is no fan-speed section, so fanRpm is parsed from an empty
            // string.
            sectionFanSpeed = string.Empty;
            sectionPower = StringHelper.SafeGetMiddlePart(raw, StringTable.GetString(-1041902252), StringTable.GetString(-1041902233), StringComparison.Ordinal);
            sectionPower = TrimUnits(sectionPower);

            // Here the fan percent is read using the same start marker as the temperature; the
            // other layout uses its own start marker.
            fanPercent = StringHelper.SafeToIntOnlyDigits(StringHelper.SafeGetLastMiddlePart(sectionPower, StringTable.GetString(-1041902262), StringTable.GetString(-1041902147), StringComparison.Ordinal), 0, false);
        }
        else
        {
            fanPercent = StringHelper.SafeToIntOnlyDigits(StringHelper.SafeGetLastMiddlePart(sectionPower, StringTable.GetString(-1041902155), StringTable.GetString(-1041902147), StringComparison.Ordinal), 0, false);
        }

        temperature = StringHelper.SafeToIntOnlyDigits(StringHelper.SafeGetLastMiddlePart(sectionEdge, StringTable.GetString(-1041902262), StringTable.GetString(-1041902164), StringComparison.Ordinal), 0, false);
        // Text after the cut-off marker is dropped, so a value further on cannot be picked up as
        // the RPM.
        if (sectionFanSpeed.Contains(StringTable.GetString(-1041902172)))
        {
            sectionFanSpeed = StringHelper.GetStringBefore(sectionFanSpeed, StringTable.GetString(-1041902172));
        }

        fanRpm = StringHelper.SafeToIntOnlyDigits(StringHelper.SafeGetLastMiddlePart(sectionFanSpeed, StringTable.GetString(-1041902262), StringTable.GetString(-1041902164), StringComparison.Ordinal), 0, false);
    }

    /// <summary>
    /// Runs three commands and parses each output as a whole integer. The values are then
    /// integer-divided by 1,000,000, so 150000000 becomes 150 and any remainder is lost. Returns
    /// false and logs only the first output if any parse fails.
    /// </summary>
    public bool TryReadLimits(int globalIndex, ref int tdpMinimum, ref int tdpDefault, ref int tdpMaximum)
    {
        var minTdpStr = _smiProvider.ExecuteCommandOutput(StringTable.GetString(-1041905501), AmdCommands.FormatAmdResetArg(globalIndex));
        var defaultTdpStr = _smiProvider.ExecuteCommandOutput(StringTable.GetString(-1041905501), AmdCommands.FormatAmdPersistArg(globalIndex));
        var maxTdpStr = _smiProvider.ExecuteCommandOutput(StringTable.GetString(-1041905501), AmdCommands.FormatAmdFlagArg(globalIndex));

        // The checks short-circuit: if the first parse fails, tdpMinimum becomes 0 and the other
        // two keep the caller's values. int.TryParse accepts leading and trailing whitespace, so a
        // trailing newline in the output does not make it fail.
        if (int.TryParse(minTdpStr, out tdpMinimum) && int.TryParse(defaultTdpStr, out tdpDefault) && int.TryParse(maxTdpStr, out tdpMaximum))
        {
            //from microwatt to watt
            tdpMinimum = tdpMinimum / 1000000;
            tdpDefault = tdpDefault / 1000000;
            tdpMaximum = tdpMaximum / 1000000;

            Logger.LogInfo(string.Format(StringTable.GetString(-1041902178), globalIndex, tdpMinimum, tdpDefault, tdpMaximum), null);
            return true;
        }

        Logger.LogError(string.Format(StringTable.GetString(-1041902142), globalIndex, minTdpStr), false);
        return false;
    }

    /// <summary>
    /// Runs two commands through the process helper rather than the reader, formatting globalIndex
    /// into each argument, and passes both outputs to ParseFanCurve.
    /// </summary>
    internal int ReadFanCurve(int globalIndex)
    {
        var allInfo = _processHelper.GetProcessOutput(StringTable.GetString(-1041905501), string.Format(StringTable.GetString(-1041903085), globalIndex), null, false);
        var supportedPowerInfo = _processHelper.GetProcessOutput(StringTable.GetString(-1041905501), string.Format(StringTable.GetString(-1041900214), globalIndex), null, false);

        return ParseFanCurve(allInfo, supportedPowerInfo);
    }

    /// <summary>
    /// Returns 0 when either input is null or empty. Otherwise one of two parsing layouts is
    /// chosen, depending on whether the support text contains a marker.
    /// </summary>
    internal int ParseFanCurve(string raw12D, string rawSupport)
    {
        int ret = 0;
        if (!string.IsNullOrEmpty(raw12D) && !string.IsNullOrEmpty(rawSupport))
        {
            if (rawSupport.Contains(StringTable.GetString(-1041902213)))
            {
                try
                {
                    // Exceptions from the interpolation path are swallowed, and ret stays 0.
                    ret = GetNvidiaSmiPowerThroughSupportedGpuPowerEntries(raw12D, rawSupport);
                }
                catch (Exception)
                {
                    //ignored 
                }
            }
            else
            {
                // Narrows the support text to one section. The leading integer of raw12D, the part
                // before a separator, then picks the entry in that section that starts with the
                // number plus the separator.
                rawSupport = StringHelper.SafeGetMiddlePart(rawSupport, StringTable.GetString(-1041902313), StringTable.GetString(-1041902331), StringComparison.Ordinal);
                int listIndex;
                if (int.TryParse(StringHelper.GetStringBefore(raw12D, StringTable.GetString(-1041904735)), out listIndex))
                {
                    rawSupport = StringHelper.SafeGetLastMiddlePart(rawSupport, listIndex.ToString() + StringTable.GetString(-1041904735), StringTable.GetString(-1041904473), StringComparison.Ordinal);
                }
                else
                {
                    // When raw12D has no leading integer, the entry is found by the separator
                    // alone.
                    rawSupport = StringHelper.SafeGetLastMiddlePart(rawSupport, StringTable.GetString(-1041904735), StringTable.GetString(-1041904473), StringComparison.Ordinal);
                }

                rawSupport = TrimUnits(rawSupport);
                // The value is the digits between two markers in the last match, after trailing
                // padding has been removed.
                ret = StringHelper.SafeToIntOnlyDigits(StringHelper.SafeGetLastMiddlePart(rawSupport, StringTable.GetString(-1041904678), StringTable.GetString(-1041903025), StringComparison.Ordinal), 0, false);
            }
        }

        return ret;
    }

    /// <summary>
    /// Finds a value for the number that follows the separator in raw12D by walking the lines of
    /// the support section. An exact match returns that line's value. A number smaller than the
    /// first entry gets the first entry's value, a number larger than every entry gets the last
    /// entry's value, and a number between two entries gets a value interpolated between them.
    /// </summary>
    private int GetNvidiaSmiPowerThroughSupportedGpuPowerEntries(string raw12D, string rawSupport)
    {
        int ret = 0;
        int controllerNumber = StringHelper.SafeToIntOnlyDigits(StringHelper.GetStringAfter(raw12D, StringTable.GetString(-1041904735)), 0, false);
        // A number of 0 or below skips the search and returns 0.
        if (controllerNumber > 0)
        {
            rawSupport = StringHelper.SafeGetMiddlePart(rawSupport, StringTable.GetString(-1041902213), StringTable.GetString(-1041902233), StringComparison.Ordinal);
            var list = rawSupport.Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries).ToList();
            if (list.Count > 0)
            {
                // The first line of the section is dropped before the entries are read.
                list.RemoveAt(0);
            }

            int estimatedController;
            int estimatedWattOfMinSupportPower;
            int afterSortedControllerLow = 0;
            int afterSortedWattLow = 0;

            for (int i = 0; i < list.Count; i++)
            {
                string line = list[i];
                // Each line gives a number read between the separator and a second marker, and a
                // value read from the digits after that second marker.
                estimatedController = StringHelper.SafeToIntOnlyDigits(StringHelper.SafeGetLastMiddlePart(line, StringTable.GetString(-1041904735), StringTable.GetString(-1041903033), StringComparison.Ordinal), 0, false);
                estimatedWattOfMinSupportPower = StringHelper.SafeToIntOnlyDigits(StringHelper.GetStringAfter(line, StringTable.GetString(-1041903033)), 0, false);
                if (controllerNumber == estimatedController)
                {
                    ret = estimatedWattOfMinSupportPower;
                    break;
                }

                if (controllerNumber < estimatedController)
                {
                    // When the very first entry is already above the number, there is no lower
                    // neighbour to interpolate from, so that entry's value is used.
                    if (i == 0)
                    {
                        ret = estimatedWattOfMinSupportPower;
                        break;
                    }
                    else
                    {
                        int controllerStepLength;
                        int wattDivider;

                        // Every earlier entry that did not end the loop had a smaller number, so
                        // wattDivider is positive here and smaller than controllerStepLength. The
                        // fallback below is therefore taken only when the value does not rise
                        // between the two entries.
                        controllerStepLength = estimatedController - afterSortedControllerLow;
                        int wattLengthOfControllerStep = estimatedWattOfMinSupportPower - afterSortedWattLow;
                        wattDivider = controllerNumber - afterSortedControllerLow;
                        if (wattLengthOfControllerStep > 0 && wattDivider > 0)
                        {
                            // Linear interpolation between the previous and the current entry. For
                            // example, with a previous entry of 4 → 100, a current entry of 8 →
                            // 200 and a number of 5: the step is 4 and the divider is 1, so
                            // faction is 0.75 and faction2 is 0.25, giving 75 + 50 = 125.
                            double faction = 1.0 - ((double)wattDivider / controllerStepLength);
                            double faction2 = 1 - faction;
                            ret = Convert.ToInt32((afterSortedWattLow * faction) + (estimatedWattOfMinSupportPower * faction2));
                            break;
                        }
                        else
                        {
                            ret = estimatedWattOfMinSupportPower;
                            break;
                        }
                    }
                }
                else
                {
                    // Reaching the last entry while it is still below the number means the number
                    // lies above every entry, so the last value is used.
                    if (i == list.Count - 1)
                    {
                        ret = estimatedWattOfMinSupportPower;
                        break;
                    }
                }

                // The previous entry is remembered only when the loop continues, which makes it
                // the lower neighbour for the next iteration.
                afterSortedControllerLow = estimatedController;
                afterSortedWattLow = estimatedWattOfMinSupportPower;
            }
        }

        return ret;
    }

    /// <summary>
    /// Removes only trailing '*', space, tab, CR and LF characters, so "85 *\r\n" becomes "85";
    /// leading characters are kept.
    /// </summary>
    public static string TrimUnits(string value)
    {
        return value.TrimEnd(new char[] { '*', ' ', '\n', '\r', '\t' });
    }

    /// <summary>
    /// Returns the result of the final command run after all the clock steps. When only fan speed,
    /// or nothing at all, is requested, it sets the fan speed and returns false without running any
    /// clock commands.
    /// </summary>
    public bool ApplySettings(int globalIndex, ApplyMode preference, int? coreClock, int? memoryClock, int? voltage, int? powerLimit, int? coreClockLevel, int? memoryClockLevel, int? voltageLevel, int? powerTargetLevel, int? fanSpeed)
    {
        Logger.LogMessage(string.Format(StringTable.GetString(-1041902914), globalIndex, coreClock, memoryClock, voltage, coreClockLevel, memoryClockLevel, voltageLevel, powerTargetLevel, fanSpeed));

        if (!coreClock.HasValue && 
            !memoryClock.HasValue && 
            !voltage.HasValue && 
            !powerLimit.HasValue && 
            !coreClockLevel.HasValue && 
            !memoryClockLevel.HasValue && 
            !voltageLevel.HasValue && 
            !powerTargetLevel.HasValue)
        {
            // Fan speed is applied even on this early return; a null fanSpeed does nothing.
            SetFanSpeed(globalIndex, fanSpeed);
            return false;
        }

        bool timingsApplied = false;
        int? thermalOffset = null;
        // In AmdGpuMonitor mode, a requested voltage also becomes the power target level and the
        // thermal offset, which forces the timing-table path below to run.
        if (preference == ApplyMode.AmdGpuMonitor && voltage.HasValue)
        {
            powerTargetLevel = voltage.Value;
            thermalOffset = voltage.Value;
        }

        if (coreClockLevel.HasValue || memoryClockLevel.HasValue || voltageLevel.HasValue || powerTargetLevel.HasValue)
        {
            try
            {
                var helper = new GpuInfoReader(_smiProvider);
                // The current table supplies every field that is not requested. If it cannot be
                // read, nothing is written and timingsApplied stays false.
                var timings = helper.ReadTimings(globalIndex, true);
                if (timings != null)
                {
                    // Requested core, memory and power levels and the thermal offset are
                    // multiplied by 4, so a core level of 250 writes 1000. The voltage level is
                    // written unscaled.
                    int coreValue = coreClockLevel.HasValue ? coreClockLevel.Value * 4 : timings.GetCoreClock();
                    int memoryValue = memoryClockLevel.HasValue ? memoryClockLevel.Value * 4 : timings.GetMemoryClock();
                    int voltageValue = voltageLevel.HasValue ? voltageLevel.Value : timings.GetVoltage();
                    int powerValue = powerTargetLevel.HasValue ? powerTargetLevel.Value * 4 : timings.GetPowerTarget();
                    // The fan limit, high clock and low clock all take the power target level
                    // unscaled when one is given.
                    int fanLimit = powerTargetLevel.HasValue ? powerTargetLevel.Value : timings.GetFanLimit();
                    int highClock = powerTargetLevel.HasValue ? powerTargetLevel.Value : timings.GetHighClock();
                    int lowClock = powerTargetLevel.HasValue ? powerTargetLevel.Value : timings.GetLowClock();
                    int thermalValue = thermalOffset.HasValue ? thermalOffset.Value * 4 : timings.GetThermalOffset();

                    // The same core value is passed three times. The timing, power-level and
                    // temperature-limit fields are always taken from the current table.
                    var cmd = AmdCommands.FormatAmdStateArgs(globalIndex, memoryValue, voltageValue, timings.GetMemoryTiming(), timings.GetCoreTiming(), timings.GetPowerLevel(), coreValue, coreValue, coreValue, powerValue, timings.GetTempLimit(), fanLimit, highClock, lowClock, thermalValue);

                    // The table is written with the same program that GpuInfoReader uses to read
                    // it, and the two commands that follow use the other program name with
                    // arguments built for this index.
                    _smiProvider.TryExecuteCommand(StringTable.GetString(-1041902831), cmd, false);
                    Logger.LogMessage(StringTable.GetString(-1041902837) + cmd);

                    _smiProvider.TryExecuteCommand(StringTable.GetString(-1041905501), AmdCommands.FormatAmdCoreStateArg(globalIndex), true);
                    _smiProvider.TryExecuteCommand(StringTable.GetString(-1041905501), AmdCommands.FormatAmdMemoryStateArg(globalIndex), true);
                    // This is set only after the write commands have been issued. It decides
                    // whether the two extra commands near the end are run.
                    timingsApplied = true;
                }
            }
            catch (Exception exc)
            {
                // A failure here is logged, and the method goes on to the clock steps.
                Logger.LogException(exc, false, StringTable.GetString(-1041902742), false, true);
            }
        }

        if (preference == ApplyMode.AmdLegacy)
        {
            int currentCore = 0;
            int currentVoltage = 0;
            int currentFan = 0;
            // TryReadClocks fills currentCore, currentFan and currentVoltage through its
            // temperature, fanPercent and fanRpm parameters, in that order. A requested coreClock
            // and voltage then replace the first and the third. If the read fails, no clock
            // command is sent in this mode.
            if (TryReadClocks(globalIndex, preference, ref currentCore, ref currentFan, ref currentVoltage, out _, out _, out _, out _))
            {
                if (coreClock.HasValue)
                {
                    currentCore = coreClock.Value;
                }

                if (voltage.HasValue)
                {
                    currentVoltage = voltage.Value;
                }

                _smiProvider.TryExecuteCommand(StringTable.GetString(-1041905501), AmdCommands.FormatAmdClockTripleArg(globalIndex, 0, currentCore, currentVoltage), true);
            }
        }
        else
        {
            // Outside AmdLegacy mode, the triple command uses 2 instead of 0, and it is sent only
            // when a voltage is requested.
            if (coreClock.HasValue && voltage.HasValue)
            {
                _smiProvider.TryExecuteCommand(StringTable.GetString(-1041905501), AmdCommands.FormatAmdClockTripleArg(globalIndex, 2, coreClock.Value, voltage.Value), true);
            }
            else if (!coreClock.HasValue && voltage.HasValue)
            {
                int currentCore = 0;
                int currentFan = 0;
                int currentVoltage = 0;
                // With only a voltage requested, the core value comes from what TryReadClocks
                // writes into currentCore, its temperature parameter.
                if (TryReadClocks(globalIndex, preference, ref currentCore, ref currentFan, ref currentVoltage, out _, out _, out _, out _))
                {
                    _smiProvider.TryExecuteCommand(StringTable.GetString(-1041905501), AmdCommands.FormatAmdClockTripleArg(globalIndex, 2, currentCore, voltage.Value), true);
                }
            }

            if (coreClock.HasValue)
            {
                _smiProvider.TryExecuteCommand(StringTable.GetString(-1041905501), AmdCommands.FormatAmdCoreClockArg(globalIndex, coreClock.Value), true);
            }

            if (memoryClock.HasValue)
            {
                _smiProvider.TryExecuteCommand(StringTable.GetString(-1041905501), AmdCommands.FormatAmdMemoryClockArg(globalIndex, memoryClock.Value), true);
            }

            if (powerLimit.HasValue)
            {
                // The power limit is multiplied by 1,000,000, the inverse of the division in
                // TryReadLimits, so 150 is sent as 150000000.
                _smiProvider.TryExecuteCommand(StringTable.GetString(-1041905501), AmdCommands.FormatAmdPairArg(globalIndex, powerLimit.Value * 1000000), true);
            }
        }

        // Only this command's success decides the return value; the failure of any earlier command
        // is not reflected in it.
        bool result = _smiProvider.TryExecuteCommand(StringTable.GetString(-1041905501), AmdCommands.FormatAmdAutoArg(globalIndex), true);
        if (timingsApplied)
        {
            _smiProvider.TryExecuteCommand(StringTable.GetString(-1041905501), AmdCommands.FormatAmdVoltageArg(globalIndex), true);
            _smiProvider.TryExecuteCommand(StringTable.GetString(-1041905501), AmdCommands.FormatAmdOverdriveCoreArg(globalIndex), true);
        }

        // Fan speed is set last, after the clock steps and regardless of the result.
        SetFanSpeed(globalIndex, fanSpeed);

        return result;
    }

    /// <summary>
    /// A null value does nothing. A negative value sends a single command on the device-pair path.
    /// Zero or more sends a command on that path, then writes the percentage scaled to 0–255 to the
    /// used-memory path.
    /// </summary>
    private void SetFanSpeed(int globalIndex, int? fanSpeedPercentage)
    {
        if (fanSpeedPercentage.HasValue)
        {
            // The folder index and the global index together build both sysfs-style paths through
            // CommandBuilder.
            int deviceFolderIndex = _smiProvider.FindDeviceFolderIndex(globalIndex);
            if (fanSpeedPercentage.Value >= 0)
            {
                _smiProvider.TryExecuteCommand(StringTable.GetString(-1041905501), StringTable.GetString(-1041902781) + CommandBuilder.DevicePairPath(globalIndex, deviceFolderIndex) + StringTable.GetString(-1041902679), true);
                // Integer scaling from a percentage to 0–255: 100 gives 255 and 50 gives 127.
                int speedLevel = (fanSpeedPercentage.Value * 255) / 100;
                _smiProvider.TryExecuteCommand(StringTable.GetString(-1041905501), StringTable.GetString(-1041902687) + speedLevel.ToString() + StringTable.GetString(-1041902703) + CommandBuilder.UsedMemoryPath(globalIndex, deviceFolderIndex) + StringTable.GetString(-1041902679), true);
                return;
            }

            _smiProvider.TryExecuteCommand(StringTable.GetString(-1041905501), StringTable.GetString(-1041902709) + CommandBuilder.DevicePairPath(globalIndex, deviceFolderIndex) + StringTable.GetString(-1041902679), true);
        }
    }

    /// <summary>
    /// Reads the 0–255 value back as a percentage and reads the control state from the device-pair
    /// path. It starts from speed 0 and fixed true, and any exception is swallowed, leaving
    /// whatever had been set by then.
    /// </summary>
    public void ReadFanPercent(int globalidIndex, out int speed, out bool fixedFanSpeed)
    {
        speed = 0;
        fixedFanSpeed = true;
        try
        {
            var deviceFolderIndex = _smiProvider.FindDeviceFolderIndex(globalidIndex);
            // If the output does not parse, speed becomes 0 and the scaling below keeps it 0.
            int.TryParse(_smiProvider.ExecuteCommandOutput(StringTable.GetString(-1041905501), StringTable.GetString(-1041902607) + CommandBuilder.UsedMemoryPath(globalidIndex, deviceFolderIndex) + StringTable.GetString(-1041902679)), out speed);
            // Integer scaling back to a percentage loses precision: 127 becomes 12700 / 255 = 49,
            // not the 50 that SetFanSpeed started from.
            speed = (speed * 100) / 255;

            if (int.TryParse(_smiProvider.ExecuteCommandOutput(StringTable.GetString(-1041905501), StringTable.GetString(-1041902607) + CommandBuilder.DevicePairPath(globalidIndex, deviceFolderIndex) + StringTable.GetString(-1041902679)), out var fanControlState))
            {
                // Only a state of exactly 1 counts as not fixed; any other number, or output that
                // does not parse, reports a fixed speed.
                fixedFanSpeed = fanControlState == 1 ? false : true;
            }
            else
            {
                fixedFanSpeed = true;
            }
        }
        catch (Exception)
        {
        }
    }
}
