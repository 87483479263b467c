/*
 * Runs a shell command over SSH for each miner a rule has triggered, either against each miner's
 * own host or against one fixed host. The settings live in serializable properties, and the
 * password is stored only in encrypted form, being decrypted through PlainPassword each time it is
 * used. Execute walks the triggered miners in order and picks the host and command for each one.
 * It logs any failure and moves on to the next miner, and it can pause between miners.
 */
using CaldeRia.Infrastructure.Contracts.Miner;
using System;
using CaldeRia.Components.Intelligence.Properties;
using CaldeRia.ResourceAccess.SecureShell;
using GARVARO.Infrastructure.Crypto;
using GARVARO.Infrastructure;
using System.Collections.Generic;
using System.Threading;
using CaldeRia.App.Shared.Rules;

namespace CaldeRia.Components.Intelligence.RuleAction
{
    [Serializable]
    public class SshCommandAction : RuleActionBase
    {
        /// <summary>
        /// Command sent to each host when CustomCommand is false.
        /// </summary>
        private const string RebootCommand = "/sbin/reboot";

        public SshCommandAction()
            : base()
        {
        }

        /// <summary>
        /// Copies every setting, including the encrypted password string, so Clone yields a
        /// separate action with the same configuration.
        /// </summary>
        public SshCommandAction(SshCommandAction copy)
            : base(copy)
        {
            this.Hostname = copy.Hostname;
            this.CustomHostname = copy.CustomHostname;
            this.Username = copy.Username;
            this.EncryptedPassword = copy.EncryptedPassword;
            this.CustomCommand = copy.CustomCommand;
            this.Commands = copy.Commands;
            this.WaitTime = copy.WaitTime;
        }

        public string Hostname { get; set; }

        public bool CustomHostname { get; set; }

        public string Username { get; set; }

        public string EncryptedPassword { get; set; }

        public bool CustomCommand { get; set; }

        public string Commands { get; set; }

        public int WaitTime { get; set; }

        /// <summary>
        /// Excluded from XML, so only EncryptedPassword is persisted. Every read decrypts again and
        /// every write replaces the stored encrypted text.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public string PlainPassword
        {
            get
            {
                return SimpleAES.Decrypt(this.EncryptedPassword);
            }
            set
            {
                this.EncryptedPassword = SimpleAES.Encrypt(value);
            }
        }

        #region RuleActionBase Members

        public override object Clone()
        {
            return new SshCommandAction(this);
        }

        public override string GetDescription()
        {
            return String.Format("SSH Command");
        }

        public override bool Execute(TriggeredMinerList inputList, RuleBase rule, CaldeRia.Infrastructure.Contracts.Audit.AuditUser auditUser)
        {
            List<MinerBase> minerList = inputList.ToMinerList();
            for (int i = 0; i < minerList.Count; i++)
            {
                MinerBase miner = minerList[i];

                string hostname = (CustomHostname) ? Hostname : miner.GetHostname();
                string commands = (CustomCommand) ? Commands : RebootCommand;

                try
                {
                    SimpleSsh sshClient = new SimpleSsh();
                    // With a custom hostname no miner is passed, because the target host is the
                    // fixed one rather than this miner.
                    sshClient.ExecuteSingleCommand(CustomHostname ? null : miner, new Infrastructure.Entities.ServerLogin(hostname, Username, PlainPassword), commands, false);
                }
                catch (Exception e)
                {
                    // The failure is only logged, so the remaining miners still get their command
                    // and Execute still returns true.
                    Logger.LogException(e, true, "Failed to execute SSH commands '" + hostname + "' : " + commands);
                }

                // Pauses only between per-miner hosts and never after the last one. With three
                // miners and WaitTime 10, the loop sleeps twice for 20 seconds in total.
                if (WaitTime > 0 && !(CustomHostname) && i < minerList.Count - 1)
                {
                    Thread.Sleep(1000 * WaitTime);
                }
            }
            return true;
        }

        #endregion
    }
}
