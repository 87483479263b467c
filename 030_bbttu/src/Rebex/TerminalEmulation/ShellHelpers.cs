using System;
using System.Collections.Generic;
using System.Text;

namespace Rebex.TerminalEmulation
{
	/// <summary>
	/// Sends out what was written to a channel.
	/// </summary>
	internal interface IChannelFlusher
	{
		void Flush();
	}

	/// <summary>
	/// The shell's view of its channel: text in and out in the terminal options' encoding, data
	/// waits, break, close and the exit code.
	/// </summary>
	internal class ShellChannelWrapper : IChannelFlusher
	{
		private const int ReceiveBufferSize = 4096;

		private ShellChannel channel;
		private TerminalOptions options;
		private Decoder decoder;
		private Encoding decoderEncoding;
		private readonly List<byte> pending = new List<byte>();
		private readonly byte[] receiveBuffer = new byte[ReceiveBufferSize];
		private readonly char[] charBuffer = new char[ReceiveBufferSize + 16];

		public void Initialize(ShellChannel shellChannel)
		{
			if (shellChannel == null)
				throw new ArgumentNullException("shellChannel");
			channel = shellChannel;
		}

		public void SetTerminalOptions(TerminalOptions terminalOptions)
		{
			options = terminalOptions;
		}

		/// <summary>
		/// Error output (extended data) is read as normal output while set.
		/// </summary>
		public bool TolerateErrors
		{
			get { return channel.TreatExtendedDataAsNormal; }
			set { channel.TreatExtendedDataAsNormal = value; }
		}

		public int ColumnCount
		{
			get { return channel.TerminalWidth; }
		}

		private Encoding Encoding
		{
			get { return (options != null ? options.Encoding : null) ?? Encoding.UTF8; }
		}

		public void Log(LogLevel level, string message, params object[] args)
		{
			channel.Log(level, message, args);
		}

		/// <summary>
		/// Waits up to the given microseconds: the bytes available (at least 1) when data came, 0 when
		/// none came, -1 when the channel is closed.
		/// </summary>
		public int WaitForStreamAvailable(int microSeconds)
		{
			switch (channel.Poll(microSeconds))
			{
				case PollResult.DataAvailable:
					return Math.Max(channel.Available, 1);
				case PollResult.NoData:
					return 0;
				default:
					return -1;
			}
		}

		/// <summary>
		/// Appends the text received to the builder: the number of characters added, 0 when nothing
		/// came, -1 when the channel is closed.
		/// </summary>
		public int ReadChannel(StringBuilder target)
		{
			int count = channel.Receive(receiveBuffer, 0, receiveBuffer.Length);
			if (count <= 0)
				return channel.Connected ? 0 : -1;

			Encoding encoding = Encoding;
			if (decoder == null || decoderEncoding != encoding)
			{
				decoder = encoding.GetDecoder();
				decoderEncoding = encoding;
			}

			int chars = decoder.GetChars(receiveBuffer, 0, count, charBuffer, 0);
			target.Append(charBuffer, 0, chars);
			return chars;
		}

		/// <summary>
		/// Queues the text; <see cref="Flush"/> sends it.
		/// </summary>
		public void WriteToChannel(string data)
		{
			pending.AddRange(Encoding.GetBytes(data));
		}

		public void Flush()
		{
			if (pending.Count == 0)
				return;
			byte[] data = pending.ToArray();
			pending.Clear();
			int offset = 0;
			while (offset < data.Length)
				offset += channel.Send(data, offset, data.Length - offset);
		}

		public void Break(int breakLength)
		{
			channel.SendBreak(breakLength);
		}

		/// <summary>
		/// A remote-execute channel reports the exit code itself; a shell's code comes from its
		/// output.
		/// </summary>
		public int ModifyExitCode(int exitCode)
		{
			return channel.HasFlag(ShellChannelOptions.RemoteExecute) ? channel.ExitCode : exitCode;
		}

		public void Close(bool sendPending)
		{
			if (sendPending)
				Flush();
			pending.Clear();
			channel.Close();
		}
	}

	/// <summary>
	/// Removes escape sequences (ESC and CSI, OSC and two- or three-character sequences) from text,
	/// keeping its state between calls so a sequence split between two reads is still removed.
	/// Consume also tells the cursor moves up, forward and back (CSI n A, C, D).
	/// </summary>
	internal class EscapeSequenceStripper
	{
		private const char Escape = '\u001b';
		private const char Bell = '\u0007';

		private enum State
		{
			None,
			Escape,
			Intermediate,
			Csi,
			Osc,
			OscEscape,
		}

		private State state;
		private readonly StringBuilder parameters = new StringBuilder();

		public EscapeSequenceStripper(TerminalOptions options)
		{
		}

		public bool IsInsideSequence
		{
			get { return state != State.None; }
		}

		public bool IsCursorUp { get; private set; }

		public bool IsCursorForward { get; private set; }

		public bool IsCursorBack { get; private set; }

		public int CursorUpCount { get; private set; }

		public int CursorForwardCount { get; private set; }

		public int CursorBackCount { get; private set; }

		public void Reset()
		{
			state = State.None;
			parameters.Length = 0;
			ClearMoves();
		}

		/// <summary>
		/// Takes one character: true when it belongs to an escape sequence.
		/// </summary>
		public bool Consume(char c)
		{
			ClearMoves();
			switch (state)
			{
				case State.None:
					if (c != Escape)
						return false;
					state = State.Escape;
					return true;

				case State.Escape:
					if (c == '[')
					{
						parameters.Length = 0;
						state = State.Csi;
					}
					else if (c == ']')
					{
						state = State.Osc;
					}
					else if (c >= ' ' && c <= '/')
					{
						state = State.Intermediate;
					}
					else
					{
						state = State.None;
					}
					return true;

				case State.Intermediate:
					if (c < ' ' || c > '/')
						state = State.None;
					return true;

				case State.Csi:
					if (c >= '@' && c <= '~')
					{
						state = State.None;
						EndCsi(c);
					}
					else
					{
						parameters.Append(c);
					}
					return true;

				case State.Osc:
					if (c == Bell)
						state = State.None;
					else if (c == Escape)
						state = State.OscEscape;
					return true;

				default:
					state = State.None;
					return true;
			}
		}

		/// <summary>
		/// Returns the text without its escape sequences.
		/// </summary>
		public string Strip(StringBuilder text)
		{
			StringBuilder result = new StringBuilder(text.Length);
			for (int i = 0; i < text.Length; i++)
			{
				if (!Consume(text[i]))
					result.Append(text[i]);
			}
			return result.ToString();
		}

		/// <summary>
		/// Finishes the sequence begun in an earlier read: the index of the first character after it.
		/// </summary>
		public int SkipSequence(StringBuilder text)
		{
			int i = 0;
			while (i < text.Length && IsInsideSequence)
			{
				Consume(text[i]);
				i++;
			}
			return i;
		}

		private void EndCsi(char final)
		{
			int count;
			string first = parameters.ToString().Split(';')[0];
			if (!int.TryParse(first, out count) || count < 1)
				count = 1;

			switch (final)
			{
				case 'A':
					IsCursorUp = true;
					CursorUpCount = count;
					break;
				case 'C':
					IsCursorForward = true;
					CursorForwardCount = count;
					break;
				case 'D':
					IsCursorBack = true;
					CursorBackCount = count;
					break;
			}
		}

		private void ClearMoves()
		{
			IsCursorUp = IsCursorForward = IsCursorBack = false;
			CursorUpCount = CursorForwardCount = CursorBackCount = 0;
		}
	}

	/// <summary>
	/// Tells the characters that may follow a prompt it still matches: white space and the
	/// characters of escape sequences (colours, cursor moves) the server writes after it.
	/// </summary>
	internal class InputCharFilter
	{
		private readonly EscapeSequenceStripper stripper;

		public InputCharFilter(TerminalOptions options)
		{
			stripper = new EscapeSequenceStripper(options);
		}

		public void Reset()
		{
			stripper.Reset();
		}

		public bool Accept(char c)
		{
			return stripper.Consume(c) || char.IsWhiteSpace(c);
		}
	}

	/// <summary>
	/// The texts that also end a response (besides the prompt); matched at the end of the output
	/// window, whose line breaks are removed.
	/// </summary>
	internal class TerminalPrototyping
	{
		private readonly string[] terminators;

		private TerminalPrototyping(string[] terminators)
		{
			this.terminators = terminators;
		}

		/// <summary>
		/// Null when no terminator is given.
		/// </summary>
		public static TerminalPrototyping Compose(TerminalOptions options, string[] terminal)
		{
			if (terminal == null)
				return null;
			List<string> items = new List<string>();
			foreach (string item in terminal)
			{
				if (!string.IsNullOrEmpty(item))
					items.Add(item.Replace("\r", "").Replace("\n", ""));
			}
			return items.Count == 0 ? null : new TerminalPrototyping(items.ToArray());
		}

		public bool Match(string window)
		{
			if (window == null)
				return false;
			foreach (string item in terminators)
			{
				if (item.Length > 0 && window.EndsWith(item, StringComparison.Ordinal))
					return true;
			}
			return false;
		}
	}
}
