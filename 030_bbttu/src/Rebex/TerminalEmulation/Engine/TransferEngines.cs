using System;
using System.IO;
using bbttu;

namespace Rebex.TerminalEmulation
{
	/// <summary>A running file reception: moved on by Process, stopped by Abort.</summary>
	internal abstract class FileTransferEngine
	{
		public abstract bool IsFinished { get; }

		/// <summary>Positive when the transfer moved on, 0 when nothing came within the timeout, negative when the channel closed.</summary>
		public abstract int Process(int timeout);

		public abstract void Abort();
	}

	/// <summary>
	/// Receives files by YMODEM through the YMODEM receiver, telling the receiving side each
	/// file as it is offered, its data, its end and the end of the batch.
	/// </summary>
	internal sealed class FileTransferProtocolEngine : FileTransferEngine, iswiy
	{
		private readonly YmodemReceiver receiver;
		private readonly IFileTransferCallbacks callbacks;
		private readonly FileTransferInfo info = new FileTransferInfo();

		public FileTransferProtocolEngine(TransferProtocolSettings settings, FileTransferSender sender, FileTransferReceiver receiver, IFileTransferCallbacks callbacks, Action<LogLevel, string> log, bool streaming, bool receiving)
		{
			this.callbacks = callbacks;
			this.receiver = new YmodemReceiver(settings.ChannelType, sender, receiver, this, log, streaming, settings.TimeoutDriven);
		}

		public override bool IsFinished => receiver.ynpqk;

		public override int Process(int timeout)
		{
			return receiver.jpake(timeout);
		}

		public override void Abort()
		{
			receiver.ndggf();
		}

		private void Notify(FileTransferState state)
		{
			info.State = state;
			callbacks.OnFileReceiving(info);
		}

		void iswiy.dlwfi(midrt args)
		{
			info.BytesTransferred = args.FileBytes;
			switch (args.Kind)
			{
				case oyjmy.dossj:
					info.FileName = args.FileName;
					info.Length = args.FileLength;
					info.LastWriteTime = args.Modified;
					info.Skip = false;
					info.SetTarget(null);
					Notify(FileTransferState.FileStarting);
					if (info.Skip)
					{
						args.guquw = true;
					}
					else if (info.Target != null)
					{
						args.iuakx = info.Target;
						args.rfjih = false;
						args.wsegi = wfwac.mulrz;
					}
					break;
				case oyjmy.fcdou:
					Notify(FileTransferState.DataReceived);
					break;
				case oyjmy.jnrhm:
					Notify(FileTransferState.FileCompleted);
					Notify(FileTransferState.Idle);
					break;
				case oyjmy.haisw:
					Notify(FileTransferState.Idle);
					break;
				default:
					Notify(FileTransferState.Cancelled);
					break;
			}
		}
	}

	/// <summary>A running file sending.</summary>
	internal abstract class BlockProtocolEngine
	{
		public abstract bool IsFinished { get; }

		/// <summary>Positive when the transfer moved on, 0 when nothing came within the timeout, negative when the channel closed.</summary>
		public abstract int Process(int timeout);

		public abstract void Close();
	}

	/// <summary>
	/// Sends files by YMODEM through the YMODEM sender, asking the sending side for each next
	/// file (or the end of the batch) and telling it the progress.
	/// </summary>
	internal sealed class BlockSenderEngine : BlockProtocolEngine, qpbue
	{
		private readonly YmodemSender sender;
		private readonly IFileSendingHandler handler;
		private FileSendingInfo info = new FileSendingInfo();

		public BlockSenderEngine(TransferProtocolSettings settings, FileTransferSender sender, FileTransferReceiver receiver, IFileSendingHandler handler, Action<LogLevel, string> log, bool oneKilobyte, bool streaming)
		{
			this.handler = handler;
			this.sender = new YmodemSender(settings.ChannelType, sender, receiver, this, log, oneKilobyte, settings.TimeoutDriven);
		}

		public override bool IsFinished => sender.ynpqk;

		public override int Process(int timeout)
		{
			return sender.jpake(timeout);
		}

		public override void Close()
		{
			if (!sender.ynpqk)
			{
				sender.ndggf();
			}
		}

		private void Notify(TransferState state)
		{
			info.State = state;
			handler.OnFileSending(info);
		}

		void qpbue.vuapc(ywyrf args)
		{
			switch (args.Kind)
			{
				case oyjmy.dossj:
					info = new FileSendingInfo();
					Notify(TransferState.FileRequested);
					if (info.BatchEnded)
					{
						args.ylwrn = ngcxp.ncbpd;
					}
					else if (info.Source != null)
					{
						args.zcpkq = info.Source;
						args.yogkn = false;
						args.acdyd = info.FileName;
						args.ilqmw = info.FileLength;
						args.qqfqa = info.LastWriteTime;
						args.ylwrn = ngcxp.oeioi;
					}
					break;
				case oyjmy.fcdou:
					info.BytesTransferred = args.FileBytes;
					Notify(TransferState.DataSent);
					break;
				case oyjmy.jnrhm:
					info.BytesTransferred = args.FileBytes;
					Notify(TransferState.FileCompleted);
					break;
				case oyjmy.haisw:
					break;
				default:
					Notify(TransferState.Cancelled);
					break;
			}
		}
	}
}
