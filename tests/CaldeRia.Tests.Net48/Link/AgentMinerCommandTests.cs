using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using CaldeRia.App.Shared.Application;
using CaldeRia.App.Shared.CollectionManagers;
using CaldeRia.App.Shared.CommandProcessing;
using CaldeRia.App.Shared.Mining;
using CaldeRia.App.Shared.Services;
using CaldeRia.App.Shared.Services.Facades;
using CaldeRia.App.Shared.Settings;
using CaldeRia.Components;
using CaldeRia.Infrastructure.Contracts.Commands;
using CaldeRia.Infrastructure.Contracts.Messages;
using GARVARO.Infrastructure;
using Newtonsoft.Json.Linq;
using Xunit;
using static CaldeRia.Tests.TestTree;

namespace CaldeRia.Tests.Link
{
    public class AgentMinerCommandTests
    {
        /// <summary> Starts a fake miner with these arguments under the agent and the desktop with it as its rig; the test gets the miner's port. </summary>
        private static void WithRigUnderAgent(string rigArguments, Action<int> test)
        {
            int agentPort = FreePort(), minerPort = FreePort();
            string agentDir = AgentFolder(agentPort);
            string dir = OneRigUnderAgentFolder(agentPort, minerPort);
            var rig = Run(Path.Combine(Root(), "stubs", "FakeMiner", "bin", "Debug", "net10.0", "FakeMiner.dll"), "--port " + minerPort + " " + rigArguments);
            var agent = Run(Path.Combine(agentDir, "CaldeRia.RemoteAgent.dll"), "--console");
            ObjectContainer.Reset();
            try
            {
                Components.AppContext.Start(new StorageManager(dir, dir));
                var host = ObjectContainer.Get<IHostCM>().GetById(2);
                host.PlainPassword = "secret";
                var settings = PersistentConfig<ConfigData>.Data.MinerSettings;
                settings.GlobalMinerSettings.StatusQueryInterval = 1;
                Assert.True(PushSettings(host, settings));
                test(minerPort);
            }
            finally
            {
                ObjectContainer.Reset();
                foreach (var process in new[] { agent, rig })
                {
                    process.Kill();
                    process.WaitForExit(5000);
                }
                Directory.Delete(dir, true);
                Directory.Delete(agentDir, true);
            }
        }

        /// <summary> The fake miner's answer to an API command. </summary>
        private static JObject Api(int port, string command)
        {
            using (var client = new TcpClient("127.0.0.1", port))
            {
                var stream = client.GetStream();
                byte[] request = Encoding.ASCII.GetBytes("{\"command\":\"" + command + "\"}");
                stream.Write(request, 0, request.Length);
                return JObject.Parse(new StreamReader(stream).ReadToEnd().TrimEnd('\0'));
            }
        }

        /// <summary> The fake miner's pools, as its API lists them: URL and status. </summary>
        private static string[] Pools(int port)
        {
            return Api(port, "pools")["POOLS"].Select(p => (string)p["URL"] + " " + (string)p["Status"]).ToArray();
        }

        /// <summary> The fake miner's uptime in seconds, from its summary. </summary>
        private static long Uptime(int port)
        {
            return (long)Api(port, "summary")["SUMMARY"][0]["Elapsed"];
        }

        [Fact]
        public void AnApiCommandForAMinerOfTheAgentAsLoadedReachesItsApiThroughTheAgentAndTheAnswerComesBack()
        {
            WithRigUnderAgent("--ghs 14000", minerPort =>
            {
                var answers = new System.Collections.Concurrent.BlockingCollection<ExecuteApiResponseMessage>();
                ObjectContainer.Get<IServiceAdapterEvents>().ExecuteApiResponseEvent += (s, e) => answers.Add(e);
                var commands = ObjectContainer.Get<IMinerCmdFacadeFactory>().Create(false);
                commands.ApiCommand(commands.ById(1), "{\"command\":\"summary\"}", null);

                ExecuteApiResponseMessage answer;
                Assert.True(answers.TryTake(out answer, TimeSpan.FromSeconds(30)), "no API answer");
                Assert.Equal(1, answer.MinerId);
                Assert.Equal(14000000.0, (double)JObject.Parse(answer.Response)["SUMMARY"][0]["MHS 5s"]);
            });
        }

        [Fact]
        public void APoolCommandReachesTheRigsApiThroughTheAgentByThePoolsPlaceInItsList_AndAnUnknownPoolChangesNothing()
        {
            WithRigUnderAgent("--pool stratum+tcp://127.0.0.1:3333,rig.a --pool stratum+tcp://127.0.0.1:4444,rig.a --pool stratum+tcp://127.0.0.1:5555,rig.a", minerPort =>
            {
                var miner = ObjectContainer.Get<IMinerCollection>().GetById(1);
                for (var until = DateTime.UtcNow.AddSeconds(30); DateTime.UtcNow < until && !(miner.StatusUpdate?.PoolStatusList?.Count == 3);)
                    Thread.Sleep(200);

                // Sent one after the other: a pool the rig does not list, then its third pool to the top.
                var commands = ObjectContainer.Get<IMinerCmdFacadeFactory>().Create(false, false);
                commands.PoolDisable(commands.ById(1), new List<int> { 7 });
                commands.PoolPrioritize(commands.ById(1), new List<int> { 2 });

                string[] expected = { "stratum+tcp://127.0.0.1:5555 Alive", "stratum+tcp://127.0.0.1:3333 Alive", "stratum+tcp://127.0.0.1:4444 Alive" };
                for (var until = DateTime.UtcNow.AddSeconds(30); DateTime.UtcNow < until && !Pools(minerPort).SequenceEqual(expected);)
                    Thread.Sleep(200);
                Assert.Equal(expected, Pools(minerPort));
            });
        }

        [Fact]
        public void ARestartOfAnExternalRigSentAsTheDesktopSendsItRestartsItsMinerThroughTheAgent()
        {
            WithRigUnderAgent("", minerPort =>
            {
                // Its privileged API lets the desktop offer the restart.
                var rig = ObjectContainer.Get<IMinerCollection>().GetById(1);
                for (var until = DateTime.UtcNow.AddSeconds(30); DateTime.UtcNow < until && !rig.GetEnabledFeatures().Feature.HasFlag(MinerCommandType.Restart);)
                    Thread.Sleep(200);
                Assert.True(rig.GetEnabledFeatures().Feature.HasFlag(MinerCommandType.Restart));
                while (Uptime(minerPort) < 2)
                    Thread.Sleep(200);
                long before = Uptime(minerPort);
                var commands = ObjectContainer.Get<IMinerCmdFacadeFactory>().Create(false, false);
                commands.Restart(commands.ById(1));

                for (var until = DateTime.UtcNow.AddSeconds(30); DateTime.UtcNow < until && Uptime(minerPort) >= before;)
                    Thread.Sleep(200);
                Assert.True(Uptime(minerPort) < before, "the rig's uptime did not start again");
            });
        }
    }
}
