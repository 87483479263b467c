using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using Rebex;
using Rebex.TerminalEmulation;
using Xunit;

namespace CaldeRia.Tests.SecureShell
{
    /// <summary>
    /// The prompt matching 014's SshScript rests on: Scripting run over a scripted shell.
    /// </summary>
    public class ScriptingPromptTests
    {
        private const string Prompt = "[miner@rig ~]$ ";

        private static Scripting Start(FakeShell shell)
        {
            var console = new TerminalConsole(80, 24);
            var terminal = new FakeTerminal { Screen = new TerminalScreen(console, console) };
            var scripting = new Scripting(shell, terminal, console);
            scripting.SetOptions(new TerminalOptions());
            scripting.Timeout = 5000;
            return scripting;
        }

        [Fact]
        public void DetectedPromptEndsTheCommandOutputAndIsCutOff()
        {
            var scripting = Start(new FakeShell(Prompt));
            scripting.DetectPrompt();

            // The prompt printed inside the output does not end the read: only one that ends the received text does.
            scripting.SendCommand("echo " + Prompt + "x");
            string response = scripting.ReadUntil(ScriptEvent.Prompt, ScriptEvent.Closed, ScriptEvent.Timeout);

            Assert.Equal(Prompt + "x\r\n", response);
            Assert.True(scripting.LastResult.IsPrompt);
        }

        [Fact]
        public void ClosedShellEndsTheReadWithItsOutput()
        {
            var scripting = Start(new FakeShell(Prompt));
            scripting.DetectPrompt();

            scripting.SendCommand("exit");
            string response = scripting.ReadUntil(ScriptEvent.Prompt, ScriptEvent.Closed, ScriptEvent.Timeout);

            Assert.Equal("logout\r\n", response);
            Assert.True(scripting.LastResult.IsClosed);
        }

        [Fact]
        public void APromptWithoutPrefixIsARegularExpression()
        {
            var scripting = Start(new FakeShell(Prompt));
            scripting.Prompt = @"\[\w+@\w+ ~\]\$ $";
            scripting.ReadUntilPrompt();

            scripting.SendCommand("echo hi");

            Assert.Equal("hi\r\n", scripting.ReadUntilPrompt());
        }

        [Fact]
        public void MouseReportsSendTheColumnBeforeTheRow()
        {
            var shell = new FakeShell(Prompt);
            var scripting = Start(shell);

            // Row 2 and column 10 travel as 32 + 1 + position: '#' for the row, '+' for the column.
            scripting.putMouseButtonEventInfo(2, 10, MouseTrackingMode.Normal, TerminalMouseButtons.Left, TerminalMouseEvents.Press, false, false, false);
            scripting.putMouseWheelEventInfo(2, 10, 1);

            Assert.Equal("\u001b[M +#\u001b[M`+#", shell.Sent.ToString());
        }

        /// <summary>A shell that echoes each line, answers "echo" and "exit", and prints its prompt.</summary>
        private sealed class FakeShell : ChannelAdapter
        {
            private readonly Queue<char> output = new Queue<char>();
            private readonly StringBuilder line = new StringBuilder();
            private readonly string prompt;
            private bool closed;
            public readonly StringBuilder Sent = new StringBuilder();

            public FakeShell(string prompt)
            {
                this.prompt = prompt;
                Emit("Last login: today\r\n" + prompt);
            }

            private void Emit(string text)
            {
                lock (output)
                {
                    foreach (char c in text) output.Enqueue(c);
                }
            }

            public override bool IsBoundToChannel => true;
            public override bool Connected => !closed;

            public override void SendText(string text)
            {
                Sent.Append(text);
                foreach (char c in text)
                {
                    if (c != '\r') { line.Append(c); continue; }
                    string command = line.ToString();
                    line.Length = 0;
                    Emit(command + "\r\n");
                    if (command == "exit") { Emit("logout\r\n"); closed = true; return; }
                    if (command.StartsWith("echo ")) Emit(command.Substring(5) + "\r\n");
                    Emit(prompt);
                }
            }

            public override void SendData(byte[] buffer, int offset, int count) => SendText(Encoding.ASCII.GetString(buffer, offset, count));
            public override void SendBreak(int breakLength) { }
            public override void SendKeepAlive() { }
            public override int? ExitCode => closed ? 0 : (int?)null;
            public override bool IsClosed { get { lock (output) return closed && output.Count == 0; } }

            public override int Poll(int microSeconds)
            {
                lock (output)
                {
                    if (output.Count > 0) return 1;
                    if (closed) return -1;
                }
                Thread.Sleep(Math.Max(1, microSeconds / 1000));
                return 0;
            }

            public override bool HasExitStatus() => false;
            public override int ExitStatus => 0;

            public override bool TryRead(out char ch, out int remaining)
            {
                lock (output)
                {
                    ch = output.Count > 0 ? output.Dequeue() : '\0';
                    remaining = output.Count;
                    return ch != '\0';
                }
            }

            public override void Reset() { lock (output) output.Clear(); }
        }

        /// <summary>The terminal Scripting reports to; only its screen is used.</summary>
        private sealed class FakeTerminal : TerminalCore
        {
            public TerminalScreen Screen { get; set; }
            public bool IsDisposed => false;
            public void CloseInternal() { }
            public ILogWriterProvider Dispatcher => null;
            public void DispatchLog(LogLevel level, string area, string format, params object[] args) { }
            public void LogMessage(Exception error) { }

            public event EventHandler<RemoteResizeEventArgs> RemoteResize { add { } remove { } }
            public event EventHandler<ActionRequestEventArgs> ActionRequested { add { } remove { } }
            public event EventHandler Disconnected { add { } remove { } }
            public event EventHandler<DataReceivedEventArgs> DataReceived { add { } remove { } }
            public Scripting Scripting => throw new NotSupportedException();
            public FileTransfers Transfers => throw new NotSupportedException();
            public TerminalPalette Palette { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
            public TerminalOptions Options { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
            public TextWriter Recorder { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
            public int HistoryLength => 0;
            public void SetScreenSize(int columns, int rows) => throw new NotSupportedException();
            public void Bind(IShellChannelFactory factory) => throw new NotSupportedException();
            public void Unbind() => throw new NotSupportedException();
            public void SendToServer(ConsoleKeyInfo key) => throw new NotSupportedException();
            public void SendToServer(FunctionKey key, ConsoleModifiers modifiers) => throw new NotSupportedException();
            public void SendToServer(FunctionKey key) => throw new NotSupportedException();
            public void SendToServer(string text) => throw new NotSupportedException();
            public void SendToServer(byte[] data, int offset, int count) => throw new NotSupportedException();
            public void Save(string path, TerminalCaptureFormat format) => throw new NotSupportedException();
            public void Save(Stream output, TerminalCaptureFormat format) => throw new NotSupportedException();
            public void Save(string path, TerminalCaptureFormat format, TerminalCaptureOptions options) => throw new NotSupportedException();
            public void Save(Stream output, TerminalCaptureFormat format, TerminalCaptureOptions options) => throw new NotSupportedException();
            public void Dispose() { }
        }
    }
}
