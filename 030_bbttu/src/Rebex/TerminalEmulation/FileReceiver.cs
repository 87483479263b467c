using Rebex.TerminalEmulation.Internal;
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;

namespace Rebex.TerminalEmulation
{
    /// <summary>
    /// Exposes a member to enable receiving files from remote sender.
    /// </summary>
    /// <remarks>
    /// <para>The instance you created by calling the 
    /// <see cref="FileTransfers.StartReceiver()"/> method must be disposed when no 
    /// longer needed to free up any unmanaged resources.</para>
    /// </remarks>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
    [SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes")]
    public class FileReceiver : IDisposable, IFileTransfer, IFileTransferCallbacks
    {
        /// <summary>
        /// Moves through Idle, then ReadingHeader (ReadNext), then HeaderRead, then ReceivingFile
        /// (Receive), then back to Idle. EnterState and LeaveState advance the state, and any call
        /// that is out of order throws.
        /// </summary>
        enum ReceiverState
        {
            ReadingHeader = 1,
            HeaderRead = 2,
            ReceivingFile = 3,
            Idle = 4
        }

        readonly FileTransfers owner;
        readonly FileTransferEngine engine;
        /// <summary>
        /// The field is volatile because Close may run on another thread. The receive loops read it
        /// to find out that the receiver was closed while they were working.
        /// </summary>
        volatile IDisposable locker;

        ReceiverState state;
        FileTransferState transferState;
        bool readingHeader;
        Stream targetStream;

        string fileName;
        long? length;
        DateTime? lastWriteTime;

        /// <summary>
        /// Gets the name of file being received.
        /// </summary>
        /// <returns>
        /// Name of the file being received or <b>null</b> if the receiver is still in the
        /// file header receiving phase. The name does not contain a directory.
        /// </returns>
        public string FileName
        {
            get { return fileName; }
            private set { fileName = value; }
        }

        /// <summary>
        /// Gets the size of the file being received.
        /// </summary>
        /// <returns>
        /// The size of the file being received or <b>null</b> if the receiver is still in the
        /// file header receiving phase or the transfer does not support this feature.
        /// </returns>
        public long? Length
        {
            get { return length; }
            private set { length = value; }
        }

        /// <summary>
        /// Gets the timestamp of last write access to the file being received.
        /// </summary>
        /// <returns>
        /// The timestamp of last write access to the file being received or <b>null</b> if the
        /// receiver is still in the file header receiving phase or the transfer does not support this
        /// feature.
        /// </returns>
        public DateTime? LastWriteTime
        {
            get { return lastWriteTime; }
            private set { lastWriteTime = value; }
        }

        /// <summary>
        /// Gets whether the file transfer is finished.
        /// </summary>
        public bool IsFinished
        {
            get { return engine.IsFinished; }
        }

        internal FileReceiver(FileTransfers owner, FileTransferSender sender,
            FileTransferReceiver receiver, IDisposable locker)
        {
            this.owner = owner;
            this.locker = locker;
            // The final argument, true, and the streaming flag are fixed when the receiver is
            // built. Changing EnableStreaming later has no effect on this transfer.
            engine = new FileTransferProtocolEngine(owner.ReceiverSettings.ProtocolSettings, sender, receiver, this,
                Log, owner.EnableStreaming, true);

            transferState = FileTransferState.Idle;
            state = ReceiverState.Idle;
        }

        private void Log(LogLevel level, string message)
        {
            owner.Log(level, message);
        }

        /// <summary>
        /// The enum value 0 is the state in which a file header is waiting to be received.
        /// Receiving is only allowed in that state.
        /// </summary>
        private void FinishCheck()
        {
            if (IsFinished)
                throw new System.InvalidOperationException("File transfer is already finished.");

            if (transferState != 0)
                throw new System.InvalidOperationException("Method called in an invalid state. Call ReadNext() method first.");
        }

        /// <summary>
        /// The lock on the owner makes the state check and the state change a single step for each
        /// caller. A second thread that enters while a step is running is refused instead of
        /// waiting. The returned object calls LeaveState, so every exit from the guarded block
        /// moves the state forward.
        /// </summary>
        private IDisposable EnterState(ReceiverState requested)
        {
            lock (owner)
            switch (state)
            {
                case ReceiverState.ReadingHeader:
                    throw new System.InvalidOperationException("The receiver is currently reading next file header.");

                case ReceiverState.HeaderRead:
                    if (requested == ReceiverState.ReceivingFile)
                        state = ReceiverState.ReceivingFile;
                    else
                        throw new System.InvalidOperationException("Method called in an invalid state. Call Receive() method first.");

                    break;

                case ReceiverState.ReceivingFile:
                    throw new System.InvalidOperationException("The receiver is currently receiving a file.");

                case ReceiverState.Idle:
                    if (requested == ReceiverState.ReadingHeader)
                        state = ReceiverState.ReadingHeader;
                    else
                        throw new System.InvalidOperationException("Method called in an invalid state. Call ReadNext() method first.");

                    break;
            }

            return new FileTransfers.DisposeAction(LeaveState);
        }

        /// <summary>
        /// If ReadNext throws, the state still moves to HeaderRead, which means the next call must
        /// be Receive and not ReadNext.
        /// </summary>
        private void LeaveState()
        {
            // Leaving any state other than ReadingHeader or ReceivingFile throws, so the receiver
            // can only reach HeaderRead or Idle through a step that actually ran.
            lock (owner)
            switch (state)
            {
                default:
                    throw new System.InvalidOperationException("Invalid receiver state.");

                case ReceiverState.ReadingHeader:
                    state = ReceiverState.HeaderRead;
                    break;

                case ReceiverState.ReceivingFile:
                    state = ReceiverState.Idle;
                    break;
            }
        }

        void IFileTransferCallbacks.OnFileReceiving(FileTransferInfo info)
        {
            // Every engine callback updates transferState, which ends the wait loops in ReadNext
            // and ReceiveInto.
            this.transferState = info.State;

            if (info.State == 0)
            {
                this.FileName = info.FileName;
                this.Length = info.Length;
                this.LastWriteTime = info.LastWriteTime;

                // When the header arrives during ReadNext there is no target yet, so this
                // announcement is marked skipped. The engine is then expected to report the header
                // again during Receive, and the data goes to targetStream.
                if (this.readingHeader)
                    info.Skip = true;
                else
                    info.SetTarget(this.targetStream);
            }

            owner.Log(LogLevel.Debug, "OnFileReceiving('{0}', '{1}', {2}B, {3}B)",
                TransferNames.GetStateName(info.State), info.FileName, info.BytesTransferred, info.Length);

            // Progress is only reported for states 0 to 2 and FileCompleted, and skipped
            // announcements raise no event, so listeners do not see the header twice.
            if (owner.HasProgressHandlers &&
                ((uint)info.State <= 2 || info.State == FileTransferState.FileCompleted))
            {
                if (!info.Skip)
                    owner.OnTransferProgressChanged(this,
                        new FileTransferProgressChangedEventArgs(
                            info.State, info.FileName,
                            info.Length, info.LastWriteTime, info.BytesTransferred));
            }
        }

        /// <summary>
        /// Blocks until the file header is received or the transfer is finished.
        /// </summary>
        /// <returns>
        /// True if a file is ready for receiving or false if the transfer is finished instead. 
        /// </returns>
        /// <exception cref="System.InvalidOperationException">
        /// This method has been called while the file transfer is still in progress with the
        /// receiver in an invalid state.
        /// </exception>
        public bool ReadNext()
        {
            if (IsFinished)
                return false;

            using (EnterState(ReceiverState.ReadingHeader))
            {
                // The check is repeated after the state is entered, because the transfer may have
                // finished between the first check and taking the state.
                if (IsFinished)
                    return false;

                if (transferState != FileTransferState.Idle)
                    throw new InvalidOperationException("Method called in an invalid state. Call Receive() method first.");

                readingHeader = true;
                owner.ResetTimer();

                // The loop stops when a header is pending (state 0) or when the transfer ends. A
                // cancel or a close on another thread turns into an exception on the next turn of
                // the loop.
                while (!IsFinished && transferState != 0)
                {
                    ProcessData();

                    if (transferState == FileTransferState.Cancelled)
                        throw new TerminalException(
                            TerminalExceptionStatus.OperationFailure,
                            "The file transfer was cancelled.");

                    if (locker == null)
                        throw new ObjectDisposedException(
                            typeof(FileReceiver).Name);
                }

                return !IsFinished;
            }
        }

        /// <summary>
        /// Receives the file into file at given path.
        /// </summary>
        /// <param name="path">Path to receive the file.</param>
        /// <exception cref="System.ArgumentNullException">
        /// The <paramref name="path"/> argument is null.
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// The <paramref name="path"/> argument is an empty string.
        /// </exception>
        /// <exception cref="System.UnauthorizedAccessException">
        /// The caller does not have the required permission.
        /// </exception>
        /// <exception cref="System.IO.FileNotFoundException">
        /// The file cannot be found.
        /// </exception>
        /// <exception cref="System.IO.DirectoryNotFoundException">
        /// The specified path is invalid (for example, it is on an unmapped drive).
        /// </exception>
        /// <exception cref="System.IO.IOException">
        /// An I/O error, such as specifying <see cref="F:System.IO.FileMode.CreateNew" /> when
        /// the file specified by path already exists, occurred. -or- <b>FileStream</b> was opened
        /// asynchronously.
        /// </exception>
        /// <exception cref="System.InvalidOperationException">
        /// This method has been called while the file transfer is still in progress with the
        /// receiver in an invalid state.
        /// </exception>
        [SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults")]
        public void Receive(string path)
        {
            if (path == null)
                throw new ArgumentNullException("path",
                    "Path cannot be null.");
            else if (path.Length == 0)
                throw new ArgumentException(
                    "Path cannot be empty.",
                    nameof(path));

            if (IsFinished)
                throw new System.InvalidOperationException("File transfer is already finished.");

            using (EnterState(ReceiverState.ReceivingFile))
            {
                FinishCheck();

                // FileMode.Create truncates an existing file. The stream is opened only after the
                // state checks have passed.
                FileStream stream = FileHelper.Open(path,
                    System.IO.FileMode.Create, FileAccess.Write, FileShare.Read);

                try
                {
                    ReceiveInto(stream);
                }
                finally
                {
                    if (stream != null)
                        stream.Dispose();
                }
            }
        }

        /// <summary>
        /// Receives the file into provided stream.
        /// </summary>
        /// <exception cref="System.ArgumentNullException">
        /// The <paramref name="target"/> argument is null.
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// The <paramref name="target"/> argument is a stream that is not writable.
        /// </exception>
        /// <exception cref="System.InvalidOperationException">
        /// This method has been called while the file transfer is still in progress with the
        /// receiver in an invalid state.
        /// </exception>
        public void Receive(Stream target)
        {
            if (target == null)
                throw new System.ArgumentNullException("target",
                    "Stream cannot be null.");
            else if (!target.CanWrite)
                throw new System.ArgumentException(
                    "Stream is not writable.", nameof(target));

            if (IsFinished)
                throw new System.InvalidOperationException("File transfer is already finished.");

            using (EnterState(ReceiverState.ReceivingFile))
            {
                FinishCheck();

                ReceiveInto(target);
            }
        }

        private void ReceiveInto(Stream target)
        {
            try
            {
                targetStream = target;

                readingHeader = false;
                owner.ResetTimer();

                // Receiving a file ends when the engine reports Idle again, meaning the file is
                // complete and the next header has not started yet.
                while (!IsFinished && transferState != FileTransferState.Idle)
                {
                    ProcessData();

                    if (transferState == FileTransferState.Cancelled)
                        throw new TerminalException(
                            TerminalExceptionStatus.OperationFailure,
                            "The file transfer was canceled.");

                    if (locker == null)
                        throw new System.ObjectDisposedException(
                            typeof(FileReceiver).Name);
                }
            }
            finally
            {
                // The stream reference is cleared so that later callbacks cannot write into a
                // stream the caller may already have disposed.
                targetStream = null;
            }
        }

        private void ProcessData()
        {
            // The result of Process has three cases. A negative value means the connection ended,
            // which is an error only if the protocol had not finished. Zero means nothing arrived
            // in this poll, so the timeout is checked. A positive value means data arrived, so the
            // timer restarts.
            int result = engine.Process(FileTransfers.PollInterval);

            if (result < 0)
            {
                if (!IsFinished)
                    throw new TerminalException(
                        TerminalExceptionStatus.OperationFailure,
                        "Remote sender closed the connection.");

                return;
            }

            if (result == 0)
            {
                owner.CheckTimeout();
                return;
            }

            owner.ResetTimer();
        }

        /// <summary>
        /// The locker is swapped to null under the owner lock, so the engine is aborted and the
        /// lock released at most once even when Close is called several times or from several
        /// threads. An error from Abort is logged and does not stop the lock from being released.
        /// </summary>
        internal void Close(bool closing)
        {
            if (!closing)
                return;

            lock (owner)
            {
                if (locker == null)
                    return;

                var currentLocker = locker;
                locker = null;

                try
                {
                    engine.Abort();
                }
                catch (Exception ex)
                {
                    owner.Log(LogLevel.Error, "Error while closing receiver: {0}", ex);
                }

                owner.Log(LogLevel.Debug, "Receiver closed.");
                currentLocker.Dispose();
            }
        }

        /// <summary>
        /// Releases the file transfer and aborts any pending operation.
        /// </summary>
        public void Close()
        {
            Close(true);

            GC.SuppressFinalize(this);
        }

        void IDisposable.Dispose()
        {
            Close();
        }
    }
}
