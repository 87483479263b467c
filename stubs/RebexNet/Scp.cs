// Stand-in for the outside SCP client class 014 calls: SSH.NET's ScpClient does the copying.
using System;
using System.IO;
using Renci.SshNet;

namespace Rebex.Net
{
    public class Scp : IDisposable
    {
        private readonly SshLogin _login = new SshLogin();
        private ScpClient _client;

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
            ScpClient client = new ScpClient(_login.CreateConnectionInfo(userName, password));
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

        /// <summary>Copies a remote file into the stream.</summary>
        public void GetFile(string remotePath, Stream outputStream)
        {
            GetClient().Download(remotePath, outputStream);
        }

        /// <summary>Copies the stream, from its position, to a remote file.</summary>
        public void PutFile(Stream sourceStream, string remotePath)
        {
            GetClient().Upload(sourceStream, remotePath);
        }

        private ScpClient GetClient()
        {
            if (_client == null || !_client.IsConnected)
            {
                throw new InvalidOperationException("Not logged in.");
            }
            return _client;
        }

        public void Disconnect()
        {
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
