// Part of the SSH stand-in: a 030 shell channel over an SSH.NET shell stream.
using System;
using System.Threading;
using Rebex.TerminalEmulation;
using Renci.SshNet;
using Renci.SshNet.Common;

namespace Rebex.Net
{
    internal class SshShellChannel : ShellChannel
    {
        private readonly SshClient _client;
        private readonly ShellStream _stream;
        private readonly AutoResetEvent _signal = new AutoResetEvent(false);
        private int _width;
        private int _height;
        private volatile bool _closed;

        public SshShellChannel(SshClient client, string terminalName, int columns, int rows)
        {
            _client = client;
            _width = columns;
            _height = rows;
            _stream = client.CreateShellStream(string.IsNullOrEmpty(terminalName) ? "xterm" : terminalName, (uint)columns, (uint)rows, 0, 0, 4096);
            _stream.DataReceived += (sender, e) => _signal.Set();
            _stream.Closed += (sender, e) => { _closed = true; _signal.Set(); };
        }

        public override ShellChannelOptions Options => ShellChannelOptions.Shell | ShellChannelOptions.Terminal;

        public override int Available => _closed && _stream.Length == 0 ? 0 : (int)_stream.Length;

        public override bool Connected => !_closed && _client.IsConnected;

        public override int TerminalWidth => _width;

        public override int TerminalHeight => _height;

        public override ShellChannelState GetConnectionState()
        {
            return Connected ? ShellChannelState.Connected : ShellChannelState.NotConnected;
        }

        public override PollResult Poll(int microSeconds)
        {
            int end = Environment.TickCount + microSeconds / 1000;
            while (true)
            {
                if (_stream.Length > 0)
                {
                    return PollResult.DataAvailable;
                }
                if (!Connected)
                {
                    return PollResult.Closed;
                }
                int left = end - Environment.TickCount;
                if (left <= 0)
                {
                    return PollResult.NoData;
                }
                _signal.WaitOne(Math.Min(left, 100));
            }
        }

        public override int Send(byte[] buffer, int offset, int count)
        {
            _stream.Write(buffer, offset, count);
            _stream.Flush();
            return count;
        }

        public override int Receive(byte[] buffer, int offset, int count)
        {
            if (_stream.Length == 0 && !Connected)
            {
                return 0;
            }
            return _stream.Read(buffer, offset, count);
        }

        public override void SetTerminalSize(int width, int height)
        {
            _width = width;
            _height = height;
            _stream.ChangeWindowSize((uint)width, (uint)height, 0, 0);
        }

        public override void KeepAlive()
        {
            _client.SendKeepAlive();
        }

        public override void Close()
        {
            _closed = true;
            _stream.Dispose();
        }
    }
}
