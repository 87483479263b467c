/*
 * Reads and changes clock, fan and power settings of AMD GPUs on Linux by running external
 * commands through AmdGpuInfoReader and parsing their text output with StringHelper, using markers
 * held in string-table entries. LoadGpuDevices enumerates the adapters and builds a PageCache for
 * each, with limits from ReadClockingSettings, which in turn calls ParseMaxValue through
 * GetMaxCoreClockState and GetMaxMemoryClockState. TryReadProfile and TryLoadSettings parse the
 * current values into ref parameters. SaveClockSettings and ApplySettings build argument strings
 * and run commands. A single integer file per adapter is read and written through ReadFlag and
 * WriteFlag, where 2 means set and 1 means unset. Failures are logged and reported as false or
 * zero rather than thrown.
 */
using System;
using System.Collections.Generic;
using CaldeRia.ResourceAccess.Gpu.Shared.Nvml;
using CaldeRia.ResourceAccess.SystemMonitor.Linux.AMD;
using GARVARO.Infrastructure;
using GARVARO.Infrastructure.Utils;

internal sealed class GpuClockTuner
{
    private readonly IProcessHelper _processHelper;
    private readonly IDirectoryHelper _directoryHelper;
    private readonly IFileHelper _fileHelper;
    private AmdGpuInfoReader _gpuInfoReader;

    private OverclockController _overclockController;

    /// <summary>
    /// Chains to the injecting constructor with the concrete helpers, so other implementations can
    /// only be supplied through the second constructor.
    /// </summary>
    public GpuClockTuner()
        : this(new ProcessHelper(), new DirectoryHelper(), new FileHelper())
    {
    }

    public GpuClockTuner(IProcessHelper processHelper, IDirectoryHelper directoryHelper, IFileHelper fileHelper)
    {
        _processHelper = processHelper;
        _directoryHelper = directoryHelper;
        _fileHelper = fileHelper;
        // The reader gets the same helpers, so command execution and file access through the
        // reader and through this class use the same implementations.
        _gpuInfoReader = new AmdGpuInfoReader(processHelper, directoryHelper, fileHelper);
        _overclockController = new OverclockController(_gpuInfoReader, processHelper);
    }

    /// <summary>
    /// Returns one PageCache per GPU that QueryGpus reports for adapterTotal. Each GPU costs
    /// several commands, because ReadClockingSettings runs its own queries. An exception stops the
    /// loop, but the entries already added are still returned.
    /// </summary>
    public IEnumerable<PageCache> LoadGpuDevices(int adapterTotal)
    {
        PageCache gpuHardwareInfoAmd;
        var list = new List<PageCache>();
        Logger.LogInfo(StringTable.GetString(-1041904007));
        try
        {
            foreach (var gpu in _gpuInfoReader.QueryGpus(adapterTotal))
            {
                var dataPack = CodeTable.Find(gpu.GetPciId(), gpu.GetMemoryMb(), gpu.GetUtilizationPercent());
                var name = dataPack.GetLabel();
                // The label from CodeTable is preferred, and the vendor name is used only when
                // that label is null or empty.
                if (string.IsNullOrEmpty(name))
                    name = gpu.GetVendorName();

                gpuHardwareInfoAmd = new PageCache(this, name, gpu.GetSequence(), gpu.GetIndex(), gpu.GetDeviceId(), gpu.GetVendor(),
                    dataPack.GetMode());
                gpuHardwareInfoAmd.SetVendorDeviceId(gpu.GetPosition());
                // The clocking limits are read with gpu.GetIndex(), the same index that was passed
                // to the PageCache constructor.
                gpuHardwareInfoAmd.ApplyClockingSettings(ReadClockingSettings(gpu.GetIndex()), gpuHardwareInfoAmd.Name);

                Logger.LogMessage(string.Format(StringTable.GetString(-1041903939), Environment.NewLine, gpuHardwareInfoAmd.GetDeviceIndex(),
                                      gpuHardwareInfoAmd.Name, gpu.GetDeviceId(), gpu.GetVendor(), Environment.NewLine) +
                                  string.Format(StringTable.GetString(-1041903884), gpuHardwareInfoAmd.GetDeviceIndex(), gpuHardwareInfoAmd.GetMaxCoreClockState(),
                                      gpuHardwareInfoAmd.GetMaxMemoryClockState(), gpuHardwareInfoAmd.GetMaxVoltageState(), gpuHardwareInfoAmd.GetHighestVoltage(),
                                      gpuHardwareInfoAmd.GetHwmonIndex(), Environment.NewLine) +
                                  string.Format(StringTable.GetString(-1041903871), gpu.GetPciId(), gpu.GetMemoryMb(), gpu.GetPciVendorId(), gpu.GetPowerLimit(), gpu.GetUtilizationPercent()) +
                                  dataPack.GetLabel());

                list.Add(gpuHardwareInfoAmd);
            }
        }
        catch (System.ComponentModel.Win32Exception ex12)
        {
            Logger.LogException(ex12, false,
                StringTable.GetString(-1041903744) + Environment.NewLine);
        }
        catch (Exception ex3)
        {
            Logger.LogException(ex3, true,
                StringTable.GetString(-1041904580) + Environment.NewLine);
        }

        // An empty result still returns an empty list, never null, after the warning.
        if (list.Count == 0) Logger.LogWarning(StringTable.GetString(-1041904640));

        return list;
    }


    /// <returns>True on success, False on failure</returns>
    public bool TryReadProfile(int adapterIdx, ref int powerUsage, ref int powerSettings, ref int temperature, ref bool fanAuto)
    {
        // Set before any early return, so a failed read leaves the caller's fanAuto as true.
        fanAuto = true;

        var dataPack = FanCommands.FormatFanAutoArg(adapterIdx);
        // A string-table substring is stripped from the output first. Empty output returns false
        // and leaves the other ref values as the caller passed them.
        var result = _gpuInfoReader.ExecuteCommandOutput(StringTable.GetString(-1041904557), dataPack).Replace(StringTable.GetString(-1041904575), string.Empty);
        if (string.IsNullOrEmpty(result))
            return false;


        try
        {
            // Each value is the text between a start marker and an end marker. It is trimmed and
            // converted with SafeToInt. The two power values share the same end marker.
            powerUsage = StringHelper.SafeToInt(StringHelper
                .SafeGetMiddlePart(result, StringTable.GetString(-1041904455), StringTable.GetString(-1041904473)).Trim());
            powerSettings = StringHelper.SafeToInt(StringHelper
                .SafeGetMiddlePart(result, StringTable.GetString(-1041904481), StringTable.GetString(-1041904473)).Trim());
            var trim = StringHelper
                .SafeGetMiddlePart(result, StringTable.GetString(-1041904505), StringTable.GetString(-1041904401)).Trim();
            // Temperature is first parsed as a double and rounded by Convert.ToInt32, which rounds
            // halves to even: 44.5 gives 44 and 45.5 gives 46. If that parse fails, it falls back
            // to SafeToInt.
            if (StringHelper.GetDoubleInput(trim, out var d))
            {
                temperature = Convert.ToInt32(d);
            }
            else
            {
                temperature = StringHelper.SafeToInt(trim);
            }

            var text = StringHelper
                .SafeGetMiddlePart(result, StringTable.GetString(-1041904409), StringTable.GetString(-1041904473)).Trim();
            // fanAuto becomes false only when the trimmed text equals one exact string-table
            // value; any other text, including empty, leaves it true.
            fanAuto = text != StringTable.GetString(-1041904440);

            Logger.LogInfo(string.Format(StringTable.GetString(-1041904445), adapterIdx, powerUsage, powerSettings,
                temperature, fanAuto));

            return true;
        }
        catch (Exception ex)
        {
            Logger.LogException(ex, true);
        }

        // Reached only after an exception. The ref values set before the throw keep their new
        // values, while the command, its arguments and the raw output are logged.
        Logger.LogError(string.Format(StringTable.GetString(-1041904281), adapterIdx,
            StringTable.GetString(-1041904557), dataPack, Environment.NewLine, result));

        return false;
    }

    /// <returns>True on success, False on failure</returns>
    public bool TryLoadSettings(int adapterIdx, int givenHwmonIdx, ref int fanTarget, int fanSpeed, ref int fanScale,
        ref int gpuTempJunction, int memTemp, ref int power, ref bool fanAuto)
    {
        try
        {
            // ReadFlag's file is addressed by the pair adapterIdx and memTemp. If reading it
            // throws, the exception is logged and fanAuto keeps the caller's value, and the
            // command below still runs.
            fanAuto = ReadFlag(adapterIdx, memTemp);
        }
        catch (Exception ex)
        {
            Logger.LogException(ex, false, StringTable.GetString(-1041904212) + CommandBuilder.DevicePairPath(adapterIdx, memTemp));
        }

        var args = CommandBuilder.FormatDeviceRange(adapterIdx, givenHwmonIdx, fanSpeed);
        var result = _gpuInfoReader.ExecuteCommandOutput(StringTable.GetString(-1041904130), args);
        if (string.IsNullOrEmpty(result))
        {
            return false;
        }

        try
        {
            // Arguments bind by position. The caller's fanTarget fills the parser's fanScale
            // parameter, fanScale fills fanTarget, gpuTempJunction fills u1, and power fills
            // gpuTempJunction.
            if (TryParseSettings(result, ref fanTarget, ref fanScale, ref gpuTempJunction, ref power))
            {
                Logger.LogInfo(string.Format(
                    StringTable.GetString(-1041904151),
                    adapterIdx, fanTarget, fanScale, gpuTempJunction, power,
                    fanAuto));

                return true;
            }
        }
        catch (Exception ex)
        {
            Logger.LogException(ex, true);
        }

        Logger.LogError(string.Format(StringTable.GetString(-1041904281), adapterIdx,
            StringTable.GetString(-1041904130), args, Environment.NewLine, result));

        return false;
    }

    /// <summary>
    /// Uses the LAST occurance of matching starts with target for value.
    /// </summary>
    public bool TryParseSettings(string result, ref int fanScale, ref int fanTarget, ref int u1, ref int gpuTempJunction)
    {
        // Fewer than three parts after splitting returns false with every ref untouched. Three or
        // more returns true even if no line matches a branch, in which case the refs also stay
        // unchanged.
        var split = result.Replace(StringTable.GetString(-1041904575), string.Empty)
            .Split(new[] {StringTable.GetString(-1041905149)}, StringSplitOptions.RemoveEmptyEntries);
        if (split.Length >= 3)
        {
            foreach (var line in split)
            {
                var innerLine = line.Trim();
                // Prefix matches ignore case under the current culture. The prefixes here and in
                // the next branch are the same string-table entries used as split markers by
                // GetMaxMemoryClockState and GetMaxCoreClockState.
                if (innerLine.StartsWith(StringTable.GetString(-1041905030),
                    StringComparison.CurrentCultureIgnoreCase))
                {
                    var val = StringHelper
                        .SafeGetMiddlePart(innerLine, StringTable.GetString(-1041905049), StringTable.GetString(-1041904473))
                        .Trim();
                    fanTarget = StringHelper.SafeToInt(val);
                }
                else if (innerLine.StartsWith(StringTable.GetString(-1041905069), StringComparison.CurrentCultureIgnoreCase))
                {
                    var val = StringHelper
                        .SafeGetMiddlePart(innerLine, StringTable.GetString(-1041905085), StringTable.GetString(-1041904473))
                        .Trim();
                    // fanScale was already taken from the unchanged line. The second value is
                    // searched for after every '(' has been turned into a newline.
                    innerLine = innerLine.Replace('(', '\n');
                    var val2 = StringHelper
                        .SafeGetMiddlePart(innerLine, StringTable.GetString(-1041904979), StringTable.GetString(-1041904473))
                        .Trim();
                    fanScale = StringHelper.SafeToInt(val);
                    u1 = StringHelper.SafeToInt(val2);
                }
                else if (innerLine.Contains(StringTable.GetString(-1041904401)))
                {
                    var val3 = StringHelper
                        .SafeGetMiddlePart(innerLine, null, StringTable.GetString(-1041904401))
                        .Trim();
                    gpuTempJunction = StringHelper.SafeToInt(val3);
                }
            }

            return true;
        }

        return false;
    }


    /// <summary>
    /// Set fan, memory and core clocking
    /// Null values imply no changes should happen to the given setting.
    /// </summary>
    /// <returns>True on success, False on failure</returns>
    public bool SaveClockSettings(int adapterIdx, int? fanSpeed, int? coreClocking, int? memoryClocking)
    {
        Logger.LogMessage(string.Format(
            StringTable.GetString(-1041904991),
            adapterIdx, fanSpeed, coreClocking, memoryClocking));

        // When all three values are null, no command runs and false is returned.
        if (!fanSpeed.HasValue && !coreClocking.HasValue && !memoryClocking.HasValue)
            return false;

        var args = FanCommands.FormatFanCurveArgs(adapterIdx, fanSpeed, coreClocking, memoryClocking);

        // Uses the same command entry as TryReadProfile, with arguments that FanCommands builds
        // from the non-null values.
        return _gpuInfoReader.TryExecuteCommand(StringTable.GetString(-1041904557), args, false);
    }

    /// <summary>
    /// Set fan, memory and core clocking
    /// Null values imply no changes should happen to the given setting
    /// </summary>
    /// <returns>True on success, False on failure</returns>
    public bool ApplySettings(int adapterIdx, int givenHwmonIdx, int? fanSpeed, int numStates,
        int? maxCore, int? maxMem, int siliconQuality, int? minPowerState, ApplyMode fanMode)
    {
        Logger.LogMessage(string.Format(
            StringTable.GetString(-1041904938),
            adapterIdx, fanSpeed, maxCore, maxMem, minPowerState));

        var result = false;
        if (minPowerState.HasValue)
        {
            try
            {
                // The flag file for the pair adapterIdx and siliconQuality gets 2 when
                // minPowerState is negative and 1 otherwise. For example, -1 writes 2 and 0 writes
                // 1. A failure is only logged.
                result = WriteFlag(adapterIdx, siliconQuality, minPowerState.Value < 0);
                if (!result)
                {
                    Logger.LogError(StringTable.GetString(-1041904779) +
                                    CommandBuilder.DevicePairPath(adapterIdx, siliconQuality));
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex, false,
                    StringTable.GetString(-1041904779) + CommandBuilder.DevicePairPath(adapterIdx, siliconQuality));
            }
        }

        // With no fan or clock values, a null or negative minPowerState ends here with the
        // flag-write result. That result is false when nothing was written. A minPowerState of 0
        // or more still goes on to run the command.
        if (!fanSpeed.HasValue && !maxCore.HasValue && !maxMem.HasValue &&
            (!minPowerState.HasValue || minPowerState.Value < 0))
        {
            return result;
        }

        // Always built with ApplyMode.Default, whatever fanMode is, and its result replaces the
        // flag-write result.
        var args = CommandBuilder.BuildQueryCommand(adapterIdx, givenHwmonIdx, fanSpeed, numStates, maxCore, maxMem,
            minPowerState, ApplyMode.Default);

        result = _gpuInfoReader.TryExecuteCommand(StringTable.GetString(-1041904130), args, false);

        if (fanMode == ApplyMode.Manual || fanMode == ApplyMode.Curve)
        {
            if (fanSpeed.HasValue || maxMem.HasValue)
            {
                // Runs once for each i from 3 up to givenHwmonIdx - 1, so givenHwmonIdx 5 runs two
                // commands (i = 3 and 4), and 3 or less runs none. Each run overwrites result, so
                // the method reports only the last command.
                for (var i = 3; i < givenHwmonIdx; i++)
                {
                    var maxCoreL = givenHwmonIdx;
                    var argsCore = CommandBuilder.BuildMonitorCommand(adapterIdx, i, fanSpeed, numStates, maxCoreL, maxMem);

                    result = _gpuInfoReader.TryExecuteCommand(StringTable.GetString(-1041904130), argsCore, false);
                }
            }
        }


        return result;
    }

    public AmdClockingSettings ReadClockingSettings(int adapterIdx)
    {
        var splitBy = StringTable.GetString(-1041904715);
        var args = CommandBuilder.DriverQuery(adapterIdx);

        var result = _gpuInfoReader.ExecuteCommandOutput(StringTable.GetString(-1041904130), args);
        var maxCore = 0;
        var maxMem = 0;
        try
        {
            // Any exception while parsing is logged, and the maxima found up to that point are
            // kept. If nothing parses, both stay 0.
            var split = result.Split(new[] {splitBy}, StringSplitOptions.RemoveEmptyEntries);
            if (split.Length != 0)
            {
                foreach (var line in split)
                {
                    var line2 = line.Trim();
                    if (string.IsNullOrEmpty(line2)) continue;

                    // The number before the end marker in each part competes for maxMem, which
                    // ends up in MaxVoltageState.
                    var val = StringHelper.SafeToInt(
                        StringHelper.SafeGetMiddlePart(line2, null, StringTable.GetString(-1041904735))
                            .Trim());
                    if (val > maxMem) maxMem = val;

                    var val2 =
                        StringHelper.SafeToInt(StringHelper
                            .SafeGetMiddlePart(line2, StringTable.GetString(-1041904743), StringTable.GetString(-1041904473))
                            .Trim());
                    // Values of 5000 or more are skipped. For example, parts giving 800, 1750 and
                    // 6000 leave maxCore at 1750, which ends up in HighestVoltage.
                    if (val2 > maxCore && val2 < 5000) maxCore = val2;
                }
            }
        }
        catch (Exception ex)
        {
            Logger.LogException(ex, true, StringTable.GetString(-1041904756) + args + StringTable.GetString(-1041904678) +
                                          splitBy + StringTable.GetString(-1041904686) + Environment.NewLine +
                                          result);
        }

        var hd = new AmdClockingSettings
        {
            MaxCoreClockState = GetMaxCoreClockState(adapterIdx),
            MaxMemoryClockState = GetMaxMemoryClockState(adapterIdx),
            MaxVoltageState = maxMem,
            HighestVoltage = maxCore
        };
        // HwmonIdx keeps its default of -1 unless both clock states are above zero.
        if (hd.MaxMemoryClockState > 0 && hd.MaxCoreClockState > 0)
            hd.HwmonIdx = _gpuInfoReader.FindDeviceFolderIndex(adapterIdx);

        return hd;
    }


    public int GetMaxCoreClockState(int adapterIdx)
    {
        return ParseMaxValue(CommandBuilder.DeviceInfoQuery(adapterIdx), StringTable.GetString(-1041905069));
    }

    public int GetMaxMemoryClockState(int adapterIdx)
    {
        return ParseMaxValue(CommandBuilder.DeviceNameQuery(adapterIdx), StringTable.GetString(-1041905030));
    }

    /// <summary>
    /// Parses the same DriverQuery output as ReadClockingSettings, but through ParseMaxValue, so no
    /// 5000 limit is applied.
    /// </summary>
    public int GetHighestVoltage(int adapterIdx)
    {
        return ParseMaxValue(CommandBuilder.DriverQuery(adapterIdx), StringTable.GetString(-1041904715));
    }

    public bool ReadFlag(int adapterIdx, int memTemp)
    {
        // True only when the file holds 2. Any other value, including 1, gives false.
        return _fileHelper.ReadAllInt(CommandBuilder.DevicePairPath(adapterIdx, memTemp)) == 2;
    }

    public bool WriteFlag(int adapterIdx, int memTemp, bool changeEnabled)
    {
        // Writes 2 when changeEnabled is true and 1 otherwise, and returns the helper's success
        // value.
        return _fileHelper.WriteAllInt(CommandBuilder.DevicePairPath(adapterIdx, memTemp), changeEnabled ? 2 : 1);
    }


    /// <summary>
    /// Runs the command and keeps what SafeGetTrailingString returns for the marker. It then splits
    /// that text by the same marker and takes the number before an end marker in each part,
    /// returning the largest. For example, parts giving 300, 1200 and 900 return 1200. Empty
    /// output, no parsable number, or only values of 0 or less all return 0.
    /// </summary>
    public int ParseMaxValue(string args, string whereToStartSplit)
    {
        var max = 0;

        var result = _gpuInfoReader.ExecuteCommandOutput(StringTable.GetString(-1041904130), args);
        if (string.IsNullOrEmpty(result)) return max;

        try
        {
            result = StringHelper.SafeGetTrailingString(result, whereToStartSplit);
            if (string.IsNullOrEmpty(result)) return max;

            var split = result.Split(new[] {whereToStartSplit}, StringSplitOptions.RemoveEmptyEntries);
            foreach (var data in split)
            {
                var line = data.Trim();
                if (string.IsNullOrEmpty(line)) continue;
                line = StringHelper.SafeGetMiddlePart(line, null, StringTable.GetString(-1041904735)).Trim();
                var val = StringHelper.SafeToInt(line);
                if (val > max) max = val;
            }
        }
        catch (Exception ex)
        {
            // After an exception, the largest value found before it is still returned.
            Logger.LogException(ex, true, StringTable.GetString(-1041904700) + args + StringTable.GetString(-1041904686) +
                                          Environment.NewLine + result);
        }

        return max;
    }
}
