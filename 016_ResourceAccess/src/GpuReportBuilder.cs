/*
 * Builds a multi-line text report of every GPU that HardwareMonitor returns. It starts with a
 * count line, then gives each GPU a block with a heading line followed by fixed-width label, value
 * and unit rows. Clock, load, power, temperature and fan rows are always written, while the
 * voltage and fan RPM rows appear only when their values are positive. A GPU whose block throws is
 * logged and left out, and the rest of the report is still built.
 */
using System;
using System.Collections.Generic;
using System.Text;
using CaldeRia.Infrastructure.Contracts.Status.System;
using CaldeRia.ResourceAccess.SystemMonitor.Linux;
using GARVARO.Infrastructure;

internal sealed class GpuReportBuilder
{
    public GpuReportBuilder()
    {
    }

    /// <summary>
    /// GetGpu is called with both arguments set to 0. The count line reports the full list size,
    /// even if some GPUs are later skipped because formatting them failed.
    /// </summary>
    public string BuildReport(HardwareMonitor hwMonitor)
    {
        List<GpuStatus> gpus = hwMonitor.GetGpu(0d, 0d);

        var builder = new StringBuilder();

        builder.AppendLine(StringTable.GetString(-1041903592) + gpus.Count.ToString());
        foreach (GpuStatus gpu in gpus)
        {
            // Each GPU is formatted inside its own try block, so an exception from one GPU is only
            // logged and does not stop the others.
            try
            {
                builder.AppendLine(FormatGpu(gpu));
            }
            catch (Exception exc)
            {
                Logger.LogMessage(StringTable.GetString(-1041903616) + exc.ToString());
            }
        }

        // The replacement runs on the whole finished report, including every per-GPU block.
        return builder.ToString().Replace(StringTable.GetString(-1041904473), StringTable.GetString(-1041903514));
    }

    /// <summary>
    /// Returns a block that ends with an empty line, which separates GPUs when BuildReport appends
    /// them one after another.
    /// </summary>
    public string FormatGpu(GpuStatus gpu)
    {
        const int labelLength = 25;

        var builder = new StringBuilder();

        // Builds a composite format string with 25 inserted between two StringTable pieces. Every
        // row after the heading formats three arguments with it: a label, a value and a unit.
        string format = StringTable.GetString(-1041903527) + labelLength.ToString() + StringTable.GetString(-1041903533);

        builder.AppendLine(string.Format(StringTable.GetString(-1041903549), gpu.GlobalDeviceId, gpu.VendorDeviceId, gpu.Name));
        builder.AppendLine(string.Format(format, StringTable.GetString(-1041903447), gpu.PciBusId, string.Empty));
        builder.AppendLine(string.Format(format, StringTable.GetString(-1041903464), gpu.SubvendorName, string.Empty));
        builder.AppendLine(string.Format(format, StringTable.GetString(-1041903482), gpu.TotalMemory, StringTable.GetString(-1041903372)));
        builder.AppendLine();

        builder.AppendLine(string.Format(format, StringTable.GetString(-1041903377), gpu.CoreClock.Value, StringTable.GetString(-1041903402)));
        builder.AppendLine(string.Format(format, StringTable.GetString(-1041903416), gpu.MemoryClock.Value, StringTable.GetString(-1041903402)));
        builder.AppendLine(string.Format(format, StringTable.GetString(-1041903315), gpu.Load.Value, StringTable.GetString(-1041904401)));

        // Voltage is multiplied by 1000 before display, so 0.85 prints as 850. The row is skipped
        // when the value is 0 or below.
        if (gpu.Voltage.Value > 0d)
        {
            builder.AppendLine(string.Format(format, StringTable.GetString(-1041903338), gpu.Voltage.Value * 1000d, StringTable.GetString(-1041903233)));
        }

        builder.AppendLine(string.Format(format, StringTable.GetString(-1041903242), gpu.Power.Value, StringTable.GetString(-1041903267)));
        builder.AppendLine(string.Format(format, StringTable.GetString(-1041903275), gpu.Temperature.Value, StringTable.GetString(-1041903295)));

        builder.AppendLine(string.Format(format, StringTable.GetString(-1041903176), gpu.FanPercent.Value, StringTable.GetString(-1041904401)));
        // The RPM row uses an empty label so that it sits under the fan-percent row as a
        // continuation. It is written only when the RPM is above 0.
        if (gpu.FanRpm.Value > 0d)
        {
            builder.AppendLine(string.Format(format, string.Empty, gpu.FanRpm.Value, StringTable.GetString(-1041903192)));
        }

        builder.AppendLine();

        return builder.ToString();
    }
}
