namespace Rebex.TerminalEmulation.Interop
{
    using bbttu;
    using Rebex.TerminalEmulation;
    using System.Runtime.CompilerServices;

    public static class TerminalExtensions
    {
        /// <summary>
        /// This does nothing when the terminal is not a terminal hosting the emulator (ITerminalHost).
        /// </summary>
        public static void SetCustomScreen(this ITerminal terminal, IScreen screen)
        {
            (terminal as Rebex.TerminalEmulation.ITerminalHost)?.AttachScreen(screen);
        }
    }
}
