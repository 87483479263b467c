using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Rebex.TerminalEmulation.Interop;

namespace Rebex.TerminalEmulation
{
	/// <summary>
	/// Represents terminal device.
	/// </summary>
	public class VirtualTerminal : ITerminal, IDisposable, ITerminalHost, ITerminalNotifier
	{
		private const int MAXIMUM_SCREEN_DIMENSION = 1024;

		#region fields

		private readonly object syncObj; // Synchronization object.

		private bool disposed; // Value indicating whether the object is disposed.
		private readonly TerminalSocket socket;
		private readonly TerminalEmulator emulator;
		private readonly Scripting scripting;
		private readonly FileTransfers transfers;
		private readonly TerminalScreen screen;
		private readonly StringBuilder buffer;
		private string lastResult;
		private TerminalOptions options;
		private TextWriter recorder;

		private ILogWriterProvider logWriterProvider;

		#endregion

		#region events

		/// <summary>
		/// Occurs when the remote side requests a change of the screen size.
		/// </summary>
		public event EventHandler<RemoteResizeEventArgs> RemoteResize;

		/// <summary>
		/// Occurs when the remote side requests an action.
		/// </summary>
		public event EventHandler<ActionRequestEventArgs> ActionRequested;

		/// <summary>
		/// Occurs when data is received from the server.
		/// </summary>
		public event EventHandler<DataReceivedEventArgs> DataReceived
		{
			// The subscription goes straight to the scripting object, so handlers are raised
			// wherever Scripting receives data.
			add { this.scripting.DataReceived += value; }
			remove { this.scripting.DataReceived -= value; }
		}

		/// <summary>
		/// Occurs when the terminal is disconnected.
		/// </summary>
		public event EventHandler Disconnected;

		void ITerminalNotifier.RequestAction(ActionRequestEventArgs e)
		{
			// A resize request raises RemoteResize with Number as columns and Number2 as rows.
			// ActionRequested is then raised for every action, resize included.
			if (e.Action == RequestedAction.ResizeScreen)
			{
				// Each handler is copied to a local first, so a handler removed on another thread
				// between the null check and the call cannot cause a NullReferenceException.
				var remoteResize = this.RemoteResize;
				if (remoteResize != null)
					remoteResize(this, new RemoteResizeEventArgs(e.Number, e.Number2));
			}

			var actionRequested = this.ActionRequested;
			if (actionRequested != null)
				actionRequested(this, e);
		}

		void ITerminalNotifier.NotifyBell()
		{
		}

		void ITerminalNotifier.NotifyShellStreamOpen()
		{
		}

		void ITerminalNotifier.NotifyStreamClose()
		{
		}

		void ITerminalNotifier.AdjustCursor(ref int start, ref int size, bool visible, out CursorStyle style)
		{
			if (size == 3)
			{
				size = 11;
				start = 0;
			}
			else
			{
				size = 10;
				start = 0;
			}

			style = CursorStyle.Block;
		}

		internal void OnDisconnected(EventArgs e)
		{
			var disconnected = this.Disconnected;
			if (disconnected != null)
				disconnected(this, e);
		}

		void ITerminalHost.NotifyDisconnected()
		{
			this.OnDisconnected(EventArgs.Empty);
		}

		void ITerminalHost.NotifyError(Exception error)
		{
			throw error;
		}

		/// <summary>
		/// Called by Scripting when the channel has ended: the socket is closed and Disconnected
		/// is raised once.
		/// </summary>
		void TerminalCore.CloseInternal()
		{
			lock (this.syncObj)
			{
				if (!this.socket.IsOpen)
					return;
				this.socket.Close(false);
			}
			((ITerminalHost)this).NotifyDisconnected();
		}

		ILogWriterProvider TerminalCore.Dispatcher
		{
			get { return this.logWriterProvider; }
		}

		void TerminalCore.DispatchLog(LogLevel level, string area, string format, params object[] args)
		{
			((ITerminalHost)this).Log(level, area, format, args);
		}

		void TerminalCore.LogMessage(Exception error)
		{
			((ITerminalHost)this).Log(LogLevel.Error, "Terminal", "{0}", error);
		}

		#endregion

		#region constructors

		/// <summary>
		/// Initializes a new instance of the VirtualTerminal class with default options and specified dimensions of terminal screen.
		/// </summary>
		/// <param name="columns">Terminal screen width in characters.</param>
		/// <param name="rows">Terminal screen height in characters.</param>
		public VirtualTerminal(int columns, int rows)
			: this(columns, rows, 0)
		{
		}

		/// <summary>
		/// A Match that is always successful. TryMatch returns it for a plain string search, which
		/// has no real Match of its own.
		/// </summary>
		private readonly Match s_ok_match = new Regex("1").Match("1");

		/// <summary>
		/// Initializes a new instance of the VirtualTerminal class with specified dimensions of terminal screen and size of buffer retaining that screen history.
		/// </summary>
		/// <param name="columns">Terminal screen width in characters.</param>
		/// <param name="rows">Terminal screen height in characters.</param>
		/// <param name="historyMaxLength">Maximum 'history data' buffer length.</param>
		public VirtualTerminal(int columns, int rows, int historyMaxLength)
		{
			try
			{
				LicenseGuard.Verify(LicenseKey.Get());
			}
			catch (LicenseGuardException ex)
			{
				throw new TerminalException(ex.Message);
			}

			VirtualTerminal.AssertValidScreenSize(columns, rows);

			if (historyMaxLength < 0)
				throw ArgumentErrors.OutOfRange("historyMaxLength", historyMaxLength, "Argument is out of range of valid values.");
			// The history length is silently capped at 1000 rather than rejected. Only negative
			// values throw.
			if (historyMaxLength > 1000)
				historyMaxLength = 1000;

			this.syncObj = new object();

			this.emulator = new TerminalEmulator(new EmulatorState(), null, this, columns, rows, null)
			{
				HistoryMaxLength = historyMaxLength,
			};

			this.socket = new TerminalSocket();
			this.scripting = new Scripting(this.socket, this, this.emulator);
			this.transfers = new FileTransfers(this, this.socket, this.socket, this.socket, this.socket);
			this.buffer = new StringBuilder();
			this.screen = new TerminalScreen(this.emulator, this.emulator);
			this.Options = new TerminalOptions();
		}

		/// <summary>
		/// Both dimensions must lie in 1..1023. The upper bound is exclusive, so 1024 itself is
		/// rejected.
		/// </summary>
		internal static void AssertValidScreenSize(int columns, int rows)
		{
			if (columns <= 0 || columns >= MAXIMUM_SCREEN_DIMENSION)
				throw ArgumentErrors.OutOfRange("columns", columns, "Argument is out of range of valid values.");
			if (rows <= 0 || rows >= MAXIMUM_SCREEN_DIMENSION)
				throw ArgumentErrors.OutOfRange("rows", rows, "Argument is out of range of valid values.");
		}

		#endregion

		#region control internals

		internal TerminalEmulator Emulator
		{
			get { return this.emulator; }
		}

		internal void AssertNotDisposed()
		{
			if (this.disposed)
				throw new ObjectDisposedException("VirtualTerminal");
		}

		#endregion

		/// <summary>
		/// Gets whether this instance of <see cref="VirtualTerminal"/> is disposed.
		/// </summary>
		public bool IsDisposed
		{
			get { return this.disposed; }
		}

		/// <summary>
		/// Disposes the <see cref="VirtualTerminal"/>.
		/// </summary>
		public void Dispose()
		{
			// Dispose can be called many times; only the first call closes anything. The socket is
			// closed without waiting for the remote side to confirm.
			if (!this.disposed)
			{
				this.disposed = true;

				// Dispose core.
				this.emulator.Dispose();
				this.socket.Close(false);
			}

			// This is called on every Dispose, so finalization is suppressed even on repeated
			// calls.
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Gets the length of history buffer.
		/// </summary>
		[Description("History buffer length (0..HistoryMaxLength).")]
		public int HistoryLength
		{
			get
			{
				return this.emulator.HistoryBufferLength;
			}
		}

		/// <summary>
		/// Gets the <see cref="TerminalScreen"/> object representing the screen of the terminal emulator.
		/// </summary>
		public TerminalScreen Screen
		{
			get { return this.screen; }
		}

		/// <summary>
		/// Gets the <see cref="Scripting"/> object exposed by this terminal.
		/// </summary>
		public Scripting Scripting
		{
			get { return this.scripting; }
		}

		/// <summary>
		/// Gets a value that allows for transferring files to and from the terminal.
		/// </summary>
		public FileTransfers Transfers
		{
			get { return this.transfers; }
		}

		/// <summary>
		/// Gets or sets VirtualTerminal colors.
		/// </summary>
		public TerminalPalette Palette
		{
			get
			{
				return this.emulator.Palette;
			}
			set
			{
				// A null palette is rejected before the disposed check, so the argument error wins
				// on a disposed instance.
				if (value == null) throw new ArgumentNullException("value");

				AssertNotDisposed();

				this.emulator.Palette = value;
			}
		}

		/// <summary>
		/// Gets or sets the options of <see cref="VirtualTerminal"/> instance.
		/// </summary>
		public TerminalOptions Options
		{
			get
			{
				return this.options;
			}

			set
			{
				if (value == null)
					throw new ArgumentNullException("value");

				this.AssertNotDisposed();

				// Assigning the same instance again is a no-op. Any other value is cloned first,
				// so later changes to the caller's object do not reach the terminal unless it is
				// assigned again.
				if (ReferenceEquals(value, this.options))
					return;

				// make a copy of 'options' object and assign it to terminal
				this.options = value.Clone();

				// Every component receives the same cloned options object, so they all see one
				// consistent set.
				this.scripting.SetOptions(this.options);
				this.socket.ApplyOptions(this.options);
				this.emulator.ApplyOptions(this.options);
				this.screen.ntbyd(this.options);
			}
		}

		/// <summary>
		///	Gets or sets the <see cref="TextWriter"/>. This file will recieve the raw stream of terminal.
		/// </summary>
		public TextWriter Recorder
		{
			get { return this.recorder; }
			set { this.recorder = value; this.scripting.SetTextWriter(value); }
		}

		/// <summary>
		/// The adapter is sized to the currently requested screen dimensions before it is attached,
		/// so the emulator never works with an adapter of a different size.
		/// </summary>
		void ITerminalHost.AttachScreen(Rebex.TerminalEmulation.Interop.IScreen aAdapter)
		{
			aAdapter.Resize(this.emulator.RequestedScreenWidth, this.emulator.RequestedScreenHeight);
			this.emulator.Adapter = aAdapter;
		}

		#region process methods

		/// <summary>
		/// Gets the data recieved from server during last Expect() or Process() call.
		/// </summary>
		/// <remarks>
		/// If no data was recieved during last Expect() or Process() call returned value is empty string.
		/// </remarks>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		[Obsolete("ReceivedData has been deprecated. Please use Scripting.ReceivedData instead.", false)]
		public string ReceivedData
		{
			get { return this.lastResult; }
		}

		/// <summary>
		/// Sets the screen (buffered display) size to specified number of columns (characters) and rows (lines).
		/// </summary>
		/// <param name="columns">The width of the display in characters (1..).</param>
		/// <param name="rows">The height of the display in lines (1..).</param>
		public void SetScreenSize(int columns, int rows)
		{
			AssertValidScreenSize(columns, rows);
			this.AssertNotDisposed();
			this.emulator.SetScreenSize(columns, rows);
			// The screen has already been resized locally before the remote side is told. A failed
			// notify therefore leaves the local size changed.
			try
			{
				this.socket.NotifyResize(this.emulator.RequestedScreenWidth, this.emulator.RequestedScreenHeight);
			}
			catch (Exception e)
			{
				// This might fail when the channel is no longer open,
				// that can happen due to disposal race in MT environment.
				// Swallow this kind of error.

				if (!e.Message.Contains("closed")
					&& !e.Message.Contains("aborted"))
				{
					throw;
				}
			}
		}

		#endregion

		#region ITerminal Members

		ILogWriterProvider ITerminalHost.LogWriterProvider
		{
			get { return this.logWriterProvider; }
		}

		void ITerminalHost.Log(LogLevel aLevel, string aCategory, string aMessage, byte[] aData, int aOffset, int aCount)
		{
			var logWriterProvider = this.logWriterProvider;
			if (logWriterProvider != null)
			{
				var logWriter = logWriterProvider.LogWriter;
				// Messages below the writer's level are dropped before any work is done.
				if (logWriter != null && logWriter.Level <= aLevel)
				{
					logWriter.Write(aLevel, this.GetType(), 0, aCategory, aMessage, aData, aOffset, aCount);
				}
			}
		}

		void ITerminalHost.Log(LogLevel aLevel, string aCategory, string aFormat, params object[] aArgs)
		{
			var logWriterProvider = this.logWriterProvider;
			if (logWriterProvider != null)
			{
				var logWriter = logWriterProvider.LogWriter;
				if (logWriter != null && logWriter.Level <= aLevel)
				{
					string message = null;

					// The text is formatted only when arguments are given. Otherwise aFormat is
					// written as it stands, so braces in a plain message are not treated as
					// placeholders.
					if (aArgs != null && aArgs.Length > 0)
						message = string.Format(CultureInfo.InvariantCulture, aFormat, aArgs);
					else
						message = aFormat;

					logWriter.Write(aLevel, this.GetType(), 0, aCategory, message);
				}
			}
		}

		/// <summary>
		/// Binds this terminal to a shell channel using specified factory.
		/// </summary>
		[ConditionalSecuritySafeCritical]
		public void Bind(IShellChannelFactory factory)
		{
			if (factory == null)
				throw new ArgumentNullException("factory");

			this.AssertNotDisposed();

			if (this.socket.IsOpen)
				throw new TerminalException(TerminalExceptionStatus.OperationFailure, "The terminal is already bound to a channel.");

			this.BindCore(factory);
		}

		private void BindCore(IShellChannelFactory factory)
		{
			// BindCore checks again under the lock because Bind, BeginBind and BindAsync check
			// IsOpen without the lock. Two concurrent binds could both pass that first check.
			lock (this.syncObj)
			{
				this.AssertNotDisposed();

				if (this.socket.IsOpen)
					throw new TerminalException(TerminalExceptionStatus.OperationFailure, "The terminal is already bound to a channel.");

				var shell = factory.CreateShellChannel(this.options, this.emulator.RequestedScreenWidth, this.emulator.RequestedScreenHeight);
				this.socket.Open(shell);

				// The factory is used as the log source only if it implements ILogWriterProvider.
				// Otherwise logging is turned off for this binding.
				this.logWriterProvider = factory as ILogWriterProvider;
			}
		}

		/// <summary>
		/// Unbinds this terminal from an underlying shell channel.
		/// </summary>
		public void Unbind()
		{
			lock (this.syncObj)
			{
				this.AssertNotDisposed();
				if (this.socket.IsOpen)
					this.socket.Close(this.options.WaitForCloseConfirmation);

				// Logging is cleared even when the socket was already closed, so no writer from an
				// old factory stays attached.
				this.logWriterProvider = null;
			}
		}

		/// <summary>
		/// Searches the terminal screen for a specified string and waits maximally specified number of miliseconds for it. 
		/// </summary>
		/// <param name="response">Look for specified string and stop after confromation received.</param>
		/// <param name="maximumWaitTime">Maximal time to wait.</param>
		/// <returns>
		/// If the string was found on the screen in maximal wait time Expect returns true.
		/// Otherwise, after maximal wait time has elapsed, method Expect returns false.
		/// </returns>
		/// <exception cref="ArgumentNullException">Wait string is null reference.</exception>
		/// <exception cref="ArgumentException">Wait string have zero lenght.</exception>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		[Obsolete("Expect method has been deprecated. Please use Scripting.WaitFor with ScriptEvents.FromString instead.", false)]
		public bool Expect(string response, int maximumWaitTime)
		{
			if (response == null)
				throw new ArgumentNullException("response", "String cannot be null.");
			if (response.Length == 0)
				throw new ArgumentException("String cannot have zero length.", "response");

			return this.Expect(response, null, maximumWaitTime).Success;
		}

		/// <summary>
		/// Searches the terminal screen for a declared pattern and waits maximally specified number of miliseconds for it.
		/// </summary>
		/// <param name="pattern">Look for anything that matches specified pattern.</param>
		/// <param name="maximumWaitTime">Maximal time to wait.</param>
		/// <returns>
		/// If regular expression matched in maximal wait time the return value is true.
		/// Otherwise, after maximal wait time has elapsed, method Expect returns false.
		/// </returns>
		/// <exception cref="ArgumentNullException">Wait pattern is null reference.</exception>
		[Obsolete("Expect method has been deprecated. Please use Scripting.WaitFor with ScriptEvents.FromRegex instead.", false)]
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public Match Expect(Regex pattern, int maximumWaitTime)
		{
			if (pattern == null)
				throw new ArgumentNullException("pattern");

			return this.Expect(null, pattern, maximumWaitTime);
		}

		private Match Expect(string look4, Regex pattern, int maximumWaitTime)
		{
			this.AssertNotDisposed();

			// Each Expect starts a new result. lastResult then collects only the text seen during
			// this call, together with any tail that an earlier match pushed back into buffer.
			lastResult = string.Empty;
			// Search for string already in buffer
			var match = TryMatch(look4, pattern, false);
			if (match.Success)
				return match;

			// We have no data stream, no wait time...
			if (!this.socket.IsOpen)
				return Match.Empty;
			// If negative, no wait time
			if (maximumWaitTime < 0)
				maximumWaitTime = 0;

			// Environment.TickCount wraps around, but int subtraction in an unchecked context
			// still gives the right remaining time across the wrap. For example, with endTime 100
			// and TickCount int.MaxValue - 50, the remaining time is 151.
			var endTime = (Environment.TickCount + maximumWaitTime);
			while (true)
			{
				// This can become zero or negative once the deadline has passed. The poll then
				// gets no time or a negative value, and a zero or negative result ends the loop.
				var timeRemaining = endTime - Environment.TickCount;
				int waitResult = this.scripting.WaitForData(timeRemaining);
				// A negative poll result and a zero poll result both end the wait with no match. A
				// caller can tell a disconnect apart only through the Disconnected event or the
				// socket state.
				if (waitResult < 0)
					return Match.Empty;
				if (waitResult == 0)
					return Match.Empty;
				//get data in buffer...and copy it to queue
				this.scripting.ProcessNextDataPouch(0, buffer);

				match = TryMatch(look4, pattern, true);
				if (match.Success)
					break;
			}
			return match;
		}

		/// <summary>
		/// Moves any pending text from buffer into lastResult, then looks for the target in
		/// lastResult. When a match is found, text after it goes back into buffer, so the next
		/// Expect or Process sees it first and lastResult ends exactly at the match. For example,
		/// with lastResult "abcPROMPTxyz" and look4 "PROMPT", resLen is 9, "xyz" goes back to
		/// buffer and lastResult becomes "abcPROMPT".
		/// </summary>
		private Match TryMatch(string look4, Regex pattern, bool queueHaveNewData)
		{
			var convertedSave = buffer.Length;
			if (convertedSave > 0)
			{
				lastResult += buffer.ToString();
				buffer.Length = 0;
			}
			else if (queueHaveNewData)
			{
				return Match.Empty;
			}

			if (look4 != null)
			{
				int res = lastResult.IndexOf(look4);
				if (res >= 0)
				{
					var resLen = res + look4.Length;
					// When the match ends exactly at the end of lastResult there is no tail to
					// push back.
					if (resLen < lastResult.Length)
					{
						buffer.Append(lastResult.Substring(resLen));
						lastResult = lastResult.Remove(resLen, lastResult.Length - resLen);
					}

					// A plain string search gives no Regex match, so a shared successful Match
					// stands in for it. Only its Success is read by the public string overload.
					return s_ok_match;
				}

				return Match.Empty;
			}
			else
			{
				var match = pattern.Match(lastResult);
				if (match.Success)
				{
					var resLen = match.Index + match.Length;
					if (resLen < lastResult.Length)
					{
						buffer.Append(lastResult.Substring(resLen));
						lastResult = lastResult.Remove(resLen, lastResult.Length - resLen);
					}
				}

				return match;
			}
		}

		/// <summary>
		/// Processes received data.
		/// Doesn't processes commands, those can be processed outside using ReceivedData and Send.
		/// </summary>
		/// <returns>State of <see cref="VirtualTerminal"/> instance.</returns>
		[Obsolete("Process method has been deprecated. Please use Scripting.Process instead.", false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public TerminalState Process()
		{
			return this.Process(0);
		}

		/// <summary>
		/// Waits a maximum timeout and processes data in terminal emulator.
		/// </summary>
		/// <param name="maximumWaitTime">time in ms</param>
		/// <returns>Data result</returns>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Obsolete("Process method has been deprecated. Please use Scripting.Process instead.", false)]
		public TerminalState Process(int maximumWaitTime)
		{
			this.AssertNotDisposed();

			// Same rule as Expect: any tail left in buffer by an earlier match is returned first,
			// with no wait, and reported as DataReceived.
			lastResult = string.Empty;

			if (this.buffer.Length > 0)
			{
				this.lastResult += this.buffer.ToString();
				this.buffer.Length = 0;
				return TerminalState.DataReceived;
			}

			// We have no data stream.
			if (!this.socket.IsOpen)
				return TerminalState.Disconnected;

			int waitResult = this.scripting.WaitForData(maximumWaitTime);

			if (waitResult > 0)
			{
				//get data in buffer
				this.scripting.ProcessNextDataPouch(0, buffer);

				if (this.buffer.Length > 0)
				{
					this.lastResult += this.buffer.ToString();
					this.buffer.Length = 0;
				}

				return TerminalState.DataReceived;
			}

			if (waitResult < 0)
			{
				return TerminalState.Disconnected;
			}

			return TerminalState.NoDataAvailable;
		}

		/// <summary>
		/// Waits a maximum timeout and processes data in terminal emulator.
		/// </summary>
		/// <param name="maximumWaitTime">time in ms</param>
		/// <returns>Data result</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		[Obsolete("Process method has been deprecated. Please use Scripting.Process instead.", false)]
		public TerminalState Process(TimeSpan maximumWaitTime)
		{
			// TimeSpan milliseconds are clamped into int range. Negative values become 0 and
			// anything from one hour upward becomes 3600000. For example, 1.5 s gives 1500 and 2 h
			// gives 3600000.
			var timeoutMs = maximumWaitTime.TotalMilliseconds;

			var roundedTimeoutMs =
				timeoutMs >= 3600000 ? 3600000 :
				timeoutMs <= 0 ? 0 :
				(int)timeoutMs;

			return Process(roundedTimeoutMs);
		}

		/// <summary>
		/// Sends ASCII <see cref="char"/> to the server.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		[Obsolete("SendToServer method has been deprecated. Please use Scripting.Send instead.", false)]
		public void SendToServer(ConsoleKeyInfo key)
		{
			this.AssertNotDisposed();
			this.scripting.Send(key);
		}

		/// <summary>
		/// Sends FunctionKey ASCII <see cref="char">string</see> to the server.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		[Obsolete("SendToServer method has been deprecated. Please use Scripting.Send instead.", false)]
		public void SendToServer(FunctionKey key)
		{
			this.AssertNotDisposed();
			this.scripting.Send(key, default(ConsoleModifiers));
		}

		/// <summary>
		/// Sends extended function keys (Alt, Ctrl, Shift + key) ASCII string to the server.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		[Obsolete("SendToServer method has been deprecated. Please use Scripting.Send instead.", false)]
		public void SendToServer(FunctionKey key, ConsoleModifiers modifiers)
		{
			this.AssertNotDisposed();
			// FunctionKey values are cast straight to ConsoleKey, so the two enums must share
			// numeric values. No character is sent with the key, only the key and its modifier
			// flags.
			var k = (ConsoleKey)key;
			var ctrl = (modifiers & ConsoleModifiers.Control) == ConsoleModifiers.Control;
			var alt = (modifiers & ConsoleModifiers.Alt) == ConsoleModifiers.Alt;
			var shift = (modifiers & ConsoleModifiers.Shift) == ConsoleModifiers.Shift;
			this.scripting.Send(new ConsoleKeyInfo(char.MinValue, k, shift, alt, ctrl));
		}

		/// <summary>
		/// Sends ASCII string to the server.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		[Obsolete("SendToServer method has been deprecated. Please use Scripting.Send instead.", false)]
		public void SendToServer(string text)
		{
			this.AssertNotDisposed();
			this.scripting.Send(text);
		}

		/// <summary>
		/// Sends ASCII string to the server.
		/// </summary>
		/// <param name="data">The data to be sent.</param>
		/// <param name="offset">The start of the segment containing the data to send.</param>
		/// <param name="count">Length of the data segment.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		[Obsolete("SendToServer method has been deprecated. Please use Scripting.Send instead.", false)]
		public void SendToServer(byte[] data, int offset, int count)
		{
			if (data == null)
				throw new ArgumentNullException("data");
			if (offset < 0)
				throw new ArgumentOutOfRangeException("offset");
			if (count < 0)
				throw new ArgumentOutOfRangeException("count");
			// Bounds are checked before the disposed check, so invalid arguments are reported
			// first.
			if (offset + count > data.Length)
				throw new ArgumentException("The sum of offset and count is larger than the buffer length.");

			this.AssertNotDisposed();

			this.scripting.SendData(data, offset, count);
		}

		/// <summary>
		/// Sends break to the server.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		[Obsolete("SendBreak method has been deprecated. Please use Scripting.SendBreak instead.", false)]
		public void SendBreak(int breakLength)
		{
			this.AssertNotDisposed();

			this.scripting.SendBreak(breakLength);
		}

		#endregion

		#region save methods

		/// <summary>
		/// Writes only visible part of terminal screen (not scrolling!) to a stream in specified format.
		/// </summary>
		/// <param name="output">The stream containing text info about visible terminal screen.</param>
		/// <param name="format">Export file format</param>
		/// <param name="options">TerminalCaptureOptions.</param>
		public void Save(Stream output, TerminalCaptureFormat format, TerminalCaptureOptions options)
		{
			if (output == null)
				throw new ArgumentNullException("output");

			this.AssertNotDisposed();

			// Only the visible screen is captured; scrollback history is not included.
			this.emulator.Save(output, format, options, null, CaptureScope.Screen);
		}

		/// <summary>
		/// Writes only screen of terminal to a file with defined path in specified format.
		/// </summary>
		/// <param name="path">File path.</param>
		/// <param name="format">Export file format.</param>
		/// <param name="options">TerminalCaptureOptions.</param>
		public void Save(string path, TerminalCaptureFormat format, TerminalCaptureOptions options)
		{
			if (path == null)
				throw new ArgumentNullException("path");

			this.AssertNotDisposed();

			// The file is disposed even when the capture fails, so it is never left open.
			var output = FileUtil.Create(path);
			try
			{
				this.Save(output, format, options);
			}
			finally
			{
				if (output != null)
					output.Dispose();
			}
		}

		/// <summary>
		/// Writes only visible part of terminal screen (not scrolling!) to a stream in specified format.
		/// </summary>
		/// <param name="output">The stream containing text info about visible terminal screen.</param>
		/// <param name="format">Export file format</param>
		public void Save(Stream output, TerminalCaptureFormat format)
		{
			this.Save(output, format, TerminalCaptureOptions.None);
		}

		/// <summary>
		/// Writes only screen of terminal to a file with defined path in specified format.
		/// </summary>
		/// <param name="path">File path.</param>
		/// <param name="format">Export file format.</param>
		public void Save(string path, TerminalCaptureFormat format)
		{
			this.Save(path, format, TerminalCaptureOptions.None);
		}

		#endregion

		#region async / await programming model

		private static IAsyncResult BeginAsync(bool isTask, VirtualTerminal owner, AsyncMethod method, AsyncCallback callback, object state, params object[] args)
		{
			var result = new AsyncMethodResult(isTask, new AsyncMethodResult.Worker(Dispatch), owner, method, null, callback, state, args);
			result.Start();
			return result;
		}

		/// <summary>
		/// The error is passed back rather than thrown, so the task path can turn it into a task
		/// state.
		/// </summary>
		private static object EndAsyncCore(IAsyncResult asyncResult, VirtualTerminal owner, string methodName, out Exception error, params Enum[] methods)
		{
			var result = AsyncMethodResult.End(asyncResult, owner, methodName, methods);
			error = result.Error;
			return result.Result;
		}

		private static object EndAsync(IAsyncResult asyncResult, VirtualTerminal owner, string methodName, params Enum[] methods)
		{
			Exception error;
			var result = EndAsyncCore(asyncResult, owner, methodName, out error, methods);
			if (error != null)
				throw error;
			return result;
		}

		private static bool ShouldObserveException(object owner, AsyncMethod method)
		{
			return false;
		}

		/// <summary>
		/// Runs on the worker started by BeginAsync. Bind is the only asynchronous method, and any
		/// other value throws.
		/// </summary>
		private static object Dispatch(object owner, Enum method, object[] args)
		{
			var terminal = (VirtualTerminal)owner;
			switch ((AsyncMethod)method)
			{
				case AsyncMethod.Bind:
					terminal.BindCore((IShellChannelFactory)args[0]);
					return null;
				default:
					throw new InvalidOperationException("Invalid asynchronous method.");
			}
		}

		/// <summary>
		/// The task is completed from the IAsyncResult callback. A cancellation, whether reported
		/// as the error or thrown while ending, becomes a cancelled task, and any other failure
		/// becomes a faulted task.
		/// </summary>
		private static Task<TResult> StartTask<TResult, TInnerResult>(VirtualTerminal owner, AsyncMethod method, ResultConverter<TResult, TInnerResult> converter, object state, params object[] args)
		{
			var completion = new TaskCompletionSource<TResult>(state);
			bool observeException = ShouldObserveException(owner, method);

			AsyncCallback callback = asyncResult =>
			{
				try
				{
					Exception error;
					object result = EndAsyncCore(asyncResult, owner, null, out error, method);
					if (error == null)
					{
						// Without a converter, the raw result must already be of type TResult or
						// the cast throws. That exception is then caught below and faults the
						// task.
						TResult value = converter != null ? converter((TInnerResult)result) : (TResult)result;
						completion.TrySetResult(value);
					}
					else if (error is OperationCanceledException)
					{
						completion.TrySetCanceled();
					}
					else
					{
						completion.TrySetException(error);
					}
				}
				catch (OperationCanceledException)
				{
					completion.TrySetCanceled();
				}
				catch (Exception ex)
				{
					completion.TrySetException(ex);
				}

				if (observeException)
				{
					var observed = completion.Task.Exception;
				}
			};

			BeginAsync(true, owner, method, callback, state, args);
			return completion.Task;
		}

		private static Task<TResult> StartTask<TResult>(VirtualTerminal owner, AsyncMethod method, object state, params object[] args)
		{
			return StartTask<TResult, TResult>(owner, method, null, state, args);
		}

		/// <summary>
		/// Starts the process of binding this terminal to a shell channel using an underlying <see cref="IShellChannelFactory"/>
		/// returning an <see cref="IAsyncResult"/> that represents it.
		/// </summary>
		internal IAsyncResult BeginBind(IShellChannelFactory factory, AsyncCallback callback, object state)
		{
			if (factory == null)
				throw new ArgumentNullException("factory");

			this.AssertNotDisposed();

			if (this.socket.IsOpen)
				throw new TerminalException(TerminalExceptionStatus.OperationFailure, "The terminal is already bound to a channel.");

			return BeginAsync(false, this, AsyncMethod.Bind, callback, state, factory);
		}

		/// <summary>
		/// Starts the process of binding this terminal to a shell channel using an underlying <see cref="IShellChannelFactory"/>
		/// returning a task object that represents it.
		/// </summary>
		public Task BindAsync(IShellChannelFactory factory, object state = null)
		{
			if (factory == null)
				throw new ArgumentNullException("factory");

			this.AssertNotDisposed();

			if (this.socket.IsOpen)
				throw new TerminalException(TerminalExceptionStatus.OperationFailure, "The terminal is already bound to a channel.");

			return StartTask<object>(this, AsyncMethod.Bind, state, factory);
		}

		internal void EndBind(IAsyncResult asyncResult)
		{
			EndAsync(asyncResult, this, "Bind", AsyncMethod.Bind);
		}

		private enum AsyncMethod
		{
			Bind = 0,
		}

		private delegate TResult ResultConverter<out TResult, TInnerResult>(TInnerResult source);

		#endregion
	}
}
