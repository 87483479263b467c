using System;
using System.Globalization;
using System.IO;
using System.Text;

namespace bbttu
{
	/// <summary>
	/// YMODEM packets: assembles received packets (SOH 128-byte or STX 1024-byte blocks with a
	/// CRC-16, EOT, CAN) from the bytes read, and builds the packets to send (header block 0,
	/// data blocks, EOT).
	/// </summary>
	internal sealed class YmodemPackets
	{
		private const byte SOH = 0x01;
		private const byte STX = 0x02;
		private const byte EOT = 0x04;
		private const byte CAN = 0x18;
		private const byte SUB = 0x1A;

		// received bytes not consumed yet; the current packet starts at 0
		private byte[] input = new byte[2048];
		private int inputLength;
		private int packetLength;
		private long consumed;
		private int lastSequence = -1;
		private long? headerLength;
		private long written;

		// the packet to send, and one byte read ahead of the source stream
		private byte[] output = new byte[0];
		private int lookahead = -1;

		/// <summary>Data of the current packet.</summary>
		public byte[] huqcm { get; private set; } = new byte[1024];

		/// <summary>Data length of the current packet.</summary>
		public int uomhp { get; private set; }

		/// <summary>Sequence number of the current packet.</summary>
		public byte gduso { get; private set; }

		/// <summary>The current packet is an EOT.</summary>
		public bool trfcu { get; private set; }

		/// <summary>Bytes beyond the current packet are waiting.</summary>
		public bool ivyoj => inputLength > packetLength;

		/// <summary>The current packet ends exactly where the received bytes end.</summary>
		public bool aallr => inputLength == packetLength;

		private static ushort Crc16(byte[] data, int offset, int count)
		{
			int crc = 0;
			for (int i = offset; i < offset + count; i++)
			{
				crc ^= data[i] << 8;
				for (int b = 0; b < 8; b++)
				{
					crc = (crc & 0x8000) != 0 ? (crc << 1) ^ 0x1021 : crc << 1;
				}
			}
			return (ushort)crc;
		}

		private void ReadAvailable(kbroj receiver)
		{
			while (receiver.bqakk(1) > 0)
			{
				if (input.Length - inputLength < 1024)
				{
					Array.Resize(ref input, input.Length * 2);
				}
				int read = receiver.znlxp(input, inputLength, input.Length - inputLength);
				if (read <= 0)
				{
					break;
				}
				inputLength += read;
			}
		}

		/// <summary>
		/// Reads what arrived and looks for a whole packet; false while one is incomplete. A
		/// leading byte (the terminal's echo of what was sent) before the packet is skipped. A
		/// packet with a bad check, or a byte that starts no packet, is invalid.
		/// </summary>
		public bool cknlm(kbroj receiver, byte? leading, out bool invalid)
		{
			invalid = false;
			ReadAvailable(receiver);
			if (packetLength == 0 && leading != null && inputLength > 0 && input[0] == leading.Value)
			{
				Consume(1);
			}
			if (inputLength == 0)
			{
				return false;
			}
			trfcu = false;
			switch (input[0])
			{
				case EOT:
					trfcu = true;
					packetLength = 1;
					return true;
				case SOH:
				case STX:
				{
					int size = input[0] == SOH ? 128 : 1024;
					if (inputLength < 3 + size + 2)
					{
						return false;
					}
					packetLength = 3 + size + 2;
					ushort crc = Crc16(input, 3, size);
					invalid = (byte)(input[1] + input[2]) != 0xFF
						|| input[3 + size] != (byte)(crc >> 8) || input[4 + size] != (byte)crc;
					gduso = input[1];
					Array.Copy(input, 3, huqcm, 0, size);
					uomhp = size;
					return true;
				}
				default:
					// CAN or noise: one byte, reported as invalid.
					packetLength = 1;
					invalid = true;
					return true;
			}
		}

		/// <summary>
		/// For an invalid packet: counts consecutive CAN bytes (the marker is the position after the
		/// last one); true when the byte is a CAN.
		/// </summary>
		public bool nwxvc(ref int cancelCount, ref int cancelMarker)
		{
			if (packetLength != 1 || input[0] != CAN)
			{
				return false;
			}
			int position = (int)consumed;
			cancelCount = position == cancelMarker ? cancelCount + 1 : 1;
			cancelMarker = position + 1;
			return true;
		}

		/// <summary>The current packet repeats the last one taken (its ACK was lost).</summary>
		public bool jbcar()
		{
			return !trfcu && gduso == lastSequence;
		}

		/// <summary>Drops the current packet.</summary>
		public void mziyc()
		{
			if (packetLength > 1 && !trfcu)
			{
				lastSequence = gduso;
			}
			Consume(packetLength);
		}

		private void Consume(int count)
		{
			count = Math.Min(count, inputLength);
			Array.Copy(input, count, input, 0, inputLength - count);
			inputLength -= count;
			consumed += count;
			packetLength = 0;
		}

		/// <summary>Gives the bytes beyond the current packet back to the receiver; returns how many.</summary>
		public int arpjo(kbroj receiver)
		{
			int start = packetLength;
			int count = inputLength - start;
			if (count > 0)
			{
				receiver.qhqbv(input, start, count);
			}
			inputLength = start;
			return count;
		}

		/// <summary>
		/// Reads header block 0: the file name (null for the empty header that ends the batch),
		/// then its length and modification time (octal seconds since 1970) when given.
		/// </summary>
		public void htxww(out string fileName, out long? fileLength, out DateTime? modified)
		{
			fileName = null;
			fileLength = null;
			modified = null;
			int end = Array.IndexOf(huqcm, (byte)0, 0, uomhp);
			if (end <= 0)
			{
				headerLength = null;
				written = 0;
				return;
			}
			fileName = Encoding.UTF8.GetString(huqcm, 0, end);
			int infoEnd = Array.IndexOf(huqcm, (byte)0, end + 1, uomhp - end - 1);
			if (infoEnd < 0)
			{
				infoEnd = uomhp;
			}
			string[] fields = Encoding.ASCII.GetString(huqcm, end + 1, infoEnd - end - 1).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			long length;
			if (fields.Length > 0 && long.TryParse(fields[0], NumberStyles.None, CultureInfo.InvariantCulture, out length))
			{
				fileLength = length;
			}
			if (fields.Length > 1)
			{
				try
				{
					long seconds = Convert.ToInt64(fields[1], 8);
					if (seconds > 0)
					{
						modified = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(seconds);
					}
				}
				catch (FormatException)
				{
				}
			}
			headerLength = fileLength;
			written = 0;
		}

		/// <summary>
		/// Writes packet data to the target: up to the length from the header when it was given,
		/// else all but the trailing padding (SUB), which may turn out to be data when another
		/// packet follows. Returns how many bytes were written.
		/// </summary>
		public int iyolc(Stream target, byte[] data, int count)
		{
			int load;
			if (headerLength != null)
			{
				load = (int)Math.Max(0, Math.Min(count, headerLength.Value - written));
			}
			else
			{
				load = count;
				while (load > 0 && data[load - 1] == SUB)
				{
					load--;
				}
			}
			target.Write(data, 0, load);
			written += load;
			return load;
		}

		/// <summary>Prepares header block 0 for a file.</summary>
		public void tceee(string fileName, long? fileLength, DateTime? modified)
		{
			StringBuilder info = new StringBuilder();
			if (fileLength != null)
			{
				info.Append(fileLength.Value.ToString(CultureInfo.InvariantCulture));
				if (modified != null)
				{
					long seconds = (long)(modified.Value.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
					info.Append(' ').Append(Convert.ToString(Math.Max(0, seconds), 8));
				}
			}
			byte[] name = Encoding.UTF8.GetBytes(fileName);
			byte[] rest = Encoding.ASCII.GetBytes(info.ToString());
			int size = name.Length + 1 + rest.Length + 1 <= 128 ? 128 : 1024;
			byte[] data = new byte[size];
			Array.Copy(name, data, Math.Min(name.Length, size - 2));
			Array.Copy(rest, 0, data, Math.Min(name.Length + 1, size - 1), Math.Max(0, Math.Min(rest.Length, size - name.Length - 2)));
			BuildBlock(0, data);
			lookahead = -1;
		}

		/// <summary>Prepares the empty header block 0 that ends the batch.</summary>
		public void qgjma()
		{
			BuildBlock(0, new byte[128]);
		}

		/// <summary>
		/// Prepares the next data block from the source (1024 bytes with use1K, else 128), padded
		/// with SUB; eof tells that the source has no more data. Returns the data bytes taken.
		/// </summary>
		public int clwlu(Stream source, byte blockNumber, bool use1K, out bool eof)
		{
			int size = use1K ? 1024 : 128;
			byte[] data = new byte[size];
			int count = 0;
			if (lookahead >= 0)
			{
				data[count++] = (byte)lookahead;
				lookahead = -1;
			}
			while (count < size)
			{
				int read = source.Read(data, count, size - count);
				if (read <= 0)
				{
					break;
				}
				count += read;
			}
			// One byte is read ahead so that the last block is known as last when it is sent.
			lookahead = count == size ? source.ReadByte() : -1;
			eof = lookahead < 0;
			if (use1K && eof && count <= 128)
			{
				size = 128;
				Array.Resize(ref data, size);
			}
			for (int i = count; i < size; i++)
			{
				data[i] = SUB;
			}
			BuildBlock(blockNumber, data);
			return count;
		}

		/// <summary>Prepares an EOT.</summary>
		public void tcjkk()
		{
			output = new[] { EOT };
		}

		/// <summary>Sends the prepared packet (again, when it was not acknowledged).</summary>
		public void ohxfq(bssuy sender)
		{
			sender.Write(output, 0, output.Length);
		}

		private void BuildBlock(byte blockNumber, byte[] data)
		{
			output = new byte[3 + data.Length + 2];
			output[0] = data.Length == 128 ? SOH : STX;
			output[1] = blockNumber;
			output[2] = (byte)~blockNumber;
			Array.Copy(data, 0, output, 3, data.Length);
			ushort crc = Crc16(data, 0, data.Length);
			output[3 + data.Length] = (byte)(crc >> 8);
			output[4 + data.Length] = (byte)crc;
		}
	}
}
