/// <summary>
/// Turns one index, or a pair of integers, into text using composite format strings taken from
/// StringTable.
/// </summary>
internal sealed class DisplayFormatter
{
    public DisplayFormatter()
    {
    }

    public static string FormatIndex(int index)
    {
        return string.Format(StringTable.GetString(-1041891862), index);
    }

    public static string FormatPair(int first, int second)
    {
        return string.Format(StringTable.GetString(-1041892825), first, second);
    }
}
