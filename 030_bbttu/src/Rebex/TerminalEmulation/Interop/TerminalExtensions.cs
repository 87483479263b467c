namespace Rebex.TerminalEmulation.Interop
{
    using bbttu;
    using Rebex.TerminalEmulation;
    using System.Runtime.CompilerServices;

    public static class TerminalExtensions
    {
        /// <summary>
        /// This does nothing when the terminal is not a zzobg instance.
        /// </summary>
        public static void SetCustomScreen(this ITerminal terminal, IScreen screen)
        {
            (terminal as zzobg)?.eplnw(screen);
        }
    }
}
