/*
 * Builds fan-control argument strings for one GPU index from StringTable templates; the curve
 * variant joins its optional parts into a single string.
 */
using System.Text;

internal sealed class FanCommands
{
  public static string FormatFanSpeedArg(int gpuIndex)
  {
    return string.Format(StringTable.GetString(-1041905785), gpuIndex);
  }

  public static string FormatFanAutoArg(int gpuIndex)
  {
    return string.Format(StringTable.GetString(-1041905675), gpuIndex);
  }

  public static string FormatFanCurveArgs(int gpuIndex, int? min, int? max, int? fanSpeed)
  {
    StringBuilder sb = new StringBuilder();
    if (min.HasValue)
    {
      sb.AppendFormat(StringTable.GetString(-1041905691), gpuIndex, min);
      sb.Append(' ');
    }
    if (max.HasValue)
    {
      sb.AppendFormat(StringTable.GetString(-1041905712), gpuIndex, max);
      sb.Append(' ');
    }
    // Lifted comparisons on a null fanSpeed are false, so null or a value above 100 appends
    // nothing; a negative value puts a fetched string where the number would go.
    if (fanSpeed >= 0 && fanSpeed <= 100)
    {
      sb.AppendFormat(StringTable.GetString(-1041906628), gpuIndex, fanSpeed);
    }
    else if (fanSpeed < 0)
    {
      sb.AppendFormat(StringTable.GetString(-1041906628), gpuIndex, StringTable.GetString(-1041906651));
    }
    return sb.ToString();
  }
}
