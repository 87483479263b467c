using System;
using System.IO;
using System.Threading;
using CaldeRia.App.Shared.Application;
using CaldeRia.App.Shared.CollectionManagers;
using CaldeRia.App.Shared.CommandProcessing;
using CaldeRia.App.Shared.Mining;
using CaldeRia.App.Shared.Services;
using CaldeRia.App.Shared.Services.Facades;
using CaldeRia.App.Shared.Settings;
using CaldeRia.Components;
using CaldeRia.Infrastructure.Contracts.Messages;
using GARVARO.Infrastructure;
using Newtonsoft.Json.Linq;
using Xunit;
using static CaldeRia.Tests.TestTree;

namespace CaldeRia.Tests.Link
{
    public class AgentMinerCommandTests
    {
        [Fact]
        public void AnApiCommandForAMinerOfTheAgentAsLoadedReachesItsApiThroughTheAgentAndTheAnswerComesBack()
        {
            int agentPort = FreePort(), minerPort = FreePort();
            string agentDir = AgentFolder(agentPort);
            string dir = OneRigUnderAgentFolder(agentPort, minerPort);
            var rig = Run(Path.Combine(Root(), "stubs", "FakeMiner", "bin", "Debug", "net10.0", "FakeMiner.dll"), "--port " + minerPort + " --ghs 14000");
            var agent = Run(Path.Combine(agentDir, "CaldeRia.RemoteAgent.dll"), "--console");
            ObjectContainer.Reset();
            try
            {
                Components.AppContext.Start(new StorageManager(dir, dir));
                var host = ObjectContainer.Get<IHostCM>().GetById(2);
                host.PlainPassword = "secret";
                var settings = PersistentConfig<ConfigData>.Data.MinerSettings;
                Assert.True(PushSettings(host, settings));

                var answers = new System.Collections.Concurrent.BlockingCollection<ExecuteApiResponseMessage>();
                ObjectContainer.Get<IServiceAdapterEvents>().ExecuteApiResponseEvent += (s, e) => answers.Add(e);
                var commands = ObjectContainer.Get<IMinerCmdFacadeFactory>().Create(false);
                commands.ApiCommand(commands.ById(1), "{\"command\":\"summary\"}", null);

                ExecuteApiResponseMessage answer;
                Assert.True(answers.TryTake(out answer, TimeSpan.FromSeconds(30)), "no API answer");
                Assert.Equal(1, answer.MinerId);
                Assert.Equal(14000000.0, (double)JObject.Parse(answer.Response)["SUMMARY"][0]["MHS 5s"]);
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
    }
}
