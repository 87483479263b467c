/*
 * Runs shell commands over a prompt-driven SSH session that is opened and closed on each call. It
 * picks a manager factory from the miner, connects with ConnectPrompt, and sends the commands one
 * at a time through the session script, logging each response. Then it disconnects and returns the
 * last response together with the state code the run ended in.
 */
using System;
using CaldeRia.Infrastructure.Components.ConnectionAbstraction.Ssh;
using CaldeRia.Infrastructure.Contracts;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Entities;

namespace CaldeRia.ResourceAccess.SecureShell
{
    public class SimpleSsh
    {
        #region Class Constructor
        public SimpleSsh()
        {
        }
        #endregion

        #region SSH
        /// <summary>
        /// If the connection fails, no command is sent: Response stays null and ResultCode is the
        /// stage where connecting stopped. Each command overwrites Response, so only the last
        /// command's output comes back.
        /// </summary>
        public SshCommandResult ExecuteSingleCommand(MinerBase miner,
            ServerLogin serverLogin,
            string commands,
            bool asSingleCommand,
            bool logResult = false,
            bool logCmd = true)
        {
            SshCommandResult sshCommandResult = new SshCommandResult();

            var managerFactory = ConnectionAbstractionFactorySsh.Create(miner);
            var manager = managerFactory.Create(serverLogin);
            var connection = manager.ConnectPrompt();
            if (connection.IsSuccess)
            {
                try
                {
                    connection.Result = ResultCode.SendingCommands;
                    string[] commandsSplit;
                    // As a single command, the whole text, "&& " joins included, is sent in one go.
                    if (asSingleCommand)
                    {
                        commandsSplit = new[] { commands };
                    }
                    else
                    {
                        // Splits on CR and LF and drops blank lines, so "a\r\n\r\nb" is sent as
                        // two commands, "a" and "b".
                        commandsSplit = commands.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
                    }

                    foreach (var command in commandsSplit)
                    {
                        if (logCmd)
                        {
                            GARVARO.Infrastructure.Logger.LogMessage(manager.GetHostLog(serverLogin.GetDisplayHost()) + "Sending command: " + command);
                        }
                        sshCommandResult.Response = connection.SshScript.ExecuteAndRead(command, true);
                        // With logResult set, responses are logged as messages cut at 1000
                        // characters. Otherwise they go to the info log cut at 10000 characters. A
                        // null response logs as "Response: ".
                        if (logResult)
                        {
                            GARVARO.Infrastructure.Logger.LogMessage("Response: " + (sshCommandResult.Response?.Length > 1000 ? sshCommandResult.Response.Substring(0, 1000) : sshCommandResult.Response));
                        }
                        else
                        {
                            GARVARO.Infrastructure.Logger.LogInfo("Response: " + (sshCommandResult.Response?.Length > 10000 ? sshCommandResult.Response.Substring(0, 10000) : sshCommandResult.Response), null);
                        }
                    }

                    GARVARO.Infrastructure.Logger.LogMessage("Command(s) sent!");
                    connection.Result = ResultCode.Done;
                }
                catch (Exception ex)
                {
                    // After an exception, Result is left at SendingCommands, and that is the code
                    // the caller receives.
                    GARVARO.Infrastructure.Logger.LogException(ex, true, null, false, true);
                }
            }
            // Runs whether or not the connection succeeded, so the manager is closed on every
            // path.
            manager.Disconnect();

            sshCommandResult.ResultCode = connection.Result;

            return sshCommandResult;
        }

        #endregion
    }
}
