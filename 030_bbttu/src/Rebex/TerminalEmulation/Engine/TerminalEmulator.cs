using System;
using System.IO;
using System.Net;
using System.Text;
using Rebex.TerminalEmulation.Interop;

namespace Rebex.TerminalEmulation
{
	/// <summary>
	/// What an emulator keeps between sessions: the requested screen size and the palette.
	/// </summary>
	internal sealed class EmulatorState
	{
		public int RequestedWidth { get; set; }

		public int RequestedHeight { get; set; }

		public TerminalPalette Palette { get; set; } = TerminalPalette.Ansi;
	}

	/// <summary>
	/// The emulator of a <see cref="VirtualTerminal"/>: the screen buffer received data is
	/// processed onto, its size, palette and options, and captures of the screen as text.
	/// </summary>
	internal sealed class TerminalEmulator : TerminalConsole, IDisposable
	{
		private readonly EmulatorState state;
		private readonly ITerminalNotifier notifier;
		private TerminalOptions options;
		private bool disposed;

		public TerminalEmulator(EmulatorState state, IScreen adapter, ITerminalNotifier notifier, int columns, int rows, TerminalOptions options)
			: base(columns, rows)
		{
			this.state = state ?? new EmulatorState();
			this.notifier = notifier;
			this.options = options ?? new TerminalOptions();
			this.state.RequestedWidth = columns;
			this.state.RequestedHeight = rows;
			if (adapter != null)
			{
				Adapter = adapter;
			}
		}

		public int RequestedScreenWidth => state.RequestedWidth;

		public int RequestedScreenHeight => state.RequestedHeight;

		public int HistoryBufferLength => HistoryLength;

		public TerminalPalette Palette
		{
			get { return state.Palette; }
			set { state.Palette = value; }
		}

		public void ApplyOptions(TerminalOptions terminalOptions)
		{
			options = terminalOptions;
		}

		public void SetScreenSize(int columns, int rows)
		{
			state.RequestedWidth = columns;
			state.RequestedHeight = rows;
			Resize(columns, rows);
			IScreen screen = Adapter;
			if (screen != null)
			{
				screen.Resize(columns, rows);
				Flush();
			}
		}

		/// <summary>
		/// Writes the screen (and with SaveHistory or the ScreenAndHistory scope, the history
		/// above it) as plain text, as text with ANSI colour sequences, or as HTML.
		/// </summary>
		public void Save(Stream output, TerminalCaptureFormat format, TerminalCaptureOptions captureOptions, Encoding encoding, CaptureScope scope)
		{
			if (format != TerminalCaptureFormat.Text && format != TerminalCaptureFormat.Ansi && format != TerminalCaptureFormat.Html)
			{
				throw new NotSupportedException("Image captures need a rendering surface, which a virtual terminal lacks.");
			}
			bool withHistory = scope == CaptureScope.ScreenAndHistory || (captureOptions & TerminalCaptureOptions.SaveHistory) != 0;
			StringBuilder sb = new StringBuilder();
			if (format == TerminalCaptureFormat.Html)
			{
				sb.Append("<html><body><pre>");
			}
			if (withHistory)
			{
				for (int h = HistoryLength - 1; h >= 0; h--)
				{
					AppendLine(sb, amojp(h), 0, amojp(h).Length, format);
				}
			}
			for (int r = 0; r < Rows; r++)
			{
				AppendLine(sb, tliwl, r * Columns, Columns, format);
			}
			if (format == TerminalCaptureFormat.Html)
			{
				sb.Append("</pre></body></html>");
			}
			byte[] data = (encoding ?? EncodingTools.Default).GetBytes(sb.ToString());
			output.Write(data, 0, data.Length);
		}

		private void AppendLine(StringBuilder sb, TerminalCell[] cells, int start, int length, TerminalCaptureFormat format)
		{
			int end = start + length;
			// Trailing blanks are not written.
			while (end > start && (cells[end - 1].Character == ' ' || cells[end - 1].Character == '\0'))
			{
				end--;
			}
			int fore = 7;
			int back = 0;
			bool open = false;
			for (int i = start; i < end; i++)
			{
				TerminalCell cell = cells[i];
				char ch = cell.Character == '\0' ? ' ' : cell.Character;
				if (format != TerminalCaptureFormat.Text && (cell.ForeColor != fore || cell.BackColor != back))
				{
					fore = cell.ForeColor;
					back = cell.BackColor;
					if (format == TerminalCaptureFormat.Ansi)
					{
						sb.Append("\u001b[38;5;").Append(fore).Append(";48;5;").Append(back).Append('m');
					}
					else
					{
						if (open)
						{
							sb.Append("</span>");
						}
						System.Drawing.Color f = Palette.GetColor(fore);
						System.Drawing.Color b = Palette.GetColor(back);
						sb.AppendFormat("<span style=\"color:#{0:X2}{1:X2}{2:X2};background:#{3:X2}{4:X2}{5:X2}\">", f.R, f.G, f.B, b.R, b.G, b.B);
						open = true;
					}
				}
				sb.Append(format == TerminalCaptureFormat.Html ? WebUtility.HtmlEncode(ch.ToString()) : ch.ToString());
			}
			if (open)
			{
				sb.Append("</span>");
			}
			if (format == TerminalCaptureFormat.Ansi && (fore != 7 || back != 0))
			{
				sb.Append("\u001b[0m");
			}
			sb.Append("\r\n");
		}

		public void Dispose()
		{
			if (disposed)
			{
				return;
			}
			disposed = true;
			if (notifier != null)
			{
				notifier.NotifyStreamClose();
			}
		}
	}
}
