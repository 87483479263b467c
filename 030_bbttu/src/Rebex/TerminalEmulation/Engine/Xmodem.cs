using System;
using System.IO;

namespace Rebex.TerminalEmulation
{
	/// <summary>Control bytes and checks of the XMODEM protocol.</summary>
	internal static class Xmodem
	{
		public const byte SOH = 0x01;
		public const byte STX = 0x02;
		public const byte EOT = 0x04;
		public const byte ACK = 0x06;
		public const byte NAK = 0x15;
		public const byte CAN = 0x18;
		public const byte SUB = 0x1A;
		public const byte CRC = (byte)'C';

		/// <summary>CRC-16/XMODEM (polynomial 0x1021, initial value 0).</summary>
		public static ushort Crc16(byte[] data, int offset, int count)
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

		public static byte Checksum(byte[] data, int offset, int count)
		{
			int sum = 0;
			for (int i = offset; i < offset + count; i++)
			{
				sum += data[i];
			}
			return (byte)sum;
		}
	}

	/// <summary>A running file transfer: moved on by Process, stopped by Abort.</summary>
	internal abstract class FileTransferEngine
	{
		public abstract bool IsFinished { get; }

		/// <summary>Positive when the transfer moved on, 0 when nothing came within the timeout, negative when the channel closed.</summary>
		public abstract int Process(int timeout);

		public abstract void Abort();
	}

	/// <summary>
	/// Receives one file by XMODEM (128-byte blocks, 1024-byte blocks accepted), asking for CRC
	/// checks first and falling back to checksums when the sender does not answer.
	/// </summary>
	internal sealed class FileTransferProtocolEngine : FileTransferEngine
	{
		private readonly TransferProtocolSettings settings;
		private readonly FileTransferSender sender;
		private readonly FileTransferReceiver receiver;
		private readonly IFileTransferCallbacks callbacks;
		private readonly Action<LogLevel, string> log;
		private readonly byte[] block = new byte[3 + 1024 + 2];
		private readonly FileTransferInfo info = new FileTransferInfo();
		private Stream target;
		private byte[] pending;
		private int pendingLength;
		private byte expectedBlock = 1;
		private bool useCrc = true;
		private bool started;
		private bool finished;
		private int tries;
		private int lastRequest;

		public FileTransferProtocolEngine(TransferProtocolSettings settings, FileTransferSender sender, FileTransferReceiver receiver, IFileTransferCallbacks callbacks, Action<LogLevel, string> log, bool streaming, bool receiving)
		{
			this.settings = settings ?? new TransferProtocolSettings();
			this.sender = sender;
			this.receiver = receiver;
			this.callbacks = callbacks;
			this.log = log;
		}

		public override bool IsFinished => finished;

		private void Send(byte b)
		{
			sender.SendData(new[] { b }, 0, 1);
		}

		private void Notify(FileTransferState state)
		{
			info.State = state;
			callbacks.OnFileReceiving(info);
		}

		public override int Process(int timeout)
		{
			if (finished)
			{
				return -1;
			}
			if (target == null)
			{
				// XMODEM carries no name or size: the one file is offered until a target is set.
				info.Skip = false;
				Notify(FileTransferState.FileStarting);
				if (info.Skip || info.Target == null)
				{
					return 1;
				}
				target = info.Target;
			}
			if (!started)
			{
				RequestStart();
			}
			int read = receiver.ReadBytes(block, 0, 1, timeout);
			if (read < 0)
			{
				return -1;
			}
			if (read == 0)
			{
				if (!started || Environment.TickCount - lastRequest > settings.BlockTimeout)
				{
					Retry();
				}
				return 0;
			}
			switch (block[0])
			{
				case Xmodem.SOH:
					return ReceiveBlock(128);
				case Xmodem.STX:
					return ReceiveBlock(1024);
				case Xmodem.EOT:
					WritePending(true);
					Send(Xmodem.ACK);
					finished = true;
					Notify(FileTransferState.FileCompleted);
					Notify(FileTransferState.Idle);
					return 1;
				case Xmodem.CAN:
					finished = true;
					Notify(FileTransferState.Cancelled);
					return 1;
				default:
					return 1;
			}
		}

		private void RequestStart()
		{
			// 'C' asks for CRC checks; after a third of the tries without an answer a NAK asks for checksums.
			if (useCrc && tries >= settings.RetryLimit / 3)
			{
				useCrc = false;
			}
			Send(useCrc ? Xmodem.CRC : Xmodem.NAK);
			lastRequest = Environment.TickCount;
			started = true;
		}

		private void Retry()
		{
			tries++;
			if (tries > settings.RetryLimit)
			{
				Abort();
				Notify(FileTransferState.Cancelled);
				return;
			}
			if (expectedBlock == 1 && pending == null)
			{
				RequestStart();
			}
			else
			{
				Send(Xmodem.NAK);
				lastRequest = Environment.TickCount;
			}
		}

		private int ReceiveBlock(int size)
		{
			int rest = 2 + size + (useCrc ? 2 : 1);
			int got = 0;
			int end = Environment.TickCount + settings.BlockTimeout;
			while (got < rest)
			{
				int n = receiver.ReadBytes(block, 1 + got, rest - got, Math.Max(1, end - Environment.TickCount));
				if (n < 0)
				{
					return -1;
				}
				if (n == 0)
				{
					break;
				}
				got += n;
			}
			bool valid = got == rest && (byte)(block[1] + block[2]) == 0xFF;
			if (valid)
			{
				if (useCrc)
				{
					ushort crc = Xmodem.Crc16(block, 3, size);
					valid = block[3 + size] == (byte)(crc >> 8) && block[4 + size] == (byte)crc;
				}
				else
				{
					valid = block[3 + size] == Xmodem.Checksum(block, 3, size);
				}
			}
			lastRequest = Environment.TickCount;
			if (!valid)
			{
				tries++;
				Send(Xmodem.NAK);
				Notify(FileTransferState.BlockRetried);
				return 1;
			}
			if (block[1] == (byte)(expectedBlock - 1) && pending != null)
			{
				// The sender missed our ACK and sent the block again.
				Send(Xmodem.ACK);
				return 1;
			}
			if (block[1] != expectedBlock)
			{
				Abort();
				Notify(FileTransferState.Cancelled);
				return 1;
			}
			// A block is written when the next one arrives: only the last one is stripped of its padding.
			WritePending(false);
			pending = new byte[size];
			Array.Copy(block, 3, pending, 0, size);
			pendingLength = size;
			expectedBlock++;
			tries = 0;
			Send(Xmodem.ACK);
			info.BytesTransferred += size;
			Notify(FileTransferState.DataReceived);
			return 1;
		}

		private void WritePending(bool last)
		{
			if (pending == null)
			{
				return;
			}
			int length = pendingLength;
			if (last)
			{
				while (length > 0 && pending[length - 1] == Xmodem.SUB)
				{
					length--;
				}
				info.BytesTransferred -= pendingLength - length;
			}
			target.Write(pending, 0, length);
			pending = null;
		}

		public override void Abort()
		{
			if (finished)
			{
				return;
			}
			finished = true;
			sender.SendData(new[] { Xmodem.CAN, Xmodem.CAN, Xmodem.CAN }, 0, 3);
			log(LogLevel.Debug, "Transfer cancelled.");
		}
	}

	/// <summary>A running block transfer (sending side).</summary>
	internal abstract class BlockProtocolEngine
	{
		public abstract bool IsFinished { get; }

		/// <summary>Positive when the transfer moved on, 0 when nothing came within the timeout, negative when the channel closed.</summary>
		public abstract int Process(int timeout);

		public abstract void Close();
	}

	/// <summary>
	/// Sends one file by XMODEM (128-byte blocks, or 1024-byte blocks when asked), with CRC or
	/// checksum as the receiver asks.
	/// </summary>
	internal sealed class BlockSenderEngine : BlockProtocolEngine
	{
		private enum Phase
		{
			AwaitingStart,
			Sending,
			AwaitingEotAck,
			Done,
		}

		private readonly TransferProtocolSettings settings;
		private readonly FileTransferSender sender;
		private readonly FileTransferReceiver receiver;
		private readonly IFileSendingHandler handler;
		private readonly Action<LogLevel, string> log;
		private readonly int blockSize;
		private readonly byte[] input = new byte[1];
		private FileSendingInfo info = new FileSendingInfo();
		private Phase phase;
		private bool useCrc;
		private byte[] packet;
		private int packetData;
		private byte blockNumber = 1;
		private bool lastBlockSent;
		private int tries;
		private int lastSend;

		public BlockSenderEngine(TransferProtocolSettings settings, FileTransferSender sender, FileTransferReceiver receiver, IFileSendingHandler handler, Action<LogLevel, string> log, bool oneKilobyte, bool streaming)
		{
			this.settings = settings ?? new TransferProtocolSettings();
			this.sender = sender;
			this.receiver = receiver;
			this.handler = handler;
			this.log = log;
			blockSize = oneKilobyte ? 1024 : 128;
		}

		public override bool IsFinished => phase == Phase.Done;

		private void Notify(TransferState state)
		{
			info.State = state;
			handler.OnFileSending(info);
		}

		public override int Process(int timeout)
		{
			if (phase == Phase.Done)
			{
				return -1;
			}
			int read = receiver.ReadBytes(input, 0, 1, timeout);
			if (read < 0)
			{
				return -1;
			}
			if (read == 0)
			{
				if (phase != Phase.AwaitingStart && Environment.TickCount - lastSend > settings.BlockTimeout)
				{
					Resend();
				}
				return 0;
			}
			byte b = input[0];
			if (b == Xmodem.CAN)
			{
				phase = Phase.Done;
				Notify(TransferState.Cancelled);
				return 1;
			}
			switch (phase)
			{
				case Phase.AwaitingStart:
					if (b != Xmodem.CRC && b != Xmodem.NAK)
					{
						return 1;
					}
					useCrc = b == Xmodem.CRC;
					StartFile();
					return 1;
				case Phase.Sending:
					if (b == Xmodem.ACK)
					{
						tries = 0;
						info.BytesTransferred += packetData;
						Notify(TransferState.DataConfirmed);
						blockNumber++;
						SendNextBlock();
					}
					else if (b == Xmodem.NAK || b == Xmodem.CRC)
					{
						Resend();
					}
					return 1;
				case Phase.AwaitingEotAck:
					if (b == Xmodem.ACK)
					{
						// XMODEM carries one file: the transfer ends with it.
						phase = Phase.Done;
						Notify(TransferState.FileCompleted);
					}
					else
					{
						Resend();
					}
					return 1;
			}
			return 1;
		}

		private void StartFile()
		{
			info = new FileSendingInfo();
			Notify(TransferState.FileRequested);
			if (info.BatchEnded || info.Source == null)
			{
				// No file to send: the receiver is told to stop waiting.
				sender.SendData(new[] { Xmodem.CAN, Xmodem.CAN }, 0, 2);
				phase = Phase.Done;
				return;
			}
			phase = Phase.Sending;
			SendNextBlock();
		}

		private void SendNextBlock()
		{
			byte[] data = new byte[blockSize];
			int count = 0;
			while (count < blockSize)
			{
				int n = info.Source.Read(data, count, blockSize - count);
				if (n <= 0)
				{
					break;
				}
				count += n;
			}
			if (count == 0)
			{
				packet = new[] { Xmodem.EOT };
				packetData = 0;
				phase = Phase.AwaitingEotAck;
				Transmit();
				return;
			}
			for (int i = count; i < blockSize; i++)
			{
				data[i] = Xmodem.SUB;
			}
			int checkLength = useCrc ? 2 : 1;
			packet = new byte[3 + blockSize + checkLength];
			packet[0] = blockSize == 1024 ? Xmodem.STX : Xmodem.SOH;
			packet[1] = blockNumber;
			packet[2] = (byte)~blockNumber;
			Array.Copy(data, 0, packet, 3, blockSize);
			if (useCrc)
			{
				ushort crc = Xmodem.Crc16(data, 0, blockSize);
				packet[3 + blockSize] = (byte)(crc >> 8);
				packet[4 + blockSize] = (byte)crc;
			}
			else
			{
				packet[3 + blockSize] = Xmodem.Checksum(data, 0, blockSize);
			}
			packetData = count;
			Transmit();
			Notify(TransferState.DataSent);
		}

		private void Transmit()
		{
			sender.SendData(packet, 0, packet.Length);
			lastSend = Environment.TickCount;
		}

		private void Resend()
		{
			tries++;
			if (tries > settings.RetryLimit)
			{
				Close();
				Notify(TransferState.Cancelled);
				return;
			}
			Notify(TransferState.BlockRetried);
			Transmit();
		}

		public override void Close()
		{
			if (phase == Phase.Done)
			{
				return;
			}
			phase = Phase.Done;
			sender.SendData(new[] { Xmodem.CAN, Xmodem.CAN, Xmodem.CAN }, 0, 3);
			log(LogLevel.Debug, "Transfer cancelled.");
		}
	}
}
