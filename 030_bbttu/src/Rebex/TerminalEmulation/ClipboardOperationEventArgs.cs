using System;

namespace Rebex.TerminalEmulation {
	/// <summary>
	/// Contains arguments of the <see cref="VirtualTerminal.SelectionCopied" /> event.
	/// </summary>
	public class ClipboardOperationEventArgs : EventArgs {
		string text;

		/// <summary>
		/// Gets or sets the copied text.
		/// </summary>
		public string Text {
			get { return this.text; }
			set { this.text = value; }
		}

		internal ClipboardOperationEventArgs(string text) {
			// The setter stores any value, including null, and applies no other check.
			Text = text;
		}
	}
}
