/*
 * Builds the /sys/class/drm paths, folder patterns and command-line strings used by the GPU
 * reader. Paths are joined directly under SysRoot, which is read anew on each access. The query
 * and monitor commands start from GpuIdArgument and append pieces whose format text StringTable
 * supplies by key.
 */
using System.Text;

internal sealed class CommandBuilder
{
    /// <summary>
    /// Folder standing for the file system root in the /sys paths read here; empty on a rig, where
    /// the real /sys is read. Set with the CALDERIA_SYSFS_ROOT environment variable.
    /// </summary>
    public static string SysRoot => System.Environment.GetEnvironmentVariable("CALDERIA_SYSFS_ROOT") ?? string.Empty;

    public static string GpuIdArgument(int gpuId)
    {
        return string.Format(StringTable.GetString(-1041905785), gpuId);
    }

    public static string FormatDeviceRange(int first, int second, int third)
    {
        return string.Format(StringTable.GetString(-1041901502), first, second, third);
    }

    public static string DeviceInfoQuery(int index)
    {
        return string.Format(StringTable.GetString(-1041901335), index);
    }

    public static string DeviceNameQuery(int index)
    {
        return string.Format(StringTable.GetString(-1041901360), index);
    }

    public static string DriverQuery(int index)
    {
        return string.Format(StringTable.GetString(-1041901256), index);
    }

    /// <summary>
    /// Each optional value is appended, followed by a space, only when it has a value; the third
    /// value is formatted together with firstIndex. The percent piece goes last with no trailing
    /// space.
    /// </summary>
    public static string BuildQueryCommand(int gpuId, int firstIndex, int? firstValue, int secondIndex, int? secondValue, int? thirdValue, int? percent, ApplyMode mode)
    {
        var builder = new StringBuilder(GpuIdArgument(gpuId));
        if (firstValue.HasValue)
        {
            builder.AppendFormat(StringTable.GetString(-1041901284), firstIndex, firstValue);
            builder.Append(' ');
        }

        if (secondValue.HasValue)
        {
            builder.AppendFormat(StringTable.GetString(-1041901196), secondIndex, secondValue);
            builder.Append(' ');
        }

        if (thirdValue.HasValue)
        {
            builder.AppendFormat(StringTable.GetString(-1041901230), firstIndex, thirdValue);
            builder.Append(' ');
        }

        // A null percent makes both lifted comparisons false, so only values from 0 to 100
        // inclusive are appended.
        if (percent >= 0 && percent <= 100)
        {
            builder.AppendFormat(StringTable.GetString(-1041901146), percent);
        }

        return builder.ToString();
    }

    /// <summary>
    /// first is always appended and second only when set. When fifth has a value, four pieces
    /// follow using fourth, third, fourth again and fifth; without fifth, neither third nor fourth
    /// appears.
    /// </summary>
    public static string BuildMonitorCommand(int gpuId, int first, int? second, int third, int fourth, int? fifth)
    {
        var builder = new StringBuilder(GpuIdArgument(gpuId));
        builder.AppendFormat(StringTable.GetString(-1041901175), first);
        if (second.HasValue)
        {
            builder.AppendFormat(StringTable.GetString(-1041901071), second);
        }

        if (fifth.HasValue)
        {
            builder.AppendFormat(StringTable.GetString(-1041901095), fourth);
            builder.AppendFormat(StringTable.GetString(-1041901118), third);
            builder.AppendFormat(StringTable.GetString(-1041902037), fourth);
            builder.AppendFormat(StringTable.GetString(-1041902067), fifth);
        }

        return builder.ToString();
    }

    /// <summary>
    /// With SysRoot empty and a name "abc" this gives "/sys/class/drm/abc/drm", where
    /// GetIndexFromDirectory looks for card* folders.
    /// </summary>
    public static string DirectoryPattern(string infoVendorAndId)
    {
        return $"{SysRoot}/sys/class/drm/{infoVendorAndId}/drm";
    }

    public static string SensorPathForDevice(int index)
    {
        return string.Format(StringTable.GetString(-1041901992), index);
    }

    public static string DeviceFolderPattern(int index)
    {
        return $"{SysRoot}/sys/class/drm/card{index}/device/hwmon";
    }

    public static string DevicePairPath(int index, int hwmonLevel)
    {
        return string.Format(StringTable.GetString(-1041901935), index, hwmonLevel);
    }

    /// <summary>
    /// The six file paths below share one layout: index 1 and level 2 give
    /// ".../card1/device/hwmon/hwmon2/power1_average". A level of -1 from a failed folder lookup is
    /// inserted as is.
    /// </summary>
    public static string MemoryPath(int index, int nHwmonLevel)
    {
        return $"{SysRoot}/sys/class/drm/card{index}/device/hwmon/hwmon{nHwmonLevel}/power1_average";
    }

    public static string CoreClockPath(int index, int nHwmonLevel)
    {
        return $"{SysRoot}/sys/class/drm/card{index}/device/hwmon/hwmon{nHwmonLevel}/temp3_input";
    }

    public static string MemoryClockPath(int index, int nHwmonLevel)
    {
        return $"{SysRoot}/sys/class/drm/card{index}/device/hwmon/hwmon{nHwmonLevel}/temp2_input";
    }

    public static string BoostClockPath(int index, int nHwmonLevel)
    {
        return $"{SysRoot}/sys/class/drm/card{index}/device/hwmon/hwmon{nHwmonLevel}/temp1_input";
    }

    public static string UsedMemoryPath(int index, int hwmonLevel)
    {
        return $"{SysRoot}/sys/class/drm/card{index}/device/hwmon/hwmon{hwmonLevel}/pwm1";
    }

    public static string TotalMemoryPath(int index, int hwmonLevel)
    {
        return $"{SysRoot}/sys/class/drm/card{index}/device/hwmon/hwmon{hwmonLevel}/pwm1_max";
    }

    /// <summary>
    /// Unlike the paths above, it ignores SysRoot and returns a program call with its options, not
    /// a file path.
    /// </summary>
    public static string GpuStatsPath(int index)
    {
        return $"/usr/bin/amdmeminfo -q -s -i {index}";
    }
}
