// Stand-in for the outside SSH client class 014 calls: SSH.NET carries the connection, 030's VirtualTerminal the terminal.
using System;
using Rebex.TerminalEmulation;
using Renci.SshNet;

namespace Rebex.Net
{
    public class Ssh : IShellChannelFactory, IDisposable
    {
        private readonly SshLogin _login = new SshLogin();
        private SshClient _client;
        private VirtualTerminal _terminal;

        /// <summary>Milliseconds allowed for connecting and for each request.</summary>
        public int Timeout
        {
            get { return _login.Timeout; }
            set { _login.Timeout = value; }
        }

        public void Connect(string serverName)
        {
            Connect(serverName, SshLogin.DefaultPort);
        }

        public void Connect(string serverName, int serverPort)
        {
            _login.Connect(serverName, serverPort);
        }

        public void Login(string userName, string password)
        {
            SshClient client = new SshClient(_login.CreateConnectionInfo(userName, password));
            try
            {
                client.Connect();
            }
            catch
            {
                client.Dispose();
                throw;
            }
            _client = client;
        }

        /// <summary>Opens a shell in an 80x24 virtual terminal and returns its scripting object.</summary>
        public Scripting StartScripting()
        {
            if (_client == null || !_client.IsConnected)
            {
                throw new InvalidOperationException("Not logged in.");
            }
            VirtualTerminal terminal = new VirtualTerminal(80, 24);
            terminal.Bind(this);
            _terminal = terminal;
            return terminal.Scripting;
        }

        ShellChannel IShellChannelFactory.CreateShellChannel(TerminalOptions options, int columns, int rows)
        {
            return new SshShellChannel(_client, options.TerminalName, columns, rows);
        }

        public void Disconnect()
        {
            if (_terminal != null)
            {
                _terminal.Dispose();
                _terminal = null;
            }
            if (_client != null && _client.IsConnected)
            {
                _client.Disconnect();
            }
        }

        public void Dispose()
        {
            Disconnect();
            if (_client != null)
            {
                _client.Dispose();
                _client = null;
            }
        }
    }
}
