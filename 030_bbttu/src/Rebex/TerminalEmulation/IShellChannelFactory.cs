/*
 * Creates a ShellChannel for the given terminal options and a screen size in columns and rows.
 */
namespace Rebex.TerminalEmulation;

public interface IShellChannelFactory
{
    ShellChannel CreateShellChannel(TerminalOptions options, int columns, int rows);
}
