/*
 * Drives an interactive command shell over a channel: it writes commands, consumes their echo, and
 * reads output until a prompt or a caller-supplied terminator marks the end of a response. All
 * received text collects in _stringBuilder. MonitorWriteResult appends to it, and
 * MatchOutputToPrompt records where the prompt starts in _nextPromptPos and _promptLength.
 * ReadChannelChar, ReadChannelString and RemovePrompt consume text from the front and shift that
 * position. After DetectKnownShell, a random marker printed after every command, carrying the exit
 * code, acts as the prompt; otherwise the Prompt pattern or terminators must be given. A command
 * may be sent only after the previous response has been read up to its prompt, and the _pending
 * guard allows one public operation at a time.
 */
using System;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace Rebex.TerminalEmulation
{
	/// <summary>
	/// Provides programmable shell on top of established control channel.
	/// </summary>
	public abstract class Shell
	{
	    /// <summary>
	    /// Only the last this many characters of the shell buffer are searched for a prompt regex
	    /// or a terminator, which bounds the cost of each search on long output.
	    /// </summary>
	    private const int _outputBufferHistory = 1024; // 1 kB

	    /// <summary>
	    /// Multiplied by 1000 in PerformRead as the wait for more data after a prompt match; data
	    /// arriving during that wait cancels the match.
	    /// </summary>
	    private const int _lookbackPromptTimeout = 50;
	    /// <summary>
	    /// The same wait as above, used when the match came from a terminator rather than a prompt.
	    /// </summary>
	    private const int _lookforwardPromptTimeout = 100;
	    /// <summary>
	    /// Milliseconds without new output after which ReadChar holds back buffered text that
	    /// begins like the custom prompt, instead of returning it character by character.
	    /// </summary>
	    private const int _expectedPromptNormalRead = 500;
	    /// <summary>
	    /// Milliseconds ReadChar sleeps in unspecified mode after returning a line feed, when fewer
	    /// than 32 characters remain and no prompt position is known, so that a following prompt
	    /// has time to arrive.
	    /// </summary>
	    private const int ExpectedPromptTimeoutValue = 200;

	    // states of _nextPromptPos (non-negative values are positions of the prompt in the shell buffer)
	    private const int PromptAwaited = -3;
	    /// <summary>
	    /// Set whenever new data arrives or a match is discarded, so the next MatchOutputToPrompt
	    /// call searches again.
	    /// </summary>
	    private const int PromptUnknown = -2;
	    /// <summary>
	    /// Result of a search that found nothing; MatchOutputToPrompt then returns false without
	    /// searching until MonitorWriteResult receives more data.
	    /// </summary>
	    private const int PromptNotFound = -1;

	    // special results of ReadChannelChar
	    private const int CharEnd = -1;
	    /// <summary>
	    /// Returned while the buffer starts with the custom prompt or a part of it. CharEnd cast to
	    /// char equals EndOfResponse, which is how ReadChar reports the end.
	    /// </summary>
	    private const int CharPending = -3;

	    /// <summary>
	    /// A negative value outside the declared modes. Because it differs from Unspecified, it
	    /// takes the known-shell branches of SendCommand, and Mode reports it as WellKnownShell.
	    /// </summary>
	    private const ShellMode RemoteExecuteMode = (ShellMode)(-1);

	    /// <summary>
	    /// Character indicating end of response. This character is returned by <see cref="ReadChar"/> method.
	    /// </summary>
	    public const char EndOfResponse = (char)0xffff;

	    /// <summary>
	    /// Cleared by Close and by a failed channel wait in MonitorWriteResult; no code sets it
	    /// back to true.
	    /// </summary>
	    private bool _connected = true;

	    private readonly ShellChannelWrapper _channel;
	    private readonly TerminalOptions _commonOptions;

	    /// <summary>
	    /// Stays Unspecified until DetectKnownShell runs; in that mode only the Prompt regex or
	    /// terminators can end a response.
	    /// </summary>
	    private ShellMode _mode = ShellMode.Unspecified;

	    /// <summary>
	    /// Removes escape sequences from received data. Its IsInsideSequence state is checked
	    /// before each read, so a sequence split across two reads is finished on the next one.
	    /// </summary>
	    private readonly EscapeSequenceStripper _escStripper;
	    /// <summary>
	    /// A separate stripper used only by RenderEcho and reset at each call, so rendering an echo
	    /// leaves the state of the incoming-data stripper untouched.
	    /// </summary>
	    private readonly EscapeSequenceStripper _echoStripper;

	    /// <summary>
	    /// Tick count of the last received data or of the start of a read; read timeouts are
	    /// measured from it.
	    /// </summary>
	    private int _outputTimestamp;

	    /// <summary>
	    /// Buffer for unprocessed shell responses.
	    /// </summary>
	    private readonly StringBuilder _stringBuilder = new StringBuilder();

	    /// <summary>
	    /// Buffer filled by the channel during its reading operation.
	    /// </summary>
	    private readonly StringBuilder _streamBuilder = new StringBuilder();

	    /// <summary>
	    /// Buffer holding the rendered echo of a sent command.
	    /// </summary>
	    private readonly StringBuilder _echoBuilder = new StringBuilder();

	    /// <summary>
	    /// Cached tail of _stringBuilder, at most _outputBufferHistory characters, searched by
	    /// MatchOutputToPrompt. It is set to null whenever the buffer content changes, so it gets
	    /// rebuilt.
	    /// </summary>
	    private string _buffer;

	    /// <summary>
	    /// Milliseconds. -1 stands for no timeout, because the timeout checks apply only while the
	    /// value is positive.
	    /// </summary>
	    private int _timeout = 60000;
	    /// <summary>
	    /// Either one of the negative states above or the index in _stringBuilder where the prompt
	    /// or terminator match begins. Reads decrease it as they remove text, so 0 means the prompt
	    /// is at the front.
	    /// </summary>
	    private int _nextPromptPos;
	    /// <summary>
	    /// Length of the prompt text starting at _nextPromptPos, removed from the buffer before the
	    /// next command is sent; it is 0 after a terminator match.
	    /// </summary>
	    private int _promptLength;
	    /// <summary>
	    /// True when the current position came from a real prompt rather than a terminator. While
	    /// it is false in a known shell, SendCommand writes commands without prefix or suffix.
	    /// </summary>
	    private bool _promptFound;
	    private string _lastMatchedPrompt;
	    /// <summary>
	    /// Reset by SendCommand, then set from the exit code that follows the marker in the output,
	    /// or by GetExitCode in a DOS-like shell.
	    /// </summary>
	    private int _lastExitCode;
	    /// <summary>
	    /// Random marker built by DetectKnownShell; its appearance in the output ends a response.
	    /// </summary>
	    private string _customPrompt;
	    private string _prompt;
	    private Regex _promptRegex;
	    /// <summary>
	    /// Set once DetectKnownShell sees the shell repeat the sent command line.
	    /// </summary>
	    private bool _echoEnabled;
	    private bool _isCmdShell;
	    /// <summary>
	    /// Text placed before and after every command in a detected shell; the suffix prints the
	    /// marker followed by the exit status.
	    /// </summary>
	    private string _commandPrefix;
	    private string _commandSuffix;
	    /// <summary>
	    /// Redirection appended to commands that contain no '&gt;' of their own; set for csh-like
	    /// shells.
	    /// </summary>
	    private string _stdoutCaptureSuffix;
	    private bool _stripEscapeSequences = true;
	    /// <summary>
	    /// Holds a character that ReadChar read ahead while deciding how to return a carriage
	    /// return; EndOfResponse means nothing is held.
	    /// </summary>
	    private char _lookaheadChar = EndOfResponse;

	    private readonly object _thisLock = new object();
	    /// <summary>
	    /// Set while a public operation runs; BeginAsyncOperation throws rather than waits if it is
	    /// already set.
	    /// </summary>
	    private bool _pending;

		/// <summary>
		/// Shell initialization
		/// </summary>
		/// <param name="channel">Control connection.</param>
		protected Shell(ShellChannel channel)
		{
			// The wrapper gets the channel before it gets the options, and both strippers share
			// the same options object.
			_channel = new ShellChannelWrapper();
			_channel.Initialize(channel);

			_commonOptions = new TerminalOptions();
			_channel.SetTerminalOptions(_commonOptions);

			_escStripper = new EscapeSequenceStripper(_commonOptions);
			_echoStripper = new EscapeSequenceStripper(_commonOptions);

		    // A channel that announces a pending welcome message starts as PromptAwaited, so the
		    // first command in unspecified mode reads that message first.
		    if ((channel.Options & ShellChannelOptions.AwaitingPrompt) != 0)
		    {
		        _nextPromptPos = PromptAwaited;
		    }
		    else
		    {
		        _nextPromptPos = PromptUnknown;
		    }

	        if ((channel.Options & ShellChannelOptions.RemoteExecute) != 0)
	        {
	            _mode = RemoteExecuteMode;
	        }

	        // Assigning null through the property also clears the prompt regex.
	        Prompt = null;
		}

	    /// <summary>
	    /// Turns a wildcard mask into a regex anchored at line end. Regex metacharacters are
	    /// escaped, '*' becomes '.*' and '?' becomes '.'; for example "user@*&gt; " becomes
	    /// "user@.*&gt; $". Characters below space are rejected.
	    /// </summary>
	    private static string MaskToPattern(string mask)
	    {
	        var pattern = new StringBuilder();

	        for (var i = 0; i < mask.Length; i++)
	        {
	            var ch = mask[i];

	            if (ch < ' ')
	            {
	                throw new ArgumentException(string.Format(CultureInfo.InvariantCulture,
	                    "Prompt contains invalid character 0x{0:X2} at position {1}.", (int)ch, i), "value");
	            }

	            // '*' and '?' are left out of this list because the branches below turn them into
	            // wildcards.
	            if ("$()+.[\\^{}|".IndexOf(ch) >= 0)
	            {
	                pattern.Append('\\');
	            }
	            else if (ch == '*')
	            {
	                // The '*' itself is appended after this dot, giving '.*'.
	                pattern.Append('.');
	            }
	            else if (ch == '?')
	            {
	                ch = '.';
	            }

	            pattern.Append(ch);
	        }

	        pattern.Append('$');
	        return pattern.ToString();
	    }

	    /// <summary>
	    /// Escapes every regex metacharacter, wildcards included, so the prompt matches literally
	    /// and only at a line end; for example "$ " becomes "\$ $".
	    /// </summary>
	    private static string EscapeToPattern(string text)
	    {
	        var pattern = new StringBuilder();

	        for (var i = 0; i < text.Length; i++)
	        {
	            var ch = text[i];

	            if (ch < ' ')
	            {
	                throw new ArgumentException(string.Format(CultureInfo.InvariantCulture,
	                    "Prompt contains invalid character 0x{0:X2} at position {1}.", (int)ch, i), "value");
	            }

	            if ("$()+.[\\^{}|*?".IndexOf(ch) >= 0)
	            {
	                pattern.Append('\\');
	            }

	            pattern.Append(ch);
	        }

	        pattern.Append('$');
	        return pattern.ToString();
	    }

	    /// <summary>
	    /// Makes sure the pattern ends with an unescaped end-of-line anchor.
	    /// </summary>
	    private static string MakeLoosePattern(string pattern)
	    {
	        if (!pattern.EndsWith("$"))
	        {
	            return pattern + "$";
	        }

	        // Walks back over the backslashes directly before the final '$'; i stops at the first
	        // other character. For "ab\$" (length 4) i stops at 1, and 4 - 1 = 3 is odd, so the
	        // '$' is escaped and another is added; for "ab$" 3 - 1 = 2 is even and the pattern is
	        // kept.
	        var i = pattern.Length - 2;
	        for (; i >= 0; i--)
	        {
	            if (pattern[i] != '\\')
	            {
	                break;
	            }
	        }

	        // odd number of backslashes means the '$' is escaped
	        if (((pattern.Length - i) & 1) != 0)
	        {
	            return pattern + "$";
	        }

	        return pattern;
	    }

	    /// <summary>
	    /// Accepts only plain digits. With NumberStyles.None, a sign, spaces or any other text make
	    /// TryParse fail, and the method then returns 0, so "-1" also gives 0.
	    /// </summary>
	    private static int ParseInt(string text)
	    {
	        int result;
	        int.TryParse(text, NumberStyles.None, CultureInfo.InvariantCulture, out result);
	        return result;
	    }

	    /// <summary>
	    /// Calls made from inside an operation use the read overloads with synchronize false, so
	    /// they do not trip this guard.
	    /// </summary>
	    private void BeginAsyncOperation()
	    {
	        lock (_thisLock)
	        {
	            if (_pending)
	            {
	                throw new TerminalException(TerminalExceptionStatus.OperationFailure, "Another operation is pending.");
	            }

	            _pending = true;
	        }
	    }

	    /// <summary>
	    /// Every call sits in a finally block, so the guard is released even when the operation
	    /// throws.
	    /// </summary>
	    private void EndAsyncOperation()
	    {
	        lock (_thisLock)
	        {
	            _pending = false;
	        }
	    }

	    /// <summary>
		/// Closes the connection.
		/// </summary>
		public void Close()
		{
            // The flag is cleared after closing; IsRunning can still report true while unread data
            // remains in the buffer.
            _channel.Close(true);

		    _connected = false;
		}

        /// <summary>
        /// Gets exit code of executed command.
        /// </summary>
        /// <returns>Exit code of executed command.</returns>
        public int GetExitCode()
        {
            // In a DOS-like shell the marker carries no exit code, so the value is queried with a
            // command, which is allowed only when the prompt is at the front. Other shells return
            // the value parsed from the marker line of the last command.
            if (_isCmdShell && _nextPromptPos == 0)
            {
                SendCommand("echo %ERRORLEVEL%");

                var exitCodeResponse = IndirectReadResponse(false, true, null);

                // For a response "1\n" the index is 1 and "1" is parsed to 1; an empty first line
                // leaves the previous value unchanged.
                var index = exitCodeResponse.IndexOf('\n');

                // if <LF> character was found, exit code contains from the beginning to <LF> character
                if (index > 0)
                {
                    exitCodeResponse = exitCodeResponse.Substring(0, index).TrimEnd();
                    _lastExitCode = ParseInt(exitCodeResponse);
                }
            }

            // The value returned is whatever the channel wrapper's ModifyExitCode gives for the
            // stored code.
            return _channel.ModifyExitCode(_lastExitCode);
        }

		/// <summary>
		/// Detects the kind of the remote shell and sets up a custom prompt used to detect end of responses.
		/// </summary>
		protected void DetectKnownShell()
		{
            // Pretends the prompt is at the front so SendCommand accepts the first probe.
            // _promptFound is still false, so the probes go out without prefix or suffix.
            _nextPromptPos = 0;
            _promptRegex = null;
            _prompt = null;
            _mode = ShellMode.WellKnownShell;

            // The marker embeds the current tick count, so it is unlikely to appear in ordinary
            // output; for example "qz-0001A2B3-:".
            var rand = "qz-" + Environment.TickCount.ToString("X8", CultureInfo.InvariantCulture) + "-";
            _customPrompt = rand + ":";

            // echo prints 'y', the marker and ':0', so the read stops at the marker and returns
            // "y". A shell that repeats its input shows the marker first in the echoed line, which
            // leaves "echo y" at the end of the response.
            SendCommand("echo y" + rand + ":0");
            var response = IndirectReadResponse(false, null);

            if (response == null)
			{
				throw new TerminalException(TerminalExceptionStatus.OperationFailure, "Unsupported shell - echo command not supported.");
			}

            if (response.EndsWith("echo y"))
            {
                // the shell echoes commands
                _echoEnabled = true;

                // Drops the echoed marker so the second read finds the marker printed by echo
                // itself.
                RemovePrompt();

                response = IndirectReadResponse(false, null);

                if (response != "y")
                {
                    throw new TerminalException(TerminalExceptionStatus.OperationFailure, "Unsupported shell - unexpected echo command output.");
                }
            }

			// Stays set only on the csh path; every other branch below clears it again.
			_channel.TolerateErrors = true;

			// test for /bin/(t)csh shell
            SendCommand("echo $? ; echo " + rand + ":0");
            // The response is checked against four forms: one of the two error texts, which end
            // the read as terminators; "$? ; echo " printed literally before the marker; "0\n";
            // and an empty line.
            response = IndirectReadResponse(false, "Illegal variable name.", "Variable syntax");

			if (response == "$? ; echo ")
			{
				// DOS-like shell
				_channel.TolerateErrors = false;

                // From here the shell's own prompt is the marker. _isCmdShell makes
                // MatchOutputToPrompt accept it even when wrapped by line breaks and with no exit
                // code after it.
                SendCommand("set PROMPT=" + _customPrompt);
                _isCmdShell = true;
                response = IndirectReadResponse(false, null);

                // The marker carries no exit status here, so this probe checks that the error
                // level can be read; GetExitCode uses the same command later.
                SendCommand("echo %ERRORLEVEL%");
                response = IndirectReadResponse(false, null);

                if (!response.StartsWith("0\n"))
                {
                    throw new TerminalException(TerminalExceptionStatus.OperationFailure, "Unsupported shell - looks DOS-like but does not report exit code.");
                }

                // Merges error output into the response of every later command.
                _commandSuffix = " 2>&1";
                return;
			}

			string shellName = null;
			var statusVariable = "?";

			if (response == "Variable syntax\n" || response == "Illegal variable name.\n")
			{
				// /bin/csh shell
				_promptFound = true;
				// shellName is known already, so the 'echo $0' probe is skipped. Setting
				// _promptFound here lets later commands get the prefix and suffix even though this
				// read ended on a terminator.
				shellName = "-csh";
				statusVariable = "status";
			}
			else
			{
				_channel.TolerateErrors = false;

				// An empty line means '$?' expanded to nothing, so '$status' is tried instead.
				if (response == "\n")
				{
					SendCommand("echo $status ; echo " + rand + ":0");
					response = IndirectReadResponse(false, null);
					statusVariable = "status";
				}

				if (response != "0\n")
				{
					throw new TerminalException(TerminalExceptionStatus.OperationFailure, "Unsupported shell - unable to determine exit code.");
				}
			}

			// After each command the shell prints the marker, the exit status and a line break,
			// e.g. "qz-0001A2B3-:2", which MatchOutputToPrompt parses into _lastExitCode.
			_commandSuffix = " ; echo " + rand + ":$" + statusVariable;

			if (_echoEnabled)
			{
				// With echo on, each command is preceded by an echo of the marker, which gives
				// SendCommand a marker to read up to before it returns.
				_commandPrefix = "echo " + _customPrompt + ":$" + statusVariable + " ; ";
			}
			else if (shellName == null)
			{
				SendCommand("echo $0");
				response = IndirectReadResponse(false, null);

				// The name printed by 'echo $0' is compared below against login-shell forms
				// starting with '-'.
				shellName = response.TrimEnd('\n', '\r');

				// when "-csh|-tcsh" found, use redirection by ">& /dev/stdout".
				if (shellName == "-csh" || shellName == "-tcsh")
				{
                    // Appended only to commands that have no '>' redirection of their own.
                    _stdoutCaptureSuffix = " >& /dev/stdout";
				}
				else if (shellName == "-sh" || shellName == "-ksh" || shellName == "-bash" || shellName == "-zsh")
				{
                    // If the line written to standard error does not come back, error output is
                    // not on this channel, so ' 2>&1' is put before the marker echo to merge it
                    // into the response.
                    SendCommand("echo 0 >&2");
                    response = IndirectReadResponse(false, null);

                    if (response.Length == 0)
                    {
                        _commandSuffix = " 2>&1" + _commandSuffix;
                    }
				    else if (response != "0\n")
                    {
                        throw new TerminalException(TerminalExceptionStatus.OperationFailure, "Unsupported shell - unable read response.");
                    }
				}
				else
				{
					throw new TerminalException(TerminalExceptionStatus.OperationFailure, String.Format(CultureInfo.InvariantCulture, "Unsupported shell '{0}'.", response));
				}
			}

	        // The first command sent with the full prefix and suffix; its response is read and
	        // discarded.
	        SendCommand("unset TERM");
	        IndirectReadResponse(false, null);
		}

        /// <summary>
        /// Gets or sets the <see cref="Encoding"/> used for sending commands and reading responses.
        /// </summary>
        public Encoding Encoding
        {
            get { return _commonOptions.Encoding; }
            set { _commonOptions.Encoding = value; }
        }

		/// <summary>
		/// Gets or sets timeout in milliseconds for reading responses.
		/// Values 0 and -1 mean an infinite timeout, values from 1 to 999 are raised to 1000.
		/// The default value is 60000.
		/// </summary>
		public int Timeout
        {
            // Both 0 and -1 are stored as -1 and returned as -1; the int.MaxValue check maps that
            // value to -1 too.
            get { return _timeout == int.MaxValue ? -1 : _timeout; }
            set
            {
                if (value < -1)
                {
                    throw new ArgumentOutOfRangeException("value", value, "Timeout is out of range of valid values.");
                }

                // For example 500 becomes 1000 and 0 becomes -1.
                if (value < 1) _timeout = -1;
				else if (value < 1000) _timeout = 1000; // minimum
				else _timeout = value;
            }
        }

        /// <summary>
        /// Gets value indicating whether the connection is still alive.
        /// </summary>
        public bool Connected
        {
            get { return _connected; }
        }

        /// <summary>
        /// Gets or sets whether to remove escape sequences from received responses. Default value is <b>true</b>.
        /// </summary>
        public bool StripEscapeSequences
        {
			get { return _stripEscapeSequences; }
			set { _stripEscapeSequences = value; }
        }

        /// <summary>
        /// Gets shell operation mode.
        /// </summary>
        public ShellMode Mode
        {
			// Only RemoteExecuteMode is stored as a negative value, and it is reported as
			// WellKnownShell.
			get { return _mode < 0 ? ShellMode.WellKnownShell : _mode; }
        }

        /// <summary>
        /// Gets or sets the shell prompt. The default value is <b>null</b>.
        /// </summary>
        /// <remarks>
        /// Supported values:
        /// <list type="bullet">
        /// <item><description>String - exact match (default)</description></item>
        /// <item><description>Regular expression - prompt prefixed with "regex:" marker, i.e.: "regex:<i>pattern</i>"</description></item>
        /// <item><description>String mask - prompt prefixed with "mask:" marker, i.e.: "mask:<i>string_with_*_and_?_wildcards</i>"</description></item>
        /// <item><description>String - exact match, prompt prefixed with "string:" marker, i.e.: "string:<i>string</i>"</description></item>
        /// </list>
        /// </remarks>
        public string Prompt
        {
            get { return _prompt; }

            set
            {
                // The getter returns the raw value; only the compiled regex depends on the prefix.
                // For example "regex:> " becomes "> $", "mask:*$ " becomes ".*\$ $", and "C:\>"
                // becomes "C:\\>$".
                _prompt = value;

                if (value == null)
                {
                    _promptRegex = null;
                    return;
                }

                if (value.StartsWith("regex:"))
                {
                    value = value.Substring(6);
                    value = MakeLoosePattern(value);
                }
                else 
                    if (value.StartsWith("mask:"))
                {
                    value = value.Substring(5);
                    value = MaskToPattern(value);
                }
                else
                    if (value.StartsWith("string:"))
                {
                    value = value.Substring(7);
                    value = EscapeToPattern(value);
                }
                else
                {
                    value = EscapeToPattern(value);
                }

                // With Multiline, '$' also matches before each line break, so a prompt can be
                // found at the end of any line of the searched tail, not only the last.
                _promptRegex = new Regex(value, RegexOptions.Multiline);
            }
        }

        /// <summary>
        /// Gets a value indicating whether the last sent command is still running.
        /// </summary>
        public bool IsRunning
        {
            get
            {
                // The order matters: a closed connection with an empty buffer is idle, and an
                // awaited welcome message counts as idle. After that, a command counts as running
                // until a real prompt has been found and sits at the front of the buffer.
                lock (_thisLock)
                {
                    if (!_connected && _stringBuilder.Length == 0)
                    {
                        return false;
                    }

                    if (_nextPromptPos == PromptAwaited)
                    {
                        return false;
                    }

                    if (!_promptFound)
                    {
                        return true;
                    }

                    // A prompt found but not yet reached means unread output still lies before it.
                    if (_nextPromptPos != 0)
                    {
                        return true;
                    }

                    return false;
                }
            }
        }

		/// <summary>
		/// Sends user-defined command to an established channel.
		/// </summary>
		/// <param name="command">User-defined command to be sent.</param>
		/// <exception cref="ArgumentNullException">command is a null reference</exception>
		/// <exception cref="TerminalException">unable to send command</exception>
        public void SendCommand(string command)
        {
            SendCommand(command, false);
        }

        /// <summary>
        /// Sends user-defined command to an established channel.
        /// </summary>
        /// <param name="command">User-defined command to be sent.</param>
        /// <param name="password">
        /// If true, the echo of the command is not verified (use when sending a password).
        /// </param>
        /// <exception cref="ArgumentNullException">command is a null reference</exception>
        /// <exception cref="TerminalException">trying to send command while previous response has not been read</exception>
        /// <exception cref="TerminalException">unable to send command</exception>
        public void SendCommand(string command, bool password)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            for (var i = 0; i < command.Length; i++)
            {
                var ch = command[i];

                // Rejects control characters below 0x20 and the range 0x7F to 0x9F; the command is
                // ended by '\n' or '\r' below, so none of these may appear inside it.
                if ((ch >= 0x7F && ch <= 0x9F) || ch < 0x20)
                {
                    throw new ArgumentException(string.Format(CultureInfo.InvariantCulture,
                        "Command contains invalid character 0x{0:X2} at position {1}.", (int)command[i], i), "command");
                }
            }

            // A trailing backslash is rejected as well and reported as an invalid character at the
            // last position.
            if (command.EndsWith("\\"))
            {
                var position = command.Length - 1;

                throw new ArgumentException(
                    string.Format(CultureInfo.InvariantCulture, "Command contains invalid character 0x{0:X2} at position {1}.", (int)command[position], position),
                    "command");
            }

            // Everything below runs inside the guard released by the outer finally.
            BeginAsyncOperation();

            try
            {
                // Reset before each command; it is updated only when the marker after this command
                // is parsed.
                _lastExitCode = 0;

                if (_mode != ShellMode.Unspecified)
                {
                    // The previous response must have been read up to the prompt; the prompt text
                    // itself is then dropped from the buffer.
                    if (_nextPromptPos != 0) 
                    {
                        throw new TerminalException(TerminalExceptionStatus.OperationFailure, "Cannot send command while running (response of previous command or welcome message has not been read - call ReadAll method first).");
                    }

                    _stringBuilder.Remove(0, _promptLength);
                    _nextPromptPos = PromptUnknown;

                    // During detection there is no prefix or suffix yet, so the command is written
                    // as it is. With echo on, a single line read consumes the echoed line.
                    if (!_promptFound)
                    {
                        WriteToChannel(command + "\n", true);

                        if (_echoEnabled)
                        {
                            IndirectReadResponse(true, null);
                        }

                        return;
                    }

                    if (_stdoutCaptureSuffix != null || _commandSuffix != null)
                    {
                        // strip comments so they don't swallow the appended suffix
                        var commentIndex = command.IndexOf('#');
                        // For example "ls # list" becomes "ls " before the suffix is appended.
                        if (commentIndex >= 0)
                        {
                            command = command.Substring(0, commentIndex);
                        }
                    }

                    if (_commandPrefix != null)
                    {
                        command = _commandPrefix + command;
                    }
                    // In csh, for example, "ls" becomes "ls >& /dev/stdout" and then gets the
                    // marker suffix, while "ls > f" keeps its own redirection.
                    if (_stdoutCaptureSuffix != null && command.IndexOf('>') < 0)
                    {
                        command = command + _stdoutCaptureSuffix;
                    }
                    if (_commandSuffix != null)
                    {
                        command = command + _commandSuffix;
                    }

                    // False only for a DOS-like shell with echo; that case writes without
                    // stripping and falls through to the echo-matching loop below.
                    var monitorEcho = !_echoEnabled || !_isCmdShell;

                    WriteToChannel(command + "\n", monitorEcho);

                    if (monitorEcho)
                    {
                        // Without echo there is nothing to consume.
                        if (!_echoEnabled)
                        {
                            return;
                        }

                        if (!_isCmdShell)
                        {
                            // Reads up to the first marker and discards the echoed text. If no
                            // marker is at the front afterwards and more data is already arriving,
                            // the echo was not recognised.
                            IndirectReadResponse(false, null);

                            if (_nextPromptPos != 0)
                            {
                                if (_channel.WaitForStreamAvailable(1000) >= 0)
                                {
                                    throw new TerminalException(TerminalExceptionStatus.ProcessingError, "Unable to process command.");
                                }
                            }
                            else
                            {
                                _stringBuilder.Remove(0, _promptLength);
                                _nextPromptPos = PromptUnknown;
                            }

                            return;
                        }
                    }
                }
                else
                {
                    if (_nextPromptPos == PromptAwaited)
                    {
                        // read the welcome message first
                        _nextPromptPos = PromptUnknown;
                        // This read needs Prompt or terminators to be set; otherwise PerformRead
                        // throws.
                        IndirectReadResponse(false, null);
                    }

                    if (_nextPromptPos != 0)
                    {
                        throw  new TerminalException(TerminalExceptionStatus.OperationFailure, "Cannot send command while running (response of previous command or welcome message has not been read - call ReadAll method first).");
                    }

                    _stringBuilder.Remove(0, _promptLength);
                    _nextPromptPos = PromptUnknown;

                    // Unspecified mode ends commands with '\r' and keeps escape sequences in the
                    // received text, because the echo is rendered from them below.
                    WriteToChannel(command + "\r", false);
                }

                try
                {
                    // consume the echo of the command
                    while (command.Length > 0)
                    {
                        // Reads one line raw, with no stripping and no prompt search, so cursor
                        // movements in the echo reach RenderEcho.
                        var response = IndirectReadResponse(true, false, false, true, null);

                        // For a password only one read is made and its content is not compared.
                        if (password)
                        {
                            break;
                        }

                        if (response == String.Empty)
                        {
                            continue;
                        }

                        RenderEcho(_echoStripper, _echoBuilder, response);

                        // The echo may arrive in pieces. Each rendered piece that begins the
                        // remaining command is cut from it; if "ls -l" is first echoed as "ls",
                        // the remaining command becomes " -l" and the loop reads again.
                        if (_echoBuilder.Length > 0 && command.StartsWith(_echoBuilder.ToString()))
                        {
                            command = command.Substring(_echoBuilder.Length);
                            continue;
                        }

                        // An echo that ends with the carriage return completes the match.
                        if (command + "\r" == _echoBuilder.ToString())
                        {
                            command = string.Empty;
                        }
                        else
                        {
                            // Any other mismatch is an error, except that a lost connection after
                            // sending "exit" is accepted.
                            if (response != null || _connected)
                            {
                                throw new TerminalException(TerminalExceptionStatus.OperationFailure, "Unable to process command.");
                            }

                            if (command.Equals("exit", StringComparison.OrdinalIgnoreCase))
                            {
                                break;
                            }

                            throw new TerminalException(TerminalExceptionStatus.ReceivingError, "Connection closed.");
                        }
                    }

                    // The echo is consumed; the next read searches for the prompt again.
                    _nextPromptPos = PromptUnknown;
                }
                finally
                {
                    // Runs even when echo matching fails, so the buffer left for the next read has
                    // its escape sequences removed.
                    ResetInputBufferCleaningEscapeSequences();
                }
            }
            finally
            {
                EndAsyncOperation();
            }
        }

        /// <summary>
        /// Removes escape sequences from the shell buffer (_stringBuilder).
        /// </summary>
        private void ResetInputBufferCleaningEscapeSequences()
        {
            // Strips the whole buffer at once, which also covers data read with stripping off, and
            // drops the cached tail.
            if (!_stripEscapeSequences) return;

            var raw = _escStripper.Strip(_stringBuilder);
            _stringBuilder.Length = 0;
            _stringBuilder.Append(raw);

            _buffer = null;
        }

        /// <summary>
        /// Renders the echoed text the way it would appear on screen, processing carriage returns,
        /// backspaces and cursor movement sequences.
        /// </summary>
        /// <param name="stripper">Escape sequence processor.</param>
        /// <param name="buffer">Receives the rendered text.</param>
        /// <param name="result">Echoed text.</param>
        private void RenderEcho(EscapeSequenceStripper stripper, StringBuilder buffer, string result)
        {
            // Reset so that no sequence state carries over from the previous echo.
            stripper.Reset();

            buffer.Length = 0;
            if (result == null) return;

            // Count of upcoming printable characters to drop after a cursor-up sequence, set to
            // ColumnCount times the rows moved; cursor-forward moves use it up first. With 80
            // columns and one row up, the next 80 printable characters are dropped.
            var recentLineStart = 0;

            for (var i = 0; i < result.Length; i++)
            {
                // A space directly followed by '\r' or '\b' is dropped together with that
                // character.
                if (result[i] == ' ' && i + 1 < result.Length)
                {
                    if (result[i + 1] == '\r' || result[i + 1] == '\b')
                    {
                        i++;
                        continue;
                    }
                }

                if (result[i] == '\r')
                {
                    // A trailing carriage return ends rendering with the buffer as it is.
                    if (i + 1 == result.Length)
                    {
                        return;
                    }

                    if (result[i + 1] == '\r')
                    {
                        continue;
                    }

                    // A carriage return inside the text starts the line over, and rendering
                    // restarts on the text after it with ' \r' and ' \b' pairs removed. If that
                    // text ends with what was rendered so far and the part before it ends in a
                    // prompt match, the earlier rendering is returned.
                    if (buffer.Length > 0)
                    {
                        result = result.Substring(i + 1).Replace(" \r", "").Replace(" \b", "");
                        i = -1; // restart for-cycle
                        var prompt = buffer.ToString();

                        if (result.EndsWith(prompt, StringComparison.Ordinal))
                        {
                            var checkResult = result.Remove(result.Length - prompt.Length, prompt.Length);
                            var lastMatch = LastHeadMatch(_promptRegex, checkResult);

                            if (lastMatch != null && lastMatch.Index + lastMatch.Length == checkResult.Length)
                            {
                                return;
                            }
                        }

                        buffer.Length = 0;

                        continue;
                    }
                }

                if (stripper.Consume(result[i]))
                {
                    if (stripper.IsCursorUp)
                    {
                        recentLineStart = _channel.ColumnCount * stripper.CursorUpCount;

                        if (i + 1 < result.Length && (result[i + 1] == '\r' || result[i + 1] == '\b'))
                        {
                            i++;
                        }
                    }
                    else if (stripper.IsCursorForward)
                    {
                        // Forward moves first use up the pending drop count. With 80 pending and a
                        // move of 100, 20 spaces are appended and nothing stays pending; a move of
                        // 30 leaves 50 pending and appends nothing.
                        var padding = stripper.CursorForwardCount;

                        if (recentLineStart > 0)
                        {
                            if (padding < recentLineStart)
                            {
                                recentLineStart -= padding;
                                padding = 0;
                            }
                            else
                            {
                                padding -= recentLineStart;
                                recentLineStart = 0;
                            }
                        }

                        if (padding > 0)
                        {
                            buffer.Append(' ', padding);
                        }
                    }
                    else if (stripper.IsCursorBack)
                    {
                        // A backward move deletes that many rendered characters and clears the
                        // buffer when it moves past the start.
                        var removed = stripper.CursorBackCount;

                        if (removed > buffer.Length)
                        {
                            buffer.Length = 0;
                        }
                        else
                        {
                            buffer.Length -= removed;
                        }
                    }
                }
                else if (recentLineStart > 0)
                {
                    recentLineStart--;
                }
                else
                {
                    buffer.Append(result[i]);
                }
            }
        }

        /// <summary>
        /// Writes a string of characters to an established channel.
        /// </summary>
        private void WriteToChannel(string data, bool strip)
        {
            // Each write is followed by one receive attempt, so echo that is already available
            // lands in the buffer.
            _channel.WriteToChannel(data);
            MonitorWriteResult(strip);
        }

        /// <summary>
        /// Receives available data into the shell buffer.
        /// </summary>
        /// <param name="strip">Whether escape sequences should be removed.</param>
        /// <returns>Number of received characters, 0 if nothing was received, -1 on error.</returns>
        private int MonitorWriteResult(bool strip)
        {
            // Stripping happens only when both the property and the caller ask for it.
            var stripSequences = _stripEscapeSequences && strip;

            ((IChannelFlusher)_channel).Flush();

            // Waits for data with a limit of 1000. A positive result means data, 0 means none, and
            // a negative result marks the connection as lost.
            var result = _channel.WaitForStreamAvailable(1000);

            if (result > 0)
            {
                // Unstripped data goes straight into the shell buffer, unless an escape sequence
                // opened in an earlier stripped read is still unfinished.
                if (!stripSequences && !_escStripper.IsInsideSequence)
                {
                    result = _channel.ReadChannel(_stringBuilder);
                }
                else
                {
                    result = _channel.ReadChannel(_streamBuilder);

                    string text;
                    if (!stripSequences && _escStripper.IsInsideSequence)
                    {
                        // finish the sequence started earlier and keep the rest as it is
                        var start = _escStripper.SkipSequence(_streamBuilder);
                        // SkipSequence gives the index where the open sequence ends in the new
                        // data; only the text after it is kept.
                        text = _streamBuilder.ToString(start, _streamBuilder.Length - start);
                    }
                    else
                    {
                        text = _escStripper.Strip(_streamBuilder);
                    }

                    _stringBuilder.Append(text);
                    _streamBuilder.Length = 0;
                }

                _outputTimestamp = Environment.TickCount;
                _buffer = null;

                // New data invalidates PromptNotFound and PromptAwaited so the next match runs
                // again; a known prompt position is kept.
                if (_nextPromptPos < 0)
                {
                    _nextPromptPos = PromptUnknown;
                }

                return result;
            }

            if (result == 0)
            {
                return 0; // nothing was received
            }

            _connected = false;
            return -1; // error
        }

        /// <summary>
        /// Looks for a prompt or a terminator in the shell buffer.
        /// </summary>
        /// <param name="terminator">Optional termination sequences.</param>
        /// <returns>Returns true if prompt or terminator was found.</returns>
        private bool MatchOutputToPrompt(TerminalPrototyping terminator)
        {
            // A known position is reused, and a search that already failed is not repeated until
            // new data arrives.
            if (_nextPromptPos >= 0)
            {
                return true;
            }

            if (_nextPromptPos == PromptNotFound)
            {
                return false;
            }

            if (_mode == ShellMode.WellKnownShell)
            {
                if (_customPrompt != null)
                {
                    var echoIndex = -1;
					// Last start index where a whole marker still fits: a 20-character buffer and
					// a 13-character marker give 8, so starts 0 to 7 are tried.
					var iMax = _stringBuilder.Length + 1 - _customPrompt.Length;
					var echoEolDuplicates = 0;

					for (var i = 0; i < iMax; i++)
					{
						if (_stringBuilder[i] != _customPrompt[0])
						{
							continue;
						}

						echoIndex = i;
						echoEolDuplicates = 0;

						for (var j = 1; j < _customPrompt.Length; j++)
						{
							var c = _stringBuilder[i + j];

							// A DOS-like shell may wrap its prompt, so line breaks inside the
							// marker are skipped and counted and the whole wrapped text can be
							// removed later.
							if (_isCmdShell)
							{
								if (c == '\r' || c == '\n')
								{
									echoEolDuplicates++;
									continue;
								}
							}

						    if (c != _customPrompt[j - echoEolDuplicates])
							{
								echoIndex = -1;
								break;
							}
						}

						if (echoIndex >= 0)
						{
							// An occurrence is accepted at once unless echo is on in a non-DOS
							// shell. In that case an occurrence followed by '$', as in an echoed
							// command, or ending exactly at the end of the buffer is skipped and
							// the search goes on.
							if (!_echoEnabled ||
									_isCmdShell ||
									echoEolDuplicates != 0 ||
									(echoIndex + _customPrompt.Length < _stringBuilder.Length &&
									_stringBuilder[echoIndex + _customPrompt.Length] != '$'))
							{
								break;
							}

							echoIndex = -1; // echoed command, not the prompt
						}
					}

					if (echoIndex >= 0)
					{
						if (_isCmdShell)
						{
							// The DOS-like prompt has no exit code after it; its length includes
							// the skipped line breaks.
							_nextPromptPos = echoIndex;
							_promptLength = _customPrompt.Length + echoEolDuplicates;
						    _promptFound = true;

						    return true;
						}

						// For buffer "hi\nqz-0001A2B3-:2\n" the marker starts at 3, '2' is
						// collected up to the line feed at 17, _promptLength becomes 18 - 3 = 15
						// and _lastExitCode becomes 2. If no line feed has arrived yet, nothing is
						// recorded.
						var exitCodeLiteral = new StringBuilder();

						for (var i = echoIndex + _customPrompt.Length; i < _stringBuilder.Length; i++)
						{
							var chr = _stringBuilder[i];

							if (chr != '\n')
							{
								exitCodeLiteral.Append(chr);
							}
							else // we've detected entire <PROMPT><EXIT_CODE><EOL> string
							{
								_nextPromptPos = echoIndex;
								_promptLength = (i + 1) - echoIndex;
							    _promptFound = true;

								if (exitCodeLiteral.Length > 0)
								{
									_lastExitCode = ParseInt(exitCodeLiteral.ToString());
								}

								return true;
							}
						}
					}
                }

                // Known shells rely on the marker alone unless terminators were given.
                if (terminator == null)
                {
                    _nextPromptPos = PromptNotFound;
                    return false;
                }
            }

            // Rebuilt when new data has cleared it or when the buffer has shrunk below the cached
            // tail; 3000 buffered characters give the last 1024.
            if (_buffer == null || _buffer.Length > _stringBuilder.Length)
            {
              int bufferLength = _stringBuilder.Length;
              _buffer = _stringBuilder.ToString(Math.Max(bufferLength - _outputBufferHistory, 0),
                Math.Min(bufferLength, _outputBufferHistory));
            }

            // A regex prompt is searched only in unspecified mode; known shells use the marker
            // above.
            if (_mode == ShellMode.Unspecified && _promptRegex != null) // prompt is specified
            {
                var lastMatch = LastHeadMatch(_promptRegex, _buffer);

                if (lastMatch != null)
                {
                    // Tail offsets become buffer positions by counting from the end, since the
                    // tail is taken from the end of the buffer.
                    _promptLength = GetNearestPossibleTailLength(_buffer, lastMatch.Index);
                    _nextPromptPos = _stringBuilder.Length - _promptLength;
                    _lastMatchedPrompt = _stringBuilder.ToString(_nextPromptPos, _promptLength);
                    _promptFound = true;

                    return true;
                }
            }

            // Line breaks are removed before terminators are tested, so a terminator split over
            // two lines still matches.
            _buffer = _buffer.Replace("\r", "");
            _buffer = _buffer.Replace("\n", "");

            if (terminator != null && terminator.Match(_buffer))
            {
                // A terminator ends the response at the end of the buffer with nothing to remove;
                // _promptFound false tells the readers this is not a prompt.
                _nextPromptPos = _stringBuilder.Length;
                _promptLength = 0;
                _promptFound = false;

                return true;
            }

            _nextPromptPos = PromptNotFound;

            return false;
        }

        /// <summary>
        /// Finds the last non-empty match in a string.
        /// </summary>
        /// <returns>the last match in a string</returns>
        private Match LastHeadMatch(Regex regex, string input)
        {
            // Restarts the search one character after each match start and keeps the last
            // non-empty match; an empty match stops the scan. Returns null for empty input or when
            // nothing matches.
            var cnt = input.Length;

            if (cnt == 0)
            {
                return null;
            }

            Match foundPos = null;

            var nextMatch = regex.Match(input);

            while (nextMatch.Success && nextMatch.Length > 0)
            {
                foundPos = nextMatch;
                nextMatch = regex.Match(input, nextMatch.Index + 1);
            }

            return foundPos;
        }

        /// <summary>
        /// Gets the length of the prompt tail, extending it to an earlier copy of the prompt
        /// when the prompt was redrawn after a carriage return.
        /// </summary>
        private int GetNearestPossibleTailLength(string text, int index)
        {
            // For "x\n> \r> " the match is at 5 with size 2, preceded by '\r'. An earlier "> "
            // sits at 2 and only empty text lies between it and the '\r', so 7 - 2 = 5 is returned
            // and the prompt covers both copies.
            var size = text.Length - index;

            if (index > size && text[index - 1] == '\r')
            {
                var str = text.Substring(index);
                var indx = text.LastIndexOf(str, index - 1);

                if (indx >= 0)
                {
                    var newindx = indx + size;

                    if (text.Substring(newindx, index - 1 - newindx).Trim().Length == 0)
                    {
                        return text.Length - indx;
                    }
                }
            }

            return size;
        }

        private int ReadChannelChar(bool checkPrompt)
        {
            // A terminator position at the front is not an end; it is forgotten and reading goes
            // on.
            if (_nextPromptPos == 0)
            {
                if (_promptFound)
                {
                    return CharEnd; // the prompt was reached
                }

                _nextPromptPos = PromptUnknown;
            }

            // With checkPrompt set, a buffer that begins with the marker, or a part of it, is not
            // consumed: CharPending makes the caller wait, so the marker is not returned as
            // output. For example, with "qz-0" buffered, more data is awaited.
            if (checkPrompt && _customPrompt != null)
            {
                // when the buffer starts with (a part of) the custom prompt, wait for more data
                var isPromptStart = true;

                for (var i = 0; i < _stringBuilder.Length; i++)
                {
                    if (i >= _customPrompt.Length)
                    {
                        return CharPending;
                    }

                    if (_stringBuilder[i] != _customPrompt[i])
                    {
                        isPromptStart = false;
                        break;
                    }
                }

                if (isPromptStart)
                {
                    return CharPending;
                }
            }

            // The caller reaches this only with a non-empty buffer.
            var skip = _stringBuilder[0];
            _stringBuilder.Remove(0, 1);

            if (_nextPromptPos > 0)
            {
                _nextPromptPos--;
            }

            return skip;
        }

        private string ReadChannelString(int length)
        {
            // A read must never cut a real prompt; a terminator position inside the range is
            // simply forgotten.
            if (_nextPromptPos >= 0 && _nextPromptPos < length)
            {
                if (_promptFound)
                {
                    throw new TerminalException(TerminalExceptionStatus.ProcessingError, "Unable to process response.");
                }

                _nextPromptPos = PromptUnknown;
            }

            var response = _stringBuilder.ToString(0, length);
            _stringBuilder.Remove(0, length);

            // For example a position of 10 and a length of 4 leave the prompt at 6.
            if (_nextPromptPos > 0)
            {
                _nextPromptPos -= length;
            }

            return response;
        }

        private void RemovePrompt()
        {
            // Only valid right after a read that stopped at the prompt.
            if (_nextPromptPos != 0)
            {
                throw new TerminalException(TerminalExceptionStatus.ProcessingError, "Unable to process response.");
            }

            _stringBuilder.Remove(0, _promptLength);
            _nextPromptPos = PromptUnknown;
        }

        /// <summary>
        /// Returns subsequent character of the response. Useful for reading responses character by character.
        /// </summary>
        /// <returns>single character from response, <see cref="EndOfResponse"/> if end of response is reached</returns>
        public char ReadChar()
        {
            BeginAsyncOperation();

            try
            {
                _outputTimestamp = Environment.TickCount;
                _channel.Log(LogLevel.Verbose, "Reading response character (timeout: {0} ms).", _timeout);

                while (true)
                {
                    // A held character other than '\r' is returned before anything new is read.
                    if (_lookaheadChar != EndOfResponse && _lookaheadChar != '\r')
                    {
                        var skipResult = _lookaheadChar;
                        _lookaheadChar = EndOfResponse;

                        return skipResult;
                    }

                    // read the channel
                    var chanAvail = MonitorWriteResult(true);

                    if (chanAvail < 0 && _stringBuilder.Length == 0)
                    {
                        // fatal error, return end of response
                        return EndOfResponse;
                    }
                    if (chanAvail > 0)
                    {
                        _outputTimestamp = Environment.TickCount;
                    }

                    MatchOutputToPrompt(null);

                    if (_stringBuilder.Length > 0) // any new response data
                    {
                        int skip;

                        if (_mode != ShellMode.Unspecified)
                        {
                            // The marker check starts only after 500 ms without new output, so
                            // fast output streams through unchecked.
                            skip = ReadChannelChar(Environment.TickCount - _outputTimestamp > _expectedPromptNormalRead);

                            if (skip == CharPending)
                            {
                                Thread.Sleep(1); // waiting for prompt
                                continue;
                            }
                        }
                        else
                        {
                            skip = ReadChannelChar(false);

                            if (skip == 10 && _stringBuilder.Length < 32 && _nextPromptPos < 0)
                            {
                                Thread.Sleep(ExpectedPromptTimeoutValue);
                            }
                        }

                        // A carriage return is held back. For "\r\n" only '\n' is returned; for
                        // "\rX", '\r' is returned and 'X' is held for the next call; for a '\r' at
                        // the end of the response, '\n' is returned.
                        if (skip == 13)
                        {
                            _lookaheadChar = '\r';
                            continue; // wait for next character
                        }
                        if (_lookaheadChar == '\r')
                        {
                            if (skip == CharEnd)
                            {
                                // end of response reached, but \r hasn't been returned yet
                                _lookaheadChar = EndOfResponse;
                                skip = 10;
                            }
                            else if (skip == 10)
                            {
                                // \r\n - we shouldn't return \r the 2nd time
                                _lookaheadChar = EndOfResponse;
                            }
                            else
                            {
                                // \r???? - we should return \r first
                                _lookaheadChar = (char)skip;
                                skip = 13;
                            }
                        }

                        // CharEnd cast to char is EndOfResponse.
                        return (char)skip;
                    }

                    // The timeout applies only when nothing arrived in this round and the limit is
                    // positive.
                    if (chanAvail == 0 && _timeout > 0 && Environment.TickCount - _outputTimestamp > _timeout)
                    {
                        _channel.Log(LogLevel.Debug, "Response reading timed out after {0} ms.", _timeout);
                        throw new TerminalException(TerminalExceptionStatus.Timeout, "Response reading timed out.");
                    }

                    // Yields the thread before polling again.
                    Thread.Sleep(0);
                }
            }
            finally
            {
                EndAsyncOperation();
            }
        }

        /// <summary>
        /// The overloads differ only in defaults: without synchronize, the read is unguarded, and
        /// stripping is on and prompt search on unless given otherwise.
        /// </summary>
        private string IndirectReadResponse(bool terminatorRequired, params string[] terminal)
        {
            var response = PerformRead(terminatorRequired, false, true, false, terminal);
            return HandleResponse(response, terminatorRequired);
        }

        private string IndirectReadResponse(bool terminatorRequired, bool synchronize, params string[] terminal)
        {
            var response = PerformRead(terminatorRequired, synchronize, true, false, terminal);
            return HandleResponse(response, terminatorRequired);
        }

        private string IndirectReadResponse(bool terminatorRequired, bool synchronize, bool strip, bool raw, params string[] terminal)
        {
            var response = PerformRead(terminatorRequired, synchronize, strip, raw, terminal);
            return HandleResponse(response, terminatorRequired);
        }

        /// <summary>
        /// Reads a response from the shell.
        /// </summary>
        /// <param name="terminatorRequired">If <b>true</b>, a single line is read.</param>
        /// <param name="synchronize">If <b>true</b>, the operation is guarded against concurrent operations.</param>
        /// <param name="strip">Whether escape sequences should be removed.</param>
        /// <param name="raw">If <b>true</b>, prompt and terminators are not searched for.</param>
        /// <param name="terminal">Optional termination sequences.</param>
        private string PerformRead(bool terminatorRequired, bool synchronize, bool strip, bool raw, params string[] terminal)
        {
            // Unspecified mode needs a Prompt or terminators, except for raw reads, which never
            // search for them.
            if (_mode == ShellMode.Unspecified && _prompt == null && (terminal == null || terminal.Length == 0) && !raw)
            {
                throw new InvalidOperationException("Cannot perform operation, please specify the Prompt property first.");
            }

			if (synchronize)
			{
				BeginAsyncOperation();
			}

		    try
            {
                // There is nothing to read while the prompt is at the front; callers get null
                // until a command is sent.
                if (_nextPromptPos == 0)
                {
                    return null;
                }

                var terminations = TerminalPrototyping.Compose(_commonOptions, terminal);
                _outputTimestamp = Environment.TickCount;
                _channel.Log(LogLevel.Verbose, "Reading response (timeout: {0} ms).", _timeout);

                // In line mode, the scan progress through the buffer is kept across loop rounds,
                // so text already checked for '\n' is not scanned again.
                var position = 0;

                while (true)
                {
                    // read the channel first
                    var chanAvail = MonitorWriteResult(strip);

                    if (chanAvail < 0 && _stringBuilder.Length == 0)
                    {
                        return null; // fatal error, return null response
                    }

                    var isOutputMatched = !raw && MatchOutputToPrompt(terminations);

                    if (isOutputMatched)
                    {
                        // A premature match is discarded if more data arrives while waiting, and
                        // the search runs again.
                        var fluidTimeout = _promptFound ? _lookbackPromptTimeout : _lookforwardPromptTimeout;

                        if (_channel.WaitForStreamAvailable(fluidTimeout * 1000) > 0)
                        {
                            // more data is coming, the match was premature
                            _nextPromptPos = PromptUnknown;
                            continue;
                        }
                    }

                    if (!terminatorRequired)
                    {
                        if (isOutputMatched)
                        {
                            return ReadChannelString(_nextPromptPos);
                        }
                    }
                    else
                    {
                        // If the match lies before text already scanned, the text before it is
                        // returned, or null when it is at the front.
                        if (isOutputMatched && _nextPromptPos < position)
                        {
                            if (_nextPromptPos == 0)
                            {
                                return null;
                            }

                            return ReadChannelString(_nextPromptPos);
                        }

                        while (position < _stringBuilder.Length)
                        {
                            if (position == _nextPromptPos)
                            {
                                if (position == 0)
                                {
                                    return null;
                                }

                                return ReadChannelString(position);
                            }

                            // For buffer "one\ntwo" this returns "one\n"; HandleResponse removes
                            // the line feed.
                            if (_stringBuilder[position] == '\n')
                            {
                                return ReadChannelString(position + 1);
                            }

                            position++;
                        }

                        // Text after the last line feed is returned once a real prompt is known to
                        // follow it directly.
                        if (isOutputMatched && _promptFound && _nextPromptPos == _stringBuilder.Length)
                        {
                            return ReadChannelString(_nextPromptPos);
                        }
                    }

                    // After the connection is lost, whatever remains is returned as the response.
                    if (chanAvail < 0) // connection lost, return the rest
                    {
                        return ReadChannelString(_stringBuilder.Length);
                    }
                    
                    if (chanAvail == 0)
                    {
                        // Only rounds without new data count toward the timeout.
                        if (_timeout > 0 && Environment.TickCount - _outputTimestamp > _timeout)
                        {
                            _channel.Log(LogLevel.Debug, "Response reading timed out after {0} ms.", _timeout);
                            throw new TerminalException(TerminalExceptionStatus.Timeout, "Response reading timed out.");
                        }

                        Thread.Sleep(0);
                    }
                }
            }
            finally
            {
                if (synchronize)
                {
                    EndAsyncOperation();
                }
            }
        }

		/// <summary>
        /// Gets the prompt that was matched last.
        /// </summary>
        public string LastMatchedPrompt
        {
            // Set only when the Prompt regex matches in unspecified mode; marker matches leave it
            // unchanged.
            get { return _lastMatchedPrompt; }
        }

        /// <summary>
        /// Returns the response up to the shell prompt or one of the specified terminators.
        /// </summary>
        /// <param name="questionPrompt">Optional terminators to match the end of the response.</param>
        /// <returns>The response, or <b>null</b> if no response is available.</returns>
        /// <exception cref="TerminalException">unable to read response</exception>
        /// <exception cref="TerminalException">Read timed out - receive timeout was reached</exception>
        public string ReadAll(params string[] questionPrompt)
        {
            // Uses the guarded read, so it throws if another operation is pending.
            return IndirectReadResponse(false, true, questionPrompt);
		}

        /// <summary>
        /// Returns the next line of the response.
        /// </summary>
        /// <param name="questionPrompt">Optional terminators to match the end of the response.</param>
        /// <returns>A next line in a response, or <b>null</b> if no line is available.</returns>
        /// <exception cref="TerminalException">unable to read response</exception> 
        /// <exception cref="TerminalException">Read timed out - receive timeout was reached</exception>
        public string ReadLine(params string[] questionPrompt)
        {
            return IndirectReadResponse(true, true, questionPrompt);
        }

		/// <summary>
		/// Returns the response up to the shell prompt.
		/// </summary>
		public string ReadAll()
        {
            return IndirectReadResponse(false, true, null);
        }

		/// <summary>
		/// Returns the next line of the response.
		/// </summary>
		public string ReadLine()
        {
			return IndirectReadResponse(true, true, null);
        }

        /// <summary>
        /// Sends a BREAK signal.
        /// </summary>
        public void SendBreak(int breakLength)
        {
            // The break length is passed straight to the channel.
            _channel.Break(breakLength);
        }

        /// <summary>
        /// Normalizes line endings of a read response.
        /// </summary>
        /// <param name="response">The response.</param>
        /// <param name="terminatorRequired">If <c>true</c>, the trailing line feed is removed.</param>
        private string HandleResponse(string response, bool terminatorRequired)
        {
            // In line mode "a\r\n" becomes "a"; otherwise "a\r\nb\r" becomes "a\nb".
            if (response == null)
            {
                return null;
            }

            response = response.Replace("\r\n", "\n");

            if (terminatorRequired)
            {
                if (response[response.Length - 1] == '\n')
                {
                    response = response.Substring(0, response.Length - 1);
                }
            }
            else
            {
                response = response.TrimEnd('\r');
            }

            return response;
        }
    }
}
