using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
namespace Rebex.TerminalEmulation
{
	/// <summary>
	/// Provides a set of predefined and overloadable functions useful to client/server operating scripts.
	/// </summary>
	public class Scripting : IDataReceivedHandler
	{
		private const int InfoLogLevel = 20;
		private const int DefaultVt100EmulationWaitDelay = 400;

		private bool storeReceivedData;

		private StringBuilder receivedDataBuffer;

		private string lastReceivedData;

		private string promptText;

		private Regex promptPattern;

		private TerminalOptions terminalOptions;

		private readonly TerminalCore parentTerminal;

		private readonly LowLevelChannel terminalChannel;

		private readonly IInputTranslator inputTranslator;

		private readonly object sendLock;

		private readonly IChannelSender channelSender;

		private readonly ProcessingLock processingLock;

		private Thread backgroundProcessingThread;

		private volatile bool stopBackgroundProcessing;

		private int vt100EmulationWaitDelay;

		private bool autoMatchPrompt;

		private bool trimReadUntilResponse;

		private bool holdReceivedData;

		private ScriptMatch lastResult;

		private int commandTimeout;

		private int? finalExitCode;

		private TerminalMouseButtons pressedMouseButtons;

		internal LowLevelChannel LowLevelChannel => terminalChannel;

		/// <summary>
		/// Gets the terminal control object associated with this object.
		/// </summary>
		/// <value>The terminal control object.</value>
		public ITerminal Terminal => parentTerminal;

		/// <summary>
		/// Gets the data received from the server since the last <see cref="ReadUntil(ScriptEvent)"/> operation was performed.
		/// </summary>
		/// <value>The data received from the server.</value>
		/// <seealso cref="HoldReceivedData">HoldReceivedData property</seealso>
		public string ReceivedData
		{
			get
			{
				// Returns null, not an empty string, when data holding is disabled.
				if (!HoldReceivedData)
				{
					return null;
				}
				return ReceivedDataSnapshot;
			}
		}

		internal string ReceivedDataSnapshot
		{
			get
			{
				if (lastReceivedData == null)
				{
					lastReceivedData = receivedDataBuffer.ToString();
				}
				return lastReceivedData;
			}
		}

		/// <summary>
		/// Gets or sets the regular expression to match defined peer prompt.
		/// </summary>
		/// <remarks>
		/// To specify the expression using a plain string in one of the supported formats,
		/// use the string prefixes <c>regex:</c>, <c>mask:</c> or <c>string:</c>.
		/// </remarks>
		/// <example>
		/// <code language="C#">
		/// myTerminalControl.Scripting.Prompt = @"\$ $";
		/// myTerminalControl.Scripting.Prompt = "mask:$ ";
		/// myTerminalControl.Scripting.Prompt = @"regex:\$ $";
		/// myTerminalControl.Scripting.Prompt = "string:$ ";
		/// </code>
		/// </example>
		public string Prompt
		{
			get
			{
				return promptText;
			}
			set
			{
				promptText = value;
				if (value == null)
				{
					promptPattern = null;
					return;
				}
				// The prefix picks how the value is interpreted. Without a prefix, it is treated
				// as a regular expression, the same as "regex:".
				if (value.StartsWith("mask:"))
				{
					value = value.Substring(5);
					promptPattern = MaskHelper.MaskToRegex(value, true, false, false);
					return;
				}
				if (value.StartsWith("regex:"))
				{
					value = value.Substring(6);
				}
				else if (value.StartsWith("string:"))
				{
					value = value.Substring(7);
					value = Regex.Escape(value);
				}
				promptPattern = new Regex(value);
			}
		}

		internal int Vt100EmulationWaitDelay
		{
			get
			{
				return vt100EmulationWaitDelay;
			}
			set
			{
				vt100EmulationWaitDelay = value;
			}
		}

		/// <summary>
		/// Gets or sets whether the terminal is set to autodetect prompt when reading data from the server.
		/// </summary>
		public bool AutoMatchPrompt
		{
			get
			{
				return autoMatchPrompt;
			}
			set
			{
				autoMatchPrompt = value;
			}
		}

		/// <summary>
		/// Gets or sets whether a <see cref="ReadUntil(ScriptEvent)"/> and <see cref="ReadUntilPrompt"/> methods trim the response.
		/// </summary>
		public bool TrimReadUntilResponse
		{
			get
			{
				return trimReadUntilResponse;
			}
			set
			{
				trimReadUntilResponse = value;
			}
		}

		/// <summary>
		/// Gets or sets whether <see cref="ReceivedData"/> stores the buffered data.
		/// </summary>
		/// <remarks>
		/// If enabled, <see cref="Scripting"/> is saving any received data into a buffer.
		/// </remarks>
		public bool HoldReceivedData
		{
			get
			{
				return holdReceivedData;
			}
			set
			{
				holdReceivedData = value;
			}
		}

		/// <summary>
		/// Gets a <see cref="ScriptMatch"/> representing the result that was found after executing <see cref="ReadUntil(ScriptEvent)"/> operation.
		/// </summary>
		public ScriptMatch LastResult
		{
			get
			{
				return lastResult;
			}
			private set
			{
				lastResult = value;
			}
		}

		/// <summary>
		/// Gets or sets the time in milliseconds to wait for a response from the server.
		/// </summary>
		public int Timeout
		{
			get
			{
				return commandTimeout;
			}
			set
			{
				commandTimeout = value;
			}
		}

		/// <summary>
		/// Gets the final exit code when process is terminated during <see cref="ReadUntil(ScriptEvent)"/>.
		/// </summary>
		public int? FinalExitCode
		{
			get
			{
				return finalExitCode;
			}
			private set
			{
				finalExitCode = value;
			}
		}

		internal event EventHandler<DataReceivedEventArgs> DataReceived;

		internal void SetOptions(TerminalOptions options)
		{
			terminalOptions = options;
			inputTranslator.Options = options;
			terminalChannel.SetOptions(options);
		}

		internal void SetTextWriter(TextWriter writer)
		{
			terminalChannel.SetTextWriter(writer);
		}

		internal Scripting(ChannelAdapter channel, TerminalCore terminal, TerminalConsole console)
			: this((IChannelSender)channel, (IChannelReceiver)channel, terminal, console)
		{
		}

		private Scripting(IChannelSender sender, IChannelReceiver receiver, TerminalCore terminal, TerminalConsole console)
		{
			terminalChannel = new LowLevelChannel(sender, receiver, console, this);
			inputTranslator = new InputTranslator();
			sendLock = new object();
			channelSender = sender;
			parentTerminal = terminal;
			Vt100EmulationWaitDelay = DefaultVt100EmulationWaitDelay;
			TrimReadUntilResponse = true;
			HoldReceivedData = true;
			Timeout = 60000;
			storeReceivedData = false;
			receivedDataBuffer = new StringBuilder();
			processingLock = new ProcessingLock();
		}

		private void ResetDataBuffer()
		{
			lastReceivedData = null;
			receivedDataBuffer.Length = 0;
			terminalChannel.MatchBuffer.Reset();
			LastResult = null;
		}

		/// <summary>
		/// Closes the underlying channel and the terminal.
		/// </summary>
		public void Close()
		{
			// Checked again under the lock, since another thread may have closed the channel
			// between the two checks.
			if (!terminalChannel.IsOpen)
			{
				return;
			}
			using (processingLock.Enter())
			{
				if (!terminalChannel.IsOpen)
				{
					return;
				}
				ResetDataBuffer();
				terminalChannel.Close();
				parentTerminal.CloseInternal();
			}
		}

		private ScriptEvent	CorrectScriptEventWithPrompt(ScriptEvent scriptEvent)
		{
			if (AutoMatchPrompt)
			{
				return ScriptEvent.Or(scriptEvent, ScriptEvent.Prompt);
			}
			return scriptEvent;
		}

		/// <summary>
		/// Checks the received data for specified <see cref="ScriptEvent"/>.
		/// </summary>
		/// <param name="scriptEvent">The script event to check for.</param>
		/// <returns>A <see cref="ScriptMatch"/> object which contains the description of the matched event.</returns>
		public ScriptMatch CheckFor(ScriptEvent scriptEvent)
		{
			if (scriptEvent == null)
			{
				throw new ArgumentNullException("scriptEvent", "Value cannot be null.");
			}
			DumpEventArguments("CheckFor", scriptEvent);
			scriptEvent = CorrectScriptEventWithPrompt(scriptEvent);
			TimeoutMonitor timeoutMonitor = new TimeoutMonitor(scriptEvent, promptPattern, terminalChannel.MatchBuffer);
			timeoutMonitor.Check();
			return timeoutMonitor.ScriptMatch;
		}

		/// <summary>
		/// Same as <see cref="CheckFor(ScriptEvent)"/> but internally uses <see cref="ScriptEvent.Or(ScriptEvent[])"/> using provided arguments.
		/// </summary>
		public ScriptMatch CheckFor(params ScriptEvent[] events)
		{
			return CheckFor(ScriptEvent.Or(events));
		}

		/// <summary>
		/// The check and the Enter call happen under the lock, so a background thread cannot start
		/// between validation and acquiring the scope. The scope must be disposed to release it.
		/// </summary>
		internal IDisposable SynchronizeProcessingScope(bool checkTerminalChannelConnection = true)
		{
			lock (processingLock)
			{
				if (parentTerminal.IsDisposed)
				{
					throw new ObjectDisposedException("Scripting", "The underlying terminal object was already disposed.");
				}
				if (checkTerminalChannelConnection && !terminalChannel.IsOpen)
				{
					throw new TerminalException(TerminalExceptionStatus.OperationFailure, "The underlying channel is not connected.");
				}
				// Manual reads are refused while the background thread owns processing, because
				// both would consume the same channel data.
				if (backgroundProcessingThread != null)
				{
					throw new TerminalException(TerminalExceptionStatus.OperationFailure, "Cannot receive and process data while in 'automatic' processing mode. Use TerminalControl.SetDataProcessingMode method to disable automatic processing first.");
				}
				return processingLock.Enter();
			}
		}

		/// <summary>
		/// Waits and checks receiving data for specified <see cref="ScriptEvent"/>.
		/// </summary>
		/// <param name="scriptEvent">The script event to wait for.</param>
		/// <returns>A <see cref="ScriptMatch"/> object which contains the description of the event when the data was received.</returns>
		/// <exception cref="Rebex.TerminalEmulation.TerminalException">Timeout.</exception>
		/// <exception cref="Rebex.TerminalEmulation.TerminalException">Unable to read the response from terminal.</exception>
		[PublicAPI]
		public ScriptMatch WaitFor(ScriptEvent scriptEvent)
		{
			if (scriptEvent == null)
			{
				throw new ArgumentNullException("scriptEvent", "Value cannot be null.");
			}
			return DoWaitFor(scriptEvent);
		}

		private ScriptMatch DoWaitFor(ScriptEvent scriptEvent)
		{
			// Elapsed idle time is measured from the last received data, not from the start. Any
			// data resets it, so Timeout limits silence, not total duration. TickCount differences
			// stay correct across its wraparound.
			int startTime = Environment.TickCount;
			int lastDataTime = Environment.TickCount;
			int elapsedTimeWaiting = 0;
			DumpEventArguments("WaitFor", scriptEvent);
			try
			{
				using (SynchronizeProcessingScope(checkTerminalChannelConnection: false))
				{
					scriptEvent = CorrectScriptEventWithPrompt(scriptEvent);
					TimeoutMonitor timeoutMonitor = new TimeoutMonitor(scriptEvent, promptPattern, terminalChannel.MatchBuffer);
					timeoutMonitor.LastDataReceived = startTime;
					// The buffer is reset after the monitor is built and inside the processing
					// scope, so only data received during this wait counts toward the match.
					ResetDataBuffer();
					int val;
					int val2;
					int val3;
					bool false_;
					while (true)
					{
						// Each poll waits for the shortest of three limits: until the next Delay
						// check, until the next Duration check, and until the Timeout would
						// expire. This way each kind of event is evaluated on time.
						val = timeoutMonitor.WhenWaitingIdle(elapsedTimeWaiting);
						val2 = timeoutMonitor.WhenDurationReached(Environment.TickCount - startTime);
						val3 = Math.Max(0, Timeout - elapsedTimeWaiting);
						int num2 = Math.Min(Math.Min(val, val2), val3);
						LogMessageIfNeeded(LogLevel.Verbose, "WaitFor: polling data for max {0} ms.", num2);
						int num4;
						bool flag;
						bool flag2;
						// ReadAvailable returns a positive value when data arrived, 0 when the
						// wait expired, and a negative value when the channel closed.
						if ((num4 = ReadAvailable(num2)) > 0)
						{
							lastDataTime = Environment.TickCount;
							elapsedTimeWaiting = 0;
							LogMessageIfNeeded(LogLevel.Verbose, "WaitFor: data received, reset last data received time stamp.", null);
						}
						else
						{
							elapsedTimeWaiting = Environment.TickCount - lastDataTime;
							LogMessageIfNeeded(LogLevel.Verbose, "WaitFor: no data received in {0} ms.", num2);
							LogMessageIfNeeded(LogLevel.Verbose, "WaitFor: last data received {0} ms ago.", elapsedTimeWaiting);
							flag = num4 < 0;
							// If the poll ended on the Delay or Duration limit rather than the
							// Timeout limit, only those events are evaluated and polling
							// continues. A closed channel skips this and goes straight to the
							// Closed or Timeout check.
							flag2 = num2 == val && !flag;
							false_ = num2 == val2 && !flag;
							if (flag2 || false_)
							{
								LogMessageIfNeeded(LogLevel.Verbose, "WaitFor: evaluating ScriptEvent.Delay and/or ScriptEvent.Duration.", null);
								timeoutMonitor.Since = elapsedTimeWaiting;
								if (timeoutMonitor.Check())
								{
									LogMessageIfNeeded(LogLevel.Verbose, "WaitFor: ScriptEvent.Delay and/or ScriptEvent.Duration successfully evaluated.", null);
									DumpMatchResult("WaitFor", timeoutMonitor.ScriptMatch);
									return timeoutMonitor.ScriptMatch;
								}
								LogMessageIfNeeded(LogLevel.Verbose, "WaitFor: ScriptEvent.Delay and/or ScriptEvent.Duration is not enough to complete all script events. Continue wait for other data.", null);
								continue;
							}
							// Timeout or Closed can satisfy the event if the caller asked for it.
							// Otherwise the same condition becomes an exception.
							ScriptEventType scriptEventTypes = ((!flag) ? ScriptEventType.Timeout : ScriptEventType.Closed);
							LogMessageIfNeeded(LogLevel.Verbose, "WaitFor: ScriptEvent.{0} successfully evaluated.", (!flag) ? "Timeout" : "Closed");
							if (timeoutMonitor.Check(scriptEventTypes))
							{
								DumpMatchResult("WaitFor", timeoutMonitor.ScriptMatch);
								return timeoutMonitor.ScriptMatch;
							}
							if (flag)
							{
								throw new TerminalException(TerminalExceptionStatus.ReceivingError, "Connection closed.");
							}
							throw new TerminalException(TerminalExceptionStatus.Timeout, "Response reading timed out.");
						}
						LogMessageIfNeeded(LogLevel.Verbose, "WaitFor: processing received data.", null);
						if (terminalChannel.ProcessData(timeoutMonitor, StoreData))
						{
							DumpMatchResult("WaitFor", timeoutMonitor.ScriptMatch);
							return timeoutMonitor.ScriptMatch;
						}
					}
				}
			}
			catch (Exception e)
			{
				LogMessageIfNeeded(LogLevel.Error, e.ToString());
				throw;
			}
		}

		/// <summary>
		/// Same as <see cref="WaitFor(ScriptEvent)"/> but internally uses <see cref="ScriptEvent.Or(ScriptEvent[])"/> using provided arguments.
		/// </summary>
		[PublicAPI]
		public ScriptMatch WaitFor(params ScriptEvent[] events)
		{
			return WaitFor(ScriptEvent.Or(events));
		}

		internal int WaitForData(int timeout)
		{
			using (SynchronizeProcessingScope(checkTerminalChannelConnection: false))
			{
				return ReadAvailable(timeout);
			}
		}

		/// <summary>
		/// A negative read means the channel ended. The exit code is captured before the terminal
		/// is closed, so FinalExitCode reflects it.
		/// </summary>
		private int ReadAvailable(int timeout)
		{
			int num = terminalChannel.Read(timeout);
			if (num < 0)
			{
				FinalExitCode = terminalChannel.FinalExitCode;
				parentTerminal.CloseInternal();
			}
			return num;
		}

		/// <summary>
		/// The caller waits up to 10 seconds for the thread to take the processing scope. An
		/// exception from the thread's startup is rethrown here on the caller's thread.
		/// </summary>
		internal void StartBackgroundProcessing()
		{
			Exception backgroundProcessingException = null;
			ManualResetEvent startedEvent = null;
			ThreadStart threadStart = delegate
			{
				IDisposable scope = null;
				// The thread sets its own field and scope under the lock. Here
				// SynchronizeProcessingScope sees a null thread field because the starter's scope
				// was already released before the wait.
				lock (processingLock)
				{
					try
					{
						scope = SynchronizeProcessingScope(checkTerminalChannelConnection: false);
						backgroundProcessingThread = Thread.CurrentThread;
					}
					catch (Exception ex)
					{
						backgroundProcessingException = ex;
						return;
					}
					finally
					{
						// The event is signalled even on failure, so the starter never waits out
						// the full 10 seconds because of a startup error.
						startedEvent.Set();
					}
				}
				try
				{
					while (!stopBackgroundProcessing)
					{
						if (ProcessNextDataPouch(100, null, true) == TerminalState.Disconnected)
						{
							break;
						}
					}
				}
				catch (ObjectDisposedException)
				{
				}
				catch (Exception ex2)
				{
					parentTerminal.LogMessage(ex2);
				}
				finally
				{
					// Clearing the thread and the stop flag together under the lock lets
					// processing be started again after a stop.
					lock (processingLock)
					{
						backgroundProcessingThread = null;
						stopBackgroundProcessing = false;
						scope.Dispose();
					}
				}
			};
			lock (processingLock)
			{
				if (backgroundProcessingThread != null)
				{
					return;
				}
				// A pending stop request blocks a restart until the old thread has finished and
				// cleared the flag.
				if (stopBackgroundProcessing)
				{
					return;
				}
				// This scope only validates that the channel is open and that no thread is
				// running. It is released immediately, and the new thread takes its own scope.
				using (SynchronizeProcessingScope(checkTerminalChannelConnection: true))
				{
					startedEvent = new ManualResetEvent(initialState: false);
					new Thread(threadStart)
					{
						IsBackground = true,
						Name = "Background data receiving thread"
					}.Start();
				}
			}
			try
			{
				if (!startedEvent.WaitOne(10000, exitContext: false))
				{
					throw new TerminalException(TerminalExceptionStatus.ProcessingError, "Unable to start background data processing.");
				}
			}
			finally
			{
				startedEvent.Close();
			}
			if (backgroundProcessingException != null)
			{
				throw backgroundProcessingException;
			}
		}

		/// <summary>
		/// The thread is joined in 10 ms slices, with the action run between slices (for example,
		/// to keep pumping the caller's work). The action runs once more at the end, and after 10
		/// seconds an exception is thrown while the thread may still be running.
		/// </summary>
		internal void StopBackgroundProcessing(Action action)
		{
			try
			{
				Thread thread;
				lock (processingLock)
				{
					thread = backgroundProcessingThread;
					if (thread == null)
					{
						return;
					}
					stopBackgroundProcessing = true;
				}
				int tickCount = Environment.TickCount;
				while (!thread.Join(10))
				{
					if (action != null)
					{
						action();
					}
					if (Environment.TickCount - tickCount > 10000)
					{
						throw new TerminalException(TerminalExceptionStatus.ProcessingError, "Unable to stop background data processing.");
					}
				}
			}
			finally
			{
				if (action != null)
				{
					action();
				}
			}
		}

		/// <summary>
		/// Reads next portion of data received from the server, blocking at most at specified timeout.
		/// </summary>
		/// <param name="timeout">The maximum time (in milliseconds) to wait for incoming data.</param>
		/// <returns>The <see cref="TerminalState"/>.</returns>
		[PublicAPI]
		public TerminalState Process(int timeout)
		{
			return ProcessNextDataPouch(timeout, null);
		}

		/// <summary>
		/// Reads next portion of data received from the server, blocking at most for <see cref="Timeout"/> milliseconds.
		/// </summary>
		/// <returns>The <see cref="TerminalState"/>.</returns>
		[PublicAPI]
		public TerminalState Process()
		{
			return ProcessNextDataPouch(Timeout, null);
		}

		internal TerminalState ProcessNextDataPouch(int timeout, StringBuilder sb)
		{
			using (SynchronizeProcessingScope(checkTerminalChannelConnection: false))
			{
				return ProcessNextDataPouch(timeout, sb, false);
			}
		}

		/// <summary>
		/// In background mode no data handler is passed, so received text is not buffered. Each
		/// pouch also clears the previous buffer and LastResult.
		/// </summary>
		private TerminalState ProcessNextDataPouch(int timeout, StringBuilder output, bool runInBackground)
		{
			ResetDataBuffer();
			if (parentTerminal.IsDisposed)
			{
				return TerminalState.Disconnected;
			}
			int num = ReadAvailable(timeout);
			if (num < 0)
			{
				return TerminalState.Disconnected;
			}
			if (num == 0)
			{
				return TerminalState.NoDataAvailable;
			}
			Action<StringBuilder> dataHandler = null;
			if (!runInBackground)
			{
				dataHandler = delegate(StringBuilder str)
				{
					// Text is copied only when someone will read it: held data, an active
					// ReadUntil, or a caller-supplied builder.
					if (!HoldReceivedData && !storeReceivedData && output == null)
					{
						return;
					}
					string value = str.ToString();
					if (HoldReceivedData || storeReceivedData)
					{
						receivedDataBuffer.Append(value);
					}
					if (output != null)
					{
						output.Append(value);
					}
				};
			}
			terminalChannel.ProcessData(null, dataHandler);
			return TerminalState.DataReceived;
		}

		internal bool IsChannelConnected
		{
			get
			{
				return channelSender.IsBoundToChannel && channelSender.Connected;
			}
		}

		internal void ValidateChannelConnection()
		{
			string message;
			if (parentTerminal.IsDisposed)
			{
				message = "The underlying terminal object was already disposed.";
				throw new ObjectDisposedException("Scripting", message);
			}
			if (!channelSender.IsBoundToChannel)
			{
				message = "Cannot send data because the terminal is not bound to a channel or the channel has been closed.";
				throw new TerminalException(TerminalExceptionStatus.OperationFailure, message);
			}
			if (!channelSender.Connected)
			{
				message = "Cannot send data because the underlying channel is not connected.";
				throw new TerminalException(TerminalExceptionStatus.OperationFailure, message);
			}
		}

		/// <summary>
		/// Sends data to the terminal control using default <see cref="TerminalEncoding"/>.
		/// </summary>
		/// <param name="data">An array of bytes to send.</param>
		/// <param name="offset">The zero-based byte offset in the <paramref name="data"/> parameter at which to begin sending bytes to the terminal.</param>
		/// <param name="count">The number of bytes to send.</param>
		/// <exception cref="Rebex.TerminalEmulation.TerminalException"><see cref="ITerminalChannel"/> is probably closed or <paramref name="data"/> value cannot be sent.</exception>
		/// <exception cref="ArgumentNullException"><paramref name="data"/> value is null.</exception>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="offset"/> or <paramref name="count"/> is invalid.</exception>
		[PublicAPI]
		public void SendData(byte[] data, int offset, int count)
		{
			if (data == null)
			{
				throw new ArgumentNullException("data");
			}
			if (offset < 0)
			{
				throw new ArgumentOutOfRangeException("offset");
			}
			if (count < 0)
			{
				throw new ArgumentOutOfRangeException("count");
			}
			if (offset + count > data.Length)
			{
				throw new ArgumentException("The sum of offset and count is larger than the buffer length.");
			}
			ValidateChannelConnection();
			DoSendData(data, offset, count);
		}

		private void DoSendData(byte[] data, int offset, int count)
		{
			channelSender.SendData(data, offset, count);
		}

		private void WriteToChannel(string text)
		{
			// With local echo on, the text is written to the local screen before it is sent.
			if (terminalOptions.LocalEcho)
			{
				ValidateChannelConnection();
				parentTerminal.Screen.Write(text);
			}
			ValidateChannelConnection();
			channelSender.SendText(text);
		}

		/// <summary>
		/// Sends string using default encoding. The result of string sending depends on the <see cref="TerminalEncoding"/> of the parent terminal.
		/// </summary>
		/// <param name="text">The text to send.</param>
		/// <exception cref="Rebex.TerminalEmulation.TerminalException"><see cref="ITerminalChannel"/> is probably closed or <paramref name="text"/> value cannot be sent.</exception>
		/// <exception cref="ArgumentNullException"><paramref name="text"/> value is null.</exception>
		[PublicAPI]
		public void Send(string text)
		{
			if (text == null)
			{
				throw new ArgumentNullException("text");
			}
			DoSend(text);
		}

		private void DoSend(string text)
		{
			string translated;
			lock (sendLock)
			{
				translated = inputTranslator.TranslateText(text);
			}
			WriteToChannel(translated);
		}

		/// <summary>
		/// Sends the key using <see cref="System.ConsoleKeyInfo"/>.
		/// </summary>
		/// <exception cref="Rebex.TerminalEmulation.TerminalException"><see cref="ITerminalChannel"/> is probably closed or the key cannot be sent.</exception>
		[PublicAPI]
		public void Send(ConsoleKeyInfo key)
		{
			DoSend(key);
		}

		private void DoSend(ConsoleKeyInfo keyInfo)
		{
			string text;
			lock (sendLock)
			{
				text = inputTranslator.TranslateKey(keyInfo);
			}
			WriteToChannel(text);
		}

		/// <summary>
		/// Sends the key using <see cref="FunctionKey"/>.
		/// </summary>
		/// <exception cref="Rebex.TerminalEmulation.TerminalException"><see cref="ITerminalChannel"/> is probably closed or the key cannot be sent.</exception>
		[PublicAPI]
		public void Send(FunctionKey key)
		{
			Send(key, (ConsoleModifiers)0);
		}

		/// <summary>
		/// Sends the key using <see cref="FunctionKey"/> and <see cref="ConsoleModifiers"/>.
		/// </summary>
		/// <exception cref="Rebex.TerminalEmulation.TerminalException"><see cref="ITerminalChannel"/> is probably closed or the key cannot be sent.</exception>
		[PublicAPI]
		public void Send(FunctionKey key, ConsoleModifiers modifiers)
		{
			ConsoleKey key2 = (ConsoleKey)key;
			bool shift = (modifiers & ConsoleModifiers.Shift) == ConsoleModifiers.Shift;
			bool alt = (modifiers & ConsoleModifiers.Alt) == ConsoleModifiers.Alt;
			bool control = (modifiers & ConsoleModifiers.Control) == ConsoleModifiers.Control;
			ConsoleKeyInfo keyInfo = new ConsoleKeyInfo('\uFFFF', key2, shift, alt, control);
			DoSend(keyInfo);
		}

		/// <summary>
		/// Sends the key using <see cref="ConsoleKey"/> and <see cref="ConsoleModifiers"/>.
		/// </summary>
		/// <exception cref="Rebex.TerminalEmulation.TerminalException"><see cref="ITerminalChannel"/> is probably closed or the key cannot be sent.</exception>
		[PublicAPI]
		public void Send(ConsoleKey key, ConsoleModifiers modifiers)
		{
			bool shift = (modifiers & ConsoleModifiers.Shift) == ConsoleModifiers.Shift;
			bool alt = (modifiers & ConsoleModifiers.Alt) == ConsoleModifiers.Alt;
			bool control = (modifiers & ConsoleModifiers.Control) == ConsoleModifiers.Control;
			ConsoleKeyInfo keyInfo = new ConsoleKeyInfo('\uFFFF', key, shift, alt, control);
			DoSend(keyInfo);
		}

		/// <summary>
		/// Sends the BREAK signal to the peer.
		/// </summary>
		/// <param name="breakLength">Length of the BREAK signal.</param>
		/// <exception cref="Rebex.TerminalEmulation.TerminalException">Error occurred when trying to send break to the terminal.</exception>
		public void SendBreak(int breakLength)
		{
			ValidateChannelConnection();
			channelSender.SendBreak(breakLength);
		}

		/// <summary>
		/// Sends the KeepAlive signal to the peer.
		/// </summary>
		/// <exception cref="Rebex.TerminalEmulation.TerminalException">Error occurred when trying to send KeepAlive signal to the terminal.</exception>
		public void KeepAlive()
		{
			ValidateChannelConnection();
			channelSender.SendKeepAlive();
		}

		/// <summary>
		/// Sends a command followed by the command terminator to the remote peer and waits for the end of the line.
		/// </summary>
		/// <param name="command">The command to send.</param>
		/// <exception cref="Rebex.TerminalEmulation.TerminalException">Command contains illegal characters.</exception>
		public void SendCommand(string command)
		{
			char[] array = command.ToCharArray();
			char[] array2 = array;
			foreach (char c in array2)
			{
				// Escape, CR and LF are allowed. Other C0 and C1 control characters are rejected,
				// and raw bytes must be sent with SendData instead. A null command throws
				// NullReferenceException.
				if (c != '\u001b' && c != '\r' && c != '\n' && (c < ' ' || (c >= '\u007f' && c <= '\u009f')))
				{
					throw new TerminalException(TerminalExceptionStatus.UnclassifiableError, "The command contains some invalid characters. Please try to use SendData method instead.");
				}
			}
			DoSendCommand(command);
		}

		private void DoSendCommand(string command)
		{
			LogMessageIfNeeded((LogLevel)InfoLogLevel, "SendCommand('{0}')", command);
			using (SynchronizeProcessingScope(checkTerminalChannelConnection: true))
			{
				// The command and wait share one processing scope, so the echoed line is consumed
				// before any other reader can start.
				DoSend(command + terminalOptions.GetDefaultEolSequence());
				DoWaitFor(ScriptEvent.Line);
			}
		}

		/// <summary>
		/// Reads a single character from the terminal.
		/// </summary>
		/// <returns>The read character.</returns>
		[PublicAPI]
		public char ReadChar()
		{
			return DoReadChar();
		}

		private char DoReadChar()
		{
			using (SynchronizeProcessingScope(checkTerminalChannelConnection: false))
			{
				return ReadUntil(ScriptEvent.RetrieveText)[0];
			}
		}

		/// <summary>
		/// Reads the current line from the terminal.
		/// </summary>
		/// <returns>The read line.</returns>
		/// <exception cref="Rebex.TerminalEmulation.TerminalException">An I/O error occurred when reading data from the terminal.</exception>
		/// <exception cref="Rebex.TerminalEmulation.TerminalException">Timeout</exception>
		[PublicAPI]
		public string ReadLine()
		{
			return DoReadLine();
		}

		private string DoReadLine()
		{
			using (SynchronizeProcessingScope(checkTerminalChannelConnection: false))
			{
				return DoReadUntil(ScriptEvent.Line);
			}
		}

		/// <summary>
		/// Reads data from the terminal until it finds a command prompt.
		/// </summary>
		/// <returns>The data read from terminal until the prompt.</returns>
		/// <exception cref="Rebex.TerminalEmulation.TerminalException">An I/O error occurred when reading data from the terminal.</exception>
		/// <exception cref="Rebex.TerminalEmulation.TerminalException">Timeout</exception>
		/// <exception cref="Rebex.TerminalEmulation.TerminalException">
		/// Cannot perform operation, please specify the Prompt property first.
		/// </exception>
		[PublicAPI]
		public string ReadUntilPrompt()
		{
			if (promptPattern == null)
			{
				throw new TerminalException(TerminalExceptionStatus.OperationFailure, "Cannot perform operation, please specify the Prompt property first.");
			}
			return DoReadUntilPrompt();
		}

		private string DoReadUntilPrompt()
		{
			using (SynchronizeProcessingScope(checkTerminalChannelConnection: false))
			{
				return DoReadUntil(ScriptEvent.Prompt);
			}
		}

		/// <summary>
		/// Reads data until specified <see cref="ScriptEvent"/> is reached.
		/// </summary>
		/// <param name="scriptEvent">Expected <see cref="ScriptEvent"/>.</param>
		/// <exception cref="Rebex.TerminalEmulation.TerminalException">Response contained error sequence. --or-- Response timed out.</exception>
		[PublicAPI]
		public string ReadUntil(ScriptEvent scriptEvent)
		{
			if (scriptEvent == null)
			{
				throw new ArgumentNullException("scriptEvent", "Value cannot be null.");
			}
			return DoReadUntil(scriptEvent);
		}

		private string DoReadUntil(ScriptEvent scriptEvent)
		{
			string functionName = "ReadUntil";
			ScriptEvent scriptEvent2 = scriptEvent;
			DumpEventArguments(functionName, scriptEvent2);
			using (SynchronizeProcessingScope(checkTerminalChannelConnection: false))
			{
				try
				{
					// storeReceivedData makes StoreData and the pouch handler buffer text even
					// when HoldReceivedData is false. It is always reset in the finally block.
					storeReceivedData = true;
					ResetDataBuffer();
					LastResult = DoWaitFor(scriptEvent);
					// The snapshot is cached until the next reset, so ReceivedData later returns
					// the same text, untrimmed.
					string text = ReceivedDataSnapshot;
					if (TrimReadUntilResponse)
					{
						text = FilterReceivedDataForExpectedResult(text, scriptEvent);
					}
					return text;
				}
				finally
				{
					storeReceivedData = false;
				}
			}
		}

		/// <summary>
		/// The trimming follows the event tree. A bare Prompt event is replaced by its left child
		/// before the switch. Only the Prompt and Line leaves change text: the last prompt match
		/// that ends exactly at the end of the data is cut off, and trailing CR/LF are removed for
		/// lines.
		/// </summary>
		private string FilterReceivedDataForExpectedResult(string result, ScriptEvent scriptEvent)
		{
			bool num = scriptEvent.Equals(ScriptEvent.Prompt);
			if (num)
			{
				scriptEvent = scriptEvent.First;
			}
			switch (scriptEvent.Type)
			{
			case ScriptEventType.And:
			case ScriptEventType.Or:
				result = FilterReceivedDataForExpectedResult(result, scriptEvent.First);
				result = FilterReceivedDataForExpectedResult(result, scriptEvent.Second);
				break;
			case ScriptEventType.Not:
				result = FilterReceivedDataForExpectedResult(result, scriptEvent.First);
				break;
			case ScriptEventType.Prompt:
			{
				// The prompt leaf is cut off using the prompt pattern.
				MatchCollection matchCollection = promptPattern.Matches(result);
				for (int num2 = matchCollection.Count - 1; num2 >= 0; num2--)
				{
					Match match = matchCollection[num2];
					if (match.Success && match.Index + match.Length == result.Length)
					{
						result = result.Substring(0, match.Index);
						break;
					}
				}
				break;
			}
			case ScriptEventType.Line:
				result = result.TrimEnd('\r', '\n');
				break;
			}
			return result;
		}

		/// <summary>
		/// Same as <see cref="ReadUntil(ScriptEvent)"/> but internally uses <see cref="ScriptEvent.Or(ScriptEvent[])"/> using provided arguments.
		/// </summary>
		/// <exception cref="Rebex.TerminalEmulation.TerminalException">Response contained error sequence. --or-- Response timed out.</exception>
		[PublicAPI]
		public string ReadUntil(params ScriptEvent[] events)
		{
			return ReadUntil(ScriptEvent.Or(events));
		}

		/// <summary>
		/// Automatic detection of command prompt.
		/// </summary>
		/// <exception cref="Rebex.TerminalEmulation.TerminalException">Terminal is too small to automatically detect prompt.</exception>
		[PublicAPI]
		public void DetectPrompt()
		{
			DoDetectPrompt();
		}

		/// <summary>
		/// The prompt is detected by sending Enter until the same non-empty text appears at the
		/// start of two prompt lines, left of the cursor. This is tried at most 21 times, and the
		/// settling delay grows by 15% each time. Example: 400, 460, 529 ms…
		/// </summary>
		private void DoDetectPrompt()
		{
			string functionName = "DetectPrompt";
			ScriptEvent scriptEvent = null;
			DumpEventArguments(functionName, scriptEvent);
			using (SynchronizeProcessingScope(checkTerminalChannelConnection: true))
			{
				TerminalScreen screen = Terminal.Screen;
				if (screen.Rows < 2)
				{
					throw new TerminalException("Terminal is too small to automatically detect prompt.");
				}
				try
				{
					storeReceivedData = true;
					int num = Vt100EmulationWaitDelay;
					ScriptEvent p = ScriptEvent.Delay(num);
					int num2 = 0;
					string text = "";
					bool flag = false;
					int num3 = screen.CursorTop;
					LogMessageIfNeeded(LogLevel.Verbose, "DetectPrompt: starting detection loop.", null);
					while (num2 <= 20)
					{
						// A comparison is made only once the cursor has text to its left and has
						// moved to a new row since the last Enter, or sits on the bottom row where
						// scrolling keeps its row unchanged.
						if (screen.CursorLeft > 0 && screen.CursorTop > 0 && (num3 != screen.CursorTop || num3 == screen.Rows - 1))
						{
							string[] regionText;
							if (screen.CursorTop == 1)
							{
								regionText = screen.GetRegionText(0, screen.CursorTop - 1, screen.CursorLeft, 2);
							}
							else
							{
								regionText = screen.GetRegionText(0, screen.CursorTop - 2, screen.CursorLeft, 3);
								// A blank middle line is skipped so that an empty output line
								// between two prompts does not prevent a match.
								regionText = ((regionText[1].Trim().Length != 0) ? new string[2]
								{
									regionText[1],
									regionText[2]
								} : new string[2]
								{
									regionText[0],
									regionText[2]
								});
							}
							if (regionText[0].Length > 0 && string.CompareOrdinal(regionText[0], regionText[1]) == 0)
							{
								LogMessageIfNeeded(LogLevel.Verbose, "DetectPrompt: found a prompt.", null);
								text = regionText[0];
								break;
							}
						}
						// Enter is sent again only if something arrived since the last read, or
						// none has been sent yet. This avoids flooding a host that has not
						// answered.
						if (screen.CursorLeft > 0 && (receivedDataBuffer.Length > 0 || !flag))
						{
							LogMessageIfNeeded(LogLevel.Verbose, "DetectPrompt: another line is needed. Sending ENTER.", null);
							num3 = screen.CursorTop;
							Send(FunctionKey.Enter);
							flag = true;
						}
						LogMessageIfNeeded(LogLevel.Verbose, "DetectPrompt: reading data for prompt detection.", null);
						DoWaitFor(p);
						num2++;
						num = (int)((double)num * 1.15);
						p = ScriptEvent.Delay(num);
					}
					if (num2 > 20)
					{
						throw new TerminalException(TerminalExceptionStatus.OperationFailure, "Unable to detect prompt.");
					}
					// The detected text is stored escaped, as a regular expression.
					Prompt = "regex:" + ScriptStringHelper.EscapeRegexSpecialCharacters(text);
					LogMessageIfNeeded(LogLevel.Verbose, "DetectPrompt: Prompt resolved to '{0}'.", Prompt);
				}
				finally
				{
					storeReceivedData = false;
				}
			}
		}

		private void DumpMatchResult(string methodName, ScriptMatch matchResult)
		{
			if (!IsLogWriterSet(LogLevel.Debug))
			{
				return;
			}
			StringBuilder stringBuilder = new StringBuilder();
			if (matchResult != null)
			{
				StringBuilderHelper.AppendFormat(stringBuilder, " with {0}.", matchResult.Success ? "Success" : "Failure");
				bool flag = true;
				foreach (ScriptMatchInfo matchedEvent in matchResult.MatchedEvents)
				{
					if (flag)
					{
						stringBuilder.Append("\n  Matched script events: ");
						flag = false;
					}
					else
					{
						stringBuilder.Append(", ");
					}
					stringBuilder.Append(matchedEvent.MatchedScriptEvent.Debug(promptText, Timeout));
				}
			}
			else
			{
				stringBuilder.Append('.');
			}
			parentTerminal.DispatchLog(LogLevel.Debug, "Scripting", "{0} finished{1}", methodName, stringBuilder);
		}

		private void DumpEventArguments(string functionName, ScriptEvent scriptEvent)
		{
			if (IsLogWriterSet(LogLevel.Debug))
			{
				// Gated on Debug but logged at the info level of 20.
				parentTerminal.DispatchLog((LogLevel)InfoLogLevel, "Scripting", "{0}({1}) [Timeout={2}]", functionName, (scriptEvent == null) ? string.Empty : scriptEvent.Debug(promptText, Timeout), Timeout);
			}
		}

		private void LogMessageIfNeeded(LogLevel logLevel, string format, params object[] parameters)
		{
			if (IsLogWriterSet(logLevel))
			{
				parentTerminal.DispatchLog(logLevel, "Scripting", format, parameters);
			}
		}

		private bool IsLogWriterSet(LogLevel logLevel)
		{
			ILogWriterProvider dispatcher = parentTerminal.Dispatcher;
			if (dispatcher == null)
			{
				return false;
			}
			ILogWriter logWriter = dispatcher.LogWriter;
			if (logWriter == null)
			{
				return false;
			}
			// A lower writer level means more detail, so a message is logged when its level is at
			// or above the writer's level.
			return logWriter.Level <= logLevel;
		}

		/// <summary>
		/// This buffer is shared by click and wheel reports. Its bytes are overwritten before each
		/// send, so concurrent mouse calls would interleave writes into it.
		/// </summary>
		private readonly byte[] mouseClickBuffer = new byte[6];

		private int lastMouseRow = -1;

		private int lastMouseColumn = -1;

		private void SendDataBuffer()
		{
			ValidateChannelConnection();
			channelSender.SendData(mouseClickBuffer, 0, mouseClickBuffer.Length);
		}

		internal void putMouseButtonEventInfo(int row, int column, MouseTrackingMode trackingMode, TerminalMouseButtons buttons, TerminalMouseEvents mouseEvent, bool shift, bool alt, bool control)
		{
			// Only left, middle and right buttons are reported, and nothing is sent when tracking
			// is off or in highlight mode.
			if ((buttons & (TerminalMouseButtons.Left | TerminalMouseButtons.Middle | TerminalMouseButtons.Right)) == 0 || trackingMode == 0 || trackingMode == MouseTrackingMode.Highlight)
			{
				return;
			}
			if ((mouseEvent & TerminalMouseEvents.Move) != 0)
			{
				// Motion is reported only in button-event or any-event tracking. Repeated moves
				// within the same cell are dropped, so a drag sends at most one report per cell.
				if ((trackingMode & (MouseTrackingMode.ButtonEvent | MouseTrackingMode.AnyEvent)) == 0)
				{
					return;
				}
				if (lastMouseRow == row && lastMouseColumn == column)
				{
					return;
				}
				lastMouseRow = row;
				lastMouseColumn = column;
			}
			// Mouse reports use the X10-style encoding ESC [ M followed by three bytes: button
			// code, then column and row, each offset by 32 plus one for the 1-based position.
			// Example: row 0 becomes 33 ('!'). Values are clamped to 255 so they fit in one byte;
			// positions beyond 222 all report as 255.
			row = Math.Min(255, 33 + row);
			column = Math.Min(255, 33 + column);
			mouseClickBuffer[0] = 27;
			mouseClickBuffer[1] = 91;
			mouseClickBuffer[2] = 77;
			mouseClickBuffer[4] = (byte)column;
			mouseClickBuffer[5] = (byte)row;
			// The button byte starts at 32. Shift adds 4, Alt adds 8 and Control adds 16. Example:
			// a left press with Control gives 32|16 = 48.
			int num = 32;
			if (shift)
			{
				num |= 4;
			}
			if (alt)
			{
				num |= 8;
			}
			if (control)
			{
				num |= 0x10;
			}
			// A motion report adds 32 to the button byte. The equality test means Move combined
			// with other event flags does not get this offset.
			if (mouseEvent == TerminalMouseEvents.Move)
			{
				num += 32;
			}
			// A release always reports code 3, whichever button was released. The button is then
			// cleared from the pressed set and the last motion cell is forgotten, so the next move
			// is reported even in the same cell.
			if (mouseEvent == TerminalMouseEvents.Release)
			{
				mouseClickBuffer[3] = (byte)(num | 3);
				SendDataBuffer();
				pressedMouseButtons &= ~buttons;
				lastMouseRow = (lastMouseColumn = -1);
				return;
			}
			// At most one button is reported per call, in the order left, middle, right. The
			// pressed set still takes in every button passed.
			if (ShouldSendButton(mouseEvent, buttons, TerminalMouseButtons.Left))
			{
				mouseClickBuffer[3] = (byte)num;
				SendDataBuffer();
			}
			else if (ShouldSendButton(mouseEvent, buttons, TerminalMouseButtons.Middle))
			{
				mouseClickBuffer[3] = (byte)(num | 1);
				SendDataBuffer();
			}
			else if (ShouldSendButton(mouseEvent, buttons, TerminalMouseButtons.Right))
			{
				mouseClickBuffer[3] = (byte)(num | 2);
				SendDataBuffer();
			}
			pressedMouseButtons |= buttons;
		}

		/// <summary>
		/// For motion, any active button is reported. For a press, a button already held is
		/// skipped, so auto-repeated press events do not send duplicate reports.
		/// </summary>
		private bool ShouldSendButton(TerminalMouseEvents mouseEvent, TerminalMouseButtons activeButtons, TerminalMouseButtons button)
		{
			if (mouseEvent == TerminalMouseEvents.Move)
			{
				return (activeButtons & button) != 0;
			}
			if ((activeButtons & button) != 0)
			{
				return (pressedMouseButtons & button) == 0;
			}
			return false;
		}

		internal void putMouseWheelEventInfo(int row, int column, int delta)
		{
			row = Math.Min(255, 33 + row);
			column = Math.Min(255, 33 + column);
			// The wheel is encoded as button 64 plus 32, so 96 means up (positive delta) and 97
			// means down (zero or negative delta). Modifiers and the size of the delta are not
			// sent.
			delta = Math.Min(255, 96 + ((delta > 0) ? 0 : 1));
			mouseClickBuffer[0] = 27;
			mouseClickBuffer[1] = 91;
			mouseClickBuffer[2] = 77;
			mouseClickBuffer[3] = (byte)delta;
			mouseClickBuffer[4] = (byte)column;
			mouseClickBuffer[5] = (byte)row;
			SendDataBuffer();
		}

		bool IDataReceivedHandler.HasSubscriber => DataReceived != null;

		void IDataReceivedHandler.OnDataReceived(StringBuilder args, StringBuilder promptBuffer)
		{
			if (DataReceived != null)
			{
				DataReceived(this, new DataReceivedEventArgs(args.ToString(), promptBuffer.ToString()));
			}
		}

		/// <summary>
		/// Stops telling DataReceived subscribers about data until the lock taken by AcquireLock
		/// is released (a file transfer reads the data instead).
		/// </summary>
		internal void IgnoreEvents()
		{
			terminalChannel.IgnoreData(true);
		}

		/// <summary>
		/// Takes the processing scope for a file transfer; releasing it lets events through again.
		/// </summary>
		internal IDisposable AcquireLock(bool checkTerminalChannelConnection)
		{
			IDisposable scope = SynchronizeProcessingScope(checkTerminalChannelConnection);
			return new FileTransfers.DisposeAction(delegate
			{
				terminalChannel.IgnoreData(false);
				scope.Dispose();
			});
		}

		private void StoreData(StringBuilder sb)
		{
			if (!HoldReceivedData && !storeReceivedData)
			{
				return;
			}
			string value = sb.ToString();
			receivedDataBuffer.Append(value);
		}
	}
}
