using System;
using CaldeRia.RemoteAgent.Linux.Components;
using CaldeRia.Service.Components;

/// <summary>
/// Starts the agent: reads the command line, then runs the service context until it stops.
/// </summary>
internal static class MainProcess
{
    public static void Main(string[] args)
    {
        CommandLine.Parse(args);

        var context = new ServiceContext(CommandLine.IsConsole, Environment.IsPrivilegedProcess);
        context.Run();
    }
}
