using System;
using System.Collections.Concurrent;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Security;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

using Rebex.TerminalEmulation;

namespace Rebex.TerminalEmulation
{
	/// <summary>
	/// Synchronization primitive that provides familiar API for asynchronous producer-consumer problems.
	/// </summary>
	/// <typeparam name="T">Specifies the type of elements in the collection.</typeparam>
	/// <remarks>
	/// <para>
	/// The <see cref="SimpleAsyncProducerConsumerCollection{T}"/> type provides a
	/// thread-safe collection that can be populated by multiple producers concurrently and asynchronously consumed by a single consumer.
	/// </para>
	/// </remarks>
	internal class SimpleAsyncProducerConsumerCollection<T> : AsyncProducerConsumerCollection<T>, IDisposable
	{
		private const string ADD_FAILED_MESSAGE = "Could not add item to the collection.";
		private const string TAKE_FAILED_MESSAGE = "Could not take item from the collection.";
		private readonly AsyncSemaphore itemAvailable;

		private bool canceled;
		private readonly Func<Task, T> continuationFunc;
		private readonly IProducerConsumerCollection<T> innerCollection;

		/// <summary>
		/// Initializes a new instance of the <see cref="SimpleAsyncProducerConsumerCollection{T}"/> class.
		/// </summary>
		public SimpleAsyncProducerConsumerCollection()
			: this (new ConcurrentQueue<T>())
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SimpleAsyncProducerConsumerCollection{T}"/> class with the specified inner collection.
		/// </summary>
		/// <param name="innerCollection">The collection to use as the underlying data store.</param>
		public SimpleAsyncProducerConsumerCollection(IProducerConsumerCollection<T> innerCollection)
		{
			if (innerCollection == null)
				throw new ArgumentNullException(nameof(innerCollection));

			this.innerCollection = innerCollection;
			// The semaphore counts items in the inner collection. It starts at zero, so TakeAsync
			// waits until an Add releases it.
			itemAvailable = new AsyncSemaphore(0, int.MaxValue);
			canceled = false;
			// The delegate is created once here, so TakeAsync does not allocate a new delegate on
			// every call.
			continuationFunc = Continuation;
		}

		/// <inheritdoc />
		public void Add(T item)
		{
			EnsureNotDisposed();
			InternalAdd(item);
		}

		/// <inheritdoc />
		public Task AddAsync(T item)
		{
			EnsureNotDisposed();
			InternalAdd(item);
			return TaskMethods.CompletedTask;
		}

		/// <inheritdoc />
		public Task<T> TakeAsync(CancellationToken cancellationToken)
		{
			EnsureNotDisposed();
			return InternalTakeAsync(cancellationToken);
		}

		/// <inheritdoc />
		public T[] ToArray()
		{
			EnsureNotDisposed();
			return innerCollection.ToArray();
		}

		/// <summary>
		/// Releases resources used by this collection.
		/// </summary>
		public void Dispose()
		{
			// A second call returns at once. The semaphore is disposed on a background task, and
			// once canceled is set, the public methods throw ObjectDisposedException.
			if (canceled) return;
			TaskRunner.Run(ReleaseResources);
			canceled = true;
		}

		/// <summary>
		/// Throws an <see cref="ObjectDisposedException"/> if <see cref="Dispose()"/> has been called on this instance.
		/// </summary>
		protected void EnsureNotDisposed()
		{
			if (canceled) throw new ObjectDisposedException("SimpleAsyncProducerConsumerCollection");
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		private Task<T> InternalTakeAsync(CancellationToken cancellationToken)
		{
			// The take runs only after a successful wait, on the completing thread. If the wait is
			// canceled or faults, the continuation is skipped and the returned task ends canceled.
			return itemAvailable.WaitAsync(cancellationToken).ContinueWith(continuationFunc, CancellationToken.None, TaskContinuationOptions.NotOnFaulted | TaskContinuationOptions.NotOnCanceled | TaskContinuationOptions.ExecuteSynchronously, TaskScheduler.Default);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		private T InternalTake()
		{
			// Each successful wait matches one Release made after a successful add, so an item is
			// expected here. Otherwise an InvalidOperationException is thrown.
			if (!innerCollection.TryTake(out var item))
				throw new InvalidOperationException(TAKE_FAILED_MESSAGE);

			return item;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		private void InternalAdd(T item)
		{
			// The semaphore is released only after the item is stored. A waiter therefore never
			// wakes to an empty collection, and a failed add leaves the count unchanged.
			if (!innerCollection.TryAdd(item))
				throw new InvalidOperationException(ADD_FAILED_MESSAGE);

			itemAvailable.Release();
		}

		/// <summary>
		/// The function that is called when asynchronous operation succeeds (allows assigning to backing field in constructor).
		/// </summary>
		private T Continuation(Task task)
		{
			return InternalTake();
		}

		private void ReleaseResources()
		{
			itemAvailable.Dispose();
		}
	}

	/// <summary>
	/// Holds a state that is read and replaced by asynchronous operations executed one at a time.
	/// </summary>
	/// <typeparam name="TState">Type of the state.</typeparam>
	internal class AsyncStateHolder<TState> : IDisposable
	{
		private TState state;
		private readonly AsyncLock asyncLock = new AsyncLock();

		/// <summary>
		/// Initializes a new instance of the <see cref="AsyncStateHolder{TState}"/> class.
		/// </summary>
		/// <param name="initState">Initial state.</param>
		public AsyncStateHolder(TState initState)
		{
			SetState(initState);
		}

		/// <summary>
		/// Gets the current state.
		/// </summary>
		public TState State
		{
			get
			{
				// The monitor on asyncLock guards only the field. Readers do not wait for a
				// running ExecuteAsync to finish.
				lock (asyncLock)
				{
					return state;
				}
			}
		}

		/// <summary>
		/// Releases resources used by this instance.
		/// </summary>
		public void Dispose()
		{
			asyncLock.Dispose();
		}

		/// <summary>
		/// Executes the specified action with the current state and a delegate that replaces the state.
		/// </summary>
		public Task ExecuteAsync(Func<TState, StateSetter, Task> action)
		{
			// Actions run one at a time under the async lock. Each one receives the state as it
			// was when it started and may replace it through SetState.
			return asyncLock.RunExclusiveAsync(() =>
			{
				TState current;
				lock (asyncLock)
				{
					current = state;
				}
				return action(current, SetState);
			}, null);
		}

		/// <summary>
		/// Executes the specified function with the current state and a delegate that replaces the state.
		/// </summary>
		public Task<TResult> ExecuteAsync<TResult>(Func<TState, StateSetter, Task<TResult>> func)
		{
			return asyncLock.RunExclusiveAsync<TResult>(() =>
			{
				TState current;
				lock (asyncLock)
				{
					current = state;
				}
				return func(current, SetState);
			}, null);
		}

		private void SetState(TState newState)
		{
			lock (asyncLock)
			{
				state = newState;
			}
		}

		/// <summary>
		/// Replaces the held state.
		/// </summary>
		/// <param name="state">New state.</param>
		public delegate void StateSetter(TState state);
	}

	/// <summary>
	/// Represents an abstraction of a color.
	/// </summary>
	abstract class TerminalColor : IDisposable
	{
		/// <summary>
		/// Gets a color.
		/// </summary>
		/// <value>
		/// Color's value.
		/// </value>
		public Color Color { get; }

		/// <summary>
		/// Gets the ARGB value of the <see cref="Color"/>.
		/// </summary>
		/// <returns>
		/// The integer ARGB value of the <see cref="Color"/> structure.
		/// </returns>
		public int GetArgb()
		{
			return Color.ToArgb();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="TerminalColor"/> class.
		/// </summary>
		/// <param name="color">Initial color's value.</param>
		public TerminalColor(Color color)
		{
			Color = color;
		}

		/// <summary>
		/// Releases resources allocated by this instance.
		/// </summary>
		/// <param name="isDisposing">Indicates whether resources should be safely freed (<b>true</b>) or just released (<b>false</b>).</param>
		[SecuritySafeCritical]
		protected virtual void Dispose(bool isDisposing) { }

		/// <summary>
		/// Releases resources allocated by this instance.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		~TerminalColor()
		{
			Dispose(false);
		}
	}

	/// <summary>
	/// Represents a color with alpha-channel.
	/// </summary>
	class TerminalColorArgb : TerminalColor
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="TerminalColorArgb"/> class.
		/// </summary>
		/// <param name="color">Initial color's value.</param>
		public TerminalColorArgb(Color color)
			: base(color)
		{
		}
	}

	/// <summary>
	/// Represents an abstraction of the graphics used to draw the terminal screen.
	/// </summary>
	abstract class TerminalGraphics : IDisposable
	{
		/// <summary>
		/// Gets a value indicating whether this instance draws nothing.
		/// </summary>
		public virtual bool IsDummy => false;

		/// <summary>Does nothing.</summary>
		public virtual void SetClip(int x, int y)
		{
		}

		/// <summary>Does nothing.</summary>
		public virtual void ResetClip()
		{
		}

		/// <summary>Does nothing.</summary>
		public virtual void StartUpdating()
		{
		}

		/// <summary>Does nothing.</summary>
		public virtual void EndUpdating()
		{
		}

		/// <summary>
		/// Draws the specified cell.
		/// </summary>
		public abstract Rectangle[]? DrawCell(int column, int row, int x, int y, int width, int height);

		/// <summary>
		/// Copies an area of the screen from the position (<paramref name="oldX"/>, <paramref name="oldY"/>)
		/// to the position (<paramref name="newX"/>, <paramref name="newY"/>).
		/// </summary>
		public abstract void CopyArea(TerminalColor color, int oldX, int oldY, int newX, int newY);

		/// <summary>
		/// Draws a character specified by the <paramref name="c"/> with the specified font (<paramref name="font"/>), colors (<paramref name="fgColor"/>, <paramref name="bgColor"/>) and style (<paramref name="textStyle"/>),
		/// at the position defined by <paramref name="x"/> and <paramref name="y"/>.
		/// </summary>
		/// <param name="c"><see cref="char"/> to draw.</param>
		/// <param name="x">The x-coordinate of the <paramref name="c"/>.</param>
		/// <param name="y">The y-coordinate of the <paramref name="c"/>.</param>
		/// <param name="font">Font to use.</param>
		/// <param name="textStyle">Text style.</param>
		/// <param name="bgColor">Background color.</param>
		/// <param name="fgColor">Foreground color.</param>
		public abstract void DrawChar(char c, int x, int y, TerminalFont font, TextStyle textStyle, TerminalColor? bgColor, TerminalColor? fgColor);

		/// <summary>
		/// Allocates a new instance of the <see cref="TerminalColor"/> class with the specified color.
		/// </summary>
		/// <param name="color">Specifies the color of the new instance.</param>
		/// <returns>A new instance of the <see cref="TerminalColor"/> class.</returns>
		public abstract TerminalColor GetColor(Color color);

		/// <summary>
		/// Creates a new instance of <see cref="TerminalFont"/> class using the specified font description.
		/// </summary>
		/// <param name="description">The parameters of the font to create.</param>
		/// <returns>A new instance of the <see cref="TerminalFont"/> class.</returns>
		public abstract TerminalFont? GetFont(FontDescription description);

		/// <summary>
		/// Releases resources allocated by this instance.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		~TerminalGraphics()
		{
			Dispose(false);
		}

		/// <summary>
		/// Releases resources allocated by this instance.
		/// </summary>
		/// <param name="isDisposing">Indicates whether resources should be safely freed (<b>true</b>) or just released (<b>false</b>).</param>
		protected virtual void Dispose(bool isDisposing)
		{
		}
	}

	/// <summary>
	/// Represents an abstraction of a font.
	/// </summary>
	abstract class TerminalFont : IDisposable
	{
		/// <summary>
		/// Gets base font width.
		/// </summary>
		public abstract int BaseWidth { get; }

		/// <summary>
		/// Gets base font height.
		/// </summary>
		public abstract int BaseHeight { get; }

		/// <summary>
		/// Releases resources allocated by this instance.
		/// </summary>
		public virtual void Dispose()
		{
		}

		/// <summary>Does nothing.</summary>
		public virtual void Trim()
		{
		}
	}

	/// <summary>
	/// Graphics that draws nothing. GetColor still returns a real color object so callers can read
	/// its ARGB value, while GetFont returns null.
	/// </summary>
	sealed class NullGraphics : TerminalGraphics
	{
		/// <inheritdoc />
		public override bool IsDummy => true;

		/// <inheritdoc />
		public override Rectangle[]? DrawCell(int column, int row, int x, int y, int width, int height)
		{
			return null;
		}

		/// <inheritdoc />
		public override void CopyArea(TerminalColor color, int oldX, int oldY, int newX, int newY)
		{
		}

		/// <inheritdoc />
		public override void DrawChar(char c, int x, int y, TerminalFont font, TextStyle textStyle, TerminalColor? bgColor, TerminalColor? fgColor)
		{
		}

		/// <inheritdoc />
		public override void SetClip(int x, int y)
		{
		}

		/// <inheritdoc />
		public override void ResetClip()
		{
		}

		/// <inheritdoc />
		public override void StartUpdating()
		{
		}

		/// <inheritdoc />
		public override void EndUpdating()
		{
		}

		/// <inheritdoc />
		public override TerminalColor GetColor(Color color)
		{
			return new TerminalColorArgb(color);
		}

		/// <inheritdoc />
		public override TerminalFont? GetFont(FontDescription description)
		{
			return null;
		}
	}

	/// <summary>
	/// Represents a console wrapper that buffers written characters.
	/// </summary>
	class VTElementConsole : IConsole, IVersion
	{
		/// <summary>
		/// Core element of wrapper.
		/// </summary>
		readonly ConsoleCore console;
		readonly IVersion version;
		readonly object syncRoot;
		StringBuilder outputBuffer;
		int cursorPosition;
		bool lastCharacterWasCarriageReturn;
		bool versionChanging;
		object effectObject;

		int IConsole.WindowTop
		{
			get
			{
				return console.WindowTop;
			}
			set
			{
				// Buffered text is flushed before the setting changes, so already written
				// characters take the old value.
				lock (syncRoot)
				{
					FlushOutput();
					console.WindowTop = value;
				}
			}
		}

		int IConsole.WindowLeft
		{
			get
			{
				return console.WindowLeft;
			}
			set
			{
				lock (syncRoot)
				{
					FlushOutput();
					console.WindowLeft = value;
				}
			}
		}

		ConsoleUnderline IConsole.CursorUnderline
		{
			get
			{
				return console.CursorUnderline;
			}
			set
			{
				lock (syncRoot)
				{
					FlushOutput();
					console.CursorUnderline = value;
				}
			}
		}

		ConsoleTextAttributes IConsole.TextAttributes
		{
			get
			{
				return console.TextAttributes;
			}
			set
			{
				lock (syncRoot)
				{
					FlushOutput();
					console.TextAttributes = value;
				}
			}
		}

		ConsoleArea IConsole.VisibleArea
		{
			get
			{
				return console.VisibleArea;
			}
		}

		public ConsoleModes Features
		{
			get
			{
				return console.Features;
			}
			set
			{
				lock (syncRoot)
				{
					FlushOutput();
					console.Features = value;
				}
			}
		}

		bool IConsole.DrawCursor
		{
			get
			{
				return console.DrawCursor;
			}
			set
			{
				lock (syncRoot)
				{
					FlushOutput();
					console.DrawCursor = value;
				}
			}
		}

		public bool ChangeCellPosition
		{
			get
			{
				return console.ChangeCellPosition;
			}
			set
			{
				console.ChangeCellPosition = value;
			}
		}

		public int BufferWidth
		{
			get
			{
				return console.BufferWidth;
			}
		}

		public int BufferHeight
		{
			get
			{
				return console.BufferHeight;
			}
		}

		int IConsole.CursorLeft
		{
			get
			{
				lock (syncRoot)
				{
					// A pending carriage return makes the buffered column stale. Flushing first
					// returns the column the console actually reports.
					if (lastCharacterWasCarriageReturn)
					{
						FlushOutput();
						OnConsoleCursorMoved();
					}
					return cursorPosition;
				}
			}
		}

		public int CursorColumn
		{
			get
			{
				lock (syncRoot)
				{
					if (lastCharacterWasCarriageReturn)
					{
						FlushOutput();
						OnConsoleCursorMoved();
					}
					// The buffered column can reach BufferWidth, so it is clamped to the last
					// cell. For example, width 80 with position 80 gives 79.
					return (cursorPosition < console.BufferWidth) ? cursorPosition : console.BufferWidth - 1;
				}
			}
		}

		public int CursorTop
		{
			get
			{
				lock (syncRoot)
				{
					if (lastCharacterWasCarriageReturn)
					{
						FlushOutput();
						OnConsoleCursorMoved();
					}
					return console.CursorTop;
				}
			}
		}

		int IConsole.WindowWidth
		{
			get
			{
				return console.WindowWidth;
			}
		}

		int IConsole.WindowHeight
		{
			get
			{
				return console.WindowHeight;
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="VTElementConsole"/> class.
		/// </summary>
		/// <param name="console">Element which will be wrapped.</param>
		public VTElementConsole(ConsoleCore console)
		{
			this.console = console;
			syncRoot = this.console.SyncObject;
			version = this.console.Version;
			// The wrapper puts itself in place as the console's version handler. The previous
			// handler is kept in version, and calls are forwarded to it.
			this.console.Version = this;

			outputBuffer = new StringBuilder();
			// The column starts from the console so buffered writes count from the real position.
			cursorPosition = console.CursorLeft;
			lastCharacterWasCarriageReturn = false;

			this.console.Resetted += OnResetted;
			this.console.Resizing += OnResizing;
			effectObject = new object();
		}

		void OnResetted(object sender, EventArgs e)
		{
			// Pending text is pushed to the console before the writing hook reports the reset.
			FlushOutput();
			OnConsoleWritingOutput();
		}

		void OnResizing(object sender, EventArgs e)
		{
			// The column is reloaded from the console, because the resize can move the cursor.
			cursorPosition = console.CursorLeft;
			OnConsoleCursorMoved();
			OnConsoleWroteOutput();
			OnConsoleResizing();
		}

		/// <summary>
		/// Writes a character to the output.
		/// </summary>
		public virtual void WriteOutput(char character)
		{
			lock (syncRoot)
			{
				OnConsoleWritingOutput();
				outputBuffer.Append(character);
				// Control characters flush the buffer so the console applies their cursor effect
				// at once. A carriage return is only noted, so it is written together with the
				// character that follows it.
				if (IsControl(character))
				{
					if (character == '\r')
					{
						lastCharacterWasCarriageReturn = true;
					}
					else
					{
						FlushOutput();
						OnConsoleCursorMoved();
					}
				}
				else if (lastCharacterWasCarriageReturn)
				{ 
					FlushOutput();
					OnConsoleCursorMoved();
				}
				else
				{
					OnConsoleCharacterWritten(character);
					cursorPosition++;
					// The buffered column is only an estimate. Once it reaches the buffer width,
					// the text is flushed so the console handles wrapping. For example, at width
					// 80 the 80th printable character triggers a flush.
					if (cursorPosition >= console.BufferWidth)
					{
						FlushOutput();
						OnConsoleCursorMoved();
					}
				}

				OnConsoleWroteOutput();
				// This runs after OnConsoleWroteOutput. Backspace, delete and line feed raise
				// extra cursor hooks, and line feed also raises the buffer-end hook.
				switch (character)
				{
					case (char)0x08:
					case (char)0x7f:
						OnConsoleCursorMoved();
						break;
					case (char)0xA:
						OnConsoleBufferEndMoved();
						OnConsoleCursorMoved();
						break;
				}
			}
		}

		public void Beep()
		{
			console.Beep();
		}

		public void Invalidate()
		{
			console.Invalidate();
		}

		public void BeginUpdate()
		{
			console.BeginUpdate();
		}

		public void EndUpdate()
		{
			console.EndUpdate();
		}

		/// <see cref="IConsole.SetCursorPosition(int, int)"/>
		public void SetCursorPosition(int left, int top)
		{
			lock (syncRoot)
			{
				// Every direct console change flushes first, so buffered characters land before
				// the change and in order.
				FlushOutput();
				OnConsoleWritingOutput();
				console.SetCursorPosition(left, top);
				// SetCursorPosition and ClearArea can move the cursor column, so cursorPosition is
				// reloaded from the console.
				cursorPosition = console.CursorLeft;
				OnConsoleCursorMoved();
				OnConsoleWroteOutput();
			}
		}

		public void MoveLines(int oldLine, int newLine, int count, int bufferLeftToErase)
		{
			lock (syncRoot)
			{
				FlushOutput();
				OnConsoleWritingOutput();
				console.MoveLines(oldLine, newLine, count, bufferLeftToErase);
				OnConsoleCursorMoved();
				OnConsoleWroteOutput();
			}
		}

		public void MoveArea(int left, int top, int width, int height, int newLeft, int newTop)
		{
			lock (syncRoot)
			{
				FlushOutput();
				OnConsoleWritingOutput();
				console.MoveArea(left, top, width, height, newLeft, newTop);
				OnConsoleCursorMoved();
				OnConsoleWroteOutput();
			}
		}

		public void ClearScreen(ConsoleScreenAreaKind area)
		{
			lock (syncRoot)
			{
				FlushOutput();
				OnConsoleWritingOutput();
				console.ClearScreen(area);
				OnConsoleCursorMoved();
				OnConsoleWroteOutput();
			}
		}

		public void ClearArea(ConsoleArea area, bool allCells)
		{
			lock (syncRoot)
			{
				FlushOutput();
				OnConsoleWritingOutput();
				console.ClearArea(area, allCells);
				cursorPosition = console.CursorLeft;
				OnConsoleCursorMoved();
				OnConsoleWroteOutput();
			}
		}

		public void SetCharacterProperties(ConsoleStringPropertyData data)
		{
			lock (syncRoot)
			{
				FlushOutput();
				OnConsoleWritingOutput();
				console.SetCharacterProperties(data);
				OnConsoleWroteOutput();
			}
		}

		void IConsole.SetWindowPosition(int left, int top)
		{
			console.SetWindowPosition(left, top);
		}

		public void EnsureResolution()
		{
			// Output is flushed before version changes are reported, so the handler sees the
			// written text.
			FlushOutput();
			EnsureVersionResolved();
		}

		private void FlushOutput()
		{
			lock (syncRoot)
			{
				// The column is reloaded only when something was written. The carriage-return flag
				// is always cleared, even for an empty buffer.
				if (outputBuffer.Length > 0)
				{
					console.WriteOutput(outputBuffer.ToString());
					outputBuffer.Length = 0;
					cursorPosition = console.CursorLeft;
				}

				lastCharacterWasCarriageReturn = false;
			}
		}

		/// <summary>
		/// This method is called when the cursor position may have changed.
		/// </summary>
		protected virtual void OnConsoleCursorMoved() { }

		/// <summary>
		/// This method is called when a printable character is written to the output.
		/// </summary>
		protected virtual void OnConsoleCharacterWritten(char character)
		{
		}

		/// <summary>
		/// This method is called when a line feed is written to the output.
		/// </summary>
		protected virtual void OnConsoleBufferEndMoved() { }

		/// <summary>
		/// This method is called before the console is modified and after it has been reset.
		/// </summary>
		protected virtual void OnConsoleWritingOutput()
		{
		}

		/// <summary>
		/// This method is called after the console is modified.
		/// </summary>
		protected virtual void OnConsoleWroteOutput()
		{
		}

		/// <summary>
		/// This method is called when console is resized.
		/// </summary>
		protected virtual void OnConsoleResizing()
		{
		}

		private static bool IsControl(char character)
		{
			switch (character)
			{
				case (char)0x07: return true;
				case (char)0x08: return true;
				case (char)0x09: return true;
				case (char)0x0A: return true;
				// Vertical tab and form feed count as control characters here. They flush the
				// buffer and let the console apply their cursor effect.
				case (char)0x0B: return true;
				case (char)0x0C: return true;
				case (char)0x0D: return true;
				case (char)0x7f: return true;
				default: return false;
			}
		}

		public void EnsureVersionResolved()
		{
			// The unlocked read is a fast path. The flag is read again and cleared under the lock,
			// so each recorded change is reported to the previous handler once.
			var mustInform = versionChanging;
			if (!mustInform) return;
			bool result;
			lock (effectObject)
			{
				result = versionChanging;
				versionChanging = false;
			}
			if (result)
				version.OnVersionChanged();
		}

		/// <summary>
		/// This only records that the version changed. The previous handler is told later, from
		/// EnsureVersionResolved.
		/// </summary>
		void IVersion.OnVersionChanged()
		{
			lock (effectObject)
			{
				versionChanging = true;
			}
		}

		public void RequestResize()
		{
			version.OnResize();
		}

		void IVersion.OnResize()
		{
		}

		void IVersion.UpdateCursor(ref int left, ref int top, bool visible, out CursorStyle cursorStyle)
		{
			version.UpdateCursor(ref left, ref top, visible, out cursorStyle);
		}

		void IConsole.HandleActionRequest(ActionRequestEventArgs requestArguments)
		{
			// Buffered output is flushed so the previous handler sees the console as written so
			// far.
			FlushOutput();
			version.HandleActionRequestEx(requestArguments);
		}

		void IVersion.HandleActionRequestEx(ActionRequestEventArgs arguments)
		{
		}

		IBufferEventController IConsole.BufferEventController
		{
			get
			{
				return console.BufferEventController;
			}
			set
			{
				// Assigning the same controller again does not notify the previous handler.
				if (console.BufferEventController == value)
					return;

				console.BufferEventController = value;
				version.OnBufferEventControllerChanged();
			}
		}

		void IVersion.OnBufferEventControllerChanged()
		{
		}
	}
}

namespace Rebex.Legacy
{
	/// <summary>
	/// Provides Begin/End style binding methods for <see cref="Rebex.TerminalEmulation.VirtualTerminal"/>.
	/// </summary>
	public static class VirtualTerminalExtensions
	{
		/// <summary>
		/// Begins binding the terminal to a shell channel created by the specified factory.
		/// </summary>
		public static IAsyncResult BeginBind(this Rebex.TerminalEmulation.VirtualTerminal instance, Rebex.TerminalEmulation.IShellChannelFactory factory, AsyncCallback callback, object state)
		{
			// Begin/End binding is forwarded to the terminal's core methods. EndBind must receive
			// the IAsyncResult returned by BeginBind.
			return instance.BeginBindCore(factory, callback, state);
		}

		/// <summary>
		/// Ends binding started by <see cref="BeginBind"/>.
		/// </summary>
		public static void EndBind(this Rebex.TerminalEmulation.VirtualTerminal instance, IAsyncResult asyncResult)
		{
			instance.EndBindCore(asyncResult);
		}
	}
}

/// <summary>
/// Provides string hashing.
/// </summary>
internal sealed class StringHashHelper
{
	/// <summary>
	/// Generates FNV-1a hash of the given string (<paramref name="input"/>).
	/// </summary>
	/// <param name="input">String to hash.</param>
	/// <returns>Hash of the given string, or zero when the string is null.</returns>
	internal static uint CreateStringHash(string input)
	{
		unchecked
		{
			var hash = default(uint);

			if (input != null)
			{
				// FNV offset basis. An empty string skips the loop and returns 2166136261, while
				// null returns 0, so the two stay distinct.
				hash = 2166136261;

				foreach (var character in input)
				{
					// FNV-1a step: XOR first, then multiply by the FNV prime, wrapping modulo
					// 2^32. Each UTF-16 char is mixed in whole, not byte by byte, so results
					// differ from byte-oriented FNV-1a of the same text.
					hash = (character ^ hash) * 16777619;
				}
			}

			return hash;
		}
	}
}

/// <summary>
/// Provides product information.
/// </summary>
internal static class TerminalProductInfo
{
	public static ProductInfo GetProductInfo()
	{
		return new ProductInfo(PerpetualSupportTierId.Terminal, "Terminal", 8044, "R6.1", ".NET 4.6-4.8", LicensingReleaseId.v6);
	}
}
