using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using CaldeRia.App.Shared.Application;
using CaldeRia.App.Shared.CollectionManagers;
using CaldeRia.App.Shared.CurtailRules;
using CaldeRia.App.Shared.Intelligence;
using CaldeRia.App.Shared.Intelligence.Properties;
using CaldeRia.App.Shared.Mining;
using CaldeRia.App.Shared.Rules;
using CaldeRia.App.Shared.Rules.RuleAction;
using CaldeRia.App.Shared.Rules.RuleTrigger;
using CaldeRia.App.Shared.Services.Facades;
using CaldeRia.App.Shared.Settings;
using CaldeRia.Components;
using CaldeRia.Infrastructure.Contracts.Hosts;
using CaldeRia.Infrastructure.Contracts.System;
using GARVARO.Infrastructure;
using Xunit;
using static CaldeRia.Tests.TestTree;

namespace CaldeRia.Tests.Curtail
{
    public class CurtailJobTests
    {
        /// <summary> One plain-text command to a fake miner's API. </summary>
        private static string Ask(int port, string command)
        {
            using (var client = new TcpClient("127.0.0.1", port))
            {
                var stream = client.GetStream();
                byte[] request = Encoding.ASCII.GetBytes(command);
                stream.Write(request, 0, request.Length);
                return new StreamReader(stream).ReadToEnd().TrimEnd('\0');
            }
        }

        private static bool PoolAlive(int port)
        {
            return Ask(port, "{\"command\":\"pools\"}").Contains("\"Status\":\"Alive\"");
        }

        private static string Miner(int id, int port)
        {
            return "<ExternalMiner><ID>" + id + "</ID><Description>Rig " + id + "</Description><Hostname>127.0.0.1:" + port + "</Hostname><RemoteProxyHostId>2</RemoteProxyHostId></ExternalMiner>";
        }

        private static UserRule Rule(string description, int curtailRuleId, CurtailState onState, string apiCommand)
        {
            return new UserRule
            {
                Description = description,
                Enabled = true,
                ApplyAll = true,
                TriggerList = new List<RuleTriggerBase> { new CurtailStateTrigger { CurtailRuleId = curtailRuleId, TriggerOnState = onState } },
                ActionList = new List<RuleActionBase> { new MinerCommandAction { MinerCommandType = MinerCommandPropertyType.ApiCommand, Command = apiCommand } }
            };
        }

        /// <summary>
        /// Two curtail rules: the first has a key, and its download (the provider's address is a
        /// hidden string, so no server is reached) fails, which the evaluator gives as Inactive; the
        /// second lacks its key, which the evaluator gives as None. The rule on the first one's
        /// "curtailment lost" enables the pool of both fake rigs again through the agent; the rule
        /// on the second one's never quits them.
        /// </summary>
        [Fact]
        public void TheRuleOfACurtailRuleThatLostCurtailmentResumesTheFakeRigsAndARuleWithoutKeyDoesNothing()
        {
            int agentPort = FreePort(), portA = FreePort(), portB = FreePort();
            string agentDir = AgentFolder(agentPort);
            string dir = Path.Combine(Path.GetTempPath(), "curtail-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, Constants.ConfigFilename),
                "<?xml version=\"1.0\" encoding=\"utf-8\"?><ConfigData><MinerSettings><ExternalMinerList>" + Miner(1, portA) + Miner(2, portB) +
                "</ExternalMinerList><HostList><Host><ID>2</ID><Description>Agent</Description><Hostname>127.0.0.1:" + agentPort + "</Hostname><IsRemoteProxy>true</IsRemoteProxy></Host></HostList></MinerSettings>" +
                "<CurtailRuleList><CurtailRule><ID>1</ID><ApiKey>key-1</ApiKey><ProviderParameter>site-1</ProviderParameter></CurtailRule>" +
                "<CurtailRule><ID>2</ID><ProviderParameter>site-2</ProviderParameter></CurtailRule></CurtailRuleList>" +
                "<IgnoreRulesOnStartup>0</IgnoreRulesOnStartup><CollectionNextIdentifier><ExternalMinerId>3</ExternalMinerId><CurtailRuleId>3</CurtailRuleId></CollectionNextIdentifier></ConfigData>");
            string fakeMiner = Path.Combine(Root(), "stubs", "FakeMiner", "bin", "Debug", "net10.0", "FakeMiner.dll");
            var rigA = Run(fakeMiner, "--port " + portA + " --ghs 14000 --pool stratum+tcp://127.0.0.1:3333,rig.a");
            var rigB = Run(fakeMiner, "--port " + portB + " --ghs 28000 --pool stratum+tcp://127.0.0.1:3333,rig.b");
            // The rigs were curtailed: their pool is off.
            Ask(portA, "disablepool|0");
            Ask(portB, "disablepool|0");
            var agent = Run(Path.Combine(agentDir, "CaldeRia.RemoteAgent.dll"), "--console");
            ObjectContainer.Reset();
            Components.AppContext context = null;
            try
            {
                context = Components.AppContext.Start(new StorageManager(dir, dir));
                var config = PersistentConfig<ConfigData>.Data;
                config.PredefinedRuleList.Clear();
                config.MinerSettings.ExternalMinerList.ForEach(m => m.EngineType = "Cgminer");
                var host = ObjectContainer.Get<IHostCM>().GetById(2);
                host.PlainPassword = "secret";
                var facade = ObjectContainer.Get<IMinerServiceFacade>();
                for (var until = DateTime.UtcNow.AddSeconds(30); facade.TestService(host, "secret").State == ServiceState.ServiceUnavailable && DateTime.UtcNow < until;)
                    Thread.Sleep(500);
                Assert.True(facade.UpdateSettingsAsync(host, config.MinerSettings).Result);
                ObjectContainer.Get<IMinerCollection>().GetAllMiners().ForEach(m => m.UpdateLinkedObjects());

                config.UserRuleList.Add(Rule("curtailment lost", 1, CurtailState.Inactive, "enablepool|0"));
                config.UserRuleList.Add(Rule("no key", 2, CurtailState.Inactive, "quit"));
                context.StartManagers();

                var deadline = DateTime.UtcNow.AddSeconds(40);
                while (DateTime.UtcNow < deadline && !new[] { portA, portB }.All(PoolAlive))
                {
                    Thread.Sleep(500);
                }
                Assert.True(PoolAlive(portA) && PoolAlive(portB));
                Assert.False(rigA.HasExited || rigB.HasExited);
                Assert.All(ObjectContainer.Get<IRuleManager>().GetHistoryList(), item => Assert.Equal("curtailment lost", item.Rule));
            }
            finally
            {
                context?.Exit();
                Thread.Sleep(2000);
                ObjectContainer.Reset();
                foreach (var process in new[] { agent, rigA, rigB })
                {
                    if (!process.HasExited) process.Kill();
                    process.WaitForExit(5000);
                }
                Directory.Delete(dir, true);
                Directory.Delete(agentDir, true);
            }
        }
    }
}
