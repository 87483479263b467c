using Rebex.TerminalEmulation.Internal;
using System;
using System.Diagnostics.CodeAnalysis;

namespace Rebex.TerminalEmulation
{
    /// <summary>
    /// Provides methods and properties for sending and receiving files over terminal.
    /// </summary>
    public class FileTransfers
    {
        /// <summary>
        /// Poll interval in milliseconds passed to the engine on each processing step; a poll that
        /// returns no data is followed by a timeout check.
        /// </summary>
        internal const int PollInterval = 100;

        private readonly ITerminalImpl terminal;
        private readonly FileTransferSender sender;
        private readonly FileTransferReceiver receiver;
        private readonly TerminalSenderSettings senderSettings;
        private readonly TerminalReceiverSettings receiverSettings;

        private IFileTransfer currentTransfer;
        private int timeout;
        private int timerStart;

        internal TerminalSenderSettings SenderSettings
        {
            get { return senderSettings; }
        }

        internal TerminalReceiverSettings ReceiverSettings
        {
            get { return receiverSettings; }
        }

        /// <summary>
        /// Occurs when data transferred in file transfer.
        /// </summary>
        public event EventHandler<FileTransferProgressChangedEventArgs>
            TransferProgressChanged;

        /// <summary>
        /// Gets whether a handler of <see cref="TransferProgressChanged"/> is attached.
        /// </summary>
        internal bool HasProgressHandlers
        {
            get { return TransferProgressChanged != null; }
        }

        /// <summary>
        /// Raises the <see cref="TransferProgressChanged"/> event.
        /// </summary>
        internal void OnTransferProgressChanged(object sender, FileTransferProgressChangedEventArgs e)
        {
            EventHandler<FileTransferProgressChangedEventArgs> handler = TransferProgressChanged;
            if (handler != null)
                handler(sender, e);
        }

        /// <summary>
        /// Gets the terminal associated with this file transfers.
        /// </summary>
        public ITerminal Terminal
        {
            get { return terminal; }
        }

        /// <summary>
        /// Gets or sets the time (in milliseconds) remote side has to provide the response before
        /// the operation will time out. Use value less than, or equal to <b>0</b> or
        /// <see cref="System.Threading.Timeout.Infinite"/> to wait indefinitely. Default value is <b>60000</b>
        /// milliseconds.
        /// </summary>
        public int Timeout
        {
            get { return timeout; }
            [SuppressMessage("Microsoft.Design", "CA1065:DoNotRaiseExceptionsInUnexpectedLocations",
                Justification = "Our public API")]
            set
            {
                // -1 is let through, so Timeout.Infinite is accepted; anything lower is rejected.
                // Positive values under one second are raised to 1000, and 0 becomes -1, so after
                // the setter the value is either -1 or at least 1000. For example, 250 is stored
                // as 1000.
                if (value < -1)
                    throw ArgumentErrors.OutOfRange(nameof(value), value, "Timeout is out of range of valid values.");
                else if (value > 0 && value < 1000)
                    value = 1000;
                else if (value < 1)
                    value = -1;

                timeout = value;
            }
        }

        /// <summary>
        /// Gets or sets the flag indicating whether the file transfer should be done in 
        /// chunks of a fixed size.
        /// </summary>
        public bool EnableStreaming
        {
            get { return enableStreaming; }
            set { enableStreaming = value; }
        }

        bool enableStreaming;

        /// <summary>
        /// Gets or sets the block size to use when performing streaming file transfer.
        /// </summary>
        public FileTransferBlockSize BlockSize
        {
            get { return blockSize; }
            set { blockSize = value; }
        }
        FileTransferBlockSize blockSize;

        bool IsTransferInProgress
        {
            // A transfer that has finished no longer blocks a new one, so currentTransfer is never
            // cleared and only its IsFinished flag matters.
            get { return currentTransfer != null && !currentTransfer.IsFinished; }
        }

        internal FileTransfers(ITerminalImpl terminal, FileTransferSender sender,
            FileTransferReceiver receiver, TerminalSenderSettings senderSettings,
            TerminalReceiverSettings receiverSettings)
        {
            this.terminal = terminal;
            this.sender = sender;
            this.receiver = receiver;
            this.senderSettings = senderSettings;
            this.receiverSettings = receiverSettings;
            timeout = 60 * 1000;
        }

        /// <summary>
        /// While a transfer runs, keyboard input is limited to Ctrl+X and other keys are refused.
        /// The Modifiers test is an equality test, so Ctrl+Shift+X is also refused.
        /// </summary>
        internal bool IsKeyAllowed(ConsoleKeyInfo keyInfo)
        {
            if (!IsTransferInProgress)
                return true;

            if (keyInfo.Modifiers == ConsoleModifiers.Control)
                return keyInfo.Key == ConsoleKey.X;

            return false;
        }

        /// <summary>
        /// Receives a file using the default protocol.
        /// </summary>
        /// <returns>
        /// The receiver that can be used to receive the file.
        /// </returns>
        /// <exception cref="TerminalException">
        /// <para>A file transfer is already in progress.</para>
        /// </exception>
        public FileReceiver StartReceiver()
            => StartReceiver(FileTransferProtocol.Xmodem);

        /// <summary>
        /// Only the Xmodem protocol is accepted here, and any other value throws before any state
        /// is touched.
        /// </summary>
        private FileReceiver StartReceiver(FileTransferProtocol protocol)
        {
            switch (protocol)
            {
                case FileTransferProtocol.Xmodem:
                    break;

                default:
                    throw ArgumentErrors.OutOfRange(
                        nameof(protocol), protocol, "Argument is out of range of valid values.");
            }

            // This check runs before the lock is taken, so a refused start leaves the scripting
            // lock and events as they were.
            if (IsTransferInProgress)
                throw new TerminalException(
                    TerminalExceptionStatus.OperationFailure,
                    "Cannot start file transfer while another file transfer is still in progress.");

            // Scripting events are switched off before the lock is acquired, and this call is not
            // undone if the start fails below.
            terminal.Scripting.IgnoreEvents();

            IDisposable locker = terminal.Scripting.AcquireLock(true);
            // Until the locker is handed to the transfer object, it is owned here. Every failure
            // path disposes it and rethrows, so a failed start never leaves the scripting lock
            // held.
            try
            {
                // Unread incoming bytes would be taken as protocol data, so the transfer refuses
                // to start until the caller has drained them.
                if (receiver.BytesAvailable > 0)
                    throw new TerminalException(
                        TerminalExceptionStatus.OperationFailure,
                        "Cannot start file transfer, make sure you processed all incoming data first.");

                Log(LogLevel.Info, "StartReceiver({0}) [StreamMode={1}]", TransferNames.GetProtocolName(protocol), EnableStreaming);

                currentTransfer = new FileReceiver(this, sender, receiver, locker);

                return (FileReceiver)currentTransfer;
            }
            catch
            {
                locker.Dispose();
                throw;
            }
        }

        /// <summary>
        /// Sends a file using the default protocol.
        /// </summary>
        /// <returns>
        /// The sender that can be used to send the file.
        /// </returns>
        /// <exception cref="TerminalException">
        /// <para>A file transfer is already in progress.</para>
        /// </exception>
        public FileSender StartSender()
            => StartSender(FileTransferProtocol.Xmodem);

        internal FileSender StartSender(FileTransferProtocol protocol)
        {
            // Same order as StartReceiver: check for a running transfer, switch off events, take
            // the lock, then require an empty input buffer.
            if (IsTransferInProgress)
                throw new TerminalException(
                    TerminalExceptionStatus.OperationFailure,
                    "Cannot start file transfer while another file transfer is still in progress.");

            terminal.Scripting.IgnoreEvents();

            IDisposable locker = terminal.Scripting.AcquireLock(true);
            try
            {
                if (receiver.BytesAvailable > 0)
                    throw new TerminalException(
                        TerminalExceptionStatus.OperationFailure,
                        "Cannot start file transfer, make sure you processed all incoming data first.");

                Log(LogLevel.Info, "StartSender({0}) [BlockSize={1}]", TransferNames.GetProtocolName(protocol), BlockSize);

                currentTransfer = new FileSender(this, sender, receiver, locker);

                return (FileSender)currentTransfer;
            }
            catch
            {
                locker.Dispose();
                throw;
            }
        }

        internal void ResetTimer()
        {
            timerStart = Environment.TickCount;
        }

        /// <summary>
        /// Environment.TickCount wraps around, but the subtraction in int still gives the right
        /// elapsed time across the wrap as long as the interval is under about 24.8 days. For
        /// example, a start of int.MaxValue - 10 and a now of int.MinValue + 5 give an elapsed
        /// value of 16.
        /// </summary>
        internal void CheckTimeout()
        {
            // A value of -1 means wait indefinitely. The setter never stores 0, but the check
            // covers it as well.
            if (Timeout <= 0)
                return;

            int elapsed = Environment.TickCount - timerStart;
            if (elapsed > Timeout)
                throw new TerminalException(TerminalExceptionStatus.Timeout,
                    "Response reading timed out.");
        }

        internal void Log(LogLevel level, string message, params object[] args)
        {
            var lw = terminal.Dispatcher?.LogWriter;
            // Arguments are only formatted when a log writer exists and its level lets this
            // message through.
            if (lw != null && lw.Level <= level)
                terminal.DispatchLog(level, "FileTransfer", message,
                    args);
        }

        /// <summary>
        /// Turns a delegate into an IDisposable, so a using block runs the delegate on exit even
        /// when an exception is thrown.
        /// </summary>
        internal class DisposeAction : IDisposable
        {
            private readonly Action disposing;

            public DisposeAction(Action disposing)
            {
                this.disposing = disposing;
            }

            void IDisposable.Dispose()
            {
                disposing();
            }
        }
    }
}
