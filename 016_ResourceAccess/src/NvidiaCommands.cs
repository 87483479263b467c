/*
 * Formats per-GPU argument strings from StringTable templates, and BuildNvidiaArgs chains several
 * of the same templates into one string. The range helpers share keys with its offset steps, and
 * the reset and per-state helpers share keys with its voltage steps, so changing one key changes
 * both paths.
 */
using CaldeRia.ResourceAccess.SystemMonitor.Linux.nvidia;
using System.Text;

internal sealed class NvidiaCommands
{
  public static string FormatPersistenceArg(int gpuIndex)
  {
    return string.Format(StringTable.GetString(-1041891397), gpuIndex);
  }

  public static string FormatPowerLimitArg(int powerLimit)
  {
    return string.Format(StringTable.GetString(-1041892305), powerLimit);
  }

  public static string FormatCoreClockArg(int pState, int value)
  {
    return string.Format(StringTable.GetString(-1041892105), pState, value);
  }

  public static string FormatCoreClockResetArg(int gpuIndex)
  {
    return string.Format(StringTable.GetString(-1041892151), gpuIndex, 0);
  }

  public static string FormatCoreClockRangeArg(int gpuIndex, int pState, int offset)
  {
    return string.Format(StringTable.GetString(-1041892061), gpuIndex, pState, offset);
  }

  public static string FormatMemoryClockRangeArg(int gpuIndex, int pState, int offset)
  {
    return string.Format(StringTable.GetString(-1041891988), gpuIndex, pState, offset);
  }

  public static string FormatForcePerfArg(int gpuIndex)
  {
    return string.Format(StringTable.GetString(-1041891916), gpuIndex);
  }

  public static string FormatAutoPerfArg(int gpuIndex)
  {
    return string.Format(StringTable.GetString(-1041891955), gpuIndex);
  }

  public static string BuildNvidiaArgs(int gpuIndex, int firstState, int pState, int? coreOffset, int? memoryOffset, int? voltage, int stateCount, NvPerfMode performanceMode)
  {
    // Set by every step that appends text, so when no offset, voltage or performance mode applies
    // the method returns null instead of an empty string.
    bool first = false;
    StringBuilder sb = new StringBuilder();

    if (coreOffset.HasValue)
    {
      sb.AppendFormat(StringTable.GetString(-1041892061), gpuIndex, pState, coreOffset);
      sb.Append(' ');
      first = true;
    }

    if (memoryOffset.HasValue)
    {
      sb.AppendFormat(StringTable.GetString(-1041891988), gpuIndex, pState, memoryOffset);
      sb.Append(' ');
      first = true;
    }

    // A voltage of -1 or lower formats the shared template with 0 and adds no per-state entries;
    // any higher value formats it with 1 and then adds the per-state entries.
    if (voltage.HasValue)
    {
      if (voltage <= -1)
      {
        sb.AppendFormat(StringTable.GetString(-1041892151), gpuIndex, 0);
      }
      else
      {
        sb.AppendFormat(StringTable.GetString(-1041892151), gpuIndex, 1);
        // Adds one entry per state, starting at firstState: firstState=2, stateCount=3,
        // voltage=900 append entries for states 2, 3 and 4, each with 900; stateCount 0 leaves
        // only the entry formatted with 1.
        for (uint i = 0; i < stateCount; i++)
        {
          sb.AppendFormat(StringTable.GetString(-1041892105), firstState + i, voltage);
        }
      }
      sb.Append(' ');
      first = true;
    }

    // Only Force and Auto add text; any other mode leaves the builder unchanged, and this last
    // entry gets no trailing space.
    if (performanceMode == NvPerfMode.Force)
    {
      sb.AppendFormat(StringTable.GetString(-1041891916), gpuIndex);
      first = true;
    }
    else if (performanceMode == NvPerfMode.Auto)
    {
      sb.AppendFormat(StringTable.GetString(-1041891955), gpuIndex);
      first = true;
    }

    return first ? sb.ToString() : null;
  }
}
