using System;
using System.Text;
using Rebex.TerminalEmulation.Internal;

namespace Rebex.TerminalEmulation
{
	/// <summary>Sends text (e.g. replies to device queries) to the remote side.</summary>
	internal interface IDataSender
	{
		void SendText(string text);
	}

	/// <summary>Received characters, decoded, with the state of the channel they come from.</summary>
	internal interface IDataReceiver
	{
		/// <summary>Exit code of the remote process once the channel has closed, else null.</summary>
		int? ExitCode { get; }

		/// <summary>True when the channel has closed and every received character has been read.</summary>
		bool IsClosed { get; }

		/// <summary>1 when characters can be read, 0 when none came within the time, -1 when closed.</summary>
		int Poll(int microSeconds);

		/// <summary>True once, when the exit status of the remote process becomes known.</summary>
		bool HasExitStatus();

		int ExitStatus { get; }

		/// <summary>Takes the next character; remaining tells how many more are waiting.</summary>
		bool TryRead(out char ch, out int remaining);

		/// <summary>Drops what was received but not read.</summary>
		void Reset();
	}

	/// <summary>Told about processed data, unless data is being ignored (during a file transfer).</summary>
	internal interface IDataNotifier
	{
		bool IsIgnoringData { get; }

		void NotifyDataReceived(StringBuilder received, StringBuilder printed);
	}

	/// <summary>Receives the text of each processed block when someone subscribed.</summary>
	internal interface IDataReceivedHandler
	{
		bool HasSubscriber { get; }

		void OnDataReceived(StringBuilder received, StringBuilder printed);
	}

	/// <summary>The sending side of a terminal channel.</summary>
	internal interface IChannelSender : IDataSender
	{
		bool IsBoundToChannel { get; }

		bool Connected { get; }

		void SendData(byte[] buffer, int offset, int count);

		void SendBreak(int breakLength);

		void SendKeepAlive();
	}

	/// <summary>The receiving side of a terminal channel.</summary>
	internal interface IChannelReceiver : IDataReceiver
	{
	}

	/// <summary>
	/// Both sides of a terminal channel over one connection.
	/// </summary>
	internal abstract class ChannelAdapter : IChannelSender, IChannelReceiver
	{
		public abstract bool IsBoundToChannel { get; }
		public abstract bool Connected { get; }
		public abstract void SendText(string text);
		public abstract void SendData(byte[] buffer, int offset, int count);
		public abstract void SendBreak(int breakLength);
		public abstract void SendKeepAlive();
		public abstract int? ExitCode { get; }
		public abstract bool IsClosed { get; }
		public abstract int Poll(int microSeconds);
		public abstract bool HasExitStatus();
		public abstract int ExitStatus { get; }
		public abstract bool TryRead(out char ch, out int remaining);
		public abstract void Reset();
	}

	/// <summary>
	/// The channel as <see cref="Scripting"/> sees it: reads and processes received data
	/// through the parser onto the console, and records what was printed for matching.
	/// </summary>
	internal sealed class LowLevelChannel : IDataNotifier
	{
		private readonly IChannelSender sender;
		private readonly TerminalDataProcessor processor;
		private readonly IDataReceivedHandler handler;
		private readonly MatchBuffer matchBuffer;
		private bool closed;
		private int ignoreDepth;

		public LowLevelChannel(IChannelSender sender, IChannelReceiver receiver, TerminalConsole console, IDataReceivedHandler handler)
		{
			this.sender = sender;
			this.handler = handler;
			processor = new TerminalDataProcessor(sender, receiver, console, this);
			matchBuffer = new MatchBuffer { Screen = processor.Screen };
		}

		public MatchBuffer MatchBuffer => matchBuffer;

		public ScreenModel Screen => processor.Screen;

		public bool IsOpen => !closed && sender.IsBoundToChannel && !processor.IsClosed;

		public int? FinalExitCode => processor.ExitCode;

		/// <summary>Opened again when the terminal is bound to a new channel.</summary>
		public void Reopen()
		{
			closed = false;
		}

		public void Close()
		{
			closed = true;
			processor.ResetReceiver();
		}

		public void SetOptions(TerminalOptions options)
		{
			processor.SetOptions(options);
		}

		public void SetTextWriter(System.IO.TextWriter writer)
		{
			processor.SetRecordWriter(writer);
		}

		/// <summary>Positive when data is waiting, 0 when none came within the timeout, negative when closed.</summary>
		public int Read(int timeout)
		{
			if (closed)
			{
				return -1;
			}
			return processor.Poll(Math.Max(0, timeout));
		}

		public bool ProcessData(TextWaiter waiter, Action<StringBuilder> onPrinted)
		{
			return processor.Process(waiter, onPrinted);
		}

		public void IgnoreData(bool ignore)
		{
			ignoreDepth += ignore ? 1 : -1;
		}

		bool IDataNotifier.IsIgnoringData => ignoreDepth > 0;

		void IDataNotifier.NotifyDataReceived(StringBuilder received, StringBuilder printed)
		{
			if (handler != null && handler.HasSubscriber)
			{
				handler.OnDataReceived(received, printed);
			}
		}
	}
}
