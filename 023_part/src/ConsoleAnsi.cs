using System;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;

/// <summary>
/// Provides console related helper methods
/// </summary>
internal sealed class ConsoleAnsi
{
    /// <summary>
    /// Enables ANSI escape sequences
    /// </summary>
    internal static bool EnableVirtualTerminal()
    {
        // Any exception from the native calls is reported as false.
        try
        {
            // -11 selects the standard output handle.
            var handle = GetStdHandle(-11);
            if (!GetConsoleMode(handle, out var mode)) return false;
            // OR keeps the existing mode bits.
            mode |= 12;
            if (!SetConsoleMode(handle, mode)) return false;
        }
        catch (Exception)
        {
            return false;
        }
        return true;
    }

    [DllImport("kernel32.dll")]
    private static extern bool GetConsoleMode(IntPtr hConsoleHandle, out uint lpMode);
    [DllImport("kernel32.dll")]
    private static extern bool SetConsoleMode(IntPtr hConsoleHandle, uint dwMode);
    [DllImport("kernel32.dll", SetLastError = true)]
    private static extern IntPtr GetStdHandle(int nStdHandle);

    /// <summary>
    /// Matches ESC through the next m; an ESC with no later m is left.
    /// </summary>
    private static Regex regex = new Regex("\\x1b[^m]*m", RegexOptions.Compiled);
    /// <summary>
    /// Remove escape sequences from the given text
    /// </summary>
    /// <param name="text">The text to remove the escape sequences from</param>
    /// <returns>The text without scape sequences</returns>
    internal static string StripAnsi(string text)
    {
        if (text == null)
            return null;
        return regex.Replace(text, string.Empty);
    }
}
