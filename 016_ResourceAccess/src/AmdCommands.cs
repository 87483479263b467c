/// <summary>
/// Static helpers that each turn integer settings into one argument string by formatting a template
/// fetched from StringTable under a fixed numeric key. Nothing is cached or checked, so any
/// integer, negatives included, is formatted as given. The per-device clock, auto and triple
/// helpers share one outer template and differ only in the text they pass as its second argument.
/// </summary>
internal sealed class AmdCommands
{
  public static string FormatAmdFanArg(int value)
  {
    return string.Format(StringTable.GetString(-1041907246), value);
  }

  public static string FormatAmdPowerArg(int value)
  {
    return string.Format(StringTable.GetString(-1041899908), value);
  }

  /// <summary>
  /// The fifteen values are boxed into the array in order, so placeholder {0} receives value1 and
  /// {14} receives value15; placeholders a template does not use are ignored, while a placeholder
  /// index above 14 makes string.Format throw.
  /// </summary>
  public static string FormatAmdStateArgs(int value1, int value2, int value3, int value4, int value5, int value6, int value7, int value8, int value9, int value10, int value11, int value12, int value13, int value14, int value15)
  {
    return string.Format(StringTable.GetString(-1041899754), new object[]
    {
      value1, value2, value3, value4, value5, value6, value7, value8,
      value9, value10, value11, value12, value13, value14, value15
    });
  }

  public static string FormatAmdCoreStateArg(int value)
  {
    return string.Format(StringTable.GetString(-1041900433), value);
  }

  public static string FormatAmdMemoryStateArg(int value)
  {
    return string.Format(StringTable.GetString(-1041900383), value);
  }

  public static string FormatAmdVoltageArg(int value)
  {
    return string.Format(StringTable.GetString(-1041900342), value);
  }

  public static string FormatAmdOverdriveCoreArg(int value)
  {
    return string.Format(StringTable.GetString(-1041900278), value);
  }

  public static string FormatAmdOverdriveMemoryArg(int value)
  {
    return string.Format(StringTable.GetString(-1041900214), value);
  }

  public static string FormatAmdCoreClockArg(int deviceIndex, int value)
  {
    // The second argument is built by concatenation, not by a placeholder, so a value of 1200
    // lands right after the fetched prefix as the text 1200.
    return string.Format(StringTable.GetString(-1041900149), deviceIndex, StringTable.GetString(-1041900093) + value.ToString());
  }

  public static string FormatAmdMemoryClockArg(int deviceIndex, int value)
  {
    return string.Format(StringTable.GetString(-1041900149), deviceIndex, StringTable.GetString(-1041901004) + value.ToString());
  }

  public static string FormatAmdClockTripleArg(int deviceIndex, int first, int second, int third)
  {
    // Fetched once and placed between the three numbers, so first=1, second=2, third=3 give the
    // prefix, then 1, separator, 2, separator, 3.
    string separator = StringTable.GetString(-1041904678);
    return string.Format(StringTable.GetString(-1041900149), deviceIndex,
      StringTable.GetString(-1041901015) + first.ToString() + separator + second.ToString() + separator + third.ToString());
  }

  public static string FormatAmdAutoArg(int deviceIndex)
  {
    return string.Format(StringTable.GetString(-1041900149), deviceIndex, StringTable.GetString(-1041901021));
  }

  public static string FormatAmdResetArg(int deviceIndex)
  {
    return string.Format(StringTable.GetString(-1041901029), deviceIndex);
  }

  public static string FormatAmdPersistArg(int deviceIndex)
  {
    return string.Format(StringTable.GetString(-1041900970), deviceIndex);
  }

  public static string FormatAmdFlagArg(int deviceIndex)
  {
    return string.Format(StringTable.GetString(-1041900919), deviceIndex);
  }

  public static string FormatAmdPairArg(int deviceIndex, int value)
  {
    return string.Format(StringTable.GetString(-1041900864), deviceIndex, value);
  }
}
