/*
 * Adapts a Rebex ShellChannel into a terminal data source that hands out decoded characters one at
 * a time and sends encoded text back. Incoming bytes collect in receiveBuffer. kyujb decodes them
 * with the current encoding into pendingText, and tdiib consumes pendingText one character at a
 * time. Put-back bytes are re-queued in receiveBuffer and decoded on the next read instead of
 * receiving. Reads and teardown lock syncRoot, while every send-side call locks sendStream so
 * writes never interleave. Attach a channel with xlugl. reklo closes or disposes it, clears
 * buffered state and keeps the exit code for remote-execute channels.
 */
using Rebex;
using Rebex.TerminalEmulation;
using System;
using System.IO;
using System.Text;
using System.Threading;

namespace bbttu
{
	internal class LegacyTerminalSocket : ilvhu, kbroj, rtvjq, iecao
	{
		private readonly object syncRoot;
		/// <summary>
		/// Raw incoming bytes. receivedCount counts the valid bytes from index 0, including a
		/// trailing incomplete multi-byte sequence kept for the next decode.
		/// </summary>
		private readonly byte[] receiveBuffer;
		/// <summary>
		/// Used as scratch output for decoding, and in the default decoding mode as a 256-entry
		/// table indexed directly by byte value. auxik passes it to EncodingTools.ldgik when the
		/// encoding changes.
		/// </summary>
		private readonly char[] charBuffer;
		private int receivedCount;
		/// <summary>
		/// When true, the next kyujb decodes the bytes already in receiveBuffer instead of
		/// receiving new ones.
		/// </summary>
		private bool hasPutBackData;
		/// <summary>
		/// Serves both as the lock that serializes every outgoing operation and as scratch space
		/// for Pick-mode encoding in uvuww.
		/// </summary>
		private readonly MemoryStream sendStream;
		/// <summary>
		/// Decoded text not yet handed out. pendingPosition is the index of the next character to
		/// return.
		/// </summary>
		private readonly StringBuilder pendingText;
		private int pendingPosition;
		private ShellChannel channel;
		private TerminalOptions options;
		private ntjmg decodingMode;
		private Encoding encoding;
		private Decoder decoder;
		/// <summary>
		/// Set only by a graceful reklo on a RemoteExecute channel, and cleared by xlugl.
		/// </summary>
		private int? exitCode;

		public bool qfhid
		{
			get
			{
				return channel != null;
			}
		}

		public ShellChannel bldjr
		{
			get
			{
				return channel;
			}
		}

		public bool riuel
		{
			get
			{
				// The field is copied to a local so a concurrent reklo setting it to null cannot
				// cause a null dereference between the check and the use.
				ShellChannel shellChannel = channel;
				if (shellChannel == null)
				{
					return false;
				}
				return shellChannel.Connected;
			}
		}

		public wpmgc pmlzr
		{
			get
			{
				ShellChannel shellChannel = channel;
				if (shellChannel == null)
				{
					return wpmgc.eormh;
				}
				return shellChannel.hucfz;
			}
		}

		bool rtvjq.ebgzu
		{
			get
			{
				ShellChannel shellChannel = channel;
				if (shellChannel == null)
				{
					return false;
				}
				return shellChannel.wwlop;
			}
			set
			{
				ShellChannel shellChannel = channel;
				if (shellChannel != null)
				{
					shellChannel.wwlop = value;
				}
			}
		}

		bool iecao.yxfjr
		{
			get
			{
				ShellChannel shellChannel = channel;
				if (shellChannel == null)
				{
					return false;
				}
				return shellChannel.ivsnd;
			}
			set
			{
				ShellChannel shellChannel = channel;
				if (shellChannel != null)
				{
					shellChannel.ivsnd = value;
				}
			}
		}

		/// <summary>
		/// Options are null here, so the auxik call selects ASCII and builds the decoder before any
		/// read.
		/// </summary>
		public LegacyTerminalSocket()
		{
			this.syncRoot = new object();
			this.receiveBuffer = new byte[32768];
			this.charBuffer = new char[256];
			this.sendStream = new MemoryStream(4);
			this.pendingText = new StringBuilder();
			((kbroj)this).auxik();
		}

		/// <summary>
		/// Resets all buffered and decoded state, so nothing from a previous channel is returned
		/// from the new one.
		/// </summary>
		public void xlugl(ShellChannel shellChannel)
		{
			object obj = this.syncRoot;
			bool flag = false;
			try
			{
				Monitor.Enter(obj, ref flag);
				this.receivedCount = 0;
				this.hasPutBackData = false;
				this.pendingText.Length = 0;
				this.pendingPosition = 0;
				this.channel = shellChannel;
				this.exitCode = null;
			}
			finally
			{
				if (flag)
				{
					Monitor.Exit(obj);
				}
			}
		}

		public TerminalOptions goffw
		{
			get
			{
				return this.options;
			}
		}

		public void rtmad(TerminalOptions value)
		{
			this.options = value;
			((kbroj)this).auxik();
		}

		int kbroj.cgnkk
		{
			get
			{
				// Unread decoded characters plus one if undecoded bytes remain. For example,
				// pendingText "abc" with pendingPosition 1 and receivedCount 5 gives 3 - 1 + 1 =
				// 3. znlxp and qhqbv refuse to run while this is nonzero.
				return this.pendingText.Length - this.pendingPosition + ((this.receivedCount != 0) ? 1 : 0);
			}
		}

		/// <summary>
		/// Returns 1 when data is available, 0 on timeout (the default PollResult), and -1 without
		/// a channel. Any other poll result closes the channel gracefully and also returns -1.
		/// </summary>
		public int atiwc(int timeout)
		{
			object obj = this.syncRoot;
			bool flag = false;
			try
			{
				Monitor.Enter(obj, ref flag);
				if (this.channel == null)
				{
					return -1;
				}
				PollResult pollResult = this.channel.Poll(timeout);
				if (pollResult == default(PollResult))
				{
					return 0;
				}
				if (pollResult == PollResult.DataAvailable)
				{
					return 1;
				}
				this.reklo(true);
				return -1;
			}
			finally
			{
				if (flag)
				{
					Monitor.Exit(obj);
				}
			}
		}

		bool kbroj.lsiuo
		{
			get
			{
				object obj = this.syncRoot;
				bool flag = false;
				try
				{
					Monitor.Enter(obj, ref flag);
					// Put-back bytes are decoded first so they count as pending text. Otherwise
					// the result is just the connection state.
					if (this.hasPutBackData)
					{
						this.kyujb(this.pendingText);
					}
					if (this.pendingText.Length > this.pendingPosition)
					{
						return true;
					}
					return this.riuel;
				}
				finally
				{
					if (flag)
					{
						Monitor.Exit(obj);
					}
				}
			}
		}

		/// <summary>
		/// Already-decoded text answers 1 at once without polling. atiwc takes syncRoot again,
		/// which Monitor allows because it is reentrant.
		/// </summary>
		int kbroj.bqakk(int timeout)
		{
			object obj = this.syncRoot;
			bool flag = false;
			try
			{
				Monitor.Enter(obj, ref flag);
				if (this.hasPutBackData)
				{
					this.kyujb(this.pendingText);
				}
				if (this.pendingText.Length > this.pendingPosition)
				{
					return 1;
				}
				return this.atiwc(timeout);
			}
			finally
			{
				if (flag)
				{
					Monitor.Exit(obj);
				}
			}
		}

		/// <summary>
		/// Returns 0 when no channel is attached; mgxna below works the same way for height.
		/// </summary>
		public int ndyxk
		{
			get
			{
				ShellChannel shellChannel = this.channel;
				if (shellChannel != null)
				{
					return shellChannel.TerminalWidth;
				}
				return 0;
			}
		}

		public int mgxna
		{
			get
			{
				ShellChannel shellChannel = this.channel;
				if (shellChannel != null)
				{
					return shellChannel.TerminalHeight;
				}
				return 0;
			}
		}

		Encoding kbroj.mwsob
		{
			get
			{
				return this.encoding;
			}
		}

		/// <summary>
		/// Compares by reference and returns true only when a different Encoding object is chosen.
		/// A new decoder drops any partial sequence held by the old one. Without options, ASCII is
		/// used.
		/// </summary>
		bool kbroj.auxik()
		{
			Encoding newEncoding = (this.options != null) ? this.options.Encoding : EncodingTools.ASCII;
			if ((object)this.encoding == (object)newEncoding)
			{
				return false;
			}
			this.encoding = newEncoding;
			this.decoder = this.encoding.GetDecoder();
			this.decodingMode = EncodingTools.ldgik(this.encoding, this.charBuffer);
			return true;
		}

		/// <summary>
		/// Yields the next character and how many decoded characters remain after it. Returns false
		/// only when nothing could be decoded.
		/// </summary>
		bool kbroj.tdiib(out char character, out int remaining)
		{
			object obj = this.syncRoot;
			bool flag = false;
			try
			{
				Monitor.Enter(obj, ref flag);
				int available = this.pendingText.Length - this.pendingPosition;
				if (available == 0)
				{
					// Once everything is consumed, the builder is emptied so it doesn't grow
					// without bound.
					this.pendingPosition = 0;
					this.pendingText.Length = 0;
					if (this.kyujb(this.pendingText) == 0)
					{
						character = '\0';
						remaining = 0;
						return false;
					}
				}
				else if (available < 32 && this.channel.Poll(0) == PollResult.DataAvailable)
				{
					// With fewer than 32 characters left and data already waiting, the consumed
					// prefix is dropped and more text is appended without blocking on an empty
					// buffer.
					this.pendingText.Remove(0, this.pendingPosition);
					this.pendingPosition = 0;
					this.kyujb(this.pendingText);
				}
				// Safe to index here: either characters were already pending, or kyujb just
				// appended at least one.
				character = this.pendingText[this.pendingPosition];
				this.pendingPosition++;
				remaining = this.pendingText.Length - this.pendingPosition;
				return true;
			}
			finally
			{
				if (flag)
				{
					Monitor.Exit(obj);
				}
			}
		}

		/// <summary>
		/// Appends decoded characters to output and returns how many were added. Returns 0 without
		/// a channel, or when the channel yields 0 bytes, which also closes it. It can also return
		/// 0 when only an incomplete sequence is buffered.
		/// </summary>
		public int kyujb(StringBuilder output)
		{
			object obj = this.syncRoot;
			bool flag = false;
			try
			{
				Monitor.Enter(obj, ref flag);
				if (this.hasPutBackData)
				{
					this.hasPutBackData = false;
				}
				else
				{
					if (this.channel == null)
					{
						return 0;
					}
					// Receives after any leftover partial sequence, so it is completed by the new
					// bytes.
					int received = this.channel.Receive(this.receiveBuffer, this.receivedCount, this.receiveBuffer.Length - this.receivedCount);
					if (received == 0)
					{
						this.reklo(true);
						return 0;
					}
					this.receivedCount += received;
				}
				int charCount = 0;
				int position = 0;
				while (position < this.receivedCount)
				{
					char c;
					switch (this.decodingMode)
					{
					case ntjmg.hwwul:
					{
						// Decodes in chunks of at most 256 bytes with flush false, so the stateful
						// decoder itself carries split sequences across chunks and calls.
						int byteCount = Math.Min(this.receivedCount - position, this.charBuffer.Length);
						int decoded = this.decoder.GetChars(this.receiveBuffer, position, byteCount, this.charBuffer, 0, false);
						output.Append(this.charBuffer, 0, decoded);
						charCount += decoded;
						position += byteCount;
						continue;
					}
					case ntjmg.mrfjo:
					{
						// Classifies UTF-8 lead bytes: below 128 passes through, 110xxxxx starts 2
						// bytes, 1110xxxx starts 3, 11110xxx starts 4. Any other byte becomes
						// U+FFFD and is skipped alone.
						int value = this.receiveBuffer[position];
						int sequenceLength;
						if (value < 128)
						{
							c = (char)value;
							position++;
							break;
						}
						if ((value & 224) == 192)
						{
							sequenceLength = 2;
						}
						else if ((value & 240) == 224)
						{
							sequenceLength = 3;
						}
						else if ((value & 248) == 240)
						{
							sequenceLength = 4;
						}
						else
						{
							c = '\uFFFD';
							position++;
							break;
						}
						// Incomplete tail example: receivedCount 10, position 8, lead needing 3
						// bytes gives 8 + 3 - 1 = 10 >= 10. The 2 bytes move to the front,
						// receivedCount becomes 2, and decoding resumes after the next receive.
						if (position + sequenceLength - 1 >= this.receivedCount)
						{
							int rest = this.receivedCount - position;
							Array.Copy(this.receiveBuffer, position, this.receiveBuffer, 0, rest);
							this.receivedCount = rest;
							return charCount;
						}
						// Decodes exactly one whole sequence. A 4-byte sequence can produce two
						// chars (a surrogate pair).
						int decoded = this.encoding.GetChars(this.receiveBuffer, position, sequenceLength, this.charBuffer, 0);
						output.Append(this.charBuffer, 0, decoded);
						charCount += decoded;
						position += sequenceLength;
						continue;
					}
					default:
						c = this.charBuffer[this.receiveBuffer[position]];
						position++;
						break;
					}
					output.Append(c);
					charCount++;
				}
				// Reached only when every byte was consumed, so the buffer restarts empty.
				this.receivedCount = 0;
				return charCount;
			}
			finally
			{
				if (flag)
				{
					Monitor.Exit(obj);
				}
			}
		}

		/// <summary>
		/// Reads raw bytes, bypassing decoding. It throws while anything is buffered because those
		/// bytes or characters would otherwise be skipped. A 0-byte receive closes the channel.
		/// </summary>
		int kbroj.znlxp(byte[] buffer, int offset, int count)
		{
			object obj = this.syncRoot;
			bool flag = false;
			try
			{
				Monitor.Enter(obj, ref flag);
				if (((kbroj)this).cgnkk > 0)
				{
					throw new InvalidOperationException("Receive method called in invalid state of the channel.");
				}
				if (this.channel == null)
				{
					return 0;
				}
				int received = this.channel.Receive(buffer, offset, count);
				if (received == 0)
				{
					this.reklo(true);
				}
				return received;
			}
			finally
			{
				if (flag)
				{
					Monitor.Exit(obj);
				}
			}
		}

		/// <summary>
		/// Re-queues bytes for decoding. Since cgnkk is 0 only when receivedCount is 0, the bytes
		/// land at index 0 and the overflow check fails only when count exceeds 32768.
		/// </summary>
		void kbroj.qhqbv(byte[] buffer, int offset, int count)
		{
			object obj = this.syncRoot;
			bool flag = false;
			try
			{
				Monitor.Enter(obj, ref flag);
				if (((kbroj)this).cgnkk > 0)
				{
					throw new InvalidOperationException("PutBack method called in invalid state of the channel.");
				}
				if (this.channel == null)
				{
					return;
				}
				if (this.receivedCount + count > this.receiveBuffer.Length)
				{
					throw new InvalidOperationException("Not enough space in buffer.");
				}
				Array.Copy(buffer, offset, this.receiveBuffer, this.receivedCount, count);
				this.receivedCount += count;
				this.hasPutBackData = true;
			}
			finally
			{
				if (flag)
				{
					Monitor.Exit(obj);
				}
			}
		}

		public void uvuww(string data)
		{
			if (data == null)
			{
				throw new ArgumentNullException("data");
			}
			ShellChannel shellChannel = this.channel;
			if (shellChannel == null)
			{
				return;
			}
			bool flag = false;
			try
			{
				Monitor.Enter(this.sendStream, ref flag);
				if (this.options != null && this.options.FunctionKeysMode == FunctionKeysMode.Pick)
				{
					this.sendStream.SetLength(0L);
					byte[] array = new byte[4];
					for (int i = 0; i < data.Length; i++)
					{
						if (data[i] >= 57344 && data[i] <= 57599)
						{
							this.sendStream.WriteByte((byte)(data[i] & 255));
						}
						else
						{
							int byteCount = this.options.Encoding.GetBytes(data, i, 1, array, 0);
							this.sendStream.Write(array, 0, byteCount);
						}
					}
					// GetBuffer exposes the whole underlying array, so only Length bytes are sent.
					shellChannel.Send(this.sendStream.GetBuffer(), 0, (int)this.sendStream.Length);
					return;
				}
				byte[] bytes = this.encoding.GetBytes(data);
				shellChannel.Send(bytes, 0, bytes.Length);
			}
			finally
			{
				if (flag)
				{
					Monitor.Exit(this.sendStream);
				}
			}
		}

		/// <summary>
		/// Sends the array as is, under the send lock so it cannot interleave with other writes.
		/// </summary>
		public void yfzxo(byte[] data)
		{
			if (data == null)
			{
				throw new ArgumentNullException("data");
			}
			ShellChannel shellChannel = this.channel;
			if (shellChannel == null)
			{
				return;
			}
			bool flag = false;
			try
			{
				Monitor.Enter(this.sendStream, ref flag);
				shellChannel.Send(data, 0, data.Length);
			}
			finally
			{
				if (flag)
				{
					Monitor.Exit(this.sendStream);
				}
			}
		}

		public void ychht(byte[] data, int offset, int count)
		{
			if (data == null)
			{
				throw new ArgumentNullException("data");
			}
			ShellChannel shellChannel = this.channel;
			if (shellChannel == null)
			{
				return;
			}
			bool flag = false;
			try
			{
				Monitor.Enter(this.sendStream, ref flag);
				shellChannel.Send(data, offset, count);
			}
			finally
			{
				if (flag)
				{
					Monitor.Exit(this.sendStream);
				}
			}
		}

		/// <summary>
		/// Null or empty text is dropped before uvuww, which would throw on null.
		/// </summary>
		void ilvhu.ligje(string data)
		{
			if (data == null || data.Length == 0)
			{
				return;
			}
			this.uvuww(data);
		}

		/// <summary>
		/// A zero count is ignored without touching the channel.
		/// </summary>
		void ilvhu.gihtl(byte[] data, int offset, int count)
		{
			if (count == 0)
			{
				return;
			}
			this.ychht(data, offset, count);
		}

		void kbroj.tamvc()
		{
			this.reklo(true);
		}

		/// <summary>
		/// Graceful mode calls Close and captures ExitCode only for RemoteExecute channels.
		/// Otherwise the channel is disposed. Either way, buffered bytes and text are discarded and
		/// the channel is detached.
		/// </summary>
		public void reklo(bool graceful)
		{
			object obj = this.syncRoot;
			bool flag = false;
			try
			{
				Monitor.Enter(obj, ref flag);
				if (this.channel == null)
				{
					return;
				}
				if (graceful)
				{
					this.channel.Close();
					if ((this.channel.Options & ShellChannelOptions.RemoteExecute) != 0)
					{
						this.exitCode = new int?(this.channel.ExitCode);
					}
				}
				else
				{
					this.channel.Dispose();
				}
				this.receivedCount = 0;
				this.pendingText.Length = 0;
				this.pendingPosition = 0;
				this.channel = null;
			}
			finally
			{
				if (flag)
				{
					Monitor.Exit(obj);
				}
			}
		}

		/// <summary>
		/// Log messages are silently dropped when no channel is attached.
		/// </summary>
		public void iibhz(LogLevel logLevel, string message, params object[] args)
		{
			ShellChannel shellChannel = this.channel;
			if (shellChannel != null)
			{
				shellChannel.hseot(logLevel, message, args);
			}
		}

		/// <summary>
		/// Resizing is serialized with sends through the same lock, as are SendBreak and KeepAlive
		/// below.
		/// </summary>
		public void fzxud(int width, int height)
		{
			ShellChannel shellChannel = this.channel;
			if (shellChannel == null)
			{
				return;
			}
			bool flag = false;
			try
			{
				Monitor.Enter(this.sendStream, ref flag);
				shellChannel.SetTerminalSize(width, height);
			}
			finally
			{
				if (flag)
				{
					Monitor.Exit(this.sendStream);
				}
			}
		}

		public void cwcza(int duration)
		{
			ShellChannel shellChannel = this.channel;
			if (shellChannel == null)
			{
				return;
			}
			bool flag = false;
			try
			{
				Monitor.Enter(this.sendStream, ref flag);
				shellChannel.SendBreak(duration);
			}
			finally
			{
				if (flag)
				{
					Monitor.Exit(this.sendStream);
				}
			}
		}

		public void cyiph()
		{
			ShellChannel shellChannel = this.channel;
			if (shellChannel == null)
			{
				return;
			}
			bool flag = false;
			try
			{
				Monitor.Enter(this.sendStream, ref flag);
				shellChannel.KeepAlive();
			}
			finally
			{
				if (flag)
				{
					Monitor.Exit(this.sendStream);
				}
			}
		}

		public int? taexa
		{
			get
			{
				return this.exitCode;
			}
		}

		/// <summary>
		/// Returns defaultValue until a graceful close of a remote-execute channel records an exit
		/// code.
		/// </summary>
		public int uxpif(int defaultValue)
		{
			if (this.exitCode.HasValue)
			{
				return this.exitCode.Value;
			}
			return defaultValue;
		}

		/// <summary>
		/// Reads false and ignores writes when no channel is attached.
		/// </summary>
		public bool uvrgi
		{
			get
			{
				ShellChannel shellChannel = this.channel;
				if (shellChannel == null)
				{
					return false;
				}
				return shellChannel.TreatExtendedDataAsNormal;
			}
			set
			{
				ShellChannel shellChannel = this.channel;
				if (shellChannel == null)
				{
					return;
				}
				shellChannel.TreatExtendedDataAsNormal = value;
			}
		}
	}
}
