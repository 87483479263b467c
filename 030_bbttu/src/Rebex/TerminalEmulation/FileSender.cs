/*
 * Drives the sending side of a block-protocol file transfer by running a BlockSenderEngine in a
 * polling loop until the current file completes or the batch ends. The Send overloads validate
 * their input, claim the Sending state through EnterState and store the stream and its metadata in
 * fields. SendCore then calls ProcessOnce repeatedly, and the engine calls back into
 * OnFileSending, which hands over the stored file or, once Finish has set finishRequested, ends
 * the batch. State changes are made while holding a lock on the owning FileTransfers object, and
 * EnterState only succeeds from Idle, so Send and Finish cannot overlap. CloseCore nulls
 * transferLock, and a running loop sees this and throws ObjectDisposedException.
 */
using System;
using System.IO;
using Rebex.TerminalEmulation.Internal;

namespace Rebex.TerminalEmulation
{
	/// <summary>
	/// Provides access to the block protocol file sender.
	/// </summary>
	public class FileSender : IDisposable, IFileTransfer, IFileSendingHandler
	{
		/// <summary>
		/// Idle is the only state from which EnterState lets a Send or Finish begin, and Finished
		/// is terminal.
		/// </summary>
		private enum SenderState
		{
			Idle,
			Sending,
			Finishing,
			Finished
		}

		/// <summary>
		/// The owner serves as the lock object for state changes and supplies logging, timeout
		/// checks and progress events.
		/// </summary>
		private readonly FileTransfers transfers;

		private readonly BlockProtocolEngine engine;

		/// <summary>
		/// Kept until CloseCore nulls it, and the send and finish loops read that null as disposal;
		/// volatile so a loop running on another thread sees the change.
		/// </summary>
		private volatile IDisposable transferLock;

		private SenderState state;

		/// <summary>
		/// Holds the last state the engine reported through OnFileSending; the SendCore and Finish
		/// loops test it after each ProcessOnce.
		/// </summary>
		private TransferState transferState;

		/// <summary>
		/// Set by Finish; from then on every file request from the engine ends the batch instead of
		/// offering a file.
		/// </summary>
		private bool finishRequested;

		/// <summary>
		/// The engine requests the file from inside Process, so these fields carry it from SendCore
		/// to the OnFileSending callback.
		/// </summary>
		private Stream currentStream;

		private string currentFileName;

		private long? currentLength;

		private DateTime? currentLastWriteTime;

		/// <summary>
		/// Gets a value indicating whether the file transfer is finished.
		/// </summary>
		public bool IsFinished => engine.IsFinished;

		internal FileSender(FileTransfers owner, FileTransferSender sender, FileTransferReceiver receiver, IDisposable locker)
		{
			transfers = owner;
			transferLock = locker;
			// The block-size flag is true only when the owner's BlockSize is OneKilobyte.
			engine = new BlockSenderEngine(owner.SenderSettings.ProtocolSettings, sender, receiver, this, LogMessage, owner.BlockSize == FileTransferBlockSize.OneKilobyte, false);
		}

		private void LogMessage(LogLevel level, string message)
		{
			transfers.Log(level, message);
		}

		/// <summary>
		/// Fails unless the state is Idle, and returns a disposable that calls LeaveState, so
		/// leaving the using block moves Sending back to Idle and Finishing on to Finished even
		/// when an exception escapes; after a failed Finish, a later Send still throws "finished
		/// already".
		/// </summary>
		private IDisposable EnterState(SenderState newState)
		{
			lock (transfers)
			{
				switch (state)
				{
				case SenderState.Sending:
					throw new InvalidOperationException("The sender is currently sending a file.");
				case SenderState.Finishing:
					throw new InvalidOperationException("The sender is currently finishing the transfer.");
				case SenderState.Finished:
					throw new InvalidOperationException("The sender finished the transfer already.");
				default:
					state = newState;
					return new FileTransfers.DisposeAction(LeaveState);
				}
			}
		}

		private void LeaveState()
		{
			lock (transfers)
			{
				switch (state)
				{
				case SenderState.Sending:
					state = SenderState.Idle;
					break;
				case SenderState.Finishing:
					state = SenderState.Finished;
					break;
				default:
					throw new InvalidOperationException("Invalid sender state.");
				}
			}
		}

		void IFileSendingHandler.OnFileSending(FileSendingInfo info)
		{
			// Stored before branching so the loops in SendCore and Finish can see FileCompleted or
			// Cancelled once ProcessOnce returns.
			transferState = info.State;
			if (info.State == TransferState.FileRequested)
			{
				if (finishRequested)
				{
					info.EndBatch();
				}
				else
				{
					info.SetFile(currentStream, currentFileName, currentLength, currentLastWriteTime);
				}
			}
			transfers.Log(LogLevel.Debug, "OnFileSending('{0}', '{1}', {2}B, {3}B)", TransferNames.GetStateName(info.State), info.FileName, info.FileLength, info.BytesTransferred);
			// Progress is raised only for FileRequested, DataSent, DataConfirmed and BlockRetried,
			// and FileRequested is reported only when the batch is being ended by Finish.
			if (transfers.HasProgressHandlers && (info.State == TransferState.FileRequested || info.State == TransferState.DataSent || info.State == TransferState.DataConfirmed || info.State == TransferState.BlockRetried) && (finishRequested || info.State != TransferState.FileRequested))
			{
				transfers.OnTransferProgressChanged(this, new FileTransferProgressChangedEventArgs(info.State, info.FileName, info.BytesTransferred, info.Progress, info.FileLength));
			}
		}

		/// <summary>
		/// Sends a file using the block protocol.
		/// </summary>
		/// <param name="path">The path of the file.</param>
		public void Send(string path)
		{
			if (path == null)
			{
				throw new ArgumentNullException("path", "Path cannot be null.");
			}
			if (path.Length == 0)
			{
				throw new ArgumentException("Path cannot be empty.", "path");
			}
			// Checked before EnterState so a transfer the engine has already finished is rejected
			// even while the sender is Idle.
			if (IsFinished)
			{
				throw new InvalidOperationException("File transfer is already finished.");
			}
			using (EnterState(SenderState.Sending))
			{
				using (Stream stream = FileHelper.Open(path, FileMode.Open, FileAccess.Read, FileShare.Read))
				{
					// Only the file name without its directory is sent, with the stream length and
					// the UTC last write time.
					SendCore(stream, Path.GetFileName(path), stream.Length, File.GetLastWriteTimeUtc(path));
				}
			}
		}

		/// <summary>
		/// Sends a file from a stream using the block protocol. Does not transfer file date and permissions.
		/// </summary>
		/// <param name="source">The source stream of a file that should be transferred.</param>
		/// <param name="fileName">Name of the file.</param>
		public void Send(Stream source, string fileName)
		{
			Send(source, fileName, null, null);
		}

		/// <summary>
		/// Sends a file from a stream using the block protocol.
		/// </summary>
		/// <param name="source">The source stream of a file that should be transferred.</param>
		/// <param name="fileName">Name of the file.</param>
		/// <param name="length">Length of the stream.</param>
		/// <param name="lastWriteTime">Last write time of the file.</param>
		public void Send(Stream source, string fileName, long? length, DateTime? lastWriteTime)
		{
			if (source == null)
			{
				throw new ArgumentNullException("source", "Stream cannot be null.");
			}
			if (!source.CanRead)
			{
				throw new ArgumentException("Stream is not readable.", "source");
			}
			if (fileName == null)
			{
				throw new ArgumentNullException("fileName", "String cannot be null.");
			}
			if (fileName.Length == 0)
			{
				throw new ArgumentException("String cannot have zero length.", "fileName");
			}
			// Names of 128 characters or more are rejected, so 127 is the longest accepted.
			if (fileName.Length >= 128)
			{
				throw new ArgumentException("File name is too long.", "fileName");
			}
			if (IsFinished)
			{
				throw new InvalidOperationException("File transfer is already finished.");
			}
			using (EnterState(SenderState.Sending))
			{
				SendCore(source, fileName, length, lastWriteTime);
			}
		}

		private void SendCore(Stream source, string fileName, long? length, DateTime? lastWriteTime)
		{
			try
			{
				currentStream = source;
				currentFileName = fileName;
				currentLength = length;
				currentLastWriteTime = lastWriteTime;
				// Reset to Waiting so a FileCompleted left over from the previous file cannot end
				// this loop before anything is sent.
				transferState = TransferState.Waiting;
				// Restarted so time spent before this call does not count toward the inactivity
				// timeout.
				transfers.ResetTimer();
				while (!IsFinished && transferState != TransferState.FileCompleted)
				{
					ProcessOnce();
					if (transferState == TransferState.Cancelled)
					{
						throw new TerminalException(TerminalExceptionStatus.OperationFailure, "The file transfer was cancelled.");
					}
					if (transferLock == null)
					{
						throw new ObjectDisposedException(typeof(FileSender).Name);
					}
				}
			}
			finally
			{
				// Only the stream reference is dropped; the name, length and time stay until the
				// next SendCore overwrites them, and the stream is disposed by the caller
				// (Send(path) disposes its own).
				currentStream = null;
			}
		}

		/// <summary>
		/// Closes the file transfer from the sender's side and waits until the receiver acknowledges it.
		/// </summary>
		public void Finish()
		{
			using (EnterState(SenderState.Finishing))
			{
				// Set before the loop so the next FileRequested callback calls EndBatch.
				finishRequested = true;
				transfers.ResetTimer();
				while (!IsFinished)
				{
					ProcessOnce();
					if (transferState == TransferState.Cancelled)
					{
						throw new TerminalException(TerminalExceptionStatus.OperationFailure, "The file transfer was cancelled.");
					}
					if (transferLock == null)
					{
						throw new ObjectDisposedException(typeof(FileSender).Name);
					}
				}
			}
		}

		private void ProcessOnce()
		{
			// A negative result means the connection closed, which is an error unless the engine
			// has already finished; zero means no progress and counts toward the timeout; a
			// positive result restarts the timer.
			int num = engine.Process(100);
			if (num < 0)
			{
				if (!IsFinished)
				{
					throw new TerminalException(TerminalExceptionStatus.OperationFailure, "Remote receiver closed the connection.");
				}
			}
			else if (num == 0)
			{
				transfers.CheckTimeout();
			}
			else
			{
				transfers.ResetTimer();
			}
		}

		/// <summary>
		/// Returns at once when disposing is false. Nulling transferLock under the lock makes
		/// repeated calls do nothing, and errors from closing the engine are logged, not thrown, so
		/// the lock is always disposed.
		/// </summary>
		internal void CloseCore(bool disposing)
		{
			if (!disposing)
			{
				return;
			}
			lock (transfers)
			{
				if (transferLock == null)
				{
					return;
				}
				IDisposable disposable = transferLock;
				transferLock = null;
				try
				{
					engine.Close();
				}
				catch (Exception arg)
				{
					transfers.Log(LogLevel.Error, "Error while closing sender: {0}", arg);
				}
				transfers.Log(LogLevel.Debug, "Sender closed.");
				disposable.Dispose();
			}
		}

		/// <summary>
		/// Closes this instance and releases associated resources.
		/// </summary>
		public void Close()
		{
			CloseCore(true);
			GC.SuppressFinalize(this);
		}

		void IDisposable.Dispose()
		{
			Close();
		}
	}
}
