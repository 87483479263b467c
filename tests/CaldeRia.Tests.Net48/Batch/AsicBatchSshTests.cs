using System;
using System.Collections.Generic;
using CaldeRia.Infrastructure.Components.Asic;
using CaldeRia.Infrastructure.Contracts;
using CaldeRia.Infrastructure.Contracts.Commands;
using CaldeRia.Infrastructure.Contracts.Commands.Batch;
using CaldeRia.Infrastructure.Contracts.GPU;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.Pool;
using CaldeRia.Infrastructure.Engines.Common;
using CaldeRia.Infrastructure.Engines.Common.Integration;
using CaldeRia.Infrastructure.SimpleApi;
using CaldeRia.ResourceAccess.SecureShell;
using Xunit;

namespace CaldeRia.Tests.Batch
{
    /// <summary>
    /// The SSH batch commands through the desktop's SSH factory against the OpenSSH server of
    /// tests/CaldeRia.Tests.Net48/SecureShell/start-sshd.sh (same settings).
    /// </summary>
    public class AsicBatchSshTests
    {
        private static readonly string Host = Setting("CALDERIA_SSH_HOST", "127.0.0.1:2222");
        private static readonly string User = Setting("CALDERIA_SSH_USER", "calderiatest");
        private static readonly string Password = Setting("CALDERIA_SSH_PASSWORD", "Calderia-Test-1");

        private static string Setting(string name, string defaultValue)
        {
            return Environment.GetEnvironmentVariable(name) ?? defaultValue;
        }

        private static ExternalMiner Miner(int id, int sshPort)
        {
            return new ExternalMiner { ID = id, Hostname = Host.Split(':')[0], SshPort = sshPort };
        }

        [Fact]
        public void SshCommandsStopAtTheStageEachMinerReaches()
        {
            int port = int.Parse(Host.Split(':')[1]);
            // The second miner's SSH port is a mistake: nothing listens there.
            var miners = new List<MinerBase> { Miner(41, port), Miner(42, 1) };
            var executor = new AsicBatchExecutor(new GivenLoginContext(), miner => ConnectionAbstractionFactorySsh.Create(miner));

            BatchResult right = executor.Run(new BatchSshCommand { Username = User, Password = Password, Commands = "echo one\necho two" }, miners);
            BatchResult wrong = executor.Run(new BatchSshCommand { Username = User, Password = Password + "-wrong", Commands = "echo one" }, miners);
            BatchResult file = executor.Run(new BatchSshRequestFile { Filename = "/etc/hostname" }, new List<MinerBase> { miners[0] });

            // Logged in; the shell's virtual terminal refuses to start without a licence key.
            Assert.Equal(ResultCode.SshSession, right.ResultList[0].ResultCode);
            Assert.Equal(ResultCode.TryingToLogin, right.ResultList[1].ResultCode);
            Assert.Equal(ResultCode.Login, wrong.ResultList[0].ResultCode);
            Assert.Equal(ResultCode.SshSession, file.ResultList[0].ResultCode);
        }

        /// <summary>
        /// The program's engine context resolves the login from the command, the miner and the settings; here the
        /// command's own login, else the test login stands for the default; no other member is called.
        /// </summary>
        private sealed class GivenLoginContext : IEngineContext
        {
            public int GetSshConnectionTimeout() { return 10; }
            public string GetEffectiveUsername(string username, MinerBase miner) { return username ?? User; }
            public string GetEffectivePassword(string password, MinerBase miner) { return password ?? Password; }
            public string GetEffectiveWebUsername(string username, MinerBase miner) { return username; }
            public string GetEffectiveWebPassword(string password, MinerBase miner) { return password; }
            public bool ExtendedMonitoringAndMac { get { throw new NotSupportedException(); } }
            public void AddPreparedCommand(CommandBase command) { throw new NotSupportedException(); }
            public IApiIntegrationManager CreateApiIntegrationManager(ApiIntegration apiIntegration, MinerBase miner, string context = null) { throw new NotSupportedException(); }
            public List<GroupPool> GetGroupPoolList() { throw new NotSupportedException(); }
            public List<SinglePool> GetSinglePoolList() { throw new NotSupportedException(); }
            public void ProcessMiner(MinerBase miner) { throw new NotSupportedException(); }
            public void DeleteWhenDisabled(int id, List<int> idList) { throw new NotSupportedException(); }
            public CaldeRia.Infrastructure.Contracts.Status.System.SystemStatus GetSystemStatus(ManagedMiner managedMiner = null) { throw new NotSupportedException(); }
            public int GetOpenClPlatformId(GpuVendor vendor) { throw new NotSupportedException(); }
            public string CreateMiningLogBackup(string miningLogPath) { throw new NotSupportedException(); }
        }
    }
}
