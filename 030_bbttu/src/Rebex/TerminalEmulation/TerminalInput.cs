/*
 * Turns console key presses and typed or pasted text into the character sequences a terminal
 * emulator sends to the remote side, shaped by the TerminalOptions held in Options. ProcessText
 * rewrites line breaks and DEL characters. TransformKey first checks for a custom ANSI sequence.
 * It then routes function keys to SecondaryFunctionKeys, editing keys to SecondaryEditingKeypad,
 * arrows through Arrows, and all other keys through the Ctrl mapping in CtrlChar and ToControl.
 * Most results then pass through Modify, which may prefix ESC for Alt. Options must be assigned
 * before either public method is called, because both read the options field without a null check.
 */
using System;
using System.Text;

namespace Rebex.TerminalEmulation
{
    /////////////////////////////////////////////////////////////////////////////////////////////
    // CLASS
    /// <summary>
    /// This class provides standard terminal transformation for pressed keys and modifiers.
    /// </summary>
    internal class TerminalInput : ITerminalInput
    {
        /// <summary>
        /// Sco function key table of 48 characters, indexed in SecondaryFunctionKeys. Positions
        /// 0-11 serve F1-F12, 12-23 add Shift, 24-35 add Control and 36-47 add both. For example,
        /// F1 reads 'M' at index 0 and Shift+F1 reads 'Y' at index 12.
        /// </summary>
        const string Keypad1 = "MNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz@[\\]^_`{";
        const string Esc = "\x1B";
        const string Csi = "\x1B[";
        const string Osc = "\x1B]";
        const string Ss3 = "\x1BO";
        const string BackSpace = "\b";
        const string Delete = "\x7F";
        const char Nul = '\0';
        const char Soh = '\x01';
        const char CarriageReturn = '\r';
        const char Dc1 = '\x11';
        const char DeleteChar = '\x7F';
        /// <summary>
        /// Equals char.MaxValue, the same value ToControl and TransformKey use to mean that a key
        /// yields no character.
        /// </summary>
        internal const char NoChar = '\uFFFF';

#pragma warning disable CS1574
        /// <summary>
        /// Options.
        /// </summary>
        public TerminalOptions Options
        {
            get { return options; }
            set
            {
                // Rejecting null means the field can never be reset to null once assigned, so
                // later reads stay valid; before the first assignment it is still null.
                if (value == null)
                    throw new ArgumentNullException(nameof(value));

#pragma warning restore CS1574
                options = value;
            }
        }

        /// <summary>
        /// Backing field read directly by every method in the class; it stays null until Options is
        /// first set.
        /// </summary>
        TerminalOptions options;

#pragma warning disable CS1574

        /// <summary>
        /// Processes text for the terminal by replacing carriage returns and line feeds
        /// with the new line sequence and the delete character with the backspace sequence
        /// according to <see cref="Options"/>.
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public string ProcessText(string text)
        {
            if (text == null)
                throw new ArgumentNullException(nameof(text));

#pragma warning restore CS1574

            // The newline sequence is fetched once and reused for every CR or LF in the text.
            string newLine = options.GetNewLine();
            // A DEL character in the text becomes "\b" when nondestructive backspace is forced;
            // otherwise it is written out as DEL again.
            string backspace = options.ForceNondestructiveBackspace ? BackSpace : Delete;
            StringBuilder result = new StringBuilder();

            for (int i = 0; i < text.Length; i++)
            {
                // Every CR becomes the configured newline sequence, whether or not an LF follows
                // it.
                if (text[i] == CarriageReturn)
                {
                    result.Append(newLine);
                    continue;
                }

                if (text[i] == '\n')
                {
                    // The LF of a CRLF pair is dropped because the CR already emitted the newline,
                    // so "a\r\nb" gives a, one newline, b, while "a\n\nb" gives two newlines. The
                    // i == 0 test keeps a leading LF from indexing before the start.
                    if (i == 0 || text[i - 1] != CarriageReturn) /* Do not append new line after CRLF combination */
                        result.Append(newLine);
                    continue;
                }

                if (text[i] == DeleteChar)
                {
                    result.Append(backspace);
                    continue;
                }

                result.Append(text[i]);
            }

            return result.ToString();
        }

#pragma warning disable CS1574

        /// <summary>
        /// Converts console key to the appropriate ANSI terminal printable (or control)
        /// sequence according to the options specified using <see cref="Options"/>.
        /// </summary>
        /// <param name="keyInfo">Key with modifiers.</param>
        /// <returns>ANSI printable (or control) sequence.</returns>
        public string TransformKey(ConsoleKeyInfo keyInfo)
#pragma warning restore CS1574
        {
            TerminalType type = options.TerminalType;

            // Custom sequences are looked up only for the Ansi terminal type; a null result means
            // no override, and the standard mapping below continues.
            if (type == TerminalType.Ansi)
            {
                string sequence = options.GetCustomSequence(keyInfo.Key, keyInfo.Modifiers);
                if (sequence != null)
                    return sequence;
            }

            // Function keys are handled before the Pick check and their result bypasses Modify, so
            // Alt never adds an ESC prefix to them.
            if (keyInfo.Key >= ConsoleKey.F1 && keyInfo.Key <= ConsoleKey.F20)
                return SecondaryFunctionKeys(keyInfo);

            // Pick mode returns fixed strings for the editing and arrow keys, also without passing
            // through Modify.
            if (options.FunctionKeysMode == FunctionKeysMode.Pick)
            {
                switch (keyInfo.Key)
                {
                    case ConsoleKey.Home:
                        return "\uE085";
                    case ConsoleKey.End:
                        return "\uE086";
                    case ConsoleKey.Insert:
                        return "\uE083";
                    case ConsoleKey.Delete:
                        return "\uE084";
                    case ConsoleKey.PageUp:
                        return "\uE087";
                    case ConsoleKey.PageDown:
                        return "\uE088";
                    case ConsoleKey.UpArrow:
                        return "\x1A";
                    case ConsoleKey.DownArrow:
                        return "\x0B";
                    case ConsoleKey.RightArrow:
                        return "\x06";
                    case ConsoleKey.LeftArrow:
                        return "\x15";
                }
            }
            switch (keyInfo.Key)
            {
                case ConsoleKey.Enter:
                    {
                        // Enter sends the configured newline; with Alt on a Pc or VT52 terminal,
                        // Modify prefixes ESC.
                        string newLine = options.GetNewLine();
                        return Modify(keyInfo.Modifiers, newLine);
                    }
                case ConsoleKey.Tab:
                    {
                        // Shift+Tab sends CSI Z and plain Tab sends a tab; neither goes through
                        // Modify, so Alt has no effect.
                        if (HasModifier(keyInfo.Modifiers, ConsoleModifiers.Shift))
                            return Csi + "Z";
                        else
                            return "\t";
                    }
                case ConsoleKey.Backspace:
                    {
                        // ConsoleKey.Backspace is XOR with shift
                        string backspace = (options.BackspaceSequence == BackspaceSequence.Del)
                            ^ HasModifier(keyInfo.Modifiers, ConsoleModifiers.Shift)
                            ? Delete : BackSpace;
                        // With BackspaceSequence.Del, plain Backspace sends DEL and
                        // Shift+Backspace sends "\b"; with any other setting, the two outputs
                        // swap.
                        return Modify(keyInfo.Modifiers, backspace);
                    }
                case ConsoleKey.Escape:
                    // Escape is returned unchanged and never gets an extra ESC for Alt.
                    return Esc;
                case ConsoleKey.PageUp:
                case ConsoleKey.PageDown:
                case ConsoleKey.End:
                case ConsoleKey.Home:
                case ConsoleKey.Insert:
                case ConsoleKey.Delete:
                    // The editing keypad sequence is built first and only then may gain an ESC
                    // prefix for Alt.
                    return Modify(keyInfo.Modifiers, SecondaryEditingKeypad(keyInfo));
                case ConsoleKey.UpArrow:
                    // Up arrow gives "\x1B[A" in normal cursor mode, "\x1BOA" with Shift, Ctrl or
                    // application cursor mode, and "\x1BA" in VT52 mode.
                    return Modify(keyInfo.Modifiers, Arrows(keyInfo.Modifiers) + "A");
                case ConsoleKey.DownArrow:
                    return Modify(keyInfo.Modifiers, Arrows(keyInfo.Modifiers) + "B");
                case ConsoleKey.RightArrow:
                    return Modify(keyInfo.Modifiers, Arrows(keyInfo.Modifiers) + "C");
                case ConsoleKey.LeftArrow:
                    return Modify(keyInfo.Modifiers, Arrows(keyInfo.Modifiers) + "D");
                default:
                    {
                        char letter = keyInfo.KeyChar;
                        // char.MaxValue in KeyChar means the console supplied no character, so a
                        // character is rebuilt from the key code where possible.
                        if (letter == char.MaxValue)
                        {
                            // KeyChar is unknown - probably combination with modifiers
                            if ((keyInfo.Key >= ConsoleKey.A && keyInfo.Key <= ConsoleKey.Z)
                                || (keyInfo.Key >= ConsoleKey.D0 && keyInfo.Key <= ConsoleKey.D9))
                            {
                                // ConsoleKey values for letters and top-row digits equal their
                                // ASCII codes, so ConsoleKey.A casts to 'A' (65) and ConsoleKey.D0
                                // to '0' (48).
                                letter = (char)keyInfo.Key;
                            }
                            else if (keyInfo.Key == ConsoleKey.Spacebar)
                                letter = ' ';
                        }
                        // With Control held the character is mapped to its control code; for
                        // example Ctrl+C becomes 0x03.
                        letter = CtrlChar(keyInfo.Modifiers, letter);
                        // Ctrl+0, Ctrl+1 and Ctrl+9 map to char.MaxValue, as does a key whose
                        // character could not be rebuilt; both cases send nothing.
                        if (letter == char.MaxValue)
                            return string.Empty;
                        return Modify(keyInfo.Modifiers, letter.ToString());
                    }
            }
        }

        /// <summary>
        /// Adds ESC in front of the text only for Pc and VT52 terminal types with Alt held, so
        /// Alt+x gives "\x1Bx". Other terminal types ignore Alt here.
        /// </summary>
        string Modify(ConsoleModifiers modifiers, string text)
        {
            TerminalType type = options.TerminalType;

            if ((type == TerminalType.Pc || type == TerminalType.VT52)
                && HasModifier(modifiers, ConsoleModifiers.Alt))
            {
                return Esc + text;
            }
            return text;
        }

        /// <summary>
        /// Leaves the character untouched unless Control is among the modifiers.
        /// </summary>
        char CtrlChar(ConsoleModifiers modifiers, char letter)
        {
            if (!HasModifier(modifiers, ConsoleModifiers.Control))
                return letter;

            return ToControl(letter);
        }

        /// <summary>
        /// Returns a control character version of the non-control character argument.
        /// Digits without a control character equivalent yield <see cref="char.MaxValue"/>;
        /// other characters without a control character equivalent are returned unchanged.
        /// </summary>
        /// <param name="input">Uppercase character or symbol.</param>
        /// <returns>Control character or the same as input.</returns>
        internal static char ToControl(char input)
        {
            // Digits are looked up by their offset from '0': '2' gives 0x00, '3' gives 0x1B and
            // '8' gives 0x7F.
            if (input >= 0x30 /* digit '0' */ && input <= 0x39 /* digit '9' */)
                return OptionalDigits[input - 0x30];

            // Masking to the low five bits maps both cases alike, so 'A' and 'a' give 0x01 and 'Z'
            // gives 0x1A.
            if ((input >= 'a' && input <= 'z') || (input >= 'A' && input <= 'Z'))
                return (char)(input & 0x1F);

            // Anything else, including space, comes back unchanged, so Ctrl+Space still sends a
            // plain space.
            return input;
        }

        /// <summary>
        /// Ten entries indexed by digit value; digits 0, 1 and 9 hold char.MaxValue because they
        /// have no control code here.
        /// </summary>
        internal readonly static char[] OptionalDigits =
        {
            char.MaxValue,
            char.MaxValue,
            (char)(0x00),
            (char)(0x1B),
            (char)(0x1C),
            (char)(0x1D),
            (char)(0x1E),
            (char)(0x1F),
            (char)(0x7F),
            char.MaxValue
        };

        /// <summary>
        /// Ten symbols indexed by digit value, in the same order as OptionalDigits: index 0 holds
        /// ')', 1 holds '!' and 2 holds '@'.
        /// </summary>
        internal readonly static char[] OptionalSymbols =
        {
            ')',
            '!',
            '@',
            '#',
            '$',
            '%',
            '^',
            '&',
            '*',
            '('
        };

        /// <summary>
        /// Chooses the arrow prefix: VT52 mode wins with plain ESC. CSI is used only when
        /// application cursor mode is off and neither Shift nor Control is held; every other case
        /// uses SS3.
        /// </summary>
        string Arrows(ConsoleModifiers modifiers)
        {
            if (options.VT52Mode)
                return Esc;

            if (!options.ApplicationModeCursor
                && !HasModifier(modifiers, ConsoleModifiers.Shift | ConsoleModifiers.Control))
            {
                return Csi;
            }

            return Ss3;
        }

        static bool HasModifier(ConsoleModifiers modifiers, ConsoleModifiers modifier)
        {
            // The test passes when any bit of the given flags is set, so passing Shift | Control
            // checks for either modifier, not both.
            return (modifiers & modifier) > 0;
        }

        /// <summary>
        /// Resolves Home, End, Insert, Delete, PageUp and PageDown in a fixed order: the
        /// application keypad override, then VT52 mode, then the FunctionKeysMode tables. Anything
        /// still unresolved falls to the generic CSI n ~ form.
        /// </summary>
        string SecondaryEditingKeypad(ConsoleKeyInfo keyInfo)
#pragma warning restore CS1574
        {
            // Application keypad mode overrides only End and Home, and takes precedence over every
            // other mode; the other four keys continue below.
            if (options.ApplicationModeKeypad)
            {
                switch (keyInfo.Key)
                {
                    case ConsoleKey.End:
                        return "\x1BOw";
                    case ConsoleKey.Home:
                        return "\x1B[H";
                }
            }

            // MinValue marks that no VT400 number was chosen; only the VT400 branch replaces it.
            char c = char.MinValue;

            // VT52 mode is tested before FunctionKeysMode, so it wins whatever function key mode
            // is set.
            if (options.VT52Mode)
            {
                switch (keyInfo.Key)
                {
                    case ConsoleKey.Home:
                        return "\x1B" + "H";
                    case ConsoleKey.End:
                        return "\x1B" + "E";
                    case ConsoleKey.Insert:
                        return "\x1B" + "L";
                    case ConsoleKey.Delete:
                        return "\x1B" + "M";
                    case ConsoleKey.PageUp:
                        return "\x1B" + "I";
                    case ConsoleKey.PageDown:
                        return "\x1B" + "G";
                }
            }
            else if (options.FunctionKeysMode == FunctionKeysMode.Wyse60)
            {
                // In Wyse60 mode Shift selects a separate table; End, PageUp and PageDown send the
                // same sequences with or without Shift.
                if (HasModifier(keyInfo.Modifiers, ConsoleModifiers.Shift))
                {
                    switch (keyInfo.Key)
                    {
                        case ConsoleKey.Home:
                            return "\x1B{";
                        case ConsoleKey.End:
                            return "\x1B" + "T";
                        case ConsoleKey.Insert:
                            return "\x1B" + "Q";
                        case ConsoleKey.Delete:
                            return "\x1B" + "R";
                        case ConsoleKey.PageUp:
                            return "\x1B" + "J";
                        case ConsoleKey.PageDown:
                            return "\x1B" + "K";
                    }
                }
                else
                {
                    switch (keyInfo.Key)
                    {
                        case ConsoleKey.Home:
                            return "\x1E";
                        case ConsoleKey.End:
                            return "\x1B" + "T";
                        case ConsoleKey.Insert:
                            return "\x1B" + "E";
                        case ConsoleKey.Delete:
                            return "\x1B" + "W";
                        case ConsoleKey.PageUp:
                            return "\x1B" + "J";
                        case ConsoleKey.PageDown:
                            return "\x1B" + "K";
                    }
                }
            }
            else if (options.FunctionKeysMode == FunctionKeysMode.Sco)
            {
                switch (keyInfo.Key)
                {
                    case ConsoleKey.Home:
                        return "\x1B[H";
                    case ConsoleKey.End:
                        return "\x1B[F";
                    case ConsoleKey.Insert:
                        return "\x1B[L";
                    case ConsoleKey.Delete:
                        return "\x7F";
                    case ConsoleKey.PageUp:
                        return "\x1B[I";
                    case ConsoleKey.PageDown:
                        return "\x1B[G";
                }
            }
            else
            {
                // Default mode overrides only End and Home; Insert, Delete and the page keys fall
                // through to the generic numbers.
                if (options.FunctionKeysMode == FunctionKeysMode.Default)
                {
                    switch (keyInfo.Key)
                    {
                        case ConsoleKey.End:
                            return "\x1B[F";
                        case ConsoleKey.Home:
                            return "\x1B[H";
                    }
                }
                else if (options.FunctionKeysMode == FunctionKeysMode.VT400)
                {
                    // VT400 numbering differs from the generic one below; for example Home gives
                    // "\x1B[2~" here instead of "\x1B[1~".
                    switch (keyInfo.Key)
                    {
                        case ConsoleKey.Home:
                            c = '2';
                            break;
                        case ConsoleKey.End:
                            c = '5';
                            break;
                        case ConsoleKey.Insert:
                            c = '1';
                            break;
                        case ConsoleKey.Delete:
                            c = '4';
                            break;
                        case ConsoleKey.PageUp:
                            c = '3';
                            break;
                        case ConsoleKey.PageDown:
                            c = '6';
                            break;
                    }
                }
                else if (options.FunctionKeysMode == FunctionKeysMode.HpUx)
                {
                    // HP-UX mode defines only the page keys; Home, End, Insert and Delete use the
                    // generic numbers.
                    switch (keyInfo.Key)
                    {
                        case ConsoleKey.PageUp:
                            return "\x1B" + "OQ";
                        case ConsoleKey.PageDown:
                            return "\x1B" + "OS";
                    }
                }
            }

            // A number chosen by the VT400 branch is emitted directly, so the generic table is
            // skipped.
            if (c != char.MinValue)
                return Csi + c + "~";

            // Generic numbering: Home 1, Insert 2, Delete 3, End 4, PageUp 5, PageDown 6. For
            // example, Delete becomes "\x1B[3~".
            switch (keyInfo.Key)
            {
                case ConsoleKey.Home:
                    c = '1';
                    break;
                case ConsoleKey.End:
                    c = '4';
                    break;
                case ConsoleKey.Insert:
                    c = '2';
                    break;
                case ConsoleKey.Delete:
                    c = '3';
                    break;
                case ConsoleKey.PageUp:
                    c = '5';
                    break;
                case ConsoleKey.PageDown:
                    c = '6';
                    break;
            }

            return Csi + c + "~";
        }

        /// <summary>
        /// Called only for F1-F20. Branches for HpUx, Sco, Default, ScoAlternative, Wyse60 and Pick
        /// may return early. Remaining keys get Shift remapping, then mode-specific short forms,
        /// then the numbered CSI n ~ form. An empty string means the key sends nothing.
        /// </summary>
        string SecondaryFunctionKeys(ConsoleKeyInfo keyInfo)
        {
            ConsoleKey key = keyInfo.Key;

            // F21plus counts skipped numbers in the numeric sequences, and keyPart holds an
            // optional ";n" modifier parameter.
            int F21plus = 0;
            string keyPart = "";

            if (options.FunctionKeysMode == FunctionKeysMode.HpUx)
            {
                // HP-UX mode supports only F1-F12 and always returns inside this branch.
                if (key > ConsoleKey.F12)
                    return string.Empty;

                if (HasModifier(keyInfo.Modifiers, ConsoleModifiers.Control))
                {
                    if (key <= ConsoleKey.F10)
                    {
                        if (key >= ConsoleKey.F5)
                            F21plus++;
                        if (key >= ConsoleKey.F7)
                            F21plus++;
                    }
                    else
                        key -= 10;
                    // Ctrl numbering starts at 23 with gaps after F4 and F6. For example, Ctrl+F1
                    // gives "\x1B[23~", Ctrl+F5 gives 23+1+4 = 28 and Ctrl+F7 gives 23+2+6 = 31.
                    return Csi + (23 + F21plus + (key - ConsoleKey.F1)).ToString() + "~";
                }
                else
                {
                    if (key >= ConsoleKey.F6)
                        F21plus++;
                    if (key >= ConsoleKey.F10)
                        F21plus++;
                    if (key >= ConsoleKey.F12)
                        F21plus++;
                    // Without Ctrl, numbering starts at 17 with gaps before F6, F10 and F12. For
                    // example, F1 gives 17, F6 gives 17+1+5 = 23 and F12 gives 17+3+11 = 31.
                    return Csi + (17 + F21plus + (key - ConsoleKey.F1)).ToString() + "~";
                }
            }
            else if (options.FunctionKeysMode == FunctionKeysMode.Sco)
            {
                if (key <= ConsoleKey.F12)
                {
                    // The base index 0-11 is shifted by 12 for Shift and 24 for Control.
                    // Ctrl+Shift+F12 reaches 11+36 = 47, the last character of Keypad1. Sco keys
                    // above F12 fall through to the numbered form.
                    int index = key - ConsoleKey.F1;
                    if (HasModifier(keyInfo.Modifiers, ConsoleModifiers.Shift))
                        index += 12;
                    if (HasModifier(keyInfo.Modifiers, ConsoleModifiers.Control))
                        index += 24;
                    return Csi + Keypad1[index];
                }
            }
            else if (options.FunctionKeysMode == FunctionKeysMode.Default
                || options.FunctionKeysMode == FunctionKeysMode.ScoAlternative)
            {
                // The parameter encodes modifiers: Shift 2, Alt 3, Ctrl 5, Shift+Alt 2-1+3 = 4,
                // Shift+Ctrl 6, Alt+Ctrl 7 and all three 8. Zero means no parameter is appended.
                int parameter = 0;

                if (HasModifier(keyInfo.Modifiers, ConsoleModifiers.Shift))
                    parameter += 2;
                if (HasModifier(keyInfo.Modifiers, ConsoleModifiers.Alt))
                {
                    if (parameter > 0)
                        parameter -= 1;
                    parameter += 3;
                }
                if (HasModifier(keyInfo.Modifiers, ConsoleModifiers.Control))
                {
                    if (parameter > 0)
                        parameter -= 1;
                    parameter += 5;
                }

                if (parameter > 0)
                    keyPart = ";" + parameter;

                if (options.FunctionKeysMode == FunctionKeysMode.Default
                    && key <= ConsoleKey.F4)
                {
                    // Default mode sends F1-F4 as SS3 P to S plus any parameter, so Ctrl+F1 gives
                    // "\x1BOP;5". ScoAlternative and higher keys continue to the numbered form.
                    return Ss3 + ((char)('P' + key - ConsoleKey.F1)).ToString() + keyPart;
                }
            }
            else if (options.FunctionKeysMode == FunctionKeysMode.Wyse60)
            {
                if (key <= ConsoleKey.F16)
                {
                    if (HasModifier(keyInfo.Modifiers, ConsoleModifiers.Shift))
                        return Soh.ToString() + ((char)('`' + (key - ConsoleKey.F1))) + CarriageReturn;
                    return Soh.ToString() + ((char)('@' + (key - ConsoleKey.F1))) + CarriageReturn;
                }
            }
            else if (options.FunctionKeysMode == FunctionKeysMode.Pick)
            {
                if (key >= ConsoleKey.F1 && key <= ConsoleKey.F12)
                {
                    // Unshifted F1-F12 use the first table; Shift+F1-F12 and all of F13-F20 use
                    // the second.
                    if (!HasModifier(keyInfo.Modifiers, ConsoleModifiers.Shift))
                    {
                        switch (key)
                        {
                            case ConsoleKey.F1:
                                return "\x01\x06";
                            case ConsoleKey.F2:
                                return "\x01\x04";
                            case ConsoleKey.F3:
                                return "\x01\x03";
                            case ConsoleKey.F4:
                                return "\x01\x05";
                            case ConsoleKey.F5:
                                return "\x01\x12";
                            case ConsoleKey.F6:
                                return "\x01\x17";
                            case ConsoleKey.F7:
                                return "\x01\x14";
                            case ConsoleKey.F8:
                                return "\x01\x0C";
                            case ConsoleKey.F9:
                                return "\x01\t";
                            case ConsoleKey.F10:
                                return "\x01\x0F";
                            case ConsoleKey.F11:
                                return "\x01\x10";
                            case ConsoleKey.F12:
                                return "\x01\x0E";
                        }
                    }
                }
                // F13-F20 share sequences with F3-F10, so Shift+F3 and F13 send the same thing.
                switch (key)
                {
                    case ConsoleKey.F1:
                        return "\x11p";
                    case ConsoleKey.F2:
                        return "\x11q";
                    case ConsoleKey.F3:
                    case ConsoleKey.F13:
                        return "\x11r";
                    case ConsoleKey.F4:
                    case ConsoleKey.F14:
                        return "\x11s";
                    case ConsoleKey.F5:
                    case ConsoleKey.F15:
                        return "\x11t";
                    case ConsoleKey.F6:
                    case ConsoleKey.F16:
                        return "\x11u";
                    case ConsoleKey.F7:
                    case ConsoleKey.F17:
                        return "\x01\x16";
                    case ConsoleKey.F8:
                    case ConsoleKey.F18:
                        return "\x01\x02";
                    case ConsoleKey.F9:
                    case ConsoleKey.F19:
                        return "\x01\x18";
                    case ConsoleKey.F10:
                    case ConsoleKey.F20:
                        return "\x11y";
                    case ConsoleKey.F11:
                        return "\x11z";
                    case ConsoleKey.F12:
                        return "\x01\x0B";
                }
            }

            // LinuxAlternative sends nothing with Ctrl. Shift moves F1-F8 to F13-F20, and Shift+F9
            // and above send nothing.
            if (options.FunctionKeysMode == FunctionKeysMode.LinuxAlternative)
            {
                if (HasModifier(keyInfo.Modifiers, ConsoleModifiers.Control))
                    return string.Empty;
                if (HasModifier(keyInfo.Modifiers, ConsoleModifiers.Shift))
                {
                    if (key <= ConsoleKey.F8)
                        key += 12;
                    else
                        return string.Empty;
                }
            }
            else if (keyPart.Length == 0)
            {
                // Reached only when no modifier parameter was built, so Default mode keeps
                // Shift+F5 as F5 with ";2". Other modes turn Shift+F1-F10 into F11-F20.
                if (HasModifier(keyInfo.Modifiers, ConsoleModifiers.Shift)
                    && key >= ConsoleKey.F1 && key <= ConsoleKey.F10)
                {
                    key += 10;
                }
            }

            if (options.FunctionKeysMode == FunctionKeysMode.CommonAlternative)
            {
                // CommonAlternative sends ESC followed by a digit: F1 gives ESC 1, F9 gives ESC 9
                // and F10 gives ESC 0. Keys above F10 use the numbered form.
                if (key == ConsoleKey.F10)
                    return Esc + "0";
                else if (key >= ConsoleKey.F1 && key <= ConsoleKey.F9)
                    return Esc + ((char)('1' + key - ConsoleKey.F1)).ToString();
            }
            else if (options.FunctionKeysMode == FunctionKeysMode.VT100Plus || options.VT52Mode)
            {
                // F21plus is still zero here, because only the HpUx branch changes it and that
                // branch always returns. F1-F12 therefore map to 'P' through '[' after SS3 in
                // VT100Plus, or after ESC in VT52 mode.
                if (key <= ConsoleKey.F12)
                {
                    if (options.FunctionKeysMode == FunctionKeysMode.VT100Plus)
                        return Ss3 + ((char)('P' + key - ConsoleKey.F1 - F21plus)).ToString();
                    else
                        return Esc + ((char)('P' + key - ConsoleKey.F1 - F21plus)).ToString();
                }
            }
            else if (options.FunctionKeysMode == FunctionKeysMode.Linux
                || options.FunctionKeysMode == FunctionKeysMode.LinuxAlternative)
            {
                // Linux modes send F1-F5 as CSI, '[' and a letter, so F3 gives "\x1B[[C".
                if (key <= ConsoleKey.F5)
                    return Csi + "[" + ((char)('A' + key - ConsoleKey.F1)).ToString();
            }
            else if (options.FunctionKeysMode == FunctionKeysMode.XtermR6)
            {
                // XtermR6 sends F1-F4 as SS3 P to S; higher keys use the numbered form.
                if (key <= ConsoleKey.F4)
                    return Ss3 + ((char)('P' + key - ConsoleKey.F1)).ToString();
            }

            // Numbering starts at 11 and skips a value before F6, F11, F15 and F17. For example,
            // F5 gives 15, F6 gives 11+1+5 = 17, F11 gives 23, F15 gives 28 and F20 gives 34.
            if (key >= ConsoleKey.F6)
                F21plus++;
            if (key >= ConsoleKey.F11)
                F21plus++;
            if (key >= ConsoleKey.F15)
                F21plus++;
            if (key >= ConsoleKey.F17)
                F21plus++;

            if (key <= ConsoleKey.F20)
                return Csi + (11 + F21plus + (key - ConsoleKey.F1)).ToString() + keyPart + "~";

            return string.Empty;
        }
    }
}
