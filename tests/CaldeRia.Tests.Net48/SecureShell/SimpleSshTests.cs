using System;
using CaldeRia.Infrastructure.Contracts;
using CaldeRia.Infrastructure.Entities;
using CaldeRia.ResourceAccess.SecureShell;
using Xunit;

namespace CaldeRia.Tests.SecureShell
{
    /// <summary>
    /// SSH commands and SCP against an OpenSSH server on this machine: start-sshd.sh beside this
    /// file starts one; both read the same settings.
    /// </summary>
    public class SimpleSshTests
    {
        private static readonly string Host = Setting("CALDERIA_SSH_HOST", "127.0.0.1:2222");
        private static readonly string User = Setting("CALDERIA_SSH_USER", "calderiatest");
        private static readonly string Password = Setting("CALDERIA_SSH_PASSWORD", "Calderia-Test-1");

        private static string Setting(string name, string defaultValue)
        {
            return Environment.GetEnvironmentVariable(name) ?? defaultValue;
        }

        [Fact]
        public void CommandsStopAtLoginWithAWrongPasswordAndAtTheTerminalLicenceCheckWithTheRightOne()
        {
            SimpleSsh ssh = new SimpleSsh();

            SshCommandResult wrong = ssh.ExecuteSingleCommand(null, new ServerLogin(Host, User, Password + "-wrong", 10), "echo hi", false);
            SshCommandResult right = ssh.ExecuteSingleCommand(null, new ServerLogin(Host, User, Password, 10), "echo hi", false);

            Assert.Equal(ResultCode.Login, wrong.ResultCode);
            // Logged in; the shell's virtual terminal refuses to start without a licence key.
            Assert.Equal(ResultCode.SshSession, right.ResultCode);
            Assert.Null(right.Response);
        }

        [Fact]
        public void ScpUploadsATextFileAndDownloadsItBackIntact()
        {
            ScpManager scp = new ScpManager(new ServerLogin(Host, User, Password, 10));
            string text = "line1\nline2 äö " + Guid.NewGuid();

            Assert.Equal(ResultCode.LoginSuccess, scp.Connect());
            ResultCode uploaded = scp.Upload(text, "calderia-scp-test.txt");
            ResultWithCode<string> downloaded = scp.Download("calderia-scp-test.txt");
            scp.Disconnect();

            Assert.Equal(ResultCode.Done, uploaded);
            Assert.Equal(ResultCode.Done, downloaded.ResultCode);
            Assert.Equal(text, downloaded.Data);
        }
    }
}
