using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;

namespace Rebex.TerminalEmulation
{
	/// <summary>
	/// The terminal's end of a <see cref="ShellChannel"/>: encodes what is sent and decodes what
	/// is received with the encoding of the terminal options.
	/// </summary>
	internal sealed class TerminalSocket : ChannelAdapter, FileTransferSender, FileTransferReceiver, TerminalSenderSettings, TerminalReceiverSettings
	{
		private readonly object syncRoot = new object();
		private readonly Queue<char> received = new Queue<char>();
		// bytes a file transfer read but gave back: read again first, by the transfer or the terminal
		private readonly Queue<byte> putBack = new Queue<byte>();
		private ShellChannel shell;
		private TerminalOptions options;
		private Encoding encoding = Encoding.UTF8;
		private Decoder decoder = Encoding.UTF8.GetDecoder();
		private byte[] readBuffer = new byte[4096];
		private bool remoteClosed;
		private bool exitReported;

		public bool IsOpen
		{
			get { return shell != null; }
		}

		public void Open(ShellChannel channel)
		{
			if (channel == null)
			{
				throw new ArgumentNullException("channel");
			}
			lock (syncRoot)
			{
				shell = channel;
				remoteClosed = false;
				exitReported = false;
				received.Clear();
				putBack.Clear();
				decoder = encoding.GetDecoder();
			}
		}

		/// <summary>Closes the channel; with waitForConfirmation, first waits up to 5 s for the remote side to close it.</summary>
		public void Close(bool waitForConfirmation)
		{
			ShellChannel channel;
			lock (syncRoot)
			{
				channel = shell;
				shell = null;
			}
			if (channel == null)
			{
				return;
			}
			if (waitForConfirmation)
			{
				int end = Environment.TickCount + 5000;
				while (channel.Connected && end - Environment.TickCount > 0)
				{
					if (channel.Poll(100000) == PollResult.Closed)
					{
						break;
					}
				}
			}
			if (!channel.IsExternallyOwned)
			{
				channel.Close();
			}
		}

		public void ApplyOptions(TerminalOptions terminalOptions)
		{
			lock (syncRoot)
			{
				options = terminalOptions;
				encoding = terminalOptions.Encoding;
				decoder = encoding.GetDecoder();
			}
		}

		public void NotifyResize(int columns, int rows)
		{
			ShellChannel channel = shell;
			if (channel != null)
			{
				channel.SetTerminalSize(columns, rows);
			}
		}

		private ShellChannel GetChannel()
		{
			ShellChannel channel = shell;
			if (channel == null)
			{
				throw new TerminalException(TerminalExceptionStatus.OperationFailure, "The terminal is not bound to a channel.");
			}
			return channel;
		}

		public override bool IsBoundToChannel => shell != null;

		public override bool Connected
		{
			get
			{
				ShellChannel channel = shell;
				return channel != null && channel.Connected;
			}
		}

		public override void SendText(string text)
		{
			byte[] data = encoding.GetBytes(text);
			SendData(data, 0, data.Length);
		}

		public override void SendData(byte[] buffer, int offset, int count)
		{
			ShellChannel channel = GetChannel();
			while (count > 0)
			{
				int sent = channel.Send(buffer, offset, count);
				if (sent <= 0)
				{
					throw new TerminalException(TerminalExceptionStatus.OperationFailure, "The channel has been closed.");
				}
				offset += sent;
				count -= sent;
			}
		}

		public override void SendBreak(int breakLength)
		{
			GetChannel().SendBreak(breakLength);
		}

		public override void SendKeepAlive()
		{
			GetChannel().KeepAlive();
		}

		public override int? ExitCode
		{
			get
			{
				ShellChannel channel = shell;
				if (!remoteClosed || channel == null)
				{
					return null;
				}
				return channel.ExitCode;
			}
		}

		public override bool IsClosed
		{
			get
			{
				lock (syncRoot)
				{
					return (shell == null || remoteClosed) && received.Count == 0;
				}
			}
		}

		public override int Poll(int microSeconds)
		{
			lock (syncRoot)
			{
				if (putBack.Count > 0)
				{
					DecodePutBack();
				}
				if (received.Count > 0)
				{
					return 1;
				}
			}
			ShellChannel channel = shell;
			if (channel == null || remoteClosed)
			{
				return -1;
			}
			switch (channel.Poll(microSeconds))
			{
				case PollResult.DataAvailable:
					ReceiveAvailable(channel);
					lock (syncRoot)
					{
						return received.Count > 0 ? 1 : 0;
					}
				case PollResult.Closed:
					// Whatever arrived before the close is still read first.
					ReceiveAvailable(channel);
					lock (syncRoot)
					{
						remoteClosed = true;
						return received.Count > 0 ? 1 : -1;
					}
				default:
					return 0;
			}
		}

		private void ReceiveAvailable(ShellChannel channel)
		{
			int available = Math.Max(1, channel.Available);
			if (available > readBuffer.Length)
			{
				readBuffer = new byte[available];
			}
			int count = channel.Available > 0 ? channel.Receive(readBuffer, 0, Math.Min(available, readBuffer.Length)) : 0;
			if (count <= 0)
			{
				return;
			}
			lock (syncRoot)
			{
				char[] chars = new char[decoder.GetCharCount(readBuffer, 0, count)];
				int decoded = decoder.GetChars(readBuffer, 0, count, chars, 0);
				for (int i = 0; i < decoded; i++)
				{
					received.Enqueue(chars[i]);
				}
			}
		}

		private void DecodePutBack()
		{
			byte[] data = putBack.ToArray();
			putBack.Clear();
			char[] chars = new char[decoder.GetCharCount(data, 0, data.Length)];
			int decoded = decoder.GetChars(data, 0, data.Length, chars, 0);
			for (int i = 0; i < decoded; i++)
			{
				received.Enqueue(chars[i]);
			}
		}

		public override bool HasExitStatus()
		{
			if (remoteClosed && !exitReported && shell != null)
			{
				exitReported = true;
				return true;
			}
			return false;
		}

		public override int ExitStatus
		{
			get
			{
				ShellChannel channel = shell;
				return channel == null ? 0 : channel.ExitCode;
			}
		}

		public override bool TryRead(out char ch, out int remaining)
		{
			lock (syncRoot)
			{
				if (received.Count == 0)
				{
					ch = '\0';
					remaining = 0;
					return false;
				}
				ch = received.Dequeue();
				remaining = received.Count;
				return true;
			}
		}

		public TransferProtocolSettings ProtocolSettings { get; } = new TransferProtocolSettings();

		public int BytesAvailable
		{
			get
			{
				ShellChannel channel = shell;
				lock (syncRoot)
				{
					return received.Count + putBack.Count + (channel == null ? 0 : channel.Available);
				}
			}
		}

		int bbttu.kbroj.bqakk(int microSeconds)
		{
			lock (syncRoot)
			{
				if (putBack.Count > 0)
				{
					return putBack.Count;
				}
			}
			ShellChannel channel = shell;
			if (channel == null || remoteClosed)
			{
				return -1;
			}
			if (channel.Available > 0)
			{
				return channel.Available;
			}
			PollResult result = channel.Poll(microSeconds);
			if (result == PollResult.Closed && channel.Available == 0)
			{
				remoteClosed = true;
				return -1;
			}
			return channel.Available;
		}

		/// <summary>Reads raw bytes, not decoded, for a file transfer.</summary>
		int bbttu.kbroj.znlxp(byte[] buffer, int offset, int count)
		{
			lock (syncRoot)
			{
				if (putBack.Count > 0)
				{
					int n = 0;
					while (n < count && putBack.Count > 0)
					{
						buffer[offset + n++] = putBack.Dequeue();
					}
					return n;
				}
			}
			ShellChannel channel = shell;
			if (channel == null || channel.Available == 0)
			{
				return 0;
			}
			return channel.Receive(buffer, offset, Math.Min(count, channel.Available));
		}

		void bbttu.kbroj.qhqbv(byte[] buffer, int offset, int count)
		{
			lock (syncRoot)
			{
				for (int i = offset; i < offset + count; i++)
				{
					putBack.Enqueue(buffer[i]);
				}
			}
		}

		void bbttu.ilvhu.ligje(string text)
		{
			SendText(text);
		}

		void bbttu.ilvhu.gihtl(byte[] buffer, int offset, int count)
		{
			SendData(buffer, offset, count);
		}

		void bbttu.ilvhu.cwcza(int count)
		{
			SendBreak(count);
		}

		void bbttu.ilvhu.cyiph()
		{
			SendKeepAlive();
		}

		bool bbttu.ilvhu.qfhid => IsBoundToChannel;

		bool bbttu.ilvhu.riuel => Connected;

		public override void Reset()
		{
			lock (syncRoot)
			{
				received.Clear();
				decoder = encoding.GetDecoder();
			}
		}
	}
}
