/*
 * Option and state enumerations of the terminal emulator: keyboard sequences, cursor and wrap
 * modes, color schemes, file transfer progress, capture formats and requested actions. Flags types
 * such as BlinkingText and TerminalCaptureOptions combine by bitwise OR.
 */
using System;
using System.ComponentModel;

namespace Rebex.TerminalEmulation;

public enum AltKeyMode
{
    MenuAndTerminal = 0,
    Menu = 1,
    Terminal = 2,
}

public enum AutoWrapMode
{
    Off = 0,
    On = 1,
    Dos = 2,
}

public enum BackspaceSequence
{
    Backspace = 0,
    Del = 1,
}

/// <summary>
/// The bits are powers of two from 1 to 32, so several renderings combine, as Underline | Bold =
/// 12.
/// </summary>
[Flags]
public enum BlinkingText
{
    LightColor = 1,
    Italic = 2,
    Underline = 4,
    Bold = 8,
    InverseColor = 16,
    LightBackColor = 32,
}

public enum BreakSequence
{
    Default = 0,
    TelnetBreakCommand = 1,
    TelnetBreakCode = 2,
    SshBreakCommand = 3,
    ControlC = 4,
    ControlX = 5,
    ControlZ = 6,
}

public enum ClipboardSelectionCopyMode
{
    CopyAutomatically = 0,
    DoNotCopy = 1,
}

public enum ColorScheme
{
    Color = 0,
    Monochrome = 1,
    Custom = 2,
}

public enum ConsoleUnderline
{
    None = 0,
    Single = 1,
    Double = 2,
}

public enum CursorKeyMode
{
    Normal = 0,
    Application = 1,
}

public enum CursorStyle
{
    Block = 0,
    Underline = 1,
    Beam = 2,
}

public enum DataProcessingMode
{
    None = 0,
    Automatic = 1,
}

/// <summary>
/// OneKilobyte is 1024, its size in bytes; Default is 0 and names no length.
/// </summary>
public enum FileTransferBlockSize
{
    Default = 0,
    OneKilobyte = 1024,
}

public enum FileTransferProgressState
{
    FileTransferring = 0,
    DataBlockTransferred = 1,
    FileTransferred = 2,
    TransferCompleted = 3,
}

/// <summary>
/// Values equal the System.ConsoleKey members of the same names, so a cast between the two enums
/// keeps the key. Escape 27, Backspace 8, Tab 9 and Enter 13 also equal their ASCII control codes.
/// </summary>
public enum FunctionKey
{
    Escape = 27,
    Backspace = 8,
    Tab = 9,
    Enter = 13,
    F1 = 112,
    F2 = 113,
    F3 = 114,
    F4 = 115,
    F5 = 116,
    F6 = 117,
    F7 = 118,
    F8 = 119,
    F9 = 120,
    F10 = 121,
    F11 = 122,
    F12 = 123,
    F13 = 124,
    F14 = 125,
    F15 = 126,
    F16 = 127,
    F17 = 128,
    F18 = 129,
    F19 = 130,
    F20 = 131,
    Insert = 45,
    Delete = 46,
    Home = 36,
    End = 35,
    PageUp = 33,
    PageDown = 34,
    LeftArrow = 37,
    RightArrow = 39,
    UpArrow = 38,
    DownArrow = 40,
}

public enum FunctionKeysMode
{
    CommonExtended = 0,
    Common = 1,
    Linux = 2,
    XtermR6 = 3,
    VT400 = 4,
    VT100Plus = 5,
    Sco = 6,
    CommonAlternative = 7,
    VT52 = 8,
    LinuxAlternative = 9,
    ScoAlternative = 10,
    Wyse60 = 11,
    HpUx = 12,
    Pick = 13,
}

public enum HomeEndKeysMode
{
    Standard = 0,
    Rxvt = 1,
}

public enum MouseWheelMode
{
    None = 0,
    ScrollGui = 1,
    SendToServer = 2,
}

public enum NewLineSequence
{
    CR = 0,
    CRLF = 1,
}

public enum PollResult
{
    NoData = 0,
    DataAvailable = 1,
    Closed = 2,
}

/// <summary>
/// Numbered 0 to 13 without gaps; members 6 to 9 each name one combination of line width and
/// height.
/// </summary>
public enum RequestedAction
{
    DisconnectRequest = 0,
    RingBell = 1,
    ResizeScreen = 2,
    ExecuteCommand = 3,
    IconName = 4,
    WindowTitle = 5,
    DoubleWidthSingleHeightLine = 6,
    DoubleWidthDoubleHeightTopLine = 7,
    DoubleWidthDoubleHeightBottomLine = 8,
    SingleWidthSingleHeightLine = 9,
    InvertScreenColors = 10,
    NewLineMode = 11,
    LocalEcho = 12,
    KeyboardAutoRepeat = 13,
}

public enum SchemeColorName
{
    Background = 0,
    Foreground = 1,
    Bold = 2,
    Faint = 3,
    Italic = 4,
    SingleUnderline = 5,
    DoubleUnderline = 6,
}

/// <summary>
/// Its two members reuse the values of BlinkingText.LightColor (1) and BlinkingText.Bold (8).
/// </summary>
[Flags]
public enum SelectGraphicRendition1
{
    LightColor = 1,
    Bold = 8,
}

/// <summary>
/// The bits 1 to 8 combine, as Shell | Terminal = 3.
/// </summary>
[Flags]
public enum ShellChannelOptions
{
    Shell = 1,
    Terminal = 2,
    RemoteExecute = 4,
    AwaitingPrompt = 8,
}

public enum ShellChannelState
{
    NotConnected = 0,
    Connected = 1,
}

public enum ShellMode
{
    Prompt = 0,
    WellKnownShell = 1,
    Unspecified = 2,
}

/// <summary>
/// Obsolete with error set to true, so any use of this enum fails to compile. Its values match
/// DataProcessingMode.
/// </summary>
[Browsable(false)]
[EditorBrowsable(EditorBrowsableState.Never)]
[Obsolete("TerminaProcessingMode enum has been deprecated and will be removed. Use DataProcessingMode instead.", true)]
public enum TerminaProcessingMode
{
    None = 0,
    Automatic = 1,
}

/// <summary>
/// The image members 20 to 24 carry the same numbers as TerminalImageFormat, so casting between the
/// two enums keeps Bmp, Jpeg, Png, Gif or Tiff.
/// </summary>
public enum TerminalCaptureFormat
{
    Text = 0,
    Ansi = 1,
    Html = 2,
    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    Bmp = 20,
    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    Jpeg = 21,
    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    Png = 22,
    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    Gif = 23,
    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    Tiff = 24,
}

/// <summary>
/// Options combine, as DoNotHideCursor | SaveHistory = 5; None is 0.
/// </summary>
[Flags]
public enum TerminalCaptureOptions
{
    None = 0,
    DoNotHideCursor = 1,
    SaveTerminalResolution = 2,
    SaveHistory = 4,
}

public enum TerminalExceptionStatus
{
    UnclassifiableError = 0,
    OperationFailure = 1,
    ReceivingError = 2,
    ProcessingError = 3,
    Timeout = 4,
}

/// <summary>
/// Regular is 0, with no bit set; Bold | Italic = 3.
/// </summary>
[Flags]
public enum TerminalFontStyles
{
    Regular = 0,
    Bold = 1,
    Italic = 2,
}

public enum TerminalImageFormat
{
    Bmp = 20,
    Jpeg = 21,
    Png = 22,
    Gif = 23,
    Tiff = 24,
}

public enum TerminalState
{
    DataReceived = 0,
    NoDataAvailable = 1,
    Disconnected = 2,
}

public enum TerminalType
{
    Ansi = 0,
    Wyse60 = 1,
    Pick = 2,
    VT52 = 3,
}

public enum TextSelectionMode
{
    Standard = 0,
    Block = 1,
}
