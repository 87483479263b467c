using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using CaldeRia.App.Shared.Application;
using CaldeRia.App.Shared.ClientServer.Interfaces;
using CaldeRia.App.Shared.CollectionManagers;
using CaldeRia.App.Shared.CommandProcessing;
using CaldeRia.App.Shared.Mining;
using CaldeRia.App.Shared.Services.Facades;
using CaldeRia.App.Shared.Settings;
using CaldeRia.Components;
using CaldeRia.Infrastructure.Contracts.Audit;
using CaldeRia.Infrastructure.Contracts.Clocking;
using CaldeRia.Infrastructure.Contracts.Hosts;
using CaldeRia.Infrastructure.Contracts.Miner;
using GARVARO.Infrastructure;
using GARVARO.Infrastructure.Utils;
using Xunit;
using static CaldeRia.Tests.TestTree;

namespace CaldeRia.Tests.Link
{
    /// <summary>
    /// The desktop's clocking, web request and upgrade calls to an agent with the GPU tool stand-ins
    /// on its path, an Antminer web interface (127.0.0.7) and two external miners.
    /// </summary>
    public class AgentClockingTests
    {
        private static void WithAgent(Action<Host, string> run)
        {
            int agentPort = FreePort();
            string agentDir = AgentFolder(agentPort);
            string dir = Path.Combine(Path.GetTempPath(), "clock-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, Constants.ConfigFilename), "<?xml version=\"1.0\" encoding=\"utf-8\"?><ConfigData><MinerSettings><ExternalMinerList>" +
                "<ExternalMiner><ID>1</ID><Description>Rig 1</Description><Hostname>127.0.0.7:4028</Hostname><RemoteProxyHostId>2</RemoteProxyHostId></ExternalMiner>" +
                "<ExternalMiner><ID>3</ID><Description>Rig 3</Description><Hostname>127.0.0.8:4028</Hostname><RemoteProxyHostId>2</RemoteProxyHostId></ExternalMiner>" +
                "</ExternalMinerList><HostList><Host><ID>2</ID><Description>Agent</Description><Hostname>127.0.0.1:" + agentPort +
                "</Hostname><IsRemoteProxy>true</IsRemoteProxy></Host></HostList></MinerSettings><CollectionNextIdentifier><ExternalMinerId>4</ExternalMinerId></CollectionNextIdentifier></ConfigData>");
            string tools = Path.Combine(Root(), "stubs", "gpu-tools");
            File.Copy(Path.Combine(tools, "nvidia-cards.json"), Path.Combine(dir, "nvidia-cards.json"));
            var start = new ProcessStartInfo("dotnet", "\"" + Path.Combine(agentDir, "CaldeRia.RemoteAgent.dll") + "\" --console") { UseShellExecute = false, RedirectStandardOutput = true };
            start.EnvironmentVariables["PATH"] = tools + ":" + Environment.GetEnvironmentVariable("PATH");
            start.EnvironmentVariables["CALDERIA_SYSFS_ROOT"] = tools;
            start.EnvironmentVariables["NVIDIA_CARDS"] = Path.Combine(dir, "nvidia-cards.json");
            start.EnvironmentVariables["NVIDIA_SMI_LOG"] = Path.Combine(dir, "calls.log");
            start.EnvironmentVariables["XDG_DATA_HOME"] = Path.Combine(dir, "data");
            var agent = Process.Start(start);
            agent.StandardOutput.ReadLine();
            var asicWeb = Run(Path.Combine(Root(), "stubs", "AsicWeb", "bin", "Debug", "net10.0", "AsicWeb.dll"), "127.0.0.7=antminer,root,root");
            ObjectContainer.Reset();
            try
            {
                Components.AppContext.Start(new StorageManager(dir, dir));
                var host = ObjectContainer.Get<IHostCM>().GetById(2);
                host.PlainPassword = "secret";
                var settings = PersistentConfig<ConfigData>.Data.MinerSettings;
                settings.ClockingProfileList.Add(new ClockingProfile { ID = 5, Description = "Low power", CommandList = new List<AbCommand> { new AbCommand { GpuId = 1, Type = AbSettingsType.PowerLimitPercentage, Value = 80 } } });
                Assert.True(PushSettings(host, settings));
                run(host, dir);
            }
            finally
            {
                ObjectContainer.Reset();
                foreach (var process in new[] { agent, asicWeb })
                {
                    process.Kill();
                    process.WaitForExit(5000);
                }
                Directory.Delete(dir, true);
                Directory.Delete(agentDir, true);
            }
        }

        [Fact]
        public void TheDesktopReadsAndSetsTheAgentsClockingAndPassesAWebRequestToAMinerOfIt()
        {
            WithAgent((host, dir) =>
            {
                var system = ObjectContainer.Get<ISystemServiceFacade>();
                string log = Path.Combine(dir, "calls.log");

                // The agent lists both cards; their clock values come from nvidia-settings, not here, so none is read.
                Assert.Empty(system.GetClockingSettingsAsync(host).Result.GpuList);

                // A power limit for the first card reaches nvidia-smi. The pushed profile applies to the cards
                // whose values were read (none here); a profile the settings do not hold is refused.
                Assert.True(system.SetClockingSettingsAsync(host, new List<AbCommand> { new AbCommand { GpuId = 0, Type = AbSettingsType.PowerLimitPercentage, Value = 110 } }).Result);
                Assert.True(system.SetClockingProfileAsync(host, ClockingProfileType.Single, 5).Result);
                Assert.False(system.SetClockingProfileAsync(host, ClockingProfileType.Single, 9).Result);
                Assert.Single(File.ReadAllLines(log), c => !c.StartsWith("--query-gpu="));

                // The raw request goes to miner 1's web interface and its answer comes back; miner 2 is not the agent's.
                var request = Encoding.ASCII.GetBytes("GET /cgi-bin/get_miner_conf.cgi HTTP/1.0\r\nHost: 127.0.0.7\r\nAuthorization: Basic " + Convert.ToBase64String(Encoding.ASCII.GetBytes("root:root")) + "\r\n\r\n");
                var answer = system.RemoteWebRequestAsync(host, 1, request).Result;
                Assert.Equal(1, answer.MinerId);
                Assert.StartsWith("HTTP/1.1 200", Encoding.ASCII.GetString(answer.Data));
                Assert.Null(system.RemoteWebRequestAsync(host, 2, request).Result);
            });
        }

        [Fact]
        public void TheHostUpgradeNamingAnExternalMinerReachesTheAgentsUpgrade()
        {
            WithAgent((host, dir) =>
            {
                // What MinerCS.Upgrade sends for the host: the upgrade naming its first (external) miner.
                var commands = ObjectContainer.Get<IMinerCmdFacadeFactory>().Create(false);
                commands.Upgrade(new List<MinerBase> { ObjectContainer.Get<IMinerCollection>().GetById(1) });

                // The log of this run: a root agent's log folder keeps the earlier runs'.
                var system = ObjectContainer.Get<ISystemServiceFacade>();
                string log = string.Empty, listening = "Listening for incoming connections on " + host.Hostname.Split(':')[1] + ".";
                for (var until = DateTime.UtcNow.AddSeconds(20); !log.Contains("Remote upgrade") && DateTime.UtcNow < until; Thread.Sleep(200))
                {
                    log = CompressHelper.Unzip(system.GetServiceLogAsync(host).Result.LogData);
                    log = log.Substring(log.LastIndexOf(listening));
                }
                Assert.Matches("Command UpgradeCommand for \\[ExternalMiner .*Rig 1\\]\\r?\\n.*Upgrade requested\\r?\\n.*Remote upgrade is not available on Linux", log);
            });
        }
    }
}
