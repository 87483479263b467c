// Part of the SSH/SCP stand-in: the server address checked at Connect and the SSH.NET login made from it.
using System;
using System.Net.Sockets;
using Renci.SshNet;

namespace Rebex.Net
{
    internal class SshLogin
    {
        public const int DefaultPort = 22;

        private string _host;
        private int _port;

        public int Timeout { get; set; } = 60000;

        /// <summary>
        /// Checks that the server accepts connections, so that an unreachable host fails here
        /// rather than at login; SSH.NET connects and authenticates in one step at Login.
        /// </summary>
        public void Connect(string serverName, int serverPort)
        {
            if (serverName == null)
            {
                throw new ArgumentNullException("serverName");
            }
            using (TcpClient probe = new TcpClient())
            {
                IAsyncResult result = probe.BeginConnect(serverName, serverPort, null, null);
                if (!result.AsyncWaitHandle.WaitOne(Timeout))
                {
                    throw new TimeoutException("Connecting to " + serverName + ":" + serverPort + " timed out.");
                }
                probe.EndConnect(result);
            }
            _host = serverName;
            _port = serverPort;
        }

        /// <summary>Password login, with keyboard-interactive answered by the same password.</summary>
        public ConnectionInfo CreateConnectionInfo(string userName, string password)
        {
            if (_host == null)
            {
                throw new InvalidOperationException("Not connected.");
            }
            KeyboardInteractiveAuthenticationMethod interactive = new KeyboardInteractiveAuthenticationMethod(userName);
            interactive.AuthenticationPrompt += (sender, e) =>
            {
                foreach (var prompt in e.Prompts)
                {
                    prompt.Response = password;
                }
            };
            ConnectionInfo info = new ConnectionInfo(_host, _port, userName,
                new PasswordAuthenticationMethod(userName, password), interactive);
            info.Timeout = TimeSpan.FromMilliseconds(Timeout);
            return info;
        }
    }
}
