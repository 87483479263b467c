/*
 * Lists NVIDIA GPUs and applies clock, fan and power settings by running nvidia-smi and
 * nvidia-settings through an IProcessHelper, and asks NVML how many fans each GPU answers for.
 * GetAllGpus parses one nvidia-smi CSV line per GPU and derives power ranges from it. It then
 * calls GetSettings, which uses ParseSettings, for clock ranges and performance levels, and calls
 * GetFanCount to reserve a block of consecutive fan ids per GPU. Every write goes through
 * RunProcess, which counts empty output or "Not Supported" or "Unable to" text as failure. Errors
 * are logged and become false, 0 or a shorter list rather than exceptions.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Threading;
using CaldeRia.ResourceAccess.Gpu.Shared.Entities;
using GARVARO.Infrastructure;
using GARVARO.Infrastructure.Utils;

namespace CaldeRia.ResourceAccess.SystemMonitor.Linux.nvidia
{
    /// <summary>
    /// Wraps nvidia-smi, nvidia-settings and NVML for listing NVIDIA GPUs and reading or setting their clocks, fans
    /// and power limits; the process helper is injectable.
    /// </summary>
    public class NvClocking
    {
        /// <summary>
        /// Reported by GetValues in place of the queried speed whenever the fan is under automatic
        /// control.
        /// </summary>
        public const int DefaultFanSpeed = 40;
        /// <summary>
        /// Sent by Reset as the fan speed, together with a fan count of 0.
        /// </summary>
        public const int FanControlSpeedAutoValue = -1;

        private readonly IProcessHelper processHelper;
        public NvClocking() : this(new ProcessHelper())
        {
        }

        public NvClocking(IProcessHelper processHelper)
        {
            this.processHelper = processHelper;
            
        }

        /// <summary>
        /// Static, so all instances share it; it only limits how often GetValues logs its error
        /// message.
        /// </summary>
        private static TimedBlocker timedBlocker = new TimedBlocker(2, 0);
        /// <summary>
        /// globalIdx is the first global id to hand out, and each listed GPU takes the next one.
        /// Lines with fewer than seven fields are skipped without using up an id. GPUs added before
        /// an exception are still returned.
        /// </summary>
        public IEnumerable<NvSimpleGpu> GetAllGpus(int globalIdx = 0)
        {
            var nvList = new List<NvSimpleGpu>();

            GARVARO.Infrastructure.Logger.LogInfo("Listing NVidia GPUs.");
            var output = string.Empty;
            var vendorAssignedId = 0;
            try
            {
                output = processHelper.GetProcessOutput("nvidia-smi", "--query-gpu=name,pci.device_id,index,pstate,power.min_limit,power.max_limit,power.default_limit --format=csv,noheader,nounits",
                    null, false);
                if (!string.IsNullOrEmpty(output))
                {
                    // Splitting on both CR and LF with empty entries removed handles either line
                    // ending without producing blank lines.
                    var lines = output.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
                    // The timer covers the whole listing, so the 90-second retry limit is shared
                    // by all GPUs rather than reset for each one.
                    var timer = new Stopwatch();
                    timer.Start();
                    var li = 0;
                    // li advances only at the end of the body, so the retry below re-parses the
                    // same line and builds a fresh GPU object.
                    while (li < lines.Length)
                    {
                        var parts = lines[li].Split(',');
                        if (parts.Length >= 7)
                        {
                            // The vendor device id passed here is the GPU index, the third CSV field.
                            var nvGpu = new NvSimpleGpu(this, "NVIDIA " + parts[0].Trim(), globalIdx, Convert.ToInt32(parts[2].Trim()));
                            GARVARO.Infrastructure.Logger.LogMessage($"Found GPU#{nvGpu.GlobalDeviceId}/{nvGpu.VendorDeviceId}: {nvGpu.Name}");
                            var pwrUsageMin = StringHelper.GetDoubleInput(parts[4].Trim());
                            var pwrUsageMax = StringHelper.GetDoubleInput(parts[5].Trim());
                            var pwrUsageDef = StringHelper.GetDoubleInput(parts[6].Trim());

                            // A zero or unparsable default skips the ranges and avoids division by
                            // zero. For example, min 125, max 375 and default 250 give a percent
                            // range of 50..150 with default 100, and a watt range of 125..375 with
                            // default 250.
                            if (pwrUsageDef > 0)
                            {
                                nvGpu.PowerRange = new GpuValueRange((int)(pwrUsageMin / pwrUsageDef * 100),
                                    (int)(pwrUsageMax / pwrUsageDef * 100), 100, 1);
                                nvGpu.PowerRangeWatt =
                                    new GpuValueRange(Convert.ToInt32(pwrUsageMin), Convert.ToInt32(pwrUsageMax), Convert.ToInt32(pwrUsageDef), 1);
                            }
                            var clockingSettings = new NvClockingSettings();
                            // GetSettings returns true for cards reporting "Not Supported", so
                            // only other bad replies are retried, with a 5 s wait each time. After
                            // 90 s the GPU is kept with whatever was parsed.
                            var succ = GetSettings(nvGpu.VendorDeviceId, clockingSettings);
                            if (!succ && timer.ElapsedMilliseconds < 90000L)
                            {
                                GARVARO.Infrastructure.Logger.LogWarning("Retrying to query nvidia-settings because wrong returned formatting.");
                                Thread.Sleep(5000);
                                continue;
                            }

                            // The returned count is the number of fan ids this GPU occupies.
                            var perfLevelCount = GetFanCount((uint)nvGpu.VendorDeviceId);

                            // vendorAssignedId is the first fan id of this GPU's block.
                            nvGpu.ApplyDeviceSettings(vendorAssignedId, perfLevelCount);

                            // Each range or level replaces the GPU's value only when the parse
                            // found one.
                            if (clockingSettings.CoreRange != null)
                            {
                                nvGpu.ClockRange = clockingSettings.CoreRange;
                            }

                            if (clockingSettings.MemoryRange != null)
                            {
                                nvGpu.MemoryRange = clockingSettings.MemoryRange;
                            }

                            if (clockingSettings.PerfModes > 0)
                            {
                                nvGpu.PerformanceLevels = clockingSettings.PerfModes;
                            }

                            GARVARO.Infrastructure.Logger.LogMessage(
                                $"#{nvGpu.GlobalDeviceId}/{nvGpu.VendorDeviceId} uses perfLevel={clockingSettings.PerfModes}{Environment.NewLine}" +
                                " ranges:" + Environment.NewLine +
                                $" core{{min={clockingSettings.CoreRange?.Min}, max={clockingSettings.CoreRange?.Max}, default={clockingSettings.CoreRange?.DefaultValue}}}{Environment.NewLine}" +
                                $" memory{{min={clockingSettings.MemoryRange?.Min}, max={clockingSettings.MemoryRange?.Max}, default={clockingSettings.MemoryRange?.DefaultValue}}}{Environment.NewLine}" +
                                $" power{{min={nvGpu.PowerRange?.Min}%, max={nvGpu.PowerRange?.Max}%, default={nvGpu.PowerRange?.DefaultValue}W}}{Environment.NewLine}" +
                                $" powerWatt{{min={pwrUsageMin}W, max={pwrUsageMax}W, default={pwrUsageDef}W}}{Environment.NewLine}" +
                                $" fan{{min={nvGpu.FanRange.Min}%, max={nvGpu.FanRange.Max}%, default={nvGpu.FanRange.DefaultValue}%}}{Environment.NewLine}" +
                                $" fan{{{vendorAssignedId}..{vendorAssignedId + perfLevelCount - 1}}} values.{Environment.NewLine}");

                            globalIdx++;
                            // If the first GPU reports 2 fans it uses ids 0..1, and the next GPU
                            // starts at 2.
                            vendorAssignedId += perfLevelCount;
                            // Copies PCI bus id and subvendor from the last status HardwareMonitor
                            // recorded for the same global id; a GPU without such a status keeps
                            // these unset.
                            var lastGpuStatus = HardwareMonitor.GetLastGpuStatusByGlobalId(nvGpu.GlobalDeviceId);
                            if (lastGpuStatus != null)
                            {
                                nvGpu.PciBusId = lastGpuStatus.PciBusId;
                                nvGpu.SubvendorName = lastGpuStatus.SubvendorName;
                            }
                            nvList.Add(nvGpu);
                        }
                        li++;
                    }
                }
            }
            catch (Win32Exception ex)
            {
                GARVARO.Infrastructure.Logger.LogException(ex, false, "Coudn't get the list of NVidia GPUs." + Environment.NewLine + output);
            }
            catch (Exception ex)
            {
                GARVARO.Infrastructure.Logger.LogException(ex, true, "Coudn't get the list of NVidia GPUs." + Environment.NewLine + output);
            }

            if (nvList.Count == 0)
            {
                GARVARO.Infrastructure.Logger.LogWarning("No NVidia GPU was found.");
            }
            return nvList;
        }

        /// <summary>
        /// With the ranges and performance modes read, returns whether the query ran without an
        /// exception. With any missing, returns true only when the output contains "Not Supported"
        /// (the card lacks the feature, so asking again is useless); other output gives false.
        /// </summary>
        public bool GetSettings(int gpuId, NvClockingSettings clockingSettings)
        {
            // Arguments come from NvidiaCommands.
            var cmdArgs = NvidiaCommands.FormatPersistenceArg(gpuId);
            GARVARO.Infrastructure.Logger.LogInfo($"Query GPU#{gpuId} settings using: nvidia-settings {cmdArgs}");
            var glines = string.Empty;
            var res = false;
            try
            {
                glines = processHelper.GetProcessOutput("nvidia-settings", cmdArgs,
                    Singleton<ProcessEnvironment>.Instance.GetEnvironmentVariables(), true);

                glines = glines.Replace("dummy", string.Empty);

                ParseSettings(glines, clockingSettings);

                res = true;
            }
            catch (Win32Exception ex)
            {
                GARVARO.Infrastructure.Logger.LogException(ex, false, string.Format("The GPU #{0} returned an exception while querying {1}.", gpuId, "nvidia-settings"));
            }
            catch (Exception ex)
            {
                GARVARO.Infrastructure.Logger.LogException(ex);
            }

            // This check also runs after an exception, because ParseSettings may have set some
            // values before throwing. If the process call itself failed, glines is still empty, so
            // the method returns false.
            if (clockingSettings.CoreRange == null || clockingSettings.MemoryRange == null || clockingSettings.PerfModes <= 0)
            {
                GARVARO.Infrastructure.Logger.LogError(
                    $"The GPU #{gpuId} returned unexpected or empty response using nvidia-settings\\{cmdArgs}{Environment.NewLine}" +
                    $"{glines}", false);
                return glines.IndexOf("Not Supported", StringComparison.InvariantCultureIgnoreCase) >= 0;
            }

            return res;
        }

        /// <summary>
        /// The text is cut into chunks at each "Attribute", and each chunk is classified by its
        /// prefix. Later GR: or MEM: chunks overwrite earlier ranges, and a parse exception
        /// propagates to GetSettings.
        /// </summary>
        internal void ParseSettings(string glines, NvClockingSettings clockingSettings)
        {
            var perfLvl = 0;
            foreach (var gpuLine in HandleAttributeLines(glines))
            {
                if (gpuLine.StartsWith("Clocks", StringComparison.InvariantCultureIgnoreCase))
                {
                    foreach (var pl in gpuLine.Split(';'))
                    {
                        // Only entries that mention Memory but not Default are read. The number
                        // between "graphics) :" and "MHz" is taken, and the largest one seen
                        // becomes PerfModes; for example, entries yielding 2 and 3 give 3.
                        if (pl.Contains("Memory") && !pl.Contains("Default"))
                        {
                            var vPerfLvl = Convert.ToInt32(StringHelper.SafeGetMiddlePart(pl, "graphics) :", "MHz",
                                StringComparison.Ordinal));
                            if (vPerfLvl > perfLvl)
                            {
                                perfLvl = vPerfLvl;
                            }

                        }
                    }
                }
                else if (gpuLine.StartsWith("GR:", StringComparison.InvariantCultureIgnoreCase))
                {
                    clockingSettings.CoreRange = GetRangeFromString(gpuLine, @"Allowed [", "]");
                }
                else if (gpuLine.StartsWith("MEM:", StringComparison.InvariantCultureIgnoreCase))
                {
                    clockingSettings.MemoryRange = GetRangeFromString(gpuLine, @"Allowed [", "]");
                }
            }

            // Stays 0 when no Clocks entry matched, which GetSettings treats as missing data.
            clockingSettings.PerfModes = perfLvl;
        }

        /// <summary>
        /// Expects exactly five non-empty output lines, in this order: core, memory, fan speed, fan
        /// control flag and fan RPM. The ref arguments are assigned in that order, so a conversion
        /// failure partway through leaves the earlier ones already updated. Any other line count
        /// leaves them unchanged and returns false.
        /// </summary>
        public bool GetValues(int gpuId, ref int coreClock, ref int memoryClock, ref int fanSpeed, ref bool fanAuto, ref int fanSpeedRpm)
        {
            var cmdArgs = NvidiaCommands.FormatPowerLimitArg(gpuId);
            GARVARO.Infrastructure.Logger.LogInfo(
                $"querying GPU#{gpuId} settings using: nvidia-settings {cmdArgs}");
            var glines = string.Empty;
            try
            {
                glines = processHelper.GetProcessOutput("nvidia-settings", cmdArgs,
                    Singleton<ProcessEnvironment>.Instance.GetEnvironmentVariables(), false);

                var parts = glines.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length == 5)
                {
                    coreClock = Convert.ToInt32(parts[0].Trim());
                    memoryClock = Convert.ToInt32(parts[1].Trim());
                    fanSpeed = Convert.ToInt32(parts[2].Trim());
                    // A flag of 0 is taken as automatic fan control.
                    fanAuto = Convert.ToInt32(parts[3].Trim()) == 0;
                    if (fanAuto)
                    {
                        fanSpeed = DefaultFanSpeed;
                    }
                    fanSpeedRpm = Convert.ToInt32(parts[4].Trim());
                    GARVARO.Infrastructure.Logger.LogInfo($"Found GPU #{gpuId}; core={coreClock}; memory={memoryClock}; fan={fanSpeed}; fanAuto={fanAuto}; fanSpeedRpm={fanSpeedRpm}.", null);
                    return true;
                }
            }
            catch (Win32Exception ex)
            {
                GARVARO.Infrastructure.Logger.LogException(ex, false, string.Format("The GPU #{0} returned an exception while querying {1} {2}.", gpuId, "nvidia-settings", cmdArgs));
            }
            catch (Exception ex)
            {
                GARVARO.Infrastructure.Logger.LogException(ex);
            }

            // The error is logged only when the shared blocker lets it through; the method returns
            // false either way.
            if (timedBlocker.TryPass())
            {
                GARVARO.Infrastructure.Logger.LogError($"The GPU #{gpuId} returned unexpected or empty response using nvidia-settings\\{cmdArgs}{Environment.NewLine}{glines}", false);
            }
            return false;
        }

        /// <summary>
        /// forcePerformanceState chooses NvPerfMode.Max over Auto. The result is RunProcess's check
        /// of the tool's output.
        /// </summary>
        public bool SetValues(int gpuId, int fanId, int perfLvl, int? coreClock, int? memoryClock, int? fanSpeed,
            int fanCount = 1, bool forcePerformanceState = false)
        {
            GARVARO.Infrastructure.Logger.LogMessage($"Set GPU#{gpuId} coreOffset={coreClock} memOffset={memoryClock} fanLevel={fanSpeed} forcePerformanceState={forcePerformanceState}");
            return RunProcess("nvidia-settings",
                NvidiaCommands.BuildNvidiaArgs(gpuId, fanId, perfLvl, coreClock, memoryClock, fanSpeed, fanCount,
                    forcePerformanceState
                        ? NvPerfMode.Max
                        : NvPerfMode.Auto),
                Singleton<ProcessEnvironment>.Instance.GetEnvironmentVariables());
        }

        /// <summary>
        /// The given core and memory values are sent as they are, with the fan set to the auto
        /// value, fan count 0 and Auto performance mode.
        /// </summary>
        public bool Reset(int gpuId, int fanId, int perfLvl, int coreClock, int memoryClock)
        {
            GARVARO.Infrastructure.Logger.LogMessage(
                $"Resetting GPU#{gpuId} coreOffset={coreClock} memOffset={memoryClock}.");
            return RunProcess("nvidia-settings",
                NvidiaCommands.BuildNvidiaArgs(gpuId, fanId, perfLvl, coreClock, memoryClock, FanControlSpeedAutoValue, 0, NvPerfMode.Auto), Singleton<ProcessEnvironment>.Instance.GetEnvironmentVariables());
        }

        /// <summary>
        /// Returns 0 on any failure. Convert.ToInt32 rounds the parsed double to the nearest even
        /// integer, so 250.5 becomes 250.
        /// </summary>
        public int GetPowerLimit(int gpuId)
        {
            var cmdArgs = DisplayFormatter.FormatIndex(gpuId);
            GARVARO.Infrastructure.Logger.LogInfo(
                $"Query GPU#{gpuId} settings using: nvidia-smi {cmdArgs}");
            var output = string.Empty;
            try
            {
                output = processHelper.GetProcessOutput("nvidia-smi", cmdArgs,
                    null, false);

                return Convert.ToInt32(StringHelper.GetDoubleInput(output.Trim()));
            }
            catch (Win32Exception ex)
            {
                GARVARO.Infrastructure.Logger.LogException(ex, false,
                    $"The GPU #{gpuId} returned an exception while querying nvidia-smi.");
            }
            catch (Exception ex)
            {
                GARVARO.Infrastructure.Logger.LogException(ex);
            }
            GARVARO.Infrastructure.Logger.LogError(
                $"The GPU #{gpuId} returned unexpected or empty response using nvidia-smi\\{cmdArgs}{Environment.NewLine}" +
                $"{output}", false);
            return 0;
        }

        public bool SetPowerLimit(int gpuId, int powerLimit)
        {
            GARVARO.Infrastructure.Logger.LogMessage($"Set GPU#{gpuId} power_limit={powerLimit}");
            // Unlike the nvidia-settings calls, nvidia-smi runs without the extra environment
            // variables.
            return RunProcess("nvidia-smi", DisplayFormatter.FormatPair(gpuId, powerLimit), null);
        }

        /// <summary>
        /// Quotes are removed and underscores turn into spaces, so "Attribute 'a_b' x" becomes "a b
        /// x". Any text before the first "Attribute" also becomes a chunk.
        /// </summary>
        private List<string> HandleAttributeLines(string attrLinesBulk)
        {
            var list = new List<string>();
            var parts = attrLinesBulk
                .Split(new[] { "Attribute" }, StringSplitOptions.RemoveEmptyEntries);
            foreach (var part in parts)
            {
                list.Add(part.Trim().Replace("'", string.Empty).Replace("_", " "));
            }

            return list;
        }

        /// <summary>
        /// The bracketed text must split into exactly three tokens. The first and third become min
        /// and max, the middle token is ignored and the default is 0; for example, "[-200 - 1000]"
        /// gives -200..1000. Any other token count returns null.
        /// </summary>
        private GpuValueRange GetRangeFromString(string content, string startString, string endString)
        {
            var coreBounds = StringHelper.SafeGetMiddlePart(content, startString, endString, StringComparison.Ordinal);
            if (!string.IsNullOrEmpty(coreBounds))
            {
                var cboundsParts = coreBounds.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (cboundsParts.Length == 3)
                {
                    return new GpuValueRange(Convert.ToInt32(cboundsParts[0].Trim()), Convert.ToInt32(cboundsParts[2].Trim()), 0, 1);
                }
            }
            return null;
        }

        private bool RunProcess(string proc, string args, IDictionary<string, string> ev)
        {
            // NvidiaCommands gives null arguments when it cannot build a command; the process is
            // then not started and the call returns false.
            if (args == null)
            {
                GARVARO.Infrastructure.Logger.LogWarning("Arguments are not valid. (Maybe the card does not support it?)");
                return false;
            }

            var res = false;
            var output = string.Empty;
            try
            {
                GARVARO.Infrastructure.Logger.LogMessage("Starting process: " + proc + " " + args);
                output = processHelper.GetProcessOutput(proc, args, ev, true);
                res = AssureValidToolResult(output.Trim());

            }
            catch (Win32Exception ex)
            {
                GARVARO.Infrastructure.Logger.LogException(ex, false,
                    "The GPU returned an exception while constructing args.", false);
            }
            catch (Exception ex)
            {
                GARVARO.Infrastructure.Logger.LogException(ex);
            }

            if (!res)
            {
                GARVARO.Infrastructure.Logger.LogError(
                    "The GPU returned unexpected or empty response using " + proc + " " + args + "." + Environment.NewLine +
                    output, false);
            }
            return res;
        }

        /// <summary>
        /// Fan index 0 is counted without a query, and indexes 1..23 are probed until the first
        /// failure, so the result is between 1 and 24. For example, if fans 0..2 answer and index 3
        /// fails, the result is 3. A failed handle lookup or any NVML exception leaves the count at
        /// 1.
        /// </summary>
        private int GetFanCount(uint gpuIndex)
        {
            var fanCount = 1;
            try
            {
                CaldeRia.ResourceAccess.Gpu.Shared.Nvml.NvmlDevice nvmlDevice;
                nvmlDevice = default(CaldeRia.ResourceAccess.Gpu.Shared.Nvml.NvmlDevice);
                
                var result = ResourceAccess.Gpu.nvidia.Nvml.NvmlLinuxApi.nvmlDeviceGetHandleByIndex(gpuIndex, ref nvmlDevice);
                if (result == CaldeRia.ResourceAccess.Gpu.Shared.Nvml.NvmlStatus.NVML_SUCCESS)
                {
                    for (uint fanIndex = 1; fanIndex < 24; fanIndex++)
                    {
                        uint speed = 0;

                        if (ResourceAccess.Gpu.nvidia.Nvml.NvmlLinuxApi.nvmlDeviceGetFanSpeed_v2(nvmlDevice, fanIndex, ref speed) !=
                            CaldeRia.ResourceAccess.Gpu.Shared.Nvml.NvmlStatus.NVML_SUCCESS)
                        {
                            break;
                        }

                        fanCount++;
                    }
                }
            }
            catch (Exception)
            {

            }
            return fanCount;
        }
        /// <summary>
        /// The check is case-insensitive; empty output also counts as failure.
        /// </summary>
        private bool AssureValidToolResult(string output)
        {
            if (string.IsNullOrEmpty(output) || output.IndexOf("Not Supported", StringComparison.InvariantCultureIgnoreCase) >= 0 ||
                output.IndexOf("Unable to", StringComparison.InvariantCultureIgnoreCase) >= 0)
            {
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// Filled by ParseSettings; a null range or a PerfModes of 0 means the value was not found,
    /// which GetSettings reports as a bad response.
    /// </summary>
    public class NvClockingSettings
    {
        private GpuValueRange coreRange;
        private GpuValueRange memRange;
        private int perfModes;

        public NvClockingSettings()
        {
        }

        public GpuValueRange CoreRange
        {
            get { return coreRange; }
            set { coreRange = value; }
        }

        public GpuValueRange MemoryRange
        {
            get { return memRange; }
            set { memRange = value; }
        }

        public int PerfModes
        {
            get { return perfModes; }
            set { perfModes = value; }
        }
    }
}
