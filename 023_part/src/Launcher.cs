using System;

/// <summary>
/// Contains the application entry point
/// </summary>
internal static class Launcher
{
    /// <summary>
    /// Console app starts here
    /// </summary>
    /// <param name="args">Command-line arguments</param>
    private static void Main(string[] args)
    {
        // Only forwards args; startup work happens in MainProcess.Main.
        MainProcess.Main(args);
    }
}
