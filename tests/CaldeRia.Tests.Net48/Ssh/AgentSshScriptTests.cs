using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using CaldeRia.App.Shared.CollectionManagers;
using CaldeRia.App.Shared.Intelligence.Scripting;
using CaldeRia.App.Shared.Mining;
using CaldeRia.App.Shared.Rules.RuleAction;
using CaldeRia.App.Shared.Settings;
using CaldeRia.Components;
using CaldeRia.Infrastructure.Contracts.Miner;
using GARVARO.Infrastructure;
using Xunit;
using static CaldeRia.Tests.TestTree;

namespace CaldeRia.Tests.Ssh
{
    public class AgentSshScriptTests
    {
        private static readonly string SshHost = Environment.GetEnvironmentVariable("CALDERIA_SSH_HOST") ?? "127.0.0.1:2222";
        private static readonly string SshUser = Environment.GetEnvironmentVariable("CALDERIA_SSH_USER") ?? "calderiatest";
        private static readonly string SshPassword = Environment.GetEnvironmentVariable("CALDERIA_SSH_PASSWORD") ?? "Calderia-Test-1";

        private const string RunSshOnEach =
            "public class UserScriptAction\n{\n    public bool Execute(List<IMinerBase> minerList)\n    {\n" +
            "        minerList.ForEach(m => CaldeRia.App.ScriptEngine.Scripting.ScriptManager.Context.System.RunSsh(m, null, null, new[] { \"echo one\" }));\n" +
            "        return true;\n    }\n}";

        /// <summary>
        /// A script's RunSsh to two rigs under the agent (sshd of SecureShell/start-sshd.sh), the second with a wrong SSH
        /// password: the agent logs in to the first, whose terminal then stops at the missing licence key, and is refused
        /// by the second. The agent prints each stage and result.
        /// </summary>
        [Fact]
        public void RunSshReachesTheLoginOnTheAgentForEachRig()
        {
            int agentPort = FreePort();
            string agentDir = AgentFolder(agentPort);
            string rig = "<ExternalMiner><ID>{0}</ID><Description>Rig {0}</Description><Hostname>{1}</Hostname><SshPort>{2}</SshPort><UseCustomSshCredentials>true</UseCustomSshCredentials><SshUsername>{3}</SshUsername><RemoteProxyHostId>9</RemoteProxyHostId><EngineType>Cgminer</EngineType></ExternalMiner>";
            string dir = Path.Combine(Path.GetTempPath(), "ssh-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, CaldeRia.App.Shared.Application.Constants.ConfigFilename), "<?xml version=\"1.0\" encoding=\"utf-8\"?><ConfigData><MinerSettings><ExternalMinerList>" +
                string.Format(rig, 1, SshHost.Split(':')[0], SshHost.Split(':')[1], SshUser) + string.Format(rig, 2, SshHost.Split(':')[0], SshHost.Split(':')[1], SshUser) +
                "</ExternalMinerList><HostList><Host><ID>9</ID><Description>Agent</Description><Hostname>127.0.0.1:" + agentPort + "</Hostname><IsRemoteProxy>true</IsRemoteProxy></Host></HostList></MinerSettings></ConfigData>");
            var agent = Run(Path.Combine(agentDir, "CaldeRia.RemoteAgent.dll"), "--console");
            var lines = new BlockingCollection<string>();
            Task.Run(() => { for (string line; (line = agent.StandardOutput.ReadLine()) != null;) lines.Add(line); });
            ObjectContainer.Reset();
            try
            {
                Components.AppContext.Start(new StorageManager(dir, dir));
                ObjectContainer.Get<IHostCM>().GetById(9).PlainPassword = "secret";
                List<MinerBase> miners = ObjectContainer.Get<IMinerCollection>().GetAllMiners();
                miners.Find(m => m.ID == 1).SshPlainPassword = SshPassword;
                miners.Find(m => m.ID == 2).SshPlainPassword = SshPassword + "-wrong";
                Assert.True(PushSettings(ObjectContainer.Get<IHostCM>().GetById(9), PersistentConfig<ConfigData>.Data.MinerSettings));

                ObjectContainer.Get<IScriptManagerFactory>().Create(miners).ExecuteAction(new ScriptAction { Script = RunSshOnEach });

                var seen = new List<string>();
                string next;
                while (seen.Count(l => l.Contains("Batch Ssh on ")) < 2 && lines.TryTake(out next, TimeSpan.FromSeconds(60)))
                    seen.Add(next);
                Assert.Contains(seen, l => l.Contains("in state SshSession: Rebex.TerminalEmulation.TerminalException: No licence key has been set"));
                Assert.Contains(seen, l => l.Contains("in state Login: Renci.SshNet.Common.SshAuthenticationException: Permission denied"));
                Assert.Equal(new[] { "Login", "SshSession" }, seen.Where(l => l.Contains("Batch Ssh on ")).Select(l => l.Substring(l.LastIndexOf(' ') + 1)).OrderBy(code => code));
            }
            finally
            {
                ObjectContainer.Reset();
                agent.Kill();
                agent.WaitForExit(5000);
                Directory.Delete(dir, true);
                Directory.Delete(agentDir, true);
            }
        }
    }
}
