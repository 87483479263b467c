/*
 * Declares kernel32 console-control functions for sending Ctrl events to a process group,
 * attaching to or detaching from a console, and registering a Ctrl handler callback.
 */
using System.Runtime.InteropServices;

internal sealed class ConsoleNativeMethods {
    /// <summary>
    /// SetLastError lets callers read the Win32 error with Marshal.GetLastWin32Error after a false
    /// return.
    /// </summary>
    [DllImport("kernel32.dll", EntryPoint = "GenerateConsoleCtrlEvent", ExactSpelling = true, SetLastError = true)]
    public static extern bool GenerateConsoleCtrlEvent(int ctrlEvent, int processGroupId);
    [DllImport("kernel32.dll", EntryPoint = "AttachConsole", ExactSpelling = true, SetLastError = true)]
    public static extern bool AttachConsole(int processId);
    [DllImport("kernel32.dll", EntryPoint = "FreeConsole", ExactSpelling = true, SetLastError = true)]
    public static extern bool FreeConsole();
    [DllImport("kernel32.dll", EntryPoint = "SetConsoleCtrlHandler", ExactSpelling = true, SetLastError = true)]
    public static extern bool SetConsoleCtrlHandler(ConsoleCtrlHandler handlerRoutine, bool add);
    /// <summary>
    /// Receives the control event code. The handler must stay referenced while it is registered, or
    /// the garbage collector may free it.
    /// </summary>
    public delegate bool ConsoleCtrlHandler(int p0);
}
