namespace GARVARO.Infrastructure
{
    /// <summary>
    /// How much the log keeps: a line is written when its level is not above the level set.
    /// </summary>
    public enum LogLevel
    {
        Off = 0,
        Error = 1,
        Warning = 2,
        Standard = 3,
        Info = 4,
        Debug = 5,
        DebugConsole = 6,
        Log = Standard
    }
}
