/*
 * Hands a prompt-ready SSH session from SshManager.ConnectPrompt to its callers. It records the
 * last connection stage reached and, once the prompt has been detected, holds the script wrapper
 * used to send commands.
 */
using CaldeRia.Infrastructure.Components.ConnectionAbstraction.Ssh;
using CaldeRia.Infrastructure.Contracts;

namespace CaldeRia.ResourceAccess.SecureShell
{
    public class SshConnection : ISshConnection
    {
        private ResultCode _result;
        /// <summary>
        /// Set only after prompt detection succeeds; on earlier failures it stays null.
        /// </summary>
        private ISshScript _sshScript;

        public SshConnection()
        {
        }

        public ResultCode Result
        {
            get
            {
                return _result;
            }

            set
            {
                _result = value;
            }
        }

        public ISshScript SshScript
        {
            get
            {
                return _sshScript;
            }

            set
            {
                _sshScript = value;
            }
        }

        /// <summary>
        /// True only while Result is LoginSuccess. Once a caller sets SendingCommands or Done, this
        /// turns false.
        /// </summary>
        public bool IsSuccess => Result == ResultCode.LoginSuccess;
    }
}
