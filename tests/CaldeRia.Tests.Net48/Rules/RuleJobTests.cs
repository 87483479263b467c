using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using CaldeRia.App.Shared.Application;
using CaldeRia.App.Shared.Application.Security;
using CaldeRia.App.Shared.ClientServer.Interfaces;
using CaldeRia.App.Shared.CollectionManagers;
using CaldeRia.App.Shared.CommandProcessing;
using CaldeRia.App.Shared.Intelligence;
using CaldeRia.App.Shared.Mining;
using CaldeRia.App.Shared.Rules;
using CaldeRia.App.Shared.Rules.RuleAction;
using CaldeRia.App.Shared.Services.Facades;
using CaldeRia.App.Shared.Settings;
using CaldeRia.Branding;
using CaldeRia.Components;
using CaldeRia.Infrastructure.Contracts.Commands;
using CaldeRia.Infrastructure.Contracts.Hosts;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.System;
using GARVARO.Infrastructure;
using Xunit;
using static CaldeRia.Tests.TestTree;

namespace CaldeRia.Tests.Rules
{
    public class RuleJobTests
    {
        private static string Rule(int id, string description, string trigger, string actions, string more = "", bool enabled = true)
        {
            return "<UserRule><ID>" + id + "</ID><Description>" + description + "</Description><Enabled>" + (enabled ? "true" : "false") + "</Enabled><ApplyAll>true</ApplyAll>" +
                "<TriggerList>" + trigger + "</TriggerList><ActionList>" + actions + "</ActionList>" + more + "</UserRule>";
        }

        private static string Notify(string message)
        {
            return "<RuleActionBase xsi:type=\"NotificationAction\"><Message>" + message + "</Message><NotificationType>Warning</NotificationType></RuleActionBase>";
        }

        private static string Command(string type)
        {
            return "<RuleActionBase xsi:type=\"MinerCommandAction\"><MinerCommandType>" + type + "</MinerCommandType></RuleActionBase>";
        }

        /// <summary> One plain-text command to the fake miner's API; null while nothing answers on its port. </summary>
        private static string Ask(int port, string command)
        {
            try
            {
                using (var client = new TcpClient("127.0.0.1", port))
                {
                    var stream = client.GetStream();
                    byte[] request = Encoding.ASCII.GetBytes(command);
                    stream.Write(request, 0, request.Length);
                    return new StreamReader(stream).ReadToEnd();
                }
            }
            catch (SocketException)
            {
                return null;
            }
        }

        /// <summary> The fake miner's uptime in seconds, or -1 while nothing answers on its port. </summary>
        private static int Elapsed(int port)
        {
            string reply = Ask(port, "summary");
            if (reply == null)
                return -1;
            int at = reply.IndexOf("Elapsed=") + 8;
            return int.Parse(reply.Substring(at, reply.IndexOf(',', at) - at));
        }

        private static void WaitFor(Func<bool> done, int seconds, Func<string> what)
        {
            for (var until = DateTime.UtcNow.AddSeconds(seconds); !done(); Thread.Sleep(500))
                Assert.True(DateTime.UtcNow < until, what());
        }

        /// <summary>
        /// The rules of ConfigData.xml run on the desktop's rule loop over a fake rig on the agent
        /// (60 °C) and a rig whose API nothing answers: the unregistered edition's one licence is
        /// the hot rig's, so the other's first status disables it; the temperature rule stops the
        /// hot rig and, after its 12-second wait, starts it again and notifies; once the user frees
        /// the licence and enables the other rig, the offline rule notifies; the offline rule that already fired its two times today does not fire; the
        /// rule whose script was changed outside the program loses its script action on loading.
        /// </summary>
        [Fact]
        public void TheConfiguredRulesRestartTheHotRigNotifyOfTheOfflineOneAndKeepTheDailyLimit()
        {
            int agentPort = FreePort(), deadPort = FreePort(), apiPort = FreePort();
            string agentDir = AgentFolder(agentPort);
            string dir = Path.Combine(Path.GetTempPath(), "rules-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string script = Path.Combine(dir, "cgminer");
            File.WriteAllText(script, "#!/bin/sh\nexec dotnet \"" + Path.Combine(Root(), "stubs", "FakeMiner", "bin", "Debug", "net10.0", "FakeMiner.dll") + "\" \"$@\"\n");
            Process.Start("chmod", "+x \"" + script + "\"").WaitForExit();
            string offline = "<RuleTriggerBase xsi:type=\"DetectOfflineTrigger\"><SpecifyDuration>false</SpecifyDuration></RuleTriggerBase>";
            File.WriteAllText(Path.Combine(dir, Constants.ConfigFilename),
                "<?xml version=\"1.0\" encoding=\"utf-8\"?><ConfigData xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"><MinerSettings>" +
                "<ManagedMinerList><ManagedMiner><ID>1</ID><Description>Hot rig</Description><HostId>2</HostId><CommandLineParams>--port " + apiPort + "</CommandLineParams>" +
                "<EngineSettings><Type>Cgminer</Type><Algorithm>sha256</Algorithm><AutoDownload>false</AutoDownload><EnginePath>" + script + "</EnginePath></EngineSettings></ManagedMiner></ManagedMinerList>" +
                "<ExternalMinerList><ExternalMiner><ID>3</ID><Description>Gone rig</Description><Hostname>127.0.0.1:" + deadPort + "</Hostname><RemoteProxyHostId>2</RemoteProxyHostId></ExternalMiner></ExternalMinerList>" +
                "<HostList><Host><ID>2</ID><Description>Agent</Description><Hostname>127.0.0.1:" + agentPort + "</Hostname></Host></HostList></MinerSettings><UserRuleList>" +
                Rule(1, "Too hot", "<RuleTriggerBase xsi:type=\"DeviceTemperatureTrigger\"><Temperature>55</Temperature></RuleTriggerBase>",
                    Command("Stop") + "<RuleActionBase xsi:type=\"WaitAction\"><Wait>12</Wait></RuleActionBase>" + Command("Restart") + Notify("Restarted for its heat"),
                    "<UseLimit>true</UseLimit><LimitMinutes>10</LimitMinutes>") +
                Rule(2, "Offline", offline, Notify("Rig offline"), "<UseLimit>true</UseLimit><LimitMinutes>10</LimitMinutes>") +
                Rule(3, "Offline again", offline, Notify("Rig still offline"),
                    "<UseLimitPerDay>true</UseLimitPerDay><LimitPerDay>2</LimitPerDay><TriggerCountToday>2</TriggerCountToday><LastTriggerDayIdentifier>" + DateTime.Now.ToString("yyyyMMdd") + "</LastTriggerDayIdentifier>") +
                Rule(4, "Scripted", offline, "<RuleActionBase xsi:type=\"ScriptAction\"><Script>return true;</Script></RuleActionBase>", "<Checksum>changed</Checksum>", false) +
                "</UserRuleList><IgnoreRulesOnStartup>0</IgnoreRulesOnStartup>" +
                "<CollectionNextIdentifier><ManagedMinerId>2</ManagedMinerId><ExternalMinerId>4</ExternalMinerId><UserRuleId>5</UserRuleId></CollectionNextIdentifier></ConfigData>");
            ObjectContainer.Reset();
            Components.AppContext context = null;
            Process agent = null;
            try
            {
                context = Components.AppContext.Start(new StorageManager(dir, dir));
                // The main window, on whose thread the notifications tell their listeners.
                typeof(Components.AppContext).GetProperty("MainForm").SetValue(context,
                    Activator.CreateInstance(Type.GetType("System.Windows.Forms.Form, System.Windows.Forms, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089")));
                // The agent keeps its own data, where the rig's instance gives the API port it reads.
                string data = Path.Combine(dir, "data", BrandingManager.ShortServiceName);
                Directory.CreateDirectory(data);
                File.WriteAllText(Path.Combine(data, "ServiceData.xml"), "<ServiceData><ActiveMinerStore><ActiveMinerList><ActiveMiner><MinerId>1</MinerId><ProcessStatus><InstanceId>" +
                    (apiPort - MinerBase.DefaultApiPortNumber + 1) + "</InstanceId></ProcessStatus></ActiveMiner></ActiveMinerList></ActiveMinerStore></ServiceData>");
                var start = new ProcessStartInfo("dotnet", "\"" + Path.Combine(agentDir, "CaldeRia.RemoteAgent.dll") + "\" --console") { UseShellExecute = false, RedirectStandardOutput = true };
                start.EnvironmentVariables["XDG_DATA_HOME"] = Path.Combine(dir, "data");
                agent = Process.Start(start);
                agent.StandardOutput.ReadLine();
                var config = PersistentConfig<ConfigData>.Data;
                Assert.Empty(config.UserRuleList.Single(r => r.ID == 4).ActionList.OfType<ScriptAction>());
                Assert.NotEmpty(config.PredefinedRuleList);
                var host = ObjectContainer.Get<IHostCM>().GetById(2);
                host.PlainPassword = "secret";
                var facade = ObjectContainer.Get<IMinerServiceFacade>();
                WaitFor(() => facade.TestService(host, "secret").State != ServiceState.ServiceUnavailable, 30, () => "the agent did not answer");
                Assert.True(facade.UpdateSettingsAsync(host, config.MinerSettings).Result);
                ObjectContainer.Get<IMinerCollection>().GetAllMiners().ForEach(m => m.UpdateLinkedObjects());
                context.StartManagers();
                var commands = ObjectContainer.Get<IMinerCmdFacadeFactory>().Create(false, false, true);
                commands.Start(commands.ById(1));
                commands.Restart(commands.ById(1));
                var hot = ObjectContainer.Get<IMinerCollection>().GetById(1);
                WaitFor(() => hot.IsRunningState && hot.GetDeviceTemperatures().Max > 0 && Elapsed(apiPort) >= 3, 60, () => "the hot rig sent no temperature");
                var goneRig = (ExternalMiner)ObjectContainer.Get<IMinerCollection>().GetById(3);
                WaitFor(() => !goneRig.Enabled, 30, () => "the rig over the licence's limit was not disabled");

                // The rules that watch temperatures and offline rigs hold back for the first 90
                // seconds after the start; the start is moved back instead of waiting.
                typeof(Components.AppContext).GetField("startedUtc", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(context, DateTime.UtcNow.AddMinutes(-5));
                var rules = ObjectContainer.Get<IRuleManager>();
                var notifications = ObjectContainer.Get<INotificationManager>();
                // The restarted rig's uptime starts again below the last one read.
                int last = Elapsed(apiPort);
                bool restarted = false;
                WaitFor(() =>
                {
                    int now = Elapsed(apiPort);
                    restarted |= now >= 0 && now < last;
                    last = now < 0 ? last : now;
                    return restarted && notifications.GetList().Any(n => n.Message == "Restarted for its heat");
                }, 60, () => "the hot rig was not restarted or not notified of");
                var heat = rules.GetHistoryList().Single(h => h.Rule == "Too hot");
                Assert.Equal(1, heat.MinerId);
                Assert.True((notifications.GetList().Single(n => n.Message == "Restarted for its heat").TimeUtc - heat.TimeUtc).TotalSeconds >= 12);

                // The user disables the agent's host, which frees the licence, and enables the other rig (enabled five minutes ago).
                var minerCS = ObjectContainer.Get<IMinerCS>();
                var audit = ObjectContainer.Get<ISecurityManager>().AuditSystem;
                minerCS.EnableDisableConnectionAsync(new List<MinerBase> { hot }, MinerCommandType.DisableConnection, audit).Wait();
                // The licence manager counts the miners every 2 seconds.
                Thread.Sleep(2500);
                minerCS.EnableDisableConnectionAsync(new List<MinerBase> { goneRig }, MinerCommandType.EnableConnection, audit).Wait();
                Assert.True(goneRig.Enabled);
                goneRig.EnabledTimeUtc = DateTime.UtcNow.AddMinutes(-5);
                WaitFor(() => notifications.GetList().Any(n => n.Message == "Rig offline"), 30, () => "the other rig was not reported offline");
                var gone = rules.GetHistoryList().Single(h => h.Rule == "Offline");
                Assert.Equal(3, gone.MinerId);
                Assert.Contains(notifications.GetList(), n => n.Message == "Rig offline" && n.MinerID == 3);
                Assert.DoesNotContain(rules.GetHistoryList(), h => h.Rule == "Offline again");
                Assert.DoesNotContain(notifications.GetList(), n => n.Message == "Rig still offline");
            }
            finally
            {
                context?.Exit();
                Thread.Sleep(2000);
                ObjectContainer.Reset();
                if (agent != null && !agent.HasExited) agent.Kill();
                agent?.WaitForExit(5000);
                // The rig the agent started outlives it.
                Ask(apiPort, "quit");
                Directory.Delete(dir, true);
                Directory.Delete(agentDir, true);
            }
        }
    }
}
