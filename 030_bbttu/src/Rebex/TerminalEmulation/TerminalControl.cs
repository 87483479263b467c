/*
 * Hosts a terminal session in a Windows Forms control. It draws a TerminalArea character grid on a
 * GDI canvas and turns keyboard, mouse and wheel input into sends through Scripting to a shell
 * channel held by NetworkIO. It also keeps a vertical scrollbar in step with the scrollback
 * history. Calls arriving from background threads (scrollbar updates, mouse tracking, server
 * action requests) are moved to the UI thread through InvokeOnUiThread and an ActionQueue. A 100
 * ms timer applies deferred scrollbar and resize work under terminalArea.SyncRoot. Bind attaches a
 * channel made by a factory and may start automatic processing, Unbind stops it and raises
 * Disconnected, and failures in sends and processing go through HandleError.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Security;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Rebex.TerminalEmulation
{
	public class TerminalControl : Control, ITerminal, ITerminalHost, ITerminalView
	{
		#region Fields

		/// <summary>
		/// True while the canvas is being created or recreated, so WndProc does not start another
		/// recreation in the middle of that work.
		/// </summary>
		private bool canvasUpdating;
		/// <summary>
		/// Window handle the current canvas was built for; WndProc compares it with Handle to
		/// notice a new window handle.
		/// </summary>
		private volatile IntPtr activeCanvasHandle;
		private readonly NetworkIO networkIO;
		private readonly TerminalArea terminalArea;
		private readonly Scripting scripting;
		private readonly FileTransfers transfers;
		private readonly TerminalScreen screen;
		private TerminalOptions options;
		private TextWriter recorder;
		/// <summary>
		/// Lock for binding, the data processing mode and the cursor blink timer; separate from
		/// terminalArea.SyncRoot, which guards scroll and resize state.
		/// </summary>
		private readonly object syncRoot;
		private bool resizingEnabled;
		/// <summary>
		/// Native region handle reused by WndProc as the target of GetUpdateRgn; created only when
		/// Win32 is available and deleted in DisposeInternal.
		/// </summary>
		private IntPtr updateRegionHandle;
		/// <summary>
		/// Update region captured in WM_PAINT before base processing; OnPaintInternal consumes it,
		/// disposes it and sets it back to null.
		/// </summary>
		private Region updateRegion;
		private SolidBrush solidBrush;
		private ScrollBar scrollbar;
		/// <summary>
		/// Scrollbar Maximum last written by UpdateScrollbarSettings, compared by
		/// ShouldUpdateScrollbar to detect growth of the history.
		/// </summary>
		private int lastMaxScroll;
		/// <summary>
		/// Environment.TickCount of the last scrollbar update, or null before the first one; used
		/// to throttle updates closer than 10 ms apart.
		/// </summary>
		private int? lastScrollbarUpdate;
		private bool clipboardAccessible;
		private bool scrollbackResetOnDisplayActivity;
		private bool mousePasteDisabled;
		/// <summary>
		/// Tick count before which a pending resize is not applied; ScheduleResize sets it 500 ms
		/// ahead.
		/// </summary>
		private int resizeDueTime;
		private bool resizePending;
		/// <summary>
		/// Set when a scrollbar update was deferred to updateTimer; cleared by
		/// UpdateScrollbarSettings.
		/// </summary>
		private bool scrollUpdatePending;

		// Checks pending scrollbar and size changes every 100 ms.
		private readonly System.Windows.Forms.Timer updateTimer;

		// Windows-specific stuff
		private AltKeyMode altKeyMode;
		private bool suppressShortcutKeys;
		private bool suppressAltAsMenuKey;
		private System.Windows.Forms.Timer cursorBlinkTimer;
		private bool cursorBlinkPhase;

		private const AltKeyMode DefaultAltKeyMode = AltKeyMode.MenuAndTerminal;
		private const MouseWheelMode DefaultMouseWheelMode = MouseWheelMode.ScrollGui;
		private const bool DefaultEnableMouseWheel = true;
		private const bool DefaultSuppressShortcutKeys = false;
		private const bool DefaultSuppressAltAsMenuKey = false;
		private const bool DefaultUserInputEnabled = true;
		private const bool DefaultAutoAdjustTerminalSize = true;
		private const bool DefaultScrollBarEnabled = true;
		private const bool DefaultMousePasteDisabled = false;
		private const bool DefaultScrollbackResetOnDisplayActivity = true;
		private const TextSelectionMode DefaultSelectionMode = TextSelectionMode.Standard;
		private const bool DefaultMouseSelectionCopiesToClipboard = true;

		private ILogWriterProvider logWriterProvider;
		/// <summary>
		/// Holds actions queued by background threads in InvokeOnUiThread until the UI thread runs
		/// ProcessPending.
		/// </summary>
		private readonly ActionQueue invokeQueue;

		/// <summary>
		/// Milliseconds InvokeOnUiThread waits for the UI thread (60 s); with a debugger attached
		/// it waits up to DebuggerInvokeTimeout in total (1200 s).
		/// </summary>
		private const int InvokeTimeout = 60000;
		private const int DebuggerInvokeTimeout = 1200000;

		/// <summary>
		/// Raised while UpdateScrollbarSettings writes scrollbar properties, so
		/// Scrollbar_ValueChanged ignores the resulting ValueChanged events.
		/// </summary>
		private bool scrollbarUpdating;
		/// <summary>
		/// Display offset last reported through ScrollChanged; the event fires only when the offset
		/// differs from this.
		/// </summary>
		private int lastScrollPosition;
		private Canvas canvas;
		/// <summary>
		/// Incremented on each focus loss; key handlers read it before and after calling the base
		/// method to detect that a handler moved the focus.
		/// </summary>
		private int focusChangeCount;
		private bool altDown;
		private bool altGrDown;
		private bool shiftDown;
		private bool controlDown;
		/// <summary>
		/// Key code captured in OnKeyDown and consumed by ProcessTypedChar; zero means the next
		/// typed character is not sent.
		/// </summary>
		private int keyCode;
		private CursorStyle cursorStyle;
		private TextSelectionMode selectionMode;
		/// <summary>
		/// Unit chosen by click count (single, double, triple) and kept for the whole drag.
		/// </summary>
		private SelectionUnit selectionUnit;
		private bool mouseSelecting;
		/// <summary>
		/// Cell where the current or last mouse selection began; Shift+click extends the selection
		/// from here.
		/// </summary>
		private Point selectionStart;
		private TextSelectionMode mouseSelectionMode;
		/// <summary>
		/// Set after a right-click paste so that the matching move and release events are not
		/// forwarded to the server.
		/// </summary>
		private bool pasteClickPending;
		private System.Windows.Forms.Timer selectionTimer;
		/// <summary>
		/// Last mouse move event, replayed by SelectionTimer_Tick to extend the selection while
		/// autoscrolling.
		/// </summary>
		private MouseEventArgs lastMouseEvent;
		private int? lastClickTime;
		private Point lastClickPosition;
		private int clickCount;

		private volatile bool automaticProcessing = true;
		private bool scrollBarEnabled = true;
		private bool mouseSelectionCopiesToClipboard = true;
		private MouseWheelMode mouseWheelMode = MouseWheelMode.ScrollGui;
		private bool mouseWheelEnabled = true;
		private bool userInputEnabled = true;
		private bool autoAdjustTerminalSize = true;
		private Cursor textCursor = Cursors.IBeam;
		private Cursor mouseCursor = Cursors.Arrow;

		/// <summary>
		/// Identity matrix passed to GetRegionScans so region rectangles come back in control
		/// coordinates.
		/// </summary>
		private static readonly Matrix regionScanMatrix = new Matrix();

		#endregion

		internal IntPtr UpdateRegionHandle
		{
			get { return updateRegionHandle; }
		}

		internal int ScrollBarWidth
		{
			get { return scrollbar.Width; }
		}

		bool ITerminal.IsDisposed
		{
			get { return IsDisposed; }
		}

		/// <summary>
		/// Runs action on the UI thread and blocks the caller until it finishes. On the UI thread
		/// it runs inline. From another thread it queues the action, posts ProcessPending with
		/// BeginInvoke and waits on the handle returned by the queue. Does nothing once the control
		/// is disposed.
		/// </summary>
		private void InvokeOnUiThread(string operation, Action action)
		{
			if (IsDisposed)
				return;

			WaitHandle done;
			try
			{
				if (InvokeRequired)
				{
					done = invokeQueue.Enqueue(action);
					BeginInvoke(new Action(invokeQueue.ProcessPending));
				}
				else
				{
					done = null;
				}
			}
			catch (ObjectDisposedException)
			{
				// The control was disposed while the action was being queued or posted; the action
				// is dropped without error.
				return;
			}

			if (done == null)
			{
				action();
				return;
			}

			// The wait handle is disposed only when the action completed in time; on the debugger
			// path it is left to the queue.
			if (done.WaitOne(InvokeTimeout))
			{
				done.Dispose();
				return;
			}

			// give more time when debugging
			if (Debugger.IsAttached && done.WaitOne(DebuggerInvokeTimeout - InvokeTimeout))
				return;

			// Neither wait succeeded, for example because the UI thread is blocked; the caller
			// gets a TerminalException naming the operation.
			throw new TerminalException(TerminalExceptionStatus.ProcessingError, StringUtil.Format("Unable to invoke action on the main thread ('{0}').", new object[] { operation }));
		}

		#region public events & EventArgs

		[Description("Occurs when the screen resize is requested by the server.")]
		public event EventHandler<RemoteResizeEventArgs> RemoteResize;
		/// <summary>
		/// Handles the <see cref="RemoteResize"/> event.
		/// </summary>
		/// <param name="e">Event arguments.</param>
		protected virtual void OnRemoteResize(RemoteResizeEventArgs e)
		{
			// The delegate is copied to a local, so an unsubscribe on another thread between the
			// null check and the call cannot turn it into a null call.
			var handler = RemoteResize;
			if (handler != null) handler(this, e);
		}

		[Description("Occurs when the screen is resized.")]
		public event EventHandler<ScreenResizeEventArgs> ScreenResize;
		/// <summary>
		/// Handles the <see cref="ScreenResize"/> event.
		/// </summary>
		/// <param name="e">Event arguments.</param>
		protected virtual void OnScreenResize(ScreenResizeEventArgs e)
		{
			var handler = ScreenResize;
			if (handler != null) handler(this, e);
		}

		[Description("Occurs when the screen is scrolled.")]
		public event EventHandler ScrollChanged;
		/// <summary>
		/// Handles the <see cref="ScrollChanged"/> event.
		/// </summary>
		/// <param name="e">Event arguments.</param>
		protected virtual void OnScrollChanged(EventArgs e)
		{
			var handler = ScrollChanged;
			if (handler != null) handler(this, e);
		}

		[Description("Occurs when a cursor color needs to be determined.")]
		public event EventHandler<CursorColorEventArgs> CursorColor;
		/// <summary>
		/// Handles the <see cref="CursorColor"/> event.
		/// </summary>
		/// <param name="e">Event arguments.</param>
		protected virtual void OnCursorColor(CursorColorEventArgs e)
		{
			var handler = CursorColor;
			if (handler != null) handler(this, e);
		}

		/// <summary>
		/// Decides the colors used to draw the cursor cell. Default colors are fore 0 and back 11
		/// when the incoming back color is 3, otherwise back 10. A CursorColor handler may override
		/// both colors. Without a handler, the defaults replace the cell colors only when
		/// cursorBlinkPhase is false. In the other blink phase the cell keeps its own colors, which
		/// produces the blink.
		/// </summary>
		void ITerminalView.GetCursorColor(ref int foreColor, ref int backColor, bool hasCurrentColor, out CursorStyle cursorStyle)
		{
			int defaultForeColor = 0;
			int defaultBackColor = (backColor == 3) ? 11 : 10;

			var handler = CursorColor;
			if (handler != null)
			{
				CursorColorEventArgs e = new CursorColorEventArgs(cursorBlinkPhase, foreColor, backColor, defaultForeColor, defaultBackColor, hasCurrentColor);
				handler(this, e);
				foreColor = e.ForeColor;
				backColor = e.BackColor;
			}
			else if (!cursorBlinkPhase)
			{
				foreColor = defaultForeColor;
				backColor = defaultBackColor;
			}

			cursorStyle = this.cursorStyle;
		}

		[Description("Occurs when a specific client action is requested by the server.")]
		public event EventHandler<ActionRequestEventArgs> ActionRequested;
		/// <summary>
		/// Handles the <see cref="ActionRequested"/> event.
		/// </summary>
		/// <param name="e">Event arguments.</param>
		protected virtual void OnActionRequested(ActionRequestEventArgs e)
		{
			var handler = ActionRequested;
			if (handler != null) handler(this, e);
		}

		/// <summary>
		/// Called by the terminal core, possibly off the UI thread, so the events are raised
		/// through InvokeOnUiThread. RemoteResize is raised only for a pixel-size request that has
		/// a subscriber; ActionRequested is raised for every request.
		/// </summary>
		void ITerminalView.RequestAction(ActionRequestEventArgs e)
		{
			InvokeOnUiThread("ActionRequested", delegate
				{
					if (e.Action == RequestedAction.SetScreenSizeToXYinPixels && RemoteResize != null)
					{
						OnRemoteResize(new RemoteResizeEventArgs(e.Number, e.Number2));
					}
					OnActionRequested(e);
				});
		}

		/// <summary>
		/// Jumps back to the live screen (offset 0) when output arrives, unless
		/// ScrollbackResetOnDisplayActivity is off or the view is already at the bottom.
		/// </summary>
		void ITerminalView.ResetScrollbackOnDisplayActivity()
		{
			if (!ScrollbackResetOnDisplayActivity)
				return;

			if (terminalArea.DisplayOffset != 0)
			{
				terminalArea.SetDisplayOffset(0, true);
			}
		}

		[Description("Occurs when the data are received from the server.")]
		public event EventHandler<DataReceivedEventArgs> DataReceived
		{
			// Subscriptions go straight to the Scripting instance, which raises this event.
			add { scripting.DataReceived += value; }
			remove { scripting.DataReceived -= value; }
		}

		[Description("Occurs when disconnected from the server.")]
		public event EventHandler Disconnected;
		/// <summary>
		/// Called when disconnected from the server.
		/// </summary>
		/// <param name="e">Event arguments.</param>
		protected virtual void OnDisconnected(EventArgs e)
		{
			var handler = Disconnected;
			if (handler != null) handler(this, e);
		}

		[Description("Occurs when an exception occurred while DataProcessingMode.Automatic was in progress.")]
		public event EventHandler<ErrorEventArgs> ProcessingError;
		/// <summary>
		/// Called when an exception occurs during DataProcessingMode.Automatic.
		/// </summary>
		/// <param name="e">Event arguments.</param>
		protected virtual void OnProcessingError(ErrorEventArgs e)
		{
			var handler = ProcessingError;
			if (handler != null) handler(this, e);
		}

		[Description("Occurs when a selection is changed.")]
		public event EventHandler<SelectionChangedEventArgs> SelectionChanged;
		/// <summary>
		/// Handles the <see cref="SelectionChanged"/> event.
		/// </summary>
		/// <param name="e">Event arguments.</param>
		protected virtual void OnSelectionChanged(SelectionChangedEventArgs e)
		{
			var handler = SelectionChanged;
			if (handler != null) handler(this, e);
		}

		public event EventHandler<ClipboardOperationEventArgs> Pasting;
		private void OnPasting(ClipboardOperationEventArgs e)
		{
			var handler = Pasting;
			if (handler != null) handler(this, e);
		}

		public event EventHandler<ClipboardOperationEventArgs> Copying;
		private void OnCopying(ClipboardOperationEventArgs e)
		{
			var handler = Copying;
			if (handler != null) handler(this, e);
		}

		#endregion

		#region History

		[Description("Maximum history buffer length (0..99999).")]
		public int HistoryMaxLength
		{
			get { return terminalArea.HistoryMaxLength; }
			// Negative values throw, and values above 99999 are clamped. When SetHistoryMaxLength
			// returns false, the scrollbar update and the scroll notification are skipped.
			set
			{
				if (value < 0)
					throw ErrorHelper.ArgumentOutOfRange("value", value, "Argument is out of range of valid values.");

				if (value > 99999)
					value = 99999;

				if (!terminalArea.SetHistoryMaxLength(value, false))
					return;

				UpdateScrollbarSettings();
				NotifyScrollChanged();
			}
		}

		[Description("History buffer length (0..HistoryMaxLength).")]
		public int HistoryLength
		{
			get { return terminalArea.HistoryLength; }
		}

		#endregion

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="TerminalControl"/> class.
		/// </summary>
		[SecuritySafeCritical]
		public TerminalControl()
		{
			// canvasUpdating starts true because CreateCanvas reads Handle, which creates the
			// window and lets messages reach WndProc; the flag keeps WndProc from recreating the
			// canvas during construction.
			syncRoot = new object();
			canvasUpdating = true;

			// setup screen
			terminalArea = new TerminalArea(CreateCanvas(), null, this, 80, 25, TerminalFont.Default);
			// Records the handle the first canvas belongs to, so WndProc recreates the canvas only
			// when the handle later changes.
			activeCanvasHandle = Handle;
			canvasUpdating = false;

			// setup IO
			networkIO = new NetworkIO();
			scripting = new Scripting(networkIO, this, terminalArea);
			transfers = new FileTransfers(this, networkIO, networkIO, networkIO, networkIO);
			// The screen wraps both the drawn area and the processor's buffer, so scripting has to
			// exist before it.
			screen = new TerminalScreen(terminalArea, scripting.Processor.Buffer);

			// Must follow the creation of scripting, networkIO, terminalArea and screen, because
			// the Options setter applies the options to each of them.
			Options = new TerminalOptions();

			scrollbar = new VScrollBar();
			invokeQueue = new ActionQueue();
			scrollbackResetOnDisplayActivity = true;

			// bounding box = terminal region + scrollbar
			int screenWidth = terminalArea.Columns * terminalArea.CellWidth;
			int screenHeight = terminalArea.Rows * terminalArea.CellHeight;
			Size = new Size(screenWidth + scrollbar.Width, screenHeight);

			// setup scrollbar
			scrollbar.Bounds = new Rectangle(screenWidth, 0, scrollbar.Width, screenHeight);
			scrollbar.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right;
			scrollbar.ValueChanged += Scrollbar_ValueChanged;
			// Called before any history exists, so the scrollbar starts with Maximum = Rows - 1
			// and Value = 0.
			UpdateScrollbarSettings();
			Controls.Add(scrollbar);

			// make window transparency possible
			if (Win32.IsAvailable)
			{
				updateRegionHandle = Win32.CreateRectRgn(0, 0, 0, 0);
			}
			// The control paints everything itself in OnPaint. WndProc and OnPaintBackground
			// suppress background erasing, and pixels outside the grid are filled with the
			// terminal's default background color.
			DoubleBuffered = false;
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.AllPaintingInWmPaint, false);
			UpdateStyles();
			BackColor = Color.Magenta;
			UpdateMousePointer();

			scrollbar.Cursor = Cursors.Arrow;

			// show something in the designer
			if (DesignMode)
				screen.WriteLine("Hello world!");

			// Created disabled; ScheduleResize and StartUpdateTimer enable it, and each tick
			// disables it again once nothing is pending.
			updateTimer = new System.Windows.Forms.Timer();
			updateTimer.Interval = 100;
			updateTimer.Tick += UpdateTimer_Tick;
			updateTimer.Enabled = false;
			// Set last: the Size assignment above raises OnResize, and ScheduleResize would use
			// updateTimer before it is created.
			resizingEnabled = true;
		}

		#endregion

		#region UI Events

		/// <summary>
		/// Maps the scrollbar position to a display offset: offset = HistoryLength - Value, clamped
		/// to 0..HistoryLength. With 100 history lines, Value 100 shows the live screen (offset 0),
		/// and Value 40 shows offset 60.
		/// </summary>
		private void Scrollbar_ValueChanged(object sender, EventArgs e)
		{
			// ignore changes made by UpdateScrollbarSettings
			if (scrollbarUpdating)
				return;

			lock (terminalArea.SyncRoot)
			{
				int length = terminalArea.HistoryLength;
				int offset = Math.Min(Math.Max(0, length - scrollbar.Value), terminalArea.HistoryLength);
				terminalArea.SetDisplayOffset(offset, false);
			}

			NotifyScrollChanged();
		}

		/// <summary>
		/// Raises ScrollChanged only when the display offset differs from the one last reported, so
		/// repeated calls with no movement stay silent.
		/// </summary>
		private void NotifyScrollChanged()
		{
			int actual = terminalArea.DisplayOffset;
			if (lastScrollPosition == actual)
				return;

			lastScrollPosition = actual;
			OnScrollChanged(EventArgs.Empty);
		}

		#endregion

		#region Scrollback management (internal)

		/// <summary>
		/// Updates scrollbar maximum and value.
		/// </summary>
		private void UpdateScrollbarSettings()
		{
			lock (terminalArea.SyncRoot)
			{
				scrollUpdatePending = false;
				if (!scrollBarEnabled)
					return;
				scrollbarUpdating = true;

				int length = terminalArea.HistoryLength;
				int bufferMax = length + (terminalArea.Rows - 1);
				int bufferVal = Math.Max(length - terminalArea.DisplayOffset, 0);

				scrollbar.Minimum = 0;
				scrollbar.Maximum = bufferMax;
				lastMaxScroll = bufferMax;

				scrollbar.LargeChange = terminalArea.Rows;
				scrollbar.SmallChange = 1;
				scrollbar.Value = bufferVal;

				scrollbarUpdating = false;
				lastScrollbarUpdate = Environment.TickCount;
			}
		}

		/// <summary>
		/// The update decision is made on the calling thread under terminalArea.SyncRoot, then
		/// applied on the UI thread. When the update is deferred, the notification also waits for
		/// the timer tick, which calls NotifyScrollChanged itself.
		/// </summary>
		void ITerminalView.UpdateScrollBar()
		{
			bool needsTimer;
			bool update = ShouldUpdateScrollbar(out needsTimer);
			InvokeOnUiThread("UpdateScrollBar", delegate
				{
					if (update)
					{
						if (needsTimer)
						{
							StartUpdateTimer();
							return;
						}
						UpdateScrollbarSettings();
					}
					NotifyScrollChanged();
				});
		}

		/// <summary>
		/// Returns false when the scrollbar is disabled, or when a change is seen while an update
		/// is already scheduled; otherwise true. needsTimer is set, and the update marked pending,
		/// when the last update was under 10 ms ago. With the last update at tick 1000, a call at
		/// 1005 is deferred and one at 1015 runs at once.
		/// </summary>
		private bool ShouldUpdateScrollbar(out bool needsTimer)
		{
			needsTimer = false;
			lock (terminalArea.SyncRoot)
			{
				if (!scrollBarEnabled)
					return false;

				int length = terminalArea.HistoryLength;
				int trueMax = length + (terminalArea.Rows - 1);
				int bufferVal = Math.Max(length - terminalArea.DisplayOffset, 0);

				if (trueMax > lastMaxScroll || bufferVal < lastMaxScroll)
				{
					int now = Environment.TickCount;
					int timeSince = lastScrollbarUpdate.HasValue ? (now - lastScrollbarUpdate.Value) : int.MaxValue;

					// an update is already scheduled
					if (scrollUpdatePending)
						return false;

					// too soon after the last update, postpone it
					if (timeSince >= 0 && timeSince < 10)
					{
						scrollUpdatePending = true;
						needsTimer = true;
					}
				}
			}

			return true;
		}

		private void StartUpdateTimer()
		{
			updateTimer.Enabled = true;
		}

		#endregion

		#region Mouse Tracking (internal)

		void ITerminalView.UpdateMouseTracking()
		{
			InvokeOnUiThread("MouseTracking", UpdateMousePointer);
		}

		/// <summary>
		/// Shows the mouse-mode pointer only while the server tracks the mouse and Shift is up.
		/// Holding Shift shows the text pointer, matching the LocalOverride case of GetMouseMode.
		/// </summary>
		private void UpdateMousePointer()
		{
			// change the visible pointer
			if (terminalArea.MouseTrackingEnabled && !shiftDown)
			{
				Cursor = mouseCursor;
				return;
			}
			Cursor = textCursor;
		}

		#endregion

		#region Cursor Handling

		/// <summary>
		/// Gets or sets the Cursor image visible when text is being displayed.
		/// </summary>
		[Browsable(true), Description("Cursor to display in standard text mode.")]
		public Cursor CursorText
		{
			get { return textCursor; }
			set
			{
				// A null value falls back to Cursors.Default.
				textCursor = value ?? Cursors.Default;
				UpdateMousePointer();
			}
		}

		/// <summary>
		/// Gets or sets the Cursor image visible when terminal mouse mode is enabled. Terminal
		/// mouse mode can be temporarily disabled by holding Shift during mouse actions.
		/// </summary>
		[Browsable(true), Description("Cursor to display in mouse enabled mode.")]
		public Cursor CursorMouse
		{
			get { return mouseCursor; }
			set
			{
				mouseCursor = value ?? Cursors.Default;
				UpdateMousePointer();
			}
		}

		/// <exclude/>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override Cursor Cursor
		{
			get { return base.Cursor; }
			set { base.Cursor = value; }
		}

		#endregion

		#region Managed Resource Management

		/// <summary>
		/// Releases the unmanaged resources used by the <see cref="Control"/> and optionally releases the managed resources.
		/// </summary>
		/// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
		protected override void Dispose(bool disposing)
		{
			DisposeInternal(disposing);
		}

		[SecuritySafeCritical]
		private void DisposeInternal(bool disposing)
		{
			// The base class is disposed first. The native region is freed on both the disposing
			// and the finalizer path, while brushes, timers, the selection and the network
			// connection are released only when disposing.
			base.Dispose(disposing);

			if (updateRegionHandle != IntPtr.Zero)
			{
				Win32.DeleteObject(updateRegionHandle);
				updateRegionHandle = IntPtr.Zero;
			}

			if (!disposing)
				return;

			if (solidBrush != null)
			{
				solidBrush.Dispose();
			}
			if (cursorBlinkTimer != null)
			{
				cursorBlinkTimer.Dispose();
			}
			StopMouseSelection();
			// Clearing the handle makes WndProc see a handle change if messages still arrive,
			// rather than keep using the old canvas.
			activeCanvasHandle = IntPtr.Zero;
			terminalArea.DisposeManagedResources();

			networkIO.Close(false);
		}

		#endregion

		#region Terminal Handling

		protected override void OnPaintBackground(PaintEventArgs pevent)
		{
			// intentionally not calling base.OnPaintBackground(pevent); , no background painting
		}

		/// <summary>
		/// Creates the canvas from a new Graphics object for this control's window handle. Throws
		/// when a canvas already exists, so WndProc sets canvas to null before calling it.
		/// </summary>
		private Canvas CreateCanvas()
		{
			if (canvas != null)
				throw new InvalidOperationException("Canvas already created.");

			Graphics graphics = CreateGraphics();
			canvas = Canvas.Create(graphics, Handle, true);
			return canvas;
		}

		#endregion

		#region Control Overrides

		/// <summary>
		/// Raises the <see cref="Control.CreateControl"/> event.
		/// </summary>
		protected override void OnCreateControl()
		{
			base.OnCreateControl();
			try
			{
				// Probes the clipboard once. If the probe throws, for example with
				// ThreadStateException on a thread that is not STA, clipboardAccessible stays
				// false and selection, copy and all pasting stay disabled.
				Clipboard.ContainsText();
				clipboardAccessible = true;
			}
			catch (ThreadStateException)
			{
				// The clipboard seems to be inaccessible.
				// Further attempts to use it would cause an exception.
			}
			catch (ExternalException)
			{
			}
		}

		/// <summary>
		/// Win32 message ids used by WndProc, ProcessCmdKey and PreProcessMessage; KF_EXTENDED is
		/// bit 24 of a key message's lParam, set for extended keys.
		/// </summary>
		private const int WM_PAINT = 0x000F;
		private const int WM_ERASEBKGND = 0x0014;
		private const int WM_KEYDOWN = 0x0100;
		private const int WM_SYSCHAR = 0x0106;
		private const int SIMPLEREGION = 3;
		private const long KF_EXTENDED = 0x01000000L;

		[SecuritySafeCritical]
		protected override void WndProc(ref Message m)
		{
			// Recreates the canvas when the control has a new window handle. It is skipped while a
			// recreation is running or while WinForms is itself recreating the handle.
			if (!canvasUpdating)
			{
				// recreate the canvas when the window handle changes
				IntPtr handle = Handle;
				if (handle != IntPtr.Zero && activeCanvasHandle != handle && !RecreatingHandle)
				{
					canvasUpdating = true;
					canvas = null;
					terminalArea.ResetCanvas(CreateCanvas());
					activeCanvasHandle = Handle;
					canvasUpdating = false;
				}
			}

			// handle transparency
			if (Win32.IsAvailable)
			{
				bool handled = false;
				switch (m.Msg)
				{
					case WM_PAINT:
						// The update region has to be read before base.WndProc, because the Win32
						// BeginPaint call made during painting validates the window and empties
						// it. Only a simple single-rectangle region is kept; otherwise
						// OnPaintInternal falls back to the clip rectangle.
						if (SIMPLEREGION == Win32.GetUpdateRgn(activeCanvasHandle, updateRegionHandle, false))
						{
							updateRegion = Region.FromHrgn(updateRegionHandle);
						}
						else
						{
							updateRegion = null;
						}
						break;
					case WM_ERASEBKGND:
						// Background erasing is swallowed, so the terminal is not cleared to
						// BackColor before each repaint.
						handled = true;
						break;
				}
				if (handled)
				{
					m.Result = IntPtr.Zero;
					return;
				}
			}
			base.WndProc(ref m);
		}

		/// <summary>
		/// Raises the <see cref="Control.Paint"/> event.
		/// </summary>
		/// <param name="e">Event arguments.</param>
		protected override void OnPaint(PaintEventArgs e)
		{
			OnPaintInternal(e);
		}

		[SecuritySafeCritical]
		private void OnPaintInternal(PaintEventArgs e)
		{
			// Splits the update region into the part inside the grid's pixel bounds (toPaint) and
			// the leftover outside it. The leftover is filled with the default background color,
			// and each rectangle of toPaint is redrawn cell by cell through RepaintArea.
			base.OnPaint(e);

			// No region was captured in WM_PAINT, either because Win32 is unavailable or because
			// the region was not simple, so the clip rectangle is used.
			if (updateRegion == null)
			{
				updateRegion = new Region(e.ClipRectangle);
			}

			// determine if the update rectangle is really inside the terminal
			Region terminalBounds = new Region(new Rectangle(0, 0, terminalArea.PixelWidth, terminalArea.PixelHeight));
			Region toPaint = terminalBounds.Clone();
			toPaint.Intersect(updateRegion);
			updateRegion.Exclude(terminalBounds);
			terminalBounds.Dispose();

			Graphics g = e.Graphics;
			if (!updateRegion.IsEmpty(g))
			{
				// draw the part of update region outside the terminal
				Color targetColor = terminalArea.DefaultBackColor;
				// The brush is cached between paints and replaced only when the terminal's default
				// background color changes.
				if (solidBrush == null)
				{
					solidBrush = new SolidBrush(targetColor);
				}
				else
				{
					if (solidBrush.Color != targetColor)
					{
						solidBrush.Dispose();
						solidBrush = new SolidBrush(targetColor);
					}
				}
				e.Graphics.FillRegion(solidBrush, updateRegion);
			}

			// Nothing inside the grid needs painting; both regions are released so the next
			// WM_PAINT starts fresh.
			if (toPaint.IsEmpty(g))
			{
				toPaint.Dispose();
				updateRegion.Dispose();
				updateRegion = null;
				return;
			}

			Canvas mainCanvas = Canvas.Create(g, IntPtr.Zero, false);
			try
			{
				// A complex region is reduced to rectangles, each repainted on its own;
				// updateRegion is released here because it is no longer needed.
				RectangleF[] regionScans = toPaint.GetRegionScans(regionScanMatrix);
				updateRegion.Dispose();
				updateRegion = null;
				for (int i = 0; i < regionScans.Length; i++)
				{
					RepaintArea(
						mainCanvas,
						(int)regionScans[i].X, (int)regionScans[i].Y,
						(int)regionScans[i].Right, (int)regionScans[i].Bottom
					);
				}
			}
			finally
			{
				if (mainCanvas != null)
					((IDisposable)mainCanvas).Dispose();
				toPaint.Dispose();
			}
		}

		/// <summary>
		/// Reads clipboard text when plain or Unicode text is present, then lets Pasting handlers
		/// replace it. A null result, whether from an empty clipboard or from a handler, sends
		/// nothing. Ignored while user input is disabled.
		/// </summary>
		private void PasteFromClipboard()
		{
			if (!userInputEnabled)
				return;

			string payload = null;

			if (Clipboard.ContainsText(TextDataFormat.Text) ||
			    Clipboard.ContainsText(TextDataFormat.UnicodeText))
			{
				payload = Clipboard.GetText();
			}

			ClipboardOperationEventArgs pasting = new ClipboardOperationEventArgs(payload);
			OnPasting(pasting);
			payload = pasting.Text;
			if (payload != null)
			{
				SendTypedString(payload);
			}
		}

		/// <summary>
		/// Determines whether the specified key is a regular input key or a special key that
		/// requires preprocessing.
		/// </summary>
		/// <param name="keyData">One of the <see cref="Keys"/> values.</param>
		/// <returns>true if the specified key is a regular input key; otherwise, false.</returns>
		protected override bool IsInputKey(Keys keyData)
		{
			// Let us catch the keys ourselves
			return true;
		}

		/// <summary>
		/// Determines whether the specified character is a regular input character that should be processed by <see cref="Control.OnKeyPress"/>.
		/// </summary>
		/// <param name="charCode">The character to test.</param>
		/// <returns>true if the character should be sent directly to the control and not preprocessed; otherwise, false.</returns>
		protected override bool IsInputChar(char charCode)
		{
			// Let us catch the input ourselves
			return true;
		}

		/// <summary>
		/// Handles the <see cref="Control.KeyDown"/> message.
		/// </summary>
		/// <param name="e">Event arguments.</param>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			// Key handling runs only if no base handler moved the focus, input is enabled and no
			// handler set Handled.
			int changeCount = focusChangeCount;
			base.OnKeyDown(e);

			if (changeCount != focusChangeCount)
			{
				// focus was lost in an event handler
				return;
			}

			if (!userInputEnabled)
				return;

			if (e.Handled)
				return;

			// Shift state is tracked here rather than read from Control.ModifierKeys, because it
			// also switches the mouse pointer and mouse mode.
			if (e.Shift && !shiftDown)
			{
				shiftDown = true;
				UpdateMousePointer();
			}
			keyCode = (int)e.KeyCode;
			altDown = e.Alt;
			controlDown = e.Control;
			// When KeyCode is 0, the code is taken from KeyData with the modifier bits masked off.
			if (keyCode == 0)
				keyCode = (int)e.KeyData & ~(int)e.Modifiers;

			// Ctrl+Insert, Shift+Insert
			bool systemKeyOverride = false;
			// Ctrl+Insert without Shift sends nothing to the server. Shift+Insert without Ctrl
			// pastes from the clipboard. Both need an accessible clipboard and Alt released.
			if (!altDown && e.KeyCode == Keys.Insert && clipboardAccessible)
			{
				if (controlDown)
				{
					if (!shiftDown)
						systemKeyOverride = true;
				}
				else if (shiftDown)
				{
					systemKeyOverride = true;
					PasteFromClipboard();
				}
			}

			if (!systemKeyOverride)
			{
				char charKey = char.MaxValue;
				// Ctrl counts as a control modifier only without AltGr, because Windows reports
				// AltGr as Ctrl+Alt and AltGr characters must go through KeyPress.
				bool controlOnly = controlDown && !altGrDown;
				// With Ctrl alone, Enter, LineFeed, Space and Backspace send the character '\0'
				// together with their key code, leaving the mapping to the key code.
				if (keyCode == (int)Keys.LineFeed || keyCode == (int)Keys.Return ||
				    keyCode == (int)Keys.Space || keyCode == (int)Keys.Back)
				{
					if (controlOnly)
						charKey = '\0';
				}
				else if (keyCode >= (int)Keys.A && keyCode <= (int)Keys.Z)
				{
					// Ctrl+A..Z and Ctrl+0..9 are turned into control characters by
					// ControlCharacters.FromKey and sent here rather than in KeyPress.
					if (controlOnly)
						charKey = ControlCharacters.FromKey((char)keyCode);
				}
				else if (keyCode >= (int)Keys.D0 && keyCode <= (int)Keys.D9)
				{
					if (controlOnly)
						charKey = ControlCharacters.FromKey((char)keyCode);
				}
				else if (keyCode >= (int)Keys.PageUp && keyCode <= (int)Keys.Help ||
				         keyCode >= (int)Keys.F1 && keyCode <= (int)Keys.F24)
				{
					// special keys are sent by their key code
					charKey = '\0';
				}
				else if (keyCode > 255)
				{
					// no character will be translated for this key
					keyCode = 0;
				}

				// A character chosen here is sent at once, and keyCode is cleared so the following
				// KeyPress does not send it again. Otherwise keyCode stays set and the KeyPress
				// character is sent with it; pressing A gives keyCode 65 here and sends 'a' in
				// KeyPress.
				if (charKey != char.MaxValue)
				{
					SendKeyChar(charKey);
					keyCode = 0;
				}
			}

			e.Handled = true;
		}

		/// <summary>
		/// Handles the <see cref="Control.KeyPress"/> message.
		/// </summary>
		/// <param name="e">Event arguments.</param>
		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			int changeCount = focusChangeCount;
			base.OnKeyPress(e);

			if (changeCount != focusChangeCount)
			{
				// focus was lost in an event handler
				return;
			}

			if (e.Handled)
				return;

			ProcessTypedChar(e.KeyChar);
			e.Handled = true;
		}

		/// <summary>
		/// Sends the character only when a preceding KeyDown left a key code, then clears it. A
		/// KeyPress with no pending KeyDown, or one already sent from KeyDown, is dropped.
		/// </summary>
		private void ProcessTypedChar(char receivedChar)
		{
			if (!userInputEnabled)
				return;

			if (keyCode != 0)
			{
				SendKeyChar(receivedChar);
			}
			keyCode = 0;	// we've just used it
		}

		/// <summary>
		/// Handles the <see cref="Control.KeyUp"/> message.
		/// </summary>
		/// <param name="e">Event arguments.</param>
		protected override void OnKeyUp(KeyEventArgs e)
		{
			int changeCount = focusChangeCount;
			base.OnKeyUp(e);

			if (changeCount != focusChangeCount)
			{
				// focus was lost in an event handler
				return;
			}

			if (e.Handled)
				return;

			// Releasing Shift restores the text or mouse pointer. Releasing Alt also clears AltGr,
			// which is only detected on key down in ProcessCmdKey.
			if (!e.Shift && shiftDown)
			{
				shiftDown = false;
				UpdateMousePointer();
			}
			altDown = e.Alt;
			controlDown = e.Control;

			if (!altDown)
			{
				altGrDown = false;
			}

			e.Handled = true;
		}

		/// <summary>
		/// Processes a command key.
		/// </summary>
		/// <param name="msg">A <see cref="Message"/>, passed by reference, that represents the Win32 message to process.</param>
		/// <param name="keyData">One of the <see cref="Keys"/> values that represents the key to process.</param>
		/// <returns>Returns <c>true</c> if the keystroke was processed and consumed by the control; otherwise, false to allow further processing.</returns>
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			if (msg.Msg == WM_KEYDOWN)
			{
				// Left and right Alt share the Menu key code; the right one, AltGr, carries the
				// extended-key flag in lParam.
				if ((int)msg.WParam == (int)Keys.Menu)
				{
					// the right Alt key (AltGr) is an extended key
					altGrDown = ((long)msg.LParam & KF_EXTENDED) != 0;
				}
			}

			if (msg.Msg == WM_SYSCHAR)
			{
				return false;
			}

			// Returning false leaves shortcut keys unprocessed by the form's menus and shortcut
			// handling, so they reach OnKeyDown as terminal input.
			if (SuppressShortcutKeys)
			{
				return false;
			}
			return base.ProcessCmdKey(ref msg, keyData);
		}

		/// <summary>
		/// Alt+character arrives as WM_SYSCHAR and does not reach OnKeyPress. In the
		/// MenuAndTerminal and Terminal modes the character is sent with the key code from the
		/// KeyDown, and the message is consumed so it does not activate a menu. It is not consumed
		/// when SuppressAltAsMenuKey is set.
		/// </summary>
		public override bool PreProcessMessage(ref Message msg)
		{
			// intercept Alt character messages
			if (msg.Msg == WM_SYSCHAR)
			{
				if (ShouldSendAltKeysToTerminal())
				{
					ProcessTypedChar((char)(int)msg.WParam);
				}
				if (ShouldConsumeAltCharacter())
				{
					return true;
				}
			}
			return base.PreProcessMessage(ref msg);
		}

		private bool ShouldSendAltKeysToTerminal()
		{
			AltKeyMode mode = this.AltKeyMode;
			if (mode == AltKeyMode.MenuAndTerminal || mode == AltKeyMode.Terminal)
			{
				return true;
			}
			return false;
		}

		private bool ShouldConsumeAltCharacter()
		{
			if (SuppressAltAsMenuKey)
				return false;
			AltKeyMode mode = this.AltKeyMode;
			if (mode == AltKeyMode.MenuAndTerminal || mode == AltKeyMode.Terminal)
			{
				return true;
			}
			return false;
		}

		#endregion

		#region Mouse Support

		/// <summary>
		/// Local means the mouse selects and pastes; Terminal means mouse events go to the server;
		/// LocalOverride means the server tracks the mouse but Shift is held, so the mouse acts
		/// locally.
		/// </summary>
		private enum MouseMode
		{
			Local,
			Terminal,
			LocalOverride,
		}

		/// <summary>
		/// An active selection drag or pending paste click keeps the mouse local, even if the
		/// server turned mouse tracking on in the meantime.
		/// </summary>
		private MouseMode GetMouseMode()
		{
			if (pasteClickPending || mouseSelecting)
				return MouseMode.Local;

			if (!terminalArea.MouseTrackingEnabled)
				return MouseMode.Local;

			// Shift temporarily disables terminal mouse mode
			if (shiftDown)
				return MouseMode.LocalOverride;

			return MouseMode.Terminal;
		}

		/// <summary>
		/// Converts pixels to a cell, clamps it to the grid, then subtracts DisplayOffset so y is
		/// relative to the live screen. With 16 pixel rows, Y = 40 gives row 2; scrolled back 5
		/// rows, y becomes -3, a history line.
		/// </summary>
		private void GetMouseCell(MouseEventArgs e, out int x, out int y)
		{
			x = e.X / terminalArea.CellWidth;
			y = e.Y / terminalArea.CellHeight;

			x = Math.Min(Math.Max(x, 0), terminalArea.Columns - 1);
			y = Math.Min(Math.Max(y, 0), terminalArea.Rows - 1) - terminalArea.DisplayOffset;
		}

		/// <summary>
		/// Handles the <see cref="Control.MouseDown"/> message.
		/// </summary>
		/// <param name="e">Event arguments.</param>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);

			// Clicking takes the focus first, so keyboard input and the focus counters apply from
			// here on.
			if (!Focused)
				Focus();

			// Presses of other buttons during a selection drag are ignored.
			if (mouseSelecting)
				return;

			// mouse tracking on terminal mode
			MouseMode type = GetMouseMode();
			if (type == MouseMode.Terminal)
			{
				SendMouseEvent(e, MouseEventKind.Pressed);
				return;
			}

			if (!clipboardAccessible)
				return;

			// use selection
			int x, y;
			GetMouseCell(e, out x, out y);
			Point point = new Point(x, y);
			// Ctrl flips the configured mode: with SelectionMode Standard, Ctrl selects a block;
			// with Block, Ctrl selects standard text.
			TextSelectionMode mode = (controlDown ^ (selectionMode == TextSelectionMode.Block)) ? TextSelectionMode.Block : TextSelectionMode.Standard;

			if (e.Button == MouseButtons.Left && !pasteClickPending)
			{
				// Shift+click extends the current selection
				if (type == MouseMode.Local && shiftDown && mode == TextSelectionMode.Standard)
				{
					if (terminalArea.SelectionMode != TextSelectionMode.Standard)
						return;

					terminalArea.SetSelection(selectionStart, point, TextSelectionMode.Standard, selectionUnit);
					lastClickTime = null;
					if (MouseSelectionCopiesToClipboard)
					{
						string selectedText = terminalArea.GetSelectedText();
						if (selectedText != null)
						{
							CopyToClipboard(selectedText);
						}
					}
					OnSelectionChanged(new SelectionChangedEventArgs());
					return;
				}

				// multiple click detection
				int now = Environment.TickCount;
				Point position = e.Location;
				// Click distance is measured in cell widths on both axes. A click more than 500 ms
				// or more than 2 cells away from the last one restarts the count.
				double distance = Math.Sqrt(Math.Pow(lastClickPosition.X - position.X, 2) + Math.Pow(lastClickPosition.Y - position.Y, 2)) / terminalArea.CellWidth;
				if (!lastClickTime.HasValue || now - lastClickTime.Value > 500 || distance > 2)
				{
					clickCount = 0;
				}

				lastClickTime = now;
				lastClickPosition = position;
				clickCount++;

				// begin
				string prevText = terminalArea.GetSelectedText();
				selectionStart = point;
				// The click count cycles the selection unit: clicks 1, 2, 3 give units 0, 1, 2,
				// and a fourth click wraps back to 0.
				selectionUnit = (SelectionUnit)((clickCount - 1) % 3);
				// The first cell is selected in standard mode; the chosen mode applies from the
				// first mouse move, in OnMouseMove.
				terminalArea.SetSelection(selectionStart, selectionStart, TextSelectionMode.Standard, selectionUnit);
				string newText = terminalArea.GetSelectedText();
				if (prevText != newText)
				{
					OnSelectionChanged(new SelectionChangedEventArgs());
				}

				// scroll while the mouse is outside the control
				mouseSelecting = true;
				mouseSelectionMode = mode;
				// A 50 ms timer scrolls the view while the drag continues above or below the
				// control.
				selectionTimer = new System.Windows.Forms.Timer();
				selectionTimer.Interval = 50;
				selectionTimer.Tick += SelectionTimer_Tick;
				selectionTimer.Enabled = true;
				return;
			}

			// paste? return when not configured
			if (mousePasteDisabled || e.Button != MouseButtons.Right || mouseSelecting)
				return;

			// process right click
			PasteFromClipboard();
			// Marks the paste so the following moves and the release are not forwarded as terminal
			// mouse events.
			pasteClickPending = true;
		}

		/// <summary>
		/// While the last known pointer is above the control, the view moves one row further into
		/// the history each tick; below the control it moves one row toward the live screen. The
		/// prevOffset check detects whether SetDisplayOffset moved the view. If it did, the last
		/// move is replayed to extend the selection, and the scrollbar is updated.
		/// </summary>
		private void SelectionTimer_Tick(object sender, EventArgs e)
		{
			// mouse is moving past canvas boundary
			int prevOffset = terminalArea.DisplayOffset;
			if (lastMouseEvent.Y < 0)
			{
				terminalArea.SetDisplayOffset(prevOffset + 1, false); // scroll up
			}
			else if (lastMouseEvent.Y >= Height)
			{
				terminalArea.SetDisplayOffset(prevOffset - 1, false); // scroll down
			}

			if (prevOffset != terminalArea.DisplayOffset)
			{
				OnMouseMove(lastMouseEvent);
				UpdateScrollbarSettings();
				NotifyScrollChanged();
			}
		}

		/// <summary>
		/// Handles the <see cref="Control.MouseMove"/> message.
		/// </summary>
		/// <param name="e">Event arguments.</param>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);

			lastMouseEvent = e;
			if (mouseSelecting)
			{
				// reset multiple click detection
				lastClickTime = null;
				int x, y;
				GetMouseCell(e, out x, out y);
				Point point = new Point(x, y);
				terminalArea.SetSelection(selectionStart, point, mouseSelectionMode, selectionUnit);
				return;
			}

			if (pasteClickPending)
				return;

			if (GetMouseMode() == MouseMode.Terminal)
				SendMouseEvent(e, MouseEventKind.Moved);
		}

		/// <summary>
		/// Handles the <see cref="Control.MouseUp"/> message.
		/// </summary>
		/// <param name="e">Event arguments.</param>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);

			if (mouseSelecting)
			{
				// Releasing a button other than the left one leaves the drag running.
				if ((e.Button & MouseButtons.Left) == 0)
					return;

				if (MouseSelectionCopiesToClipboard)
				{
					string selectedText = terminalArea.GetSelectedText();
					if (selectedText != null)
					{
						CopyToClipboard(selectedText);
					}
				}

				int x, y;
				GetMouseCell(e, out x, out y);
				// SelectionChanged is raised only when the release cell differs from the start
				// cell; a plain click was already reported in OnMouseDown.
				if (selectionStart != new Point(x, y))
				{
					OnSelectionChanged(new SelectionChangedEventArgs());
				}

				// cleanup
				StopMouseSelection();
				return;
			}

			// The release that ends a paste click is swallowed and clears the flag.
			if (pasteClickPending)
			{
				pasteClickPending = false;
				return;
			}

			if (GetMouseMode() == MouseMode.Terminal)
				SendMouseEvent(e, MouseEventKind.Released);
		}

		/// <summary>
		/// Copying handlers may replace the text or set it to null to cancel the copy. A
		/// ThreadStateException is ignored. An ExternalException, raised when another process holds
		/// the clipboard, leads to one SetDataObject call that keeps the data after exit and
		/// retries 3 times 33 ms apart.
		/// </summary>
		private void CopyToClipboard(string textString)
		{
			ClipboardOperationEventArgs args = new ClipboardOperationEventArgs(textString);
			OnCopying(args);

			textString = args.Text;
			if (textString == null)
				return;

			try
			{
				Clipboard.SetText(textString, TextDataFormat.UnicodeText);
			}
			catch (ThreadStateException)
			{
				// The clipboard seems to be inaccessible.
			}
			catch (ExternalException)
			{
				// the clipboard may be locked by another application, retry
				try
				{
					Clipboard.SetDataObject(textString, true, 3, 33);
				}
				catch (ExternalException)
				{
				}
			}
		}

		/// <summary>
		/// Does nothing when no drag is active, so Dispose and OnLostFocus can call it
		/// unconditionally.
		/// </summary>
		private void StopMouseSelection()
		{
			if (mouseSelecting)
			{
				mouseSelecting = false;
				selectionTimer.Dispose();
				selectionTimer = null;
			}
		}

		private void SendMouseEvent(MouseEventArgs e, MouseEventKind kind)
		{
			if (!userInputEnabled)
				return;

			int x, y;
			GetMouseCell(e, out x, out y);
			// A press on a history line is not sent; moves and releases there are clamped to row 0
			// of the live screen.
			if (y < 0 && kind == MouseEventKind.Pressed)
			{
				return;
			}
			if (y < 0)
			{
				y = 0;
			}
			// Shifting the WinForms button flags right by 20 gives Left = 1, Right = 2, Middle =
			// 4; the mask drops the X buttons.
			MouseButtonState buttons = (MouseButtonState)((int)e.Button >> 20 & 0x7);
			SendMouseData(x, y, buttons, kind);
		}

		/// <summary>
		/// Raises the <see cref="Control.LostFocus"/> event.
		/// </summary>
		/// <param name="e">Event arguments.</param>
		protected override void OnLostFocus(EventArgs e)
		{
			// The counter is raised before anything else, so a key handler whose base call led
			// here sees the change and stops. Modifier state is cleared because the key-up events
			// will go to another control.
			focusChangeCount++;
			base.OnLostFocus(e);
			StopMouseSelection();
			if (shiftDown)
			{
				shiftDown = false;
				UpdateMousePointer();
			}
			altDown = false;
			controlDown = false;
			altGrDown = false;
		}

		/// <summary>
		/// Scrolls the display by the specified number of rows.
		/// </summary>
		/// <param name="rows">Number of rows to scroll (positive values scroll into the history).</param>
		public void Scroll(int rows)
		{
			// Positive rows move into the history. When SetDisplayOffset returns false, the
			// scrollbar and the ScrollChanged event are left alone.
			if (!terminalArea.SetDisplayOffset(terminalArea.DisplayOffset + rows, false))
				return;

			UpdateScrollbarSettings();
			NotifyScrollChanged();
		}

		private void SendMouseWheelEvent(MouseEventArgs e)
		{
			if (!userInputEnabled)
				return;

			int x, y;
			GetMouseCell(e, out x, out y);
			// Wheel events over history lines are not sent. Delta is converted to notches: 240
			// gives 2 and -120 gives -1, while deltas under 120 give 0.
			if (y >= 0)
			{
				SendMouseWheel(x, y, e.Delta / 120);
			}
		}

		private void SendMouseWheel(int x, int y, int delta)
		{
			// Wheel data is sent only during automatic processing. A TerminalException raised
			// after processing was turned off is ignored; other failures go to HandleError.
			if (!scripting.AutomaticScripting)
				return;

			try
			{
				scripting.SendMouseWheel(x, y, delta);
			}
			catch (Exception ex)
			{
				// tolerate TerminalExceptions when automatic processing was turned off
				if (ex is TerminalException && !scripting.AutomaticScripting)
					return;

				HandleError(ex);
			}
		}

		[DefaultValue(DefaultMouseWheelMode)]
		[Description("Behavior for mouse wheel action.")]
		[Browsable(true)]
		public MouseWheelMode MouseWheelMode
		{
			get { return mouseWheelMode; }
			set { mouseWheelMode = value; }
		}

		/// <summary>
		/// Handles the <see cref="Control.MouseWheel"/> message.
		/// </summary>
		/// <param name="e">Event arguments.</param>
		protected override void OnMouseWheel(MouseEventArgs e)
		{
			base.OnMouseWheel(e);

			if (!mouseWheelEnabled)
				return;

			// ScrollGui scrolls the view and sends to the server only while Shift is held;
			// SendToServer does the reverse. Wheel-up gives a positive delta and scrolls into the
			// history.
			switch (mouseWheelMode)
			{
				case MouseWheelMode.ScrollGui:
					if (shiftDown)
					{
						SendMouseWheelEvent(e);
						return;
					}
					Scroll(e.Delta / 120);
					return;
				case MouseWheelMode.SendToServer:
					if (shiftDown)
					{
						Scroll(e.Delta / 120);
						return;
					}
					SendMouseWheelEvent(e);
					return;
				case MouseWheelMode.None:
					return;
				default:
					return;
			}
		}

		#endregion

		#region Graphics

		[SecuritySafeCritical]
		private void RepaintArea(Canvas dcOut, int left, int top, int right, int bottom)
		{
			// Turns a pixel rectangle into the cells it touches, including partly covered ones.
			// With 8 pixel cells, left 10 and right 30 (exclusive) give x = 1 and w = (29 / 8) + 1
			// - 1 = 3, so columns 1 to 3.
			int x = left / terminalArea.CellWidth;
			int y = top / terminalArea.CellHeight;
			int w = ((right - 1) / terminalArea.CellWidth) + 1 - x;
			int h = ((bottom - 1) / terminalArea.CellHeight) + 1 - y;

			terminalArea.Repaint(dcOut, terminalArea.Font, x, y, w, h);
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			if (canvas != null)
			{
				// The canvas's drawing surface is rebuilt with a new Graphics after each size
				// change.
				canvas.RecreateGraphics(CreateGraphics);
			}
		}

		/// <summary>
		/// Available pixels, less the scrollbar width when it is shown, are divided by the cell
		/// size and clamped to 8..1024 columns and 6..1024 rows. A 657x400 control with a 17 pixel
		/// scrollbar and 8x16 cells gives 80x25.
		/// </summary>
		private void ComputeNewScreenSize(out int width, out int height)
		{
			width = Width;
			height = Height;
			if (scrollBarEnabled)
			{
				width = width - scrollbar.Width;
			}
			width = width / terminalArea.CellWidth;
			height = height / terminalArea.CellHeight;

			width = Math.Min(Math.Max(width, 8), 1024);
			height = Math.Min(Math.Max(height, 6), 1024);
		}

		#endregion

		#region Resizing

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			if (!resizingEnabled)
				return;
			ScheduleResize();
		}

		/// <summary>
		/// Debounces resizing: each size change that alters the grid pushes the due time 500 ms
		/// ahead and starts updateTimer, so a drag of the window border applies one resize after it
		/// stops.
		/// </summary>
		private void ScheduleResize()
		{
			if (!autoAdjustTerminalSize)
				return;

			// check current state
			int width, height;
			ComputeNewScreenSize(out width, out height);
			if (width == terminalArea.Columns && height == terminalArea.Rows)
				return;

			resizeDueTime = Environment.TickCount + 500;
			resizePending = true;
			updateTimer.Enabled = true;
		}

		/// <summary>
		/// Before the due time the resize stays pending and the timer keeps ticking. A minimized
		/// form, or a top-level control that is neither a Form nor a root named WinFormsAdapter,
		/// drops the pending resize, since resizePending is already cleared.
		/// </summary>
		private void ApplyPendingResize()
		{
			if (Environment.TickCount < resizeDueTime)
				return;

			resizePending = false;
			if (!autoAdjustTerminalSize)
				return;

			Form parentForm = TopLevelControl as Form;
			if (parentForm == null)
			{
				// hosted in WPF
				Control root = FindRootControl();
				if (root == null || root.GetType().Name != "WinFormsAdapter")
					return;
			}
			else if (parentForm.WindowState == FormWindowState.Minimized)
			{
				return;
			}

			int width, height;
			ComputeNewScreenSize(out width, out height);
			ApplyScreenSize(width, height);
		}

		/// <summary>
		/// Pending resize and scrollbar work run under terminalArea.SyncRoot, and the timer stays
		/// on only while something is still pending. ScrollChanged is raised outside the lock. Any
		/// exception goes to HandleError.
		/// </summary>
		private void UpdateTimer_Tick(object sender, EventArgs e)
		{
			try
			{
				bool scrolled = false;
				lock (terminalArea.SyncRoot)
				{
					if (resizePending)
					{
						ApplyPendingResize();
					}
					if (scrollUpdatePending)
					{
						UpdateScrollbarSettings();
						scrolled = true;
					}
					updateTimer.Enabled = scrollUpdatePending || resizePending;
				}

				if (scrolled)
				{
					NotifyScrollChanged();
				}
			}
			catch (Exception ex)
			{
				HandleError(ex);
			}
		}

		/// <summary>
		/// Resizes the grid, repaints, tells the channel the new size and raises ScreenResize. A
		/// failure whose message contains "closed" or "aborted" is ignored, so resizing after the
		/// connection ends still raises the event; other failures propagate.
		/// </summary>
		private void ApplyScreenSize(int width, int height)
		{
			if (width == terminalArea.Columns && height == terminalArea.Rows)
				return;

			// resize terminal
			terminalArea.Resize(width, height);
			Refresh();
			try
			{
				// dispatch resize
				networkIO.SetTerminalSize(terminalArea.Columns, terminalArea.Rows);
			}
			catch (Exception ex)
			{
				// tolerate known exceptions
				if (!StringUtil.Contains(ex.Message, "closed") && !StringUtil.Contains(ex.Message, "aborted"))
					throw;
			}

			// trigger event
			OnScreenResize(new ScreenResizeEventArgs());
		}

		private Control FindRootControl()
		{
			Control parent = this;
			while (parent.Parent != null)
			{
				parent = parent.Parent;
			}
			return parent;
		}

		#endregion

		#region Senders

		/// <summary>
		/// Builds a ConsoleKeyInfo from the character and the pending key code; Alt is reported
		/// only when it is not part of AltGr. transfers.HandleSend can veto the key before it is
		/// sent.
		/// </summary>
		private void SendKeyChar(char unicode)
		{
			if (!scripting.AutomaticScripting)
				return;

			ConsoleKeyInfo charInfo = new ConsoleKeyInfo(unicode, (ConsoleKey)keyCode, shiftDown, altDown && !altGrDown, controlDown);

			// custom hook (if returns false, skip this)
			if (!transfers.HandleSend(charInfo))
				return;

			try
			{
				scripting.Send(charInfo);
			}
			catch (Exception ex)
			{
				// tolerate TerminalExceptions when automatic processing was turned off
				if (ex is TerminalException && (!scripting.AutomaticScripting || !transfers.HandleSend(charInfo)))
					return;

				HandleError(ex);
			}

			// keep the cursor visible while typing
			if (cursorBlinkTimer != null && cursorBlinkTimer.Enabled)
			{
				cursorBlinkTimer.Stop();
				cursorBlinkPhase = false;
				cursorBlinkTimer.Start();
			}
		}

		private void SendTypedString(string str)
		{
			if (!scripting.AutomaticScripting)
				return;

			try
			{
				scripting.Send(str);
			}
			catch (Exception ex)
			{
				if (ex is TerminalException && !scripting.AutomaticScripting)
					return;

				HandleError(ex);
			}
		}

		private void SendMouseData(int x, int y, MouseButtonState buttons, MouseEventKind kind)
		{
			if (!scripting.AutomaticScripting)
				return;

			try
			{
				scripting.SendMouseData(x, y, terminalArea.MouseTrackingMode, buttons, kind, shiftDown, altDown, controlDown);
			}
			catch (Exception ex)
			{
				if (ex is TerminalException && !scripting.AutomaticScripting)
					return;

				HandleError(ex);
			}
		}

		#endregion

		#region Invokers

		/// <summary>
		/// Disconnected is raised on the UI thread; from another thread it is posted with
		/// BeginInvoke and the caller does not wait.
		/// </summary>
		void ITerminalHost.OnConnectionClosed()
		{
			// switch to main thread
			if (InvokeRequired)
			{
				BeginInvoke(new Action(RaiseDisconnected));
				return;
			}
			RaiseDisconnected();
		}

		private void RaiseDisconnected()
		{
			OnDisconnected(EventArgs.Empty);
		}

		void ITerminalHost.OnError(Exception exception)
		{
			if (InvokeRequired)
			{
				BeginInvoke(new Action<Exception>(HandleError), new object[] { exception });
				return;
			}
			HandleError(exception);
		}

		/// <summary>
		/// Raises ProcessingError first. If the channel reports Disconnected, or querying its state
		/// throws, the channel is detached and Disconnected is raised. Unless a handler set
		/// Handled, the exception is rethrown, except a connection reset by the remote host.
		/// </summary>
		private void HandleError(Exception exception)
		{
			if (exception == null)
				return;

			ErrorEventArgs e = new ErrorEventArgs(exception);
			OnProcessingError(e);

			bool shouldShutdown = false;
			try
			{
				ShellChannel shell = networkIO.Channel;
				if (shell != null && shell.GetConnectionState() == TerminalState.Disconnected)
				{
					shouldShutdown = true;
				}
			}
			catch
			{
				shouldShutdown = true;
			}

			if (shouldShutdown)
			{
				networkIO.Attach(null);
				RaiseDisconnected();
			}

			if (e.Handled)
				return;

			Exception current = exception;
			SocketException captured;
			// Walks the exception and its inner exceptions to find the first SocketException. A
			// TerminalException wrapping one finds it on the second pass, and a chain without one
			// ends when InnerException is null.
			do
			{
				captured = current as SocketException;
				current = current.InnerException;
				if (current == null)
				{
					break;
				}
			} while (captured == null);

			if (captured != null && captured.ErrorCode == 10054)
			{
				// connection reset by the remote host is not reported
				return;
			}

			throw exception;
		}

		#endregion

		#region Helpers

		/// <summary>
		/// Verifies if the control can be used (throws an exception when disposed).
		/// </summary>
		private void CheckDisposed()
		{
			if (IsDisposed)
				throw new ObjectDisposedException("TerminalControl");
		}

		#endregion

		#region Properties

		[Browsable(true)]
		[Description("Determines whether mouse wheel scrolling is enabled or disabled.")]
		[DefaultValue(DefaultEnableMouseWheel)]
		public bool EnableMouseWheel
		{
			get { return mouseWheelEnabled; }
			set { mouseWheelEnabled = value; }
		}

		[Description("Determines how to handle keystrokes which are registered shortcut keys of the application (e.g. Ctrl+O can activate a menu item).")]
		[DefaultValue(DefaultSuppressShortcutKeys)]
		[Browsable(true)]
		public bool SuppressShortcutKeys
		{
			get { return suppressShortcutKeys; }
			set { suppressShortcutKeys = value; }
		}

		[Browsable(true)]
		[DefaultValue(DefaultSuppressAltAsMenuKey)]
		[Description("Determines whether to suppress menu activation when Alt key is pressed.")]
		public bool SuppressAltAsMenuKey
		{
			get { return suppressAltAsMenuKey; }
			set { suppressAltAsMenuKey = value; }
		}

		[DefaultValue(DefaultAltKeyMode)]
		[Browsable(true)]
		[Description("Determines how to handle the Alt key.")]
		public AltKeyMode AltKeyMode
		{
			get { return altKeyMode; }
			set { altKeyMode = value; }
		}

		[DefaultValue(DefaultUserInputEnabled)]
		[Description("Enables or disables user input.")]
		[Browsable(true)]
		public bool UserInputEnabled
		{
			get { return userInputEnabled; }
			set { userInputEnabled = value; }
		}

		[Description("Enables or disables automatic terminal size adjustments.")]
		[DefaultValue(DefaultAutoAdjustTerminalSize)]
		[Browsable(true)]
		public bool AutoAdjustTerminalSize
		{
			get { return autoAdjustTerminalSize; }
			set { autoAdjustTerminalSize = value; }
		}

		[DefaultValue(DefaultScrollBarEnabled)]
		[Browsable(true)]
		[Description("Enables or disables scroll bar.")]
		public bool ScrollBarEnabled
		{
			get { return scrollBarEnabled; }
			set
			{
				// Only actual changes act. Enabling the scrollbar refreshes its settings, because
				// UpdateScrollbarSettings skips all work while it is disabled.
				if (scrollBarEnabled)
				{
					if (value)
						return;

					scrollbar.Visible = scrollBarEnabled = false;
					return;
				}

				if (!value)
					return;

				scrollbar.Visible = scrollBarEnabled = true;
				UpdateScrollbarSettings();
			}
		}

		[Browsable(true)]
		[DefaultValue(DefaultScrollbackResetOnDisplayActivity)]
		[Description("Enables or disables scrollback reset on display activity (when received any data).")]
		public bool ScrollbackResetOnDisplayActivity
		{
			get { return scrollbackResetOnDisplayActivity; }
			set { scrollbackResetOnDisplayActivity = value; }
		}

		[DefaultValue(!DefaultMousePasteDisabled)]
		[Browsable(true)]
		[Description("Enables or disables right-mouse-button paste functionality.")]
		public bool MousePasteEnabled
		{
			// Stored inverted: the field holds the disabled state, and the property exposes the
			// enabled state.
			get { return !mousePasteDisabled; }
			set { mousePasteDisabled = !value; }
		}

		[Description("Gets or sets a value whether to copy selected text into clipboard automatically or not.")]
		[DefaultValue(DefaultMouseSelectionCopiesToClipboard)]
		public bool MouseSelectionCopiesToClipboard
		{
			get { return mouseSelectionCopiesToClipboard; }
			set { mouseSelectionCopiesToClipboard = value; }
		}

		[Browsable(true)]
		[DefaultValue(DefaultSelectionMode)]
		[Description("Gets or sets text selection mode.")]
		public TextSelectionMode SelectionMode
		{
			get { return selectionMode; }
			set { selectionMode = value; }
		}

		[DefaultValue(typeof(CursorStyle), "Block")]
		[Description("Gets or sets text cursor style.")]
		[Browsable(true)]
		public CursorStyle CursorStyle
		{
			get { return cursorStyle; }
			set { cursorStyle = value; }
		}

		[Description("Gets or sets text cursor blinking interval.")]
		[Browsable(true)]
		[DefaultValue(0)]
		public int CursorBlinkingInterval
		{
			// Reports 0 when blinking was never set up or has been turned off.
			get
			{
				lock (syncRoot)
				{
					if (cursorBlinkTimer == null || !cursorBlinkTimer.Enabled)
						return 0;

					return cursorBlinkTimer.Interval;
				}
			}
			set
			{
				lock (syncRoot)
				{
					// Values under 100 ms turn blinking off and reset the phase so the cursor is
					// drawn. Other values create the timer once and change its interval; 500
					// toggles the cursor every 500 ms.
					if (value < 100)
					{
						// turn blinking off
						cursorBlinkPhase = false;
						if (cursorBlinkTimer != null && cursorBlinkTimer.Enabled)
						{
							cursorBlinkTimer.Stop();
							terminalArea.InvalidateCursor();
						}
					}
					else
					{
						if (cursorBlinkTimer == null)
						{
							cursorBlinkTimer = new System.Windows.Forms.Timer();
							cursorBlinkTimer.Tick += CursorBlinkTimer_Tick;
						}
						cursorBlinkTimer.Interval = value;
						if (!cursorBlinkTimer.Enabled)
							cursorBlinkTimer.Start();
					}
				}
			}
		}

		/// <summary>
		/// Each tick flips the phase read by GetCursorColor and invalidates only the cursor cell.
		/// </summary>
		private void CursorBlinkTimer_Tick(object sender, EventArgs e)
		{
			cursorBlinkPhase = !cursorBlinkPhase;
			terminalArea.InvalidateCursor();
		}

		[Browsable(false)]
		public Size CellSize
		{
			get { return new Size(terminalArea.CellWidth, terminalArea.CellHeight); }
		}

		[Browsable(false)]
		public TerminalScreen Screen
		{
			get { return screen; }
		}

		[Browsable(false)]
		public int ScreenPosition
		{
			// 0 on the live screen, -n when scrolled n rows into the history.
			get { return -terminalArea.DisplayOffset; }
		}

		public Scripting Scripting
		{
			get { return scripting; }
		}

		public FileTransfers Transfers
		{
			get { return transfers; }
		}

		[Browsable(false)]
		public TerminalFont TerminalFont
		{
			get { return (TerminalFont)terminalArea.Font; }
			set
			{
				if (value == null)
					throw new ArgumentNullException("value");

				CheckDisposed();
				terminalArea.SetFont(value);

				// Without automatic size adjustment the grid keeps its size and only repaints.
				if (!autoAdjustTerminalSize)
				{
					Refresh();
					return;
				}

				// With automatic adjustment, the resize is made due now and the timer handler runs
				// synchronously to fit the grid to the new cell size. ApplyScreenSize returns
				// early without refreshing when the grid size stays the same, so the extra Refresh
				// covers that case.
				bool sameSize = terminalArea.Font.Width == value.Width && terminalArea.Font.Height == value.Height;
				resizePending = true;
				resizeDueTime = Environment.TickCount;
				UpdateTimer_Tick(this, EventArgs.Empty);
				if (sameSize)
				{
					Refresh();
				}
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public override string Text
		{
			get { return base.Text; }
			set { base.Text = value; }
		}

		[Browsable(true)]
		public override Font Font
		{
			get
			{
				// Returns null when the current font resource is not a GDI font.
				GdiFontResource resource = canvas.GetFontResource(terminalArea.Font) as GdiFontResource;
				if (resource == null)
					return null;

				return resource.Font;
			}
			set
			{
				if (value == null)
				{
					// Assigning null selects the default terminal font; other fonts are wrapped in
					// a TerminalFont.
					this.TerminalFont = TerminalFont.Default;
					return;
				}
				this.TerminalFont = new TerminalFont(value);
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public TerminalPalette Palette
		{
			get { return terminalArea.Palette; }
			set
			{
				if (value == null)
					throw new ArgumentNullException("value");

				CheckDisposed();
				terminalArea.Palette = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Description("Gets or sets terminal options.")]
		public TerminalOptions Options
		{
			get { return options; }
			set
			{
				if (value == null)
					throw new ArgumentNullException("value");

				CheckDisposed();
				// Assigning the instance already held does nothing. Otherwise value.Clone() is
				// stored and pushed to scripting, the network layer, the drawn area and the
				// screen.
				if (value == options)
					return;

				options = value.Clone();
				scripting.ApplyOptions(options);
				networkIO.ApplyOptions(options);
				terminalArea.ApplyOptions(options);
				screen.ApplyOptions(options);
			}
		}

		[Browsable(false)]
		public TextWriter Recorder
		{
			get { return recorder; }
			set
			{
				recorder = value;
				scripting.SetRecorder(value);
			}
		}

		#endregion

		#region Screen size

		void ITerminalHost.AttachScreen(Interop.IScreen externalScreen)
		{
			// The external screen is brought to the current grid size before it starts receiving
			// updates.
			externalScreen.Resize(terminalArea.Columns, terminalArea.Rows);
			terminalArea.ExternalScreen = externalScreen;
		}

		/// <summary>
		/// Accepts 1..1023 columns and rows and sizes the control to fit them. With automatic
		/// adjustment the grid is resized now through the timer path, which recomputes it from the
		/// new control size. Without it, the grid is set directly.
		/// </summary>
		public void SetScreenSize(int columns, int rows)
		{
			if (columns <= 0 || columns >= 1024)
				throw ErrorHelper.ArgumentOutOfRange("columns", columns, "Argument is out of range of valid values.");

			if (rows <= 0 || rows >= 1024)
				throw ErrorHelper.ArgumentOutOfRange("rows", rows, "Argument is out of range of valid values.");

			CheckDisposed();
			this.Size = GetControlSize(columns, rows);

			if (!autoAdjustTerminalSize)
			{
				ApplyScreenSize(columns, rows);
				return;
			}

			resizePending = true;
			resizeDueTime = Environment.TickCount;
			UpdateTimer_Tick(this, EventArgs.Empty);
		}

		/// <summary>
		/// Pixel size needed for a grid: with 8x16 cells and a 17 pixel scrollbar, 100x30 gives
		/// 817x480; the scrollbar width is added only while it is enabled.
		/// </summary>
		public Size GetControlSize(int columns, int rows)
		{
			CheckDisposed();

			int width = columns * terminalArea.CellWidth;
			int height = rows * terminalArea.CellHeight;
			if (scrollBarEnabled)
			{
				width += scrollbar.Width;
			}
			return new Size(width, height);
		}

		#endregion

		#region Logging

		ILogWriterProvider ITerminalHost.LogWriterProvider
		{
			get { return logWriterProvider; }
		}

		void ITerminalHost.Log(LogLevel level, string area, string message, byte[] data, int offset, int count)
		{
			ILogWriterProvider provider = logWriterProvider;
			ILogWriter writer = null;
			if (provider != null)
			{
				writer = provider.LogWriter;
			}

			// Nothing is written without a provider, without a writer, or when the writer's level
			// is above the message's level.
			if (writer == null || writer.Level > level)
				return;

			writer.Write(level, this.GetType(), 0, area, message, data, offset, count);
		}

		void ITerminalHost.Log(LogLevel level, string area, string format, params object[] args)
		{
			ILogWriterProvider provider = logWriterProvider;
			ILogWriter writer = null;
			if (provider != null)
			{
				writer = provider.LogWriter;
			}

			if (writer == null || writer.Level > level)
				return;

			string message;
			// The format is used as the message when there are no arguments, so braces in it are
			// passed through instead of reaching the formatter.
			if (args == null || args.Length == 0)
			{
				message = format;
			}
			else
			{
				message = StringUtil.Format(format, args);
			}

			writer.Write(level, this.GetType(), 0, area, message);
		}

		#endregion

		#region Binding

		/// <summary>
		/// Validates binding on the caller's thread: the license, then the factory argument,
		/// disposal and an existing binding. BindCore checks the binding again under the lock,
		/// because the asynchronous path runs it later.
		/// </summary>
		private void CheckBindable(IShellChannelFactory factory)
		{
			try
			{
				LicenseVerifier.Verify(LicenseInfo.GetKey());
			}
			catch (LicenseException ex)
			{
				throw new TerminalException(ex.Message);
			}

			if (factory == null)
				throw new ArgumentNullException("factory");

			CheckDisposed();

			if (networkIO.IsBound)
				throw new TerminalException(TerminalExceptionStatus.OperationFailure, "The terminal is already bound to a channel.");
		}

		[LicenseCheck]
		public void Bind(IShellChannelFactory factory)
		{
			CheckBindable(factory);
			BindCore(factory);
		}

		private void BindCore(IShellChannelFactory factory)
		{
			// The channel is created outside the lock, using the grid size at that time. Inside
			// the lock the binding checks are repeated, and the channel gets the current size if
			// the grid was resized meanwhile. The channel is then attached, the factory kept as
			// log provider when it is one, and automatic processing started if enabled.
			int columns = terminalArea.Columns;
			int rows = terminalArea.Rows;
			ShellChannel channel = factory.CreateShellChannel(options, columns, rows);

			lock (syncRoot)
			{
				CheckDisposed();

				if (networkIO.IsBound)
					throw new TerminalException(TerminalExceptionStatus.OperationFailure, "The terminal is already bound to a channel.");

				// the screen might have been resized meanwhile
				int currentColumns = terminalArea.Columns;
				int currentRows = terminalArea.Rows;
				if (columns != currentColumns || rows != currentRows)
				{
					channel.SetTerminalSize(currentColumns, currentRows);
				}

				networkIO.Attach(channel);
				logWriterProvider = factory as ILogWriterProvider;

				if (automaticProcessing)
				{
					scripting.StartAutomaticProcessing();
				}
			}
		}

		/// <summary>
		/// Stops automatic processing, closes the channel and forgets the log provider under the
		/// lock. Disconnected is raised only if a channel was bound, after the lock is released.
		/// </summary>
		public void Unbind()
		{
			bool unbound = false;
			lock (syncRoot)
			{
				CheckDisposed();
				if (networkIO.IsBound)
				{
					if (automaticProcessing)
					{
						StopAutomaticProcessing();
					}
					networkIO.Close(options.WaitForCloseConfirmation);
					unbound = true;
					logWriterProvider = null;
				}
			}

			if (unbound)
			{
				((ITerminalHost)this).OnConnectionClosed();
			}
		}

		#endregion

		#region Data processing

		[Browsable(false)]
		[Obsolete("This property has been deprecated and will be removed. Use DataProcessingMode instead.", true)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public TerminaProcessingMode ProcessingMode
		{
			get { return (TerminaProcessingMode)this.DataProcessingMode; }
		}

		[Obsolete("This method has been deprecated and will be removed. Use SetDataProcessingMode instead.", true)]
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void SetProcessingMode(TerminaProcessingMode mode)
		{
			SetDataProcessingMode((DataProcessingMode)mode);
		}

		[Browsable(false)]
		public DataProcessingMode DataProcessingMode
		{
			get
			{
				if (!automaticProcessing)
					return DataProcessingMode.None;

				return DataProcessingMode.Automatic;
			}
		}

		public void SetDataProcessingMode(DataProcessingMode mode)
		{
			lock (syncRoot)
			{
				// Any mode other than Automatic turns processing off. The mode is stored even when
				// no channel is bound and takes effect in the next BindCore.
				bool automatic = mode == DataProcessingMode.Automatic;
				if (automaticProcessing == automatic)
					return;

				automaticProcessing = automatic;
				if (!networkIO.IsBound)
					return;

				if (automaticProcessing)
				{
					scripting.StartAutomaticProcessing();
					return;
				}

				StopAutomaticProcessing();
			}
		}

		/// <summary>
		/// On the UI thread, ProcessPending is handed to the stop call so queued invocations keep
		/// running while it waits; a processing thread blocked in InvokeOnUiThread can then finish
		/// instead of timing out.
		/// </summary>
		private void StopAutomaticProcessing()
		{
			// when called on the UI thread, keep processing pending invocations while waiting
			Action pendingInvocations = null;
			if (!InvokeRequired)
			{
				pendingInvocations = new Action(invokeQueue.ProcessPending);
			}
			scripting.StopAutomaticProcessing(pendingInvocations);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		[Obsolete("Expect method has been deprecated. Please use Scripting.WaitFor with ScriptEvents.FromString instead.", false)]
		public bool Expect(string response, int maximumWaitTime)
		{
			if (response == null)
				throw new ArgumentNullException("response", "String cannot be null.");

			if (response.Length == 0)
				throw new ArgumentException("String cannot have zero length.", "response");

			CheckDisposed();

			if (!networkIO.IsBound)
				return false;

			if (maximumWaitTime < 0)
				maximumWaitTime = 0;

			// Waits until the received text ends with response or the deadline passes. Each pass
			// waits for data with the remaining time, processes it and checks the text; with 5000
			// ms, a pass at tick end - 1200 waits at most 1200 ms.
			int end = Environment.TickCount + maximumWaitTime;
			while (true)
			{
				int remaining = end - Environment.TickCount;
				int available = scripting.WaitForData(remaining);
				if (available <= 0)
					return false;

				scripting.Process();
				if (scripting.ReceivedText.EndsWith(response))
					return true;
			}
		}

		[Obsolete("Process method has been deprecated. Please use Scripting.Process instead.", false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public TerminalState Process()
		{
			return Process(0);
		}

		[Obsolete("Process method has been deprecated. Please use Scripting.Process instead.", false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public TerminalState Process(int maximumWaitTime)
		{
			CheckDisposed();

			if (!networkIO.IsBound)
				return TerminalState.Disconnected;

			return scripting.Process(maximumWaitTime);
		}

		[Obsolete("Process method has been deprecated. Please use Scripting.Process instead.", false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public TerminalState Process(TimeSpan maximumWaitTime)
		{
			// Clamps the wait to 0..3600000 ms (one hour); 90 seconds becomes 90000 and negative
			// spans become 0.
			double milliseconds = maximumWaitTime.TotalMilliseconds;
			int timeout;
			if (milliseconds >= 3600000)
				timeout = 3600000;
			else if (milliseconds <= 0)
				timeout = 0;
			else
				timeout = (int)milliseconds;

			return Process(timeout);
		}

		[Obsolete("SendToServer method has been deprecated. Please use Scripting.Send instead.", false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public void SendToServer(ConsoleKeyInfo key)
		{
			CheckDisposed();
			scripting.Send(key);
		}

		[Obsolete("SendToServer method has been deprecated. Please use Scripting.Send instead.", false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public void SendToServer(FunctionKey key)
		{
			CheckDisposed();
			scripting.Send(key);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		[Obsolete("SendToServer method has been deprecated. Please use Scripting.Send instead.", false)]
		[Browsable(false)]
		public void SendToServer(FunctionKey key, ConsoleModifiers modifiers)
		{
			CheckDisposed();
			scripting.Send(key, modifiers);
		}

		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Obsolete("SendToServer method has been deprecated. Please use Scripting.Send instead.", false)]
		public void SendToServer(string text)
		{
			if (text == null)
				throw new ArgumentNullException("text");

			CheckDisposed();
			scripting.Send(text);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		[Obsolete("SendToServer method has been deprecated. Please use Scripting.Send instead.", false)]
		[Browsable(false)]
		public void SendToServer(byte[] data, int offset, int count)
		{
			if (data == null)
				throw new ArgumentNullException("data");
			if (offset < 0)
				throw new ArgumentOutOfRangeException("offset");
			if (count < 0)
				throw new ArgumentOutOfRangeException("count");
			// The range check requires offset + count to lie within the buffer; the earlier checks
			// reject negative values.
			if (offset + count > data.Length)
				throw new ArgumentException("The sum of offset and count is larger than the buffer length.");

			CheckDisposed();
			scripting.SendData(data, offset, count);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		[Obsolete("SendBreak method has been deprecated. Plese use Scripting.SendBreak instead.", false)]
		public void SendBreak(int breakLength)
		{
			CheckDisposed();
			scripting.SendBreak(breakLength);
		}

		#endregion

		#region Capture

		public void Save(Stream output, TerminalCaptureFormat format, TerminalCaptureOptions options)
		{
			if (output == null)
				throw new ArgumentNullException("output");

			CheckDisposed();

			// Formats without an image format are saved as text captures with the default text
			// style; the rest are rendered as images with the current font.
			ImageFormat imageFormat = ImageCapture.GetImageFormat(format);
			if (imageFormat == null)
			{
				terminalArea.SaveCapture(output, format, options, terminalArea.Font, CaptureDefaults.TextStyle);
				return;
			}

			ImageCapture.Save(terminalArea, output, imageFormat, options, terminalArea.Font);
		}

		public void Save(string path, TerminalCaptureFormat format, TerminalCaptureOptions options)
		{
			if (path == null)
				throw new ArgumentNullException("path");

			CheckDisposed();

			// The file stream is created here and disposed after the capture is written.
			using (Stream output = FileUtil.Create(path))
			{
				Save(output, format, options);
			}
		}

		public void Save(Stream output, TerminalCaptureFormat format)
		{
			Save(output, format, TerminalCaptureOptions.None);
		}

		public void Save(string path, TerminalCaptureFormat format)
		{
			Save(path, format, TerminalCaptureOptions.None);
		}

		public void Save(Stream output, TerminalImageFormat format, TerminalCaptureOptions options, TerminalFont font = null)
		{
			if (output == null)
				throw new ArgumentNullException("output");

			CheckDisposed();

			ImageFormat imageFormat = ImageCapture.GetImageFormat(format);
			// A null font renders with the terminal's current font.
			TerminalFontBase renderFont = font;
			if (renderFont == null)
			{
				renderFont = terminalArea.Font;
			}
			ImageCapture.Save(terminalArea, output, imageFormat, options, renderFont);
		}

		public void Save(string path, TerminalImageFormat format, TerminalCaptureOptions options, TerminalFont font = null)
		{
			if (path == null)
				throw new ArgumentNullException("path");

			CheckDisposed();

			using (Stream output = FileUtil.Create(path))
			{
				Save(output, format, options, font);
			}
		}

		public void Save(Stream output, TerminalImageFormat format, TerminalFont font = null)
		{
			Save(output, format, TerminalCaptureOptions.None, font);
		}

		public void Save(string path, TerminalImageFormat format, TerminalFont font = null)
		{
			Save(path, format, TerminalCaptureOptions.None, font);
		}

		#endregion

		#region Selection

		public string GetSelectedText()
		{
			return terminalArea.GetSelectedText();
		}

		public void SetSelection(int startColumn, int startRow, int endColumn, int endRow)
		{
			// Ignored while a mouse drag is selecting. Otherwise it uses the configured
			// SelectionMode with character units and always raises SelectionChanged.
			if (mouseSelecting)
				return;

			terminalArea.SetSelection(new Point(startColumn, startRow), new Point(endColumn, endRow), selectionMode, SelectionUnit.Character);
			OnSelectionChanged(new SelectionChangedEventArgs());
		}

		public void ResetSelection()
		{
			// A zero-size selection at cell (0, 0).
			SetSelection(0, 0, 0, 0);
		}

		#endregion

		#region Asynchronous methods

		private enum AsyncMethod
		{
			Bind,
		}

		private delegate TResult ResultConverter<out TResult, TInnerResult>(TInnerResult source);

		/// <summary>
		/// Wraps a method call in an AsyncMethodResult that runs ExecuteAsyncMethod with the given
		/// arguments and then calls the callback.
		/// </summary>
		private static IAsyncResult BeginAsync(bool taskBased, TerminalControl owner, AsyncMethod method, AsyncCallback callback, object state, params object[] args)
		{
			AsyncMethodResult result = new AsyncMethodResult(taskBased, new AsyncMethodResult.Executor(ExecuteAsyncMethod), owner, method, null, callback, state, args);
			result.Start();
			return result;
		}

		private static object EndAsync(IAsyncResult asyncResult, TerminalControl owner, string methodName, out Exception error, params Enum[] methods)
		{
			AsyncMethodResult result = AsyncMethodResult.End(asyncResult, owner, methodName, methods);
			error = result.Error;
			return result.Result;
		}

		/// <summary>
		/// Rethrows the error stored in the asynchronous result, or returns its value.
		/// </summary>
		private static object EndAsync(IAsyncResult asyncResult, TerminalControl owner, string methodName, params Enum[] methods)
		{
			Exception error;
			object result = EndAsync(asyncResult, owner, methodName, out error, methods);
			if (error != null)
				throw error;

			return result;
		}

		private static bool ShouldObserveTaskException(object owner, AsyncMethod method)
		{
			return false;
		}

		/// <summary>
		/// Bind is the only asynchronous method; it runs BindCore with the factory passed as the
		/// first argument.
		/// </summary>
		private static object ExecuteAsyncMethod(object owner, Enum method, object[] args)
		{
			TerminalControl control = (TerminalControl)owner;
			if ((AsyncMethod)method != AsyncMethod.Bind)
				throw new InvalidOperationException("Invalid asynchronous method.");

			control.BindCore((IShellChannelFactory)args[0]);
			return null;
		}

		/// <summary>
		/// Bridges the callback-based result to a task. When the operation completes, its value,
		/// converted if a converter is given, completes the task. OperationCanceledException
		/// cancels it and any other error faults it, including errors thrown while ending the
		/// operation.
		/// </summary>
		private static Task<TResult> RunAsync<TResult, TInnerResult>(TerminalControl owner, AsyncMethod method, ResultConverter<TResult, TInnerResult> converter, object state, params object[] args)
		{
			TaskCompletionSource<TResult> completion = new TaskCompletionSource<TResult>(state);
			bool observeException = ShouldObserveTaskException(owner, method);

			AsyncCallback callback = delegate(IAsyncResult asyncResult)
			{
				try
				{
					Exception error;
					object result = EndAsync(asyncResult, owner, null, out error, method);
					if (error == null)
					{
						TResult value;
						if (converter != null)
							value = converter((TInnerResult)result);
						else
							value = (TResult)result;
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
					Exception ignored = completion.Task.Exception;
				}
			};

			BeginAsync(true, owner, method, callback, state, args);
			return completion.Task;
		}

		private static Task<TResult> RunAsync<TResult>(TerminalControl owner, AsyncMethod method, object state, params object[] args)
		{
			return RunAsync<TResult, TResult>(owner, method, null, state, args);
		}

		/// <summary>
		/// Binding checks run synchronously, so argument, license and already-bound errors throw
		/// here rather than from EndBind.
		/// </summary>
		internal IAsyncResult BeginBind(IShellChannelFactory factory, AsyncCallback callback, object state)
		{
			CheckBindable(factory);
			return BeginAsync(false, this, AsyncMethod.Bind, callback, state, new object[] { factory });
		}

		public Task BindAsync(IShellChannelFactory factory, object state = null)
		{
			// As in BeginBind, validation errors throw synchronously instead of faulting the
			// returned task.
			CheckBindable(factory);
			return RunAsync<object>(this, AsyncMethod.Bind, state, new object[] { factory });
		}

		internal void EndBind(IAsyncResult asyncResult)
		{
			EndAsync(asyncResult, this, "Bind", AsyncMethod.Bind);
		}

		#endregion
	}
}
