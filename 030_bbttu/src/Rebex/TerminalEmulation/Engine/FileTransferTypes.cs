using System;
using System.IO;
using bbttu;

namespace Rebex.TerminalEmulation
{
	/// <summary>The terminal as the file transfers see it.</summary>
	internal interface ITerminalImpl : TerminalCore
	{
	}

	/// <summary>Raw bytes out, for a file transfer protocol.</summary>
	internal interface FileTransferSender : ilvhu
	{
	}

	/// <summary>Raw bytes in, for a file transfer protocol.</summary>
	internal interface FileTransferReceiver : kbroj
	{
		/// <summary>Bytes received but not read yet.</summary>
		int BytesAvailable { get; }
	}

	/// <summary>How a transfer protocol runs over the channel.</summary>
	internal sealed class TransferProtocolSettings
	{
		/// <summary>The kind of channel (Telnet inserts bytes of its own).</summary>
		public wpmgc ChannelType { get; set; } = wpmgc.eormh;

		/// <summary>Requests are repeated when the other side does not answer in time.</summary>
		public bool TimeoutDriven { get; set; } = true;
	}

	internal interface TerminalSenderSettings
	{
		TransferProtocolSettings ProtocolSettings { get; }
	}

	internal interface TerminalReceiverSettings
	{
		TransferProtocolSettings ProtocolSettings { get; }
	}

	internal enum FileTransferProtocol
	{
		Xmodem = 0,
	}

	/// <summary>States of a received file, told to the receiver's callbacks.</summary>
	internal enum FileTransferState
	{
		/// <summary>A file is offered; the receiver sets its target or skips it for now.</summary>
		FileStarting = 0,
		DataReceived = 1,
		BlockRetried = 2,
		FileCompleted = 3,
		Idle = 4,
		Cancelled = 5,
	}

	/// <summary>States of a sent file, told to the sender's handler.</summary>
	internal enum TransferState
	{
		Waiting,
		FileRequested,
		DataSent,
		DataConfirmed,
		BlockRetried,
		FileCompleted,
		Cancelled,
	}

	internal interface IFileTransfer
	{
		bool IsFinished { get; }
	}

	internal interface IFileTransferCallbacks
	{
		void OnFileReceiving(FileTransferInfo info);
	}

	internal interface IFileSendingHandler
	{
		void OnFileSending(FileSendingInfo info);
	}

	/// <summary>A received file as told to the receiver: its name and size when the protocol carries them.</summary>
	internal sealed class FileTransferInfo
	{
		public FileTransferState State { get; internal set; }
		public string FileName { get; internal set; }
		public long? Length { get; internal set; }
		public DateTime? LastWriteTime { get; internal set; }
		public long BytesTransferred { get; internal set; }

		/// <summary>Set by the receiver to have the file offered again later.</summary>
		public bool Skip { get; set; }

		internal Stream Target { get; private set; }

		public void SetTarget(Stream target)
		{
			Target = target;
		}
	}

	/// <summary>A sent file as told to the sender: asked for (FileRequested) or in progress.</summary>
	internal sealed class FileSendingInfo
	{
		public TransferState State { get; internal set; }
		public string FileName { get; internal set; }
		public long? FileLength { get; internal set; }
		public long BytesTransferred { get; internal set; }

		/// <summary>Percent sent, when the length is known; else 0.</summary>
		public int Progress
		{
			get
			{
				if (FileLength == null || FileLength.Value <= 0)
				{
					return 0;
				}
				return (int)Math.Min(100, BytesTransferred * 100 / FileLength.Value);
			}
		}

		internal bool BatchEnded { get; private set; }
		internal Stream Source { get; private set; }
		internal DateTime? LastWriteTime { get; private set; }

		public void EndBatch()
		{
			BatchEnded = true;
		}

		public void SetFile(Stream source, string fileName, long? length, DateTime? lastWriteTime)
		{
			Source = source;
			FileName = fileName;
			FileLength = length;
			LastWriteTime = lastWriteTime;
		}
	}

	/// <summary>Progress of a file transfer.</summary>
	public class FileTransferProgressChangedEventArgs : EventArgs
	{
		internal FileTransferProgressChangedEventArgs(FileTransferState state, string fileName, long? length, DateTime? lastWriteTime, long bytesTransferred)
		{
			FileName = fileName;
			FileLength = length;
			LastWriteTime = lastWriteTime;
			BytesTransferred = bytesTransferred;
			switch (state)
			{
				case FileTransferState.FileStarting:
					ProgressState = FileTransferProgressState.FileTransferring;
					break;
				case FileTransferState.FileCompleted:
					ProgressState = FileTransferProgressState.FileTransferred;
					break;
				default:
					ProgressState = FileTransferProgressState.DataBlockTransferred;
					break;
			}
			if (length != null && length.Value > 0)
			{
				ProgressPercentage = (int)Math.Min(100, bytesTransferred * 100 / length.Value);
			}
		}

		internal FileTransferProgressChangedEventArgs(TransferState state, string fileName, long bytesTransferred, int progress, long? length)
		{
			FileName = fileName;
			FileLength = length;
			BytesTransferred = bytesTransferred;
			ProgressPercentage = progress;
			switch (state)
			{
				case TransferState.FileRequested:
					ProgressState = FileTransferProgressState.TransferCompleted;
					break;
				case TransferState.FileCompleted:
					ProgressState = FileTransferProgressState.FileTransferred;
					break;
				default:
					ProgressState = FileTransferProgressState.DataBlockTransferred;
					break;
			}
		}

		public FileTransferProgressState ProgressState { get; private set; }
		public string FileName { get; private set; }
		public long? FileLength { get; private set; }
		public DateTime? LastWriteTime { get; private set; }
		public long BytesTransferred { get; private set; }
		public int ProgressPercentage { get; private set; }
	}

	internal static class TransferNames
	{
		public static string GetProtocolName(FileTransferProtocol protocol)
		{
			return protocol.ToString();
		}

		public static string GetStateName(FileTransferState state)
		{
			return state.ToString();
		}

		public static string GetStateName(TransferState state)
		{
			return state.ToString();
		}
	}

	internal static class FileHelper
	{
		public static FileStream Open(string path, FileMode mode, FileAccess access, FileShare share)
		{
			return new FileStream(path, mode, access, share);
		}
	}
}
