/*
 * Takes command characters one at a time under TerminalOptions and exposes any pending text.
 */
using Rebex.TerminalEmulation;

namespace bbttu;

interface ICommandProcessor
{
    TerminalOptions Options { get; set; }
    bool IsPending { get; }
    string PendingText { get; }
    void Process(char commandChar);
}
