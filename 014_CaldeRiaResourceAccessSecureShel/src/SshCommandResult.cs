/*
 * Carries the outcome of one SimpleSsh run: the state code the run ended in and the text the
 * server returned for the last command sent.
 */
using CaldeRia.Infrastructure.Contracts;

namespace CaldeRia.ResourceAccess.SecureShell
{
    public class SshCommandResult
    {
        private ResultCode _resultCode;
        private string _response;

        public SshCommandResult()
        {
        }
        
        public ResultCode ResultCode
        {
            get
            {
                return _resultCode;
            }

            set
            {
                _resultCode = value;
            }
        }

        /// <summary>
        /// Stays null when the connection failed before any command was sent.
        /// </summary>
        public string Response
        {
            get
            {
                return _response;
            }

            set
            {
                _response = value;
            }
        }
    }
}
