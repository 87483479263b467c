/*
 * Maps console key presses to strings under settable TerminalOptions, with a separate entry point
 * for postponed characters.
 */
using System;
using Rebex.TerminalEmulation;

namespace bbttu;
   
interface IKeyTranslator
{
    TerminalOptions Options { get; set; }

    string Translate(ConsoleKeyInfo key);
    string TranslatePostponed(string postponedChars);
}
