using System.IO;

namespace Rebex.TerminalEmulation {
	/// <summary>
	/// Defines additional methods on <see cref="VirtualTerminal"/>.
	/// </summary>
	public static class VirtualTerminalExtensions {
		/// <summary>
		/// Saves the bitmap of the virtual terminal into the specified stream in the specified format.
		/// </summary>
		/// <param name="terminal">The terminal.</param>
		/// <param name="output">The stream in which is the image saved.</param>
		/// <param name="format">The format in which to save the image.</param>
		/// <param name="options">The options which specify what and how to draw on the image.</param>
		/// <param name="font">Optional. The font used to render the terminal. When <c>null</c> is specified,
		/// terminal's current <see cref="VirtualTerminal.Font"/> is used.</param>
		public static void Save(this VirtualTerminal terminal, Stream output, TerminalImageFormat format, TerminalCaptureOptions options, TerminalFont font = null) {
			if (terminal == null)
				throw new System.ArgumentNullException(nameof(terminal));

			if (output == null)
				throw new System.ArgumentNullException(nameof(output));

			// The disposed check comes after the argument checks, so null arguments are reported
			// before a disposed terminal.
			terminal.CheckDisposed();

			// The format is converted before any drawing, so an unmappable format fails before
			// anything is written to the stream.
			System.Drawing.Imaging.ImageFormat imageFormat = TerminalImageWriter.GetImageFormat(format);
			// A null font is passed straight through to the writer, which is documented to use the
			// terminal's current font.
			TerminalImageWriter.Save(terminal.terminalProvider, output, imageFormat, options, font);
		}

		/// <summary>
		/// Saves the bitmap of the virtual terminal into the specified file with specified rendering properties.
		/// </summary>
		/// <param name="terminal">The terminal.</param>
		/// <param name="path">The file in which is the image saved.</param>
		/// <param name="format">The format in which to save the image.</param>
		/// <param name="options">The options which specify what and how to draw on the image.</param>
		/// <param name="font">Optional. The font used to render the terminal. When <c>null</c> is specified,
		/// terminal's current <see cref="VirtualTerminal.Font"/> is used.</param>
		public static void Save(this VirtualTerminal terminal, string path, TerminalImageFormat format, TerminalCaptureOptions options, TerminalFont font = null) {
			if (terminal == null)
				throw new System.ArgumentNullException(nameof(terminal));

			if (path == null)
				throw new System.ArgumentNullException(nameof(path));

			terminal.CheckDisposed();

			// The file is created before anything is drawn, so a failure while rendering can leave
			// a partly written or empty file behind.
			Stream output = FileHelper.CreateFile(path);
			try {
				Save(terminal, output, format, options, font);
			}
			finally {
				// The stream is always disposed, even when rendering throws; the null check also
				// covers a helper that returns no stream.
				if (output != null) ((System.IDisposable)output).Dispose();
			}
		}

		/// <summary>
		/// Saves the bitmap of the virtual terminal into the specified stream in the specified format.
		/// </summary>
		/// <param name="terminal">The terminal.</param>
		/// <param name="output">The stream in which is the image saved.</param>
		/// <param name="format">The format in which to save the image.</param>
		/// <param name="font">Optional. The font used to render the terminal. When <c>null</c> is specified,
		/// terminal's current <see cref="VirtualTerminal.Font"/> is used.</param>
		public static void Save(this VirtualTerminal terminal, Stream output, TerminalImageFormat format, TerminalFont font = null) {
			// This overload captures with no options, the same as passing
			// TerminalCaptureOptions.None.
			Save(terminal, output, format, TerminalCaptureOptions.None, font);
		}

		/// <summary>
		/// Saves the bitmap of the virtual terminal into the specified file with specified rendering properties.
		/// </summary>
		/// <param name="terminal">The terminal.</param>
		/// <param name="path">The file in which is the image saved.</param>
		/// <param name="format">The format in which to save the image.</param>
		/// <param name="font">Optional. The font used to render the terminal. When <c>null</c> is specified,
		/// terminal's current <see cref="VirtualTerminal.Font"/> is used.</param>
		public static void Save(this VirtualTerminal terminal, string path, TerminalImageFormat format, TerminalFont font = null) {
			// This overload captures with no options and delegates to the file overload, which
			// owns and closes the stream.
			Save(terminal, path, format, TerminalCaptureOptions.None, font);
		}
	}
}
