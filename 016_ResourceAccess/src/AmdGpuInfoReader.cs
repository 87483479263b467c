/*
 * Finds AMD GPUs on Linux by running a shell pipeline over the hwmon files under /sys/class/drm,
 * turning its text into GpuDeviceInfo records, and afterwards reads single sensor files for one
 * card. QueryGpus hands the pipeline output to ParseGpuList, which maps each block to a card
 * number through GetIndexFromDirectory and then numbers the cards it keeps. The per-card readers
 * first turn a card number into an hwmon folder number with FindDeviceFolderIndex and then build
 * the file path from it. TryExecuteCommand and ExecuteCommandOutput run a given command and judge
 * its output with IsProcessStatusOk.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using CaldeRia.ResourceAccess.Gpu.Shared;
using GARVARO.Infrastructure;
using GARVARO.Infrastructure.Utils;

internal sealed class AmdGpuInfoReader
{
    private readonly IProcessHelper _processHelper;
    private readonly IDirectoryHelper _directoryHelper;
    private readonly IFileHelper _fileHelper;
    /// <summary>
    /// Static, so every reader in the process shares it: only the first ParseGpuList call with
    /// non-empty input logs the raw text and the lspci listing.
    /// </summary>
    private static bool _calledOnce;
    /// <summary>
    /// Per instance: the 20-second wait and retry for a missing card index happens at most once per
    /// reader, for the first block that fails, even across later ParseGpuList calls.
    /// </summary>
    private bool _triedOnReboot;

    public AmdGpuInfoReader(IProcessHelper processHelper, IDirectoryHelper directoryHelper, IFileHelper fileHelper)
    {
        _processHelper = processHelper;
        _directoryHelper = directoryHelper;
        _fileHelper = fileHelper;
    }

    /// <summary>
    /// The pipeline runs through ProcessHelper.CmdPath with -c. cat prints the listed hwmon files
    /// of every card, and the first grep drops crit, emergency and max lines. The next grep keeps
    /// each matching line plus the one after it, and its stderr is discarded. Lines with ':' and
    /// grep's '--' group separators are then removed, and awk joins the first five fields of each
    /// line with no spaces. startIndex becomes the first sequence number.
    /// </summary>
    internal List<GpuDeviceInfo> QueryGpus(int startIndex)
    {
        var result =_processHelper.GetProcessOutput(ProcessHelper.CmdPath, "-c \"cat " + CommandBuilder.SysRoot + "/sys/class/drm/card*/device/hwmon/hwmon*/{temp*_*,fan*_*,freq*_average,pp_dpm_sclk,pp_dpm_mclk,mem_busy_percent,gpu_busy_percent} | grep -v -E 'crit|emergency|max' | grep -E -A 1 '1:|2:|input|busy|average|<' 2>/dev/null | grep -v ':' | grep -v '\\-\\-' | awk '{print $1$2$3$4$5}'\"", null, false);
        return ParseGpuList(result, startIndex);
    }

    internal List<GpuDeviceInfo> ParseGpuList(string result, int startIndex)
    {
        var list = new List<GpuDeviceInfo>();
        // Null or empty output returns an empty list without logging.
        if (!string.IsNullOrEmpty(result))
        {
            // Every "MHz" is removed first, then the text is cut into per-card blocks at "&";
            // empty pieces are dropped, so "a&&b" gives two blocks.
            var gpuInfos = result.Replace("MHz", string.Empty).Split(new[] {"&"}, StringSplitOptions.RemoveEmptyEntries);
            if (!_calledOnce)
            {
                _calledOnce = true;
                Logger.LogMessage("Loading AMD GPU info:" + Environment.NewLine + result);
                var gpuInfosCount = gpuInfos.Length;
                Logger.LogMessage("Uncorrected AMD GPU infos count:" + gpuInfosCount);
                var processOutput = _processHelper.GetProcessOutput(ProcessHelper.CmdPath, "-c \"lspci | grep VGA\"", null, false);
                Logger.LogMessage("Detected GPUs:" + Environment.NewLine + processOutput);
            }
            else
            {
                Logger.LogMessage("Loading AMD GPU infos");
            }

            foreach (string s in gpuInfos)
            {
                var amdGpuInfo = new GpuDeviceInfo();
                // Blocks are split on '\n' only; every branch below ends in continue, so a line
                // feeds at most one field, and lines matching no prefix are ignored.
                var infos = s.Split(new[] {'\n'}, StringSplitOptions.RemoveEmptyEntries);
                foreach (var info in infos)
                {
                    if (info.StartsWith("junction:", StringComparison.InvariantCultureIgnoreCase))
                    {
                        // The substring skips the whole nine-character "junction:" prefix.
                        amdGpuInfo.SetName(info.Substring("junction:".Length).Trim());
                        // The device id is the part of the name between ':' and ':' that
                        // SafeGetMiddlePart picks, read as hex, so a middle part "1f" gives 31.
                        var pciId = StringHelper.SafeGetMiddlePart(amdGpuInfo.GetName(), ":", ":", StringComparison.Ordinal).Trim();
                        amdGpuInfo.SetDeviceId(StringHelper.SafeHexToInt(pciId));
                        continue;
                    }

                    if (info.StartsWith("edge:"))
                    {
                        // The part between ':' and '<' picked by SafeGetLastMiddlePart is parsed
                        // as hex, so "50" stores 80; a failed parse leaves the field unchanged.
                        if (uint.TryParse(StringHelper.SafeGetLastMiddlePart(info, ":", "<", StringComparison.Ordinal), NumberStyles.HexNumber, null, out var edgeTemp))
                            amdGpuInfo.SetPciId(edgeTemp);

                        continue;
                    }

                    if (info.StartsWith("busy"))
                    {
                        // Only the first busy line sets the vendor name; a line with more than one
                        // '[' uses the text between ':' and '<', others the text between "busy"
                        // and ':'.
                        if (string.IsNullOrEmpty(amdGpuInfo.GetVendorName()))
                        {
                            amdGpuInfo.SetVendorName(info.Count(i => i == '[') > 1 ? StringHelper.SafeGetMiddlePart(info, ":", "<", StringComparison.Ordinal).Trim() : StringHelper.SafeGetMiddlePart(info, "busy", ":", StringComparison.Ordinal).Trim());
                        }

                        if (uint.TryParse(StringHelper.SafeGetLastMiddlePart(info, ":", "<", StringComparison.Ordinal), NumberStyles.HexNumber, null, out var busy))
                            amdGpuInfo.SetMemoryMb(busy);

                        continue;
                    }

                    if (info.StartsWith("average"))
                    {
                        var speadMhz = info.Count(i => i == '[') > 1 ? StringHelper.SafeGetMiddlePart(info, ":", "<", StringComparison.Ordinal).Trim() : StringHelper.SafeGetMiddlePart(info, "average", ":", StringComparison.Ordinal).Trim();
                        // Unlike the busy branch, this overwrites any earlier vendor name,
                        // skipping only an empty result or the literal "<<"; with several average
                        // lines the last usable one wins.
                        if (!string.IsNullOrEmpty(speadMhz) && speadMhz != "<<")
                        {
                            amdGpuInfo.SetVendorName(speadMhz);
                        }

                        if (uint.TryParse(StringHelper.SafeGetLastMiddlePart(info, ":", "<", StringComparison.Ordinal), NumberStyles.HexNumber, null, out var busy))
                            amdGpuInfo.SetPowerLimit(busy);

                        continue;
                    }

                    if (info.StartsWith("input"))
                    {
                        // One hex value feeds both the vendor string looked up in PciIdVendors and
                        // the numeric vendor id; both stay unset when parsing fails.
                        if (uint.TryParse(StringHelper.SafeGetLastMiddlePart(info, ":", "<", StringComparison.Ordinal), NumberStyles.HexNumber, null, out var vendorId))
                        {
                            amdGpuInfo.SetVendor(PciIdVendors.GetByPciId(vendorId));
                            amdGpuInfo.SetPciVendorId(vendorId);
                        }

                        continue;
                    }

                    if (info.StartsWith("pci_device"))
                    {
                        if (uint.TryParse(StringHelper.GetStringAfter(info, "pci_device").Trim(), NumberStyles.HexNumber, null, out var deviceValue))
                            amdGpuInfo.SetUtilizationPercent(deviceValue);

                        // ReSharper disable once RedundantJumpStatement
                        continue;
                    }
                }

                // A block is kept only if its name resolves to a card number;
                // GetIndexFromDirectory returns -1 when it cannot.
                amdGpuInfo.SetIndex(GetIndexFromDirectory(amdGpuInfo.GetName()));
                if (amdGpuInfo.GetIndex() < 0 && !_triedOnReboot)
                {
                    Logger.LogMessage("Trying to reload amd info after some time...");
                    _triedOnReboot = true;
                    // Blocks the calling thread for 20 seconds before the single retry.
                    Thread.Sleep(20000);
                    amdGpuInfo.SetIndex(GetIndexFromDirectory(amdGpuInfo.GetName()));
                    Logger.LogMessage("PCI reloaded index: " + amdGpuInfo.GetIndex());
                }

                // Blocks with no junction: name, or whose card was not found, are dropped here
                // without a further log line.
                if (amdGpuInfo.GetName() != null && amdGpuInfo.GetIndex() >= 0)
                    list.Add(amdGpuInfo);
            }

            // Sorting by card number makes Position and Sequence follow card order rather than
            // output order; with startIndex 3 and cards 2 and 0, card0 gets position 0 and
            // sequence 3, and card2 gets position 1 and sequence 4.
            list.Sort((a, b) => a.GetIndex().CompareTo(b.GetIndex()));
            for (var i = 0; i < list.Count; i++)
            {
                var amdGpuInfo = list[i];
                amdGpuInfo.SetPosition(i);
                amdGpuInfo.SetSequence(startIndex);
                startIndex++;
            }
        }

        return list;
    }

    /// <summary>
    /// Lists the card* folders under /sys/class/drm/&lt;name&gt;/drm and converts the text after
    /// "card" in the first folder returned, so "card1" gives 1. A name like "card1-x" makes Convert
    /// throw; that exception and any I/O error are logged. An empty name or no folder also ends in
    /// a warning and -1.
    /// </summary>
    internal int GetIndexFromDirectory(string infoVendorAndId)
    {
        if (!string.IsNullOrEmpty(infoVendorAndId))
        {
            try
            {
                // Get index on Linux by card variable
                var info = _directoryHelper.GetDirectories(CommandBuilder.DirectoryPattern(infoVendorAndId), "card*");
                foreach (DirectoryInfo directoryInfo in info)
                {
                    return Convert.ToInt32(directoryInfo.Name.Substring(4));
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex, true, "GetGpuIndex path: " + infoVendorAndId, false, true);
            }
        }

        Logger.LogWarning("GetGpuIndex path: " + infoVendorAndId);
        return -1;
    }

    internal int ReadMemoryClockMhz(int index)
    {
        // power1_average is in microwatts, so 150000000 reads as 150; the temperature readers
        // divide millidegrees by 1000.
        return _fileHelper.ReadAllInt(CommandBuilder.MemoryPath(index, FindDeviceFolderIndex(index))) / 1000000;
    }

    internal int ReadCoreClockMhz(int index)
    {
        // Reads temp3_input of the card's hwmon folder and divides by 1000 with integer division,
        // so 65500 gives 65; ReadBoostClockMhz and ReadPowerLimitWatts scale temp1_input and
        // temp2_input the same way.
        return _fileHelper.ReadAllInt(CommandBuilder.CoreClockPath(index, FindDeviceFolderIndex(index))) / 1000;
    }

    internal int ReadBoostClockMhz(int index)
    {
        return _fileHelper.ReadAllInt(CommandBuilder.BoostClockPath(index, FindDeviceFolderIndex(index))) / 1000;
    }

    internal int ReadPowerLimitWatts(int index)
    {
        return _fileHelper.ReadAllInt(CommandBuilder.MemoryClockPath(index, FindDeviceFolderIndex(index))) / 1000;
    }

    /// <summary>
    /// Runs GpuStatsPath(index) as the argument text for ProcessHelper.CmdPath and copies each
    /// recognised value into its ref parameter; keys missing from the output leave the caller's
    /// value untouched. Returns false only for null or empty output. Any exception is swallowed and
    /// still yields true, possibly with some values already written.
    /// </summary>
    public bool TryReadGpuStats(int index, ref int temperatureMemory, ref int temperatureCore, ref int clocksMemory, ref int clocksCore, ref int clocksShader)
    {
        try
        {
            var infoVendorAndId = CommandBuilder.GpuStatsPath(index);
            var result = _processHelper.GetProcessOutput(ProcessHelper.CmdPath, infoVendorAndId, null, false);

            if (string.IsNullOrEmpty(result))
            {
                return false;
            }

            foreach (var info in result.Split(new[] {Environment.NewLine}, StringSplitOptions.RemoveEmptyEntries))
            {
                // The key tests are case-sensitive and run in this order, so a line holding two
                // keys sets only the first that matches, and the shader key must be lower case.
                var infoLower = info.Trim();
                if (infoLower.Contains("temperatureCore"))
                {
                    temperatureCore = StringHelper.SafeToIntOnlyDigits(infoLower, 0, true);
                    continue;
                }

                if (infoLower.Contains("temperatureMemory"))
                {
                    temperatureMemory = StringHelper.SafeToIntOnlyDigits(infoLower, 0, true);
                    continue;
                }

                if (infoLower.Contains("clocksMemory"))
                {
                    clocksMemory = StringHelper.SafeToIntOnlyDigits(infoLower, 0, true);
                    continue;
                }

                if (infoLower.Contains("clocksCore"))
                {
                    clocksCore = StringHelper.SafeToIntOnlyDigits(infoLower, 0, true);
                    continue;
                }

                if (infoLower.Contains("clocksshader"))
                {
                    // Only the shader line is cut after ':' before its digits are read; the other
                    // keys pass the whole trimmed line.
                    clocksShader = StringHelper.SafeToIntOnlyDigits(StringHelper.GetStringAfter(infoLower, ":").Trim(), 0, true);
                    // ReSharper disable once RedundantJumpStatement
                    continue;
                }
            }
        }
        catch (Exception)
        {

        }

        return true;
    }

    /// <summary>
    /// Returns pwm1 as a percentage of pwm1_max, rounded to the nearest integer: 128 of 255 gives
    /// 12800/255 = 50.2, so 50. A non-positive maximum becomes 255, and a non-positive pwm1 gives
    /// 0.
    /// </summary>
    internal int ReadUsagePercent(int index)
    {
        double pwm1 = _fileHelper.ReadAllInt(CommandBuilder.UsedMemoryPath(index, FindDeviceFolderIndex(index)));
        double pwm1Max = _fileHelper.ReadAllInt(CommandBuilder.TotalMemoryPath(index, FindDeviceFolderIndex(index)));
        if (pwm1Max <=0)
        {
            pwm1Max = 255;
        }

        if (pwm1 > 0 && pwm1Max > 0)
        {
            return Convert.ToInt32((pwm1 * 100) / pwm1Max);
        }

        return 0;
    }

    /// <summary>
    /// Returns the number after "hwmon" in the first hwmon* folder under the card's device/hwmon,
    /// so "hwmon3" gives 3. Any exception is swallowed; failure logs at info level and returns -1,
    /// which the path builders put in as hwmon-1.
    /// </summary>
    internal int FindDeviceFolderIndex(int index)
    {
        try
        {
            // Get index on Linux by card variable
            var info = _directoryHelper.GetDirectories(CommandBuilder.DeviceFolderPattern(index), "hwmon*");
            foreach (DirectoryInfo directoryInfo in info)
            {
                return Convert.ToInt32(directoryInfo.Name.Substring(5));
            }
        }
        catch (Exception)
        {

        }

        GARVARO.Infrastructure.Logger.LogInfo($"AMD GetGpuHwmonCardFolderNumber for index: {index} not found");
        return -1;
    }

    /// <summary>
    /// Reads every card's power1_average in one shell call and keeps the lines whose text between
    /// ':' and ':' reads as hex equal to index. The value is the text between '(' and 'W', so
    /// "(120W" gives 120. A later matching line overwrites an earlier one, and 0 is returned when
    /// none match.
    /// </summary>
    internal int GetDeviceValueById(int index)
    {
        var power = 0;
        var output = _processHelper.GetProcessOutput(ProcessHelper.CmdPath, "-c \"cat " + CommandBuilder.SysRoot + "/sys/class/drm/card*/device/hwmon/hwmon*/power1_average  2>/dev/null | grep -v -E 'max|min|emergency' | awk '{print $1,$2}'\"", null, false);
        if (!string.IsNullOrEmpty(output))
        {
            foreach (var info in output.Split(new[] {'\n'}, StringSplitOptions.RemoveEmptyEntries))
            {
                var line = info.Trim();
                var lineVendorId = StringHelper.SafeGetMiddlePart(line, ":", ":", StringComparison.Ordinal);
                if (string.IsNullOrEmpty(lineVendorId) || StringHelper.SafeHexToInt(lineVendorId.Trim()) != index)
                    continue;

                var lineValue = StringHelper.SafeGetMiddlePart(line, "(", "W", StringComparison.Ordinal);
                if (string.IsNullOrEmpty(lineValue))
                    continue;

                power = StringHelper.SafeToInt(lineValue);
            }
        }

        return power;
    }

    /// <summary>
    /// Null arguments are refused with a warning before any process starts. With ignoreOutput the
    /// command succeeds as soon as it returns without throwing; otherwise its trimmed output must
    /// pass IsProcessStatusOk. Every failure, including a caught exception, also logs the command
    /// and the output captured so far.
    /// </summary>
    public bool TryExecuteCommand(string path, string arguments, bool ignoreOutput)
    {
        if (arguments == null)
        {
            Logger.LogWarning(StringTable.GetString(-1041905946));
            return false;
        }

        var result = false;
        var finalResult = string.Empty;

        try
        {
            Logger.LogMessage("AMD GPU: " + path + " param: " + arguments);
            finalResult = _processHelper.GetProcessOutput(path, arguments, null, true);
            result = ignoreOutput || IsProcessStatusOk(finalResult.Trim());
        }
        catch (Win32Exception ex)
        {
            Logger.LogException(ex, false, StringTable.GetString(-1041905907) + path + " param: " + arguments + " output:" + Environment.NewLine + finalResult, false, true);
        }
        catch (Exception ex)
        {
            Logger.LogException(ex, true, null, false, true);
        }

        if (!result)
        {
            Logger.LogError("AMD GPU: " + path + " param: " + arguments + " output:" + Environment.NewLine + finalResult, false);
        }

        return result;
    }

    /// <summary>
    /// Returns the trimmed output only when the untrimmed output passes IsProcessStatusOk; every
    /// other path logs an error and returns an empty string, so a failed command and rejected
    /// output look the same to callers.
    /// </summary>
    public string ExecuteCommandOutput(string path, string arguments)
    {
        if (arguments == null)
        {
            Logger.LogWarning(StringTable.GetString(-1041905946));
            return string.Empty;
        }

        var finalResult = string.Empty;

        try
        {
            Logger.LogMessage("AMD GPU: " + path + " param: " + arguments);
            finalResult = _processHelper.GetProcessOutput(path, arguments, null, true);
            if (IsProcessStatusOk(finalResult))
            {
                return finalResult.Trim();
            }
        }
        catch (Win32Exception ex)
        {
            Logger.LogException(ex, false, StringTable.GetString(-1041905907) + path + " param: " + arguments + " output:" + Environment.NewLine + finalResult, false, true);
        }
        catch (Exception ex)
        {
            Logger.LogException(ex, true, null, false, true);
        }

        Logger.LogError("AMD GPU: " + path + " param: " + arguments + " output:" + Environment.NewLine + finalResult, false);
        return string.Empty;
    }

    /// <summary>
    /// Output fails when it is empty or contains "temperature", "clocks", "rpm" or "gpudata" in any
    /// case; "RPM: 1200" fails and "done" passes.
    /// </summary>
    private bool IsProcessStatusOk(string finalResult)
    {
        if (string.IsNullOrEmpty(finalResult) || finalResult.IndexOf("temperature", StringComparison.InvariantCultureIgnoreCase) >= 0
            || finalResult.IndexOf("clocks", StringComparison.InvariantCultureIgnoreCase) >= 0
            || finalResult.IndexOf("rpm", StringComparison.InvariantCultureIgnoreCase) >= 0
            || finalResult.IndexOf("gpudata", StringComparison.InvariantCultureIgnoreCase) >= 0)
            return false;

        return true;
    }

    /// <summary>
    /// Mutable holder filled by ParseGpuList; setters store values unchecked, and anything never
    /// set keeps its default of null or 0.
    /// </summary>
    internal sealed class GpuDeviceInfo
    {
        private string _name;
        private int _index;
        private int _deviceId;
        private string _vendorName;
        private string _vendor;
        private uint _pciId;
        private uint _memoryMb;
        private uint _pciVendorId;
        private uint _powerLimit;
        private uint _utilizationPercent;
        private int _position;
        private int _sequence;

        public string GetName()
        {
            return _name;
        }

        public void SetName(string value)
        {
            _name = value;
        }

        public int GetIndex()
        {
            return _index;
        }

        public void SetIndex(int value)
        {
            _index = value;
        }

        public int GetDeviceId()
        {
            return _deviceId;
        }

        public void SetDeviceId(int value)
        {
            _deviceId = value;
        }

        public string GetVendorName()
        {
            return _vendorName;
        }

        public void SetVendorName(string value)
        {
            _vendorName = value;
        }

        public string GetVendor()
        {
            return _vendor;
        }

        public void SetVendor(string value)
        {
            _vendor = value;
        }

        public uint GetPciId()
        {
            return _pciId;
        }

        public void SetPciId(uint value)
        {
            _pciId = value;
        }

        public uint GetMemoryMb()
        {
            return _memoryMb;
        }

        public void SetMemoryMb(uint value)
        {
            _memoryMb = value;
        }

        public uint GetPciVendorId()
        {
            return _pciVendorId;
        }

        public void SetPciVendorId(uint value)
        {
            _pciVendorId = value;
        }

        public uint GetPowerLimit()
        {
            return _powerLimit;
        }

        public void SetPowerLimit(uint value)
        {
            _powerLimit = value;
        }

        public uint GetUtilizationPercent()
        {
            return _utilizationPercent;
        }

        public void SetUtilizationPercent(uint value)
        {
            _utilizationPercent = value;
        }

        public int GetPosition()
        {
            return _position;
        }

        public void SetPosition(int value)
        {
            _position = value;
        }

        public int GetSequence()
        {
            return _sequence;
        }

        public void SetSequence(int value)
        {
            _sequence = value;
        }
    }
}
