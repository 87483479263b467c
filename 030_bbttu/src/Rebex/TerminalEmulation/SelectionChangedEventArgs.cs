using System;

namespace Rebex.TerminalEmulation {
	/// <summary>
	/// Provides information about changed selection in a virtual terminal.
	/// </summary>
	[Serializable]
	public class SelectionChangedEventArgs : EventArgs {
		/// <summary>
		/// Initializes a new instance of the <see cref="SelectionChangedEventArgs"/> class.
		/// </summary>
		public SelectionChangedEventArgs() { }
	}
}
