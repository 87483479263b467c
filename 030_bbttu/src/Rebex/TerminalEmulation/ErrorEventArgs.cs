using System;
using System.ComponentModel;

namespace Rebex.TerminalEmulation {
	/// <summary>
	/// Contains information about an error.
	/// </summary>
	[Serializable]
	public class ErrorEventArgs : HandledEventArgs {
		Exception exception;

		/// <summary>
		/// Gets an error information.
		/// </summary>
		public Exception Exception {
			get { return this.exception; }
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ErrorEventArgs"/> class with specified arguments.
		/// </summary>
		/// <param name="exception">Error information</param>
		public ErrorEventArgs(Exception exception) : this(exception, false) { }

		/// <summary>
		/// Initializes a new instance of the <see cref="ErrorEventArgs"/> class with specified arguments.
		/// </summary>
		/// <param name="exception">Error information</param>
		/// <param name="defaultHandledValue">A value indicating whether the error was handled</param>
		public ErrorEventArgs(Exception exception, bool defaultHandledValue) {
			this.exception = exception;
			// Handled starts from the caller's default, so a handler that leaves it untouched
			// keeps that value.
			this.Handled = defaultHandledValue;
		}
	}
}
