/*
 * Opens an interactive SSH shell for one server login and exposes it as a scripting session.
 * ConnectPrompt connects, logs in, starts scripting and detects the prompt. It records each stage
 * in the returned SshConnection, so a failure shows how far it got. The Ssh client in _ssh is
 * shared between calls: ConnectPrompt creates it, and SetTimeout and Disconnect use it afterwards.
 */
using System;
using CaldeRia.Infrastructure.Components.ConnectionAbstraction.Ssh;
using CaldeRia.Infrastructure.Contracts;
using CaldeRia.Infrastructure.Entities;
using GARVARO.Infrastructure.Utils;
using Rebex.Net;
using Rebex.TerminalEmulation;

namespace CaldeRia.ResourceAccess.SecureShell
{
    public class SshManager : ISshManager
    {
        private readonly ServerLogin _serverLogin;
        private Ssh _ssh;

        #region Constructor
        public SshManager(ServerLogin serverLogin)
        {
            _serverLogin = serverLogin;
        }
        #endregion

        #region Connection
        /// <summary>
        /// By default a failure is logged and the connection is returned with Result at the failing
        /// stage. With throwException set, the exception is logged and then rethrown.
        /// </summary>
        public ISshConnection ConnectPrompt(bool throwException = false)
        {
            SshConnection sshConnection = new SshConnection();
            sshConnection.Result = ResultCode.Connecting;

            string logHostname = GetHostLog(_serverLogin.GetDisplayHost());
            try
            {
                _ssh = new Ssh();

                // Converts the login timeout from seconds to milliseconds; values below 1 keep the
                // library default.
                if (_serverLogin.Timeout >= 1)
                {
                    _ssh.Timeout = _serverLogin.Timeout * 1000;
                }

                GARVARO.Infrastructure.Logger.LogMessage(logHostname + "Connecting to host: " + _serverLogin.Hostname);
                sshConnection.Result = ResultCode.TryingToLogin; //trying to login

                string hostnameWithoutPort = NetHelper.RemovePortPart(_serverLogin.Hostname);
                int portPart = NetHelper.GetPortPart(_serverLogin.Hostname);
                if (portPart > 0)
                {
                    _ssh.Connect(hostnameWithoutPort, portPart);
                }
                else
                {
                    _ssh.Connect(hostnameWithoutPort);
                }

                GARVARO.Infrastructure.Logger.LogMessage(logHostname + "Login user " + _serverLogin.Username);
                sshConnection.Result = ResultCode.Login; // login
                _ssh.Login(_serverLogin.Username, _serverLogin.Password);

                // Set before scripting starts, so a failure during prompt detection is reported as
                // SshSession rather than Login.
                sshConnection.Result = ResultCode.SshSession;
                Scripting scripting = _ssh.StartScripting();
                // The scripting timeout is fixed at 15000 ms, whatever the login's own timeout is.
                scripting.Timeout = 15000;
                // Learns the shell prompt from the server's output before the session is wrapped
                // for command use.
                scripting.DetectPrompt();
                sshConnection.SshScript = new SshScript(scripting);

                sshConnection.Result = ResultCode.LoginSuccess;
            }
            catch (Exception exc)
            {
                GARVARO.Infrastructure.Logger.LogException(exc, false, (logHostname + "Error connecting to host " + _serverLogin.Hostname + " in state " + sshConnection.Result), false, false);

                if (throwException)
                {
                    throw;
                }
            }

            return sshConnection;
        }
        #endregion

        #region Disconnection
        public void Disconnect()
        {
            try
            {
                // The inner finally disposes the client even when Disconnect throws. The outer
                // catch logs any error, so this method does not throw, even if ConnectPrompt never
                // ran.
                try
                {
                    _ssh.Disconnect();
                }
                finally
                {
                    _ssh?.Dispose();
                }
            }
            catch (Exception exc)
            {
                GARVARO.Infrastructure.Logger.LogException(exc, true, "Error disconnecting SSH session", false, true);
            }
        }
        #endregion

        #region Helpers
        public string GetHostLog(string logHostname)
        {
            return $"<SSH - {logHostname}>: ";
        }

        /// <summary>
        /// Takes milliseconds, unlike ServerLogin.Timeout, which is in seconds. It needs
        /// ConnectPrompt to have created _ssh first.
        /// </summary>
        public void SetTimeout(int timeoutMs)
        {
            _ssh.Timeout = timeoutMs;
        }
        #endregion
    }
}
