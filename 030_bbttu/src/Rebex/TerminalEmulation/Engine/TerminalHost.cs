using System;
using Rebex.TerminalEmulation.Interop;

namespace Rebex.TerminalEmulation
{
	/// <summary>
	/// The terminal as <see cref="Scripting"/> sees it: its state, screen and log, and a way to
	/// close it when the channel ends.
	/// </summary>
	internal interface TerminalCore : ITerminal
	{
		/// <summary>Closes the channel after it ended or after Scripting.Close.</summary>
		void CloseInternal();

		/// <summary>Where log messages go; null when logging is off.</summary>
		ILogWriterProvider Dispatcher { get; }

		void DispatchLog(LogLevel level, string area, string format, params object[] args);

		/// <summary>Logs an error that cannot be thrown to a caller (e.g. on a background thread).</summary>
		void LogMessage(Exception error);
	}

	/// <summary>
	/// A terminal hosting the emulator: logging and the notifications of its channel and screen.
	/// </summary>
	internal interface ITerminalHost : ITerminalImpl
	{
		ILogWriterProvider LogWriterProvider { get; }

		void Log(LogLevel level, string category, string message, byte[] data, int offset, int count);

		void Log(LogLevel level, string category, string format, params object[] args);

		void NotifyDisconnected();

		void NotifyError(Exception error);

		void AttachScreen(IScreen adapter);
	}

	/// <summary>
	/// Notifications from the emulator to the terminal that shows it.
	/// </summary>
	internal interface ITerminalNotifier
	{
		void RequestAction(ActionRequestEventArgs e);

		void NotifyBell();

		void NotifyShellStreamOpen();

		void NotifyStreamClose();

		/// <summary>Lets the host adjust the cursor shape the remote side asked for.</summary>
		void AdjustCursor(ref int start, ref int size, bool visible, out CursorStyle style);
	}
}
