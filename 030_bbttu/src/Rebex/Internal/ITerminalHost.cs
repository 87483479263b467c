/*
 * Extends a terminal with disposal, error reporting, flushing, and logging through a writer
 * provider, and adds SetScreen to attach the screen presenter.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using Rebex;
using Rebex.TerminalEmulation;

namespace Rebex.Internal {
	internal interface ITerminalHost : ITerminal, IDisposable {
		void ReportError(Exception e);
		void Flush();
		ILogWriterProvider LogWriterProvider { get; }
		/// <summary>
		/// Logs length bytes of buffer starting at offset.
		/// </summary>
		void LogData(LogLevel level, string category, string source, byte[] buffer, int offset, int length);
		void Log(LogLevel level, string category, string source, params object[] values);
		void SetScreen(Rebex.TerminalEmulation.Interop.IScreen presenter);
	}
}
