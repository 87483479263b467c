/*
 * Holds fixed English message texts as constants for errors about terminal channels, shell
 * commands, fonts, palettes, the screen buffer and file transfer, plus a culture provider for
 * formatting them. Most entries are plain sentences, but a few are composite format templates
 * whose placeholders must be filled with String.Format before use. The private constructor keeps
 * the type a pure holder of static values.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Globalization;
using System.Security;
using System.Security.AccessControl;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace bbttu
{
    internal class TerminalMessages
    {
        public const string dznqr = "The terminal is already bound to a channel.";
        public const string xwaha = "Connection closed.";
        public const string yqwlp = "Cannot send data because the terminal is not bound to a channel or the channel has been closed.";
        public const string jdacx = "Cannot send data because the underlying channel is not connected.";
        public const string dlykd = "The underlying channel is not connected.";
        /// <summary>
        /// Template: {0} is the exclusive upper bound, so formatting with 256 gives "less than
        /// 256."
        /// </summary>
        public const string ckrmt = "Palette index must be greater or equal than 0 and less than {0}.";
        public const string eyrdf = "Palette size must be greater or equal than 256.";
        public const string dxwbm = "Unrecognized font format.";
        public const string ecalb = "Cannot perform the operation because the screen buffer is not locked.";
        public const string uiitm = "Cannot perform the operation because the screen buffer is locked.";
        public const string gawhx = "Invalid scroll area.";
        public const string sbcmo = "Unknown capture format.";

        /// <summary>
        /// Static readonly, so CurrentCulture is read once when the type is first initialized; a
        /// later change to the thread culture does not change this provider.
        /// </summary>
        public static readonly IFormatProvider jbyfa = System.Globalization.CultureInfo.CurrentCulture;

        public const string nfnov = "Remote exec in terminal mode is not supported.";
        public const string zytgl = "Unsupported shell - echo command not supported.";
        public const string mgzps = "Unsupported shell - unexpected echo command output.";
        public const string akmij = "Unsupported shell - looks DOS-like but does not report exit code.";
        public const string ubxam = "Unsupported shell - unable to determine exit code.";
        public const string eckgm = "Unsupported shell - unable read response.";

        /// <summary>
        /// Template: {0} receives the shell name shown inside the quotes.
        /// </summary>
        public const string cukmy = "Unsupported shell '{0}'.";
        public const string zolpc = "Cannot send command while running (response of previous command or welcome message has not been read - call ReadAll method first).";
        public const string vochz = "Cannot read response when no command is running.";
        public const string zbgow = "Unable to process command.";
        public const string iotdu = "Unable to process response.";
        public const string mhmbr = "Unable to detect prompt.";
        public const string womtj = "Response reading timed out.";

        /// <summary>
        /// Template: {0} receives the decoder state value.
        /// </summary>
        public const string rwnrt = "Invalid decoder state ({0}).";

        /// <summary>
        /// {0:X2} prints the character code as two uppercase hex digits after the literal 0x and
        /// {1} is the position, so code 7 at position 3 gives "0x07 at position 3".
        /// </summary>
        public const string myxgn = "Command contains invalid character 0x{0:X2} at position {1}.";
        /// <summary>
        /// Same layout and arguments as the command message, applied to the prompt text.
        /// </summary>
        public const string fzqam = "Prompt contains invalid character 0x{0:X2} at position {1}.";

        public const string dvvke = "Another operation is pending.";

        public const string oagrm = "Unsupported font family.";
        public const string sbkxf = "Font family not found.";

        public const string hcixh = "Cannot receive and process data while in 'automatic' processing mode. Use TerminalControl.SetDataProcessingMode method to disable automatic processing first.";
        public const string dnpvk = "Cannot change read-only palette. Create a new palette to change colors.";
        public const string jrnqp = "Cannot perform operation, please specify the Prompt property first.";
        public const string mqloo = "Unable to start background data processing.";
        public const string atcpv = "Unable to stop background data processing.";
        /// <summary>
        /// Template: {0} is the text placed inside the quotes that describes the action.
        /// </summary>
        public const string rpvfb = "Unable to invoke action on the main thread ('{0}').";
        public const string kozag = "Cannot start file transfer while another file transfer is still in progress.";
        public const string drstj = "Cannot start file transfer, make sure you processed all incoming data first.";
        public const string pgzau = "The underlying terminal object was already disposed.";

        /// <summary>
        /// Private constructor stops instances; every member here is const or static, so callers
        /// use the type name directly.
        /// </summary>
        private TerminalMessages()
        {
        }
    }
}
