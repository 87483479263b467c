/*
 * Starts a child process with its standard streams redirected and passes its text on to
 * subscribers. Start2 launches the process and starts three loops. One reads stdout and raises the
 * handlers added by AddErrorReceived, one reads stderr and raises those added by
 * AddOutputReceived, and one writes the single pending QueueInput string to stdin until exit.
 * Handler lists live in delegate fields that are updated without locks, and the context captured
 * in Start2 decides where stream handlers run.
 */
using System;
using System.Diagnostics;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

public sealed class ProcessRunner
{
    private readonly System.Diagnostics.Process _process = new System.Diagnostics.Process();
    private readonly object _stdInQueueLock = new object();
    /// <summary>
    /// Holds at most one pending input string; a later QueueInput call replaces one not yet
    /// written, and the input loop sets it back to null after writing it.
    /// </summary>
    private string _stdInString;
    private SynchronizationContext _syncContext;
    private EventHandler<string> _errorDataReceived;
    private EventHandler _exited;
    private EventHandler<string> _std_out;

    public ProcessRunner()
    {
        // Redirection requires UseShellExecute to be false, and EnableRaisingEvents is what makes
        // Process raise Exited, which drives OnExited.
        _process.StartInfo.RedirectStandardError = true;
        _process.StartInfo.StandardErrorEncoding = Encoding.UTF8;
        _process.StartInfo.RedirectStandardInput = true;
        _process.StartInfo.RedirectStandardOutput = true;
        _process.EnableRaisingEvents = true;
        _process.StartInfo.CreateNoWindow = true;
        _process.StartInfo.UseShellExecute = false;
        _process.StartInfo.StandardOutputEncoding = Encoding.UTF8;
        _process.Exited += (sender, args) => { OnExited(); };
    }
    /// <summary>
    /// Process.Id is only available after Start2 has started the process.
    /// </summary>
    public int ProcessId() => _process.Id;
    #region Events

    /// <summary>
    /// Handlers added here receive standard error text, raised by OnOutputReceived from
    /// ConsumeErrorOutput.
    /// </summary>
    public void AddOutputReceived(EventHandler<string> handler)
    {
        // Lock-free add: combine with a snapshot and swap the result in only if the field still
        // holds that snapshot; if another thread changed it in between, CompareExchange returns
        // the newer list and the loop retries with it, so neither addition is lost.
        EventHandler<string> eh = _errorDataReceived;
        EventHandler<string> abc;
        do
        {
            abc = eh;
            var xyz = (EventHandler<string>)Delegate.Combine(abc, handler);
            eh = Interlocked.CompareExchange(ref _errorDataReceived, xyz, abc);
        } while (eh != abc);
    }

    public void RemoveOutputReceived(EventHandler<string> handler)
    {
        EventHandler<string> eh = _errorDataReceived;
        EventHandler<string> abc;
        do
        {
            abc = eh;
            // Delegate.Remove returns the list unchanged if the handler is not in it.
            var xyz = (EventHandler<string>)Delegate.Remove(abc, handler);
            eh = Interlocked.CompareExchange(ref _errorDataReceived, xyz, abc);
        } while (eh != abc);
    }
    public void AddExited(EventHandler handler)
    {
        EventHandler eh = _exited;
        EventHandler abc;
        do
        {
            abc = eh;
            var xyz = (EventHandler)Delegate.Combine(abc, handler);
            eh = Interlocked.CompareExchange(ref _exited, xyz, abc);
        } while (eh != abc);
    }

    public void RemoveExited(EventHandler handler)
    {
        EventHandler eh = _exited;
        EventHandler abc;
        do
        {
            abc = eh;
            var xyz = (EventHandler)Delegate.Remove(abc, handler);
            eh = Interlocked.CompareExchange(ref _exited, xyz, abc);
        } while (eh != abc);
    }

    /// <summary>
    /// Handlers added here receive standard output text, raised by OnErrorReceived from
    /// ConsumeStdOutput, using the same retry loop as above.
    /// </summary>
    public void AddErrorReceived(EventHandler<string> handler)
    {
        EventHandler<string> eh = _std_out;
        EventHandler<string> abc;
        do
        {
            abc = eh;
            var xyz = (EventHandler<string>)Delegate.Combine(abc, handler);
            eh = Interlocked.CompareExchange(ref _std_out, xyz, abc);
        } while (eh != abc);
    }

    public void RemoveErrorReceived(EventHandler<string> handler)
    {
        EventHandler<string> eh = _std_out;
        EventHandler<string> abc;
        do
        {
            abc = eh;
            var xyz = (EventHandler<string>)Delegate.Remove(abc, handler);
            eh = Interlocked.CompareExchange(ref _std_out, xyz, abc);
        } while (eh != abc);
    }

    #endregion

    public void Start2(string exePath, string arguments)
    {
        _process.StartInfo.FileName = exePath;
        _process.StartInfo.Arguments = arguments;


        // Captured before starting, so stream handlers are posted to the caller's context, such as
        // a UI thread; with no context they run on the reading thread.
        _syncContext = SynchronizationContext.Current;

        _process.Start();

        // The redirected streams exist only after Start, so the loops are started afterwards.
        new Task(ConsumeStdOutput).Start();
        new Task(ConsumeStandardInput).Start();
        new Task(ConsumeErrorOutput).Start();
    }

    public void QueueInput(string data)
    {
        if (data == null)
        {
            return;
        }

        lock (_stdInQueueLock)
        {
            _stdInString = data;
        }
    }

    /// <summary>
    /// The input loop already appends a line terminator, so this behaves exactly like QueueInput.
    /// </summary>
    public void QueueLine(string data)
    {
        QueueInput(data);
    }

    private async void ConsumeErrorOutput()
    {
        var sb = new StringBuilder();

        char[] buffer;
        while (true)
        {
            sb.Clear();
            buffer = new char[1024];

            // A zero count means the stream has ended, and subscribers then receive an empty
            // string. The loop ends only then, so output written just before exit is still
            // delivered.
            var readCount = await _process.StandardError.ReadAsync(buffer, 0, buffer.Length);
            sb.Append(new string(buffer, 0, readCount));

            OnOutputReceived(sb.ToString());

            Thread.Sleep(1);
            buffer = null;

            if (readCount == 0)
            {
                break;
            }
        }
    }
    private async void ConsumeStdOutput()
    {
        var sb = new StringBuilder();

        var buffer = new char[1024];
        // Reads until the stream ends, so output written just before exit is still delivered.
        while (true)
        {
            sb.Clear();

            // Unlike the stderr loop, reaching the end of the stream here is not passed on to
            // subscribers.
            var readCount = await _process.StandardOutput.ReadAsync(buffer, 0, buffer.Length);
            if (readCount == 0)
            {
                break;
            }
            sb.Append(new string(buffer, 0, readCount));

            OnErrorReceived(sb.ToString());

            Thread.Sleep(1);
        }
    }
    private async void ConsumeStandardInput()
    {
        // Polls about once a millisecond while the process runs; a string still pending when it
        // exits is never written.
        while (!_process.HasExited)
        {
            Thread.Sleep(1);

            string pending;
            lock (_stdInQueueLock)
            {
                pending = _stdInString;
            }
            if (pending != null)
            {
                await _process.StandardInput.WriteLineAsync(pending);
                await _process.StandardInput.FlushAsync();
                lock (_stdInQueueLock)
                {
                    // Clears only if nothing new arrived during the write; e.g. if "b" is queued
                    // while "a" is being written, "b" stays and is written on the next pass.
                    if (ReferenceEquals(_stdInString, pending))
                    {
                        _stdInString = null;
                    }
                }
            }
        }
    }

    protected void OnOutputReceived(string data)
    {
        // Raise the event in a safe manner
        var handler = _errorDataReceived; // Copy to a temporary variable to be thread-safe.
        if (handler != null)
        {
            var args = data;
            // The lambda captures the text, and Post returns before the handler runs.
            if (_syncContext != null)
                _syncContext.Post(o => handler(this, args), null);
            else
                handler(this, args);
        }
    }

    protected void OnExited()
    {
        // Raise the event in a safe manner
        _exited?.Invoke(this, EventArgs.Empty);
    }

    protected void OnErrorReceived(string data)
    {
        // Raise the event in a safe manner
        var handler = _std_out; // Copy to a temporary variable to be thread-safe.
        if (handler != null)
        {
            var args = data;
            if (_syncContext != null)
                _syncContext.Post(o => handler(this, args), null);
            else
                handler(this, args);
        }
    }
}
