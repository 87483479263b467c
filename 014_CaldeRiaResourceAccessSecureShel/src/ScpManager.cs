/*
 * Copies whole files over SCP as text for one server login. Connect must run first: it creates the
 * Scp client held in _scp, which Download, Upload and Disconnect then use. Download and Upload
 * catch and log every exception, and report failure only through their result codes. Disconnect
 * closes and disposes the client and ignores any error.
 */
using System;
using System.IO;
using Rebex.Net;
using CaldeRia.Infrastructure.Contracts;
using CaldeRia.Infrastructure.Entities;
using GARVARO.Infrastructure.Utils;

namespace CaldeRia.ResourceAccess.SecureShell
{
    public class ScpManager
    {
        private readonly ServerLogin _serverLogin;
        /// <summary>
        /// Stays null until Connect runs. If Download or Upload is called before that, the null
        /// reference is caught and they return Error.
        /// </summary>
        private Scp _scp;

        #region Constructor
        public ScpManager(ServerLogin serverLogin)
        {
            _serverLogin = serverLogin;
        }
        #endregion

        #region Connection
        /// <summary>
        /// Returns the last stage reached, not a plain pass or fail. If Login throws, for example,
        /// the caller gets ResultCode.Login. Only LoginSuccess means the client is ready for
        /// transfers.
        /// </summary>
        public ResultCode Connect()
        {
            ResultCode ret = ResultCode.Connecting;

            string logHostname = GetHostLog(_serverLogin.GetDisplayHost());
            try
            {
                _scp = new Scp();

                // Timeout is in seconds and the client wants milliseconds, so 30 becomes 30000. A
                // value of 0 or less leaves the library's default timeout in place.
                if (_serverLogin.Timeout >= 1)
                {
                    _scp.Timeout = _serverLogin.Timeout * 1000;
                }

                GARVARO.Infrastructure.Logger.LogMessage(logHostname + "Connecting to host: " + _serverLogin.Hostname);
                ret = ResultCode.TryingToLogin; //trying to login

                string hostnameWithoutPort = NetHelper.RemovePortPart(_serverLogin.Hostname);
                int portPart = NetHelper.GetPortPart(_serverLogin.Hostname);
                // The port comes from a port part inside Hostname. When GetPortPart finds none (0
                // or less), the library's default port is used.
                if (portPart > 0)
                {
                    _scp.Connect(hostnameWithoutPort, portPart);
                }
                else
                {
                    _scp.Connect(hostnameWithoutPort);
                }

                GARVARO.Infrastructure.Logger.LogMessage(logHostname + "Login user " + _serverLogin.Username);
                ret = ResultCode.Login; // login
                _scp.Login(_serverLogin.Username, _serverLogin.Password);

                ret = ResultCode.LoginSuccess;
            }
            catch (Exception exc)
            {
                GARVARO.Infrastructure.Logger.LogException(exc, false, (logHostname + "Error connecting to host " + _serverLogin.Hostname + " in state " + ret), false, false);
            }

            return ret;
        }
        #endregion

        #region File
        public ResultWithCode<string> Download(string remoteFilename)
        {
            ResultWithCode<string> ret = new ResultWithCode<string>(ResultCode.Error, null);

            try
            {
                MemoryStream memoryStream = new MemoryStream();

                // Disposing the MemoryStream does not stop ToArray from working afterwards, so the
                // bytes can still be read below.
                using (memoryStream)
                {
                    _scp.GetFile(remoteFilename, memoryStream);
                }

                var content = memoryStream.ToArray();
                // The file is always decoded as UTF-8. On any failure Data stays null and the code
                // stays Error.
                ret.Data = System.Text.Encoding.UTF8.GetString(content);
                ret.ResultCode = ResultCode.Done;
            }
            catch (Exception exc)
            {
                GARVARO.Infrastructure.Logger.LogException(exc, true, null, false, true);
            }

            return ret;
        }

        public ResultCode Upload(string content, string remoteFilename)
        {
            ResultCode ret = ResultCode.Error;

            try
            {
                // The text is put into an in-memory stream, which is disposed once PutFile has
                // sent it.
                using (Stream localFile = GenerateStreamFromString(content))
                {
                    _scp.PutFile(localFile, remoteFilename);
                }

                ret = ResultCode.Done;
            }
            catch (Exception exc)
            {
                GARVARO.Infrastructure.Logger.LogException(exc, true, null, false, true);
            }

            return ret;
        }

        /// <summary>
        /// The StreamWriter is not disposed, because that would close ms before the caller reads
        /// it. Position goes back to 0 so that readers start at the first byte. The writer's
        /// default encoding is UTF-8.
        /// </summary>
        private Stream GenerateStreamFromString(string s)
        {
            var ms = new MemoryStream();
            var sw = new StreamWriter(ms);
            sw.Write(s);
            sw.Flush();
            ms.Position = 0;
            return ms;
        }
        #endregion

        #region Disconnection
        /// <summary>
        /// Swallows every exception, including the null reference that occurs when Connect never
        /// ran.
        /// </summary>
        public void Disconnect()
        {
            try
            {
                _scp.Disconnect();
                _scp.Dispose();
            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region Helpers
        /// <summary>
        /// Builds the log prefix; for example, "srv1" gives "&lt;SSH - srv1&gt;: ".
        /// </summary>
        public string GetHostLog(string logHostname)
        {
            return $"<SSH - {logHostname}>: ";
        }
        #endregion
    }
}
