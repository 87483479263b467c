/*
 * Contract of a terminal emulator. It binds to a shell channel factory and keeps a screen,
 * history, palette and options. It raises events for received data, disconnects, remote resizes
 * and requested actions, and saves captures to a file or stream.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Security;

namespace Rebex.TerminalEmulation;

public interface ITerminal : IDisposable
{
    event EventHandler<RemoteResizeEventArgs> RemoteResize;
    event EventHandler<ActionRequestEventArgs> ActionRequested;
    event EventHandler Disconnected;
    event EventHandler<DataReceivedEventArgs> DataReceived;

    bool IsDisposed { get; }

    TerminalScreen Screen { get; }

    Scripting Scripting { get; }

    FileTransfers Transfers { get; }

    TerminalPalette Palette { get; set; }

    TerminalOptions Options { get; set; }

    TextWriter Recorder { get; set; }

    int HistoryLength { get; }

    void SetScreenSize(int columns, int rows);

    /// <summary>
    /// Bind takes an IShellChannelFactory, whose CreateShellChannel needs TerminalOptions plus a
    /// column and row count, and this interface exposes both of those.
    /// </summary>
    void Bind(IShellChannelFactory factory);

    void Unbind();

    /// <summary>
    /// The false argument to Obsolete makes each SendToServer call a compiler warning rather than
    /// an error, so existing callers still build.
    /// </summary>
    [Obsolete("SendToServer has been deprecated. Please use Scripting.Send instead.", false)]
    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    void SendToServer(ConsoleKeyInfo key);

    [Obsolete("SendToServer has been deprecated. Please use Scripting.Send instead.", false)]
    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    void SendToServer(FunctionKey key, ConsoleModifiers modifiers);

    [Obsolete("SendToServer has been deprecated. Please use Scripting.Send instead.", false)]
    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    void SendToServer(FunctionKey key);

    [Obsolete("SendToServer has been deprecated. Please use Scripting.Send instead.", false)]
    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    void SendToServer(string text);

    [Obsolete("SendToServer has been deprecated. Please use Scripting.Send instead.", false)]
    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    void SendToServer(byte[] data, int offset, int count);

    /// <summary>
    /// The four Save overloads differ in their target, a path or a Stream, and in whether
    /// TerminalCaptureOptions are given.
    /// </summary>
    [SecuritySafeCritical]
    void Save(string path, TerminalCaptureFormat format);

    [SecuritySafeCritical]
    void Save(Stream output, TerminalCaptureFormat format);

    [SecuritySafeCritical]
    void Save(string path, TerminalCaptureFormat format, TerminalCaptureOptions options);

    [SecuritySafeCritical]
    void Save(Stream output, TerminalCaptureFormat format, TerminalCaptureOptions options);
}
