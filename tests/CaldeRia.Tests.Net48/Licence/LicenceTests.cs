using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using CaldeRia.App.Shared.Application;
using CaldeRia.App.Shared.Application.License;
using CaldeRia.App.Shared.Application.Security;
using CaldeRia.App.Shared.ClientServer.Interfaces;
using CaldeRia.App.Shared.CollectionManagers;
using CaldeRia.App.Shared.Services.Facades;
using CaldeRia.App.Shared.Settings;
using CaldeRia.CheckRegService;
using CaldeRia.Components;
using CaldeRia.Infrastructure.Cloud.License;
using CaldeRia.Infrastructure.Contracts.Commands;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.Status;
using CaldeRia.Infrastructure.Contracts.System;
using GARVARO.Infrastructure;
using Xunit;
using static CaldeRia.Tests.TestTree;

namespace CaldeRia.Tests.Licence
{
    public class LicenceTests
    {
        /// <summary> Rig A enabled, Rig B disabled. </summary>
        private const string TwoMiners =
            "<?xml version=\"1.0\" encoding=\"utf-8\"?><ConfigData><MinerSettings><ExternalMinerList>" +
            "<ExternalMiner><ID>1</ID><Description>Rig A</Description><Hostname>127.0.0.1</Hostname></ExternalMiner>" +
            "<ExternalMiner><ID>2</ID><Description>Rig B</Description><Hostname>127.0.0.2</Hostname><Enabled>false</Enabled></ExternalMiner>" +
            "</ExternalMinerList></MinerSettings><CollectionNextIdentifier><ExternalMinerId>3</ExternalMinerId></CollectionNextIdentifier></ConfigData>";

        [Fact]
        public void OverTheLimitOnlyUnlicensedMinersAreDisabledAndManagedMinersCountHalfPerHost()
        {
            string dir = Path.Combine(Path.GetTempPath(), "licence-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, Constants.ConfigFilename), TwoMiners.Replace("<Enabled>false</Enabled>", "")
                .Replace("Rig A</Description>", "Rig A</Description><HasFirmwareLicense>true</HasFirmwareLicense>").Replace("</ExternalMinerList>",
                "<ExternalMiner><ID>3</ID><Description>Rig C</Description><Hostname>127.0.0.3</Hostname></ExternalMiner></ExternalMinerList>"));
            ObjectContainer.Reset();
            try
            {
                var context = Components.AppContext.Start(new StorageManager(dir, dir));
                context.StartManagers();
                var licence = ObjectContainer.Get<ILicenseManager>();
                var miners = ObjectContainer.Get<IExternalMinerCM>();

                // Three enabled, the first licensed by its firmware: the two others go.
                Assert.True(licence.CheckMinerLimitExceeded(true));
                Assert.True(miners.GetById(1).Enabled);
                Assert.False(miners.GetById(2).Enabled);
                Assert.False(miners.GetById(3).Enabled);
                Assert.Equal(0, licence.GetLicenseUsageCount());

                // Three managed miners on one host use two licences, one on another host one.
                var managed = new List<ManagedMiner>();
                foreach (int hostId in new[] { 1, 1, 1, 2 })
                    managed.Add(new ManagedMiner { HostId = hostId });
                Assert.Equal(3, licence.CountEffectiveManagedLicenseUsage(managed));
                context.Exit();
            }
            finally
            {
                ObjectContainer.Reset();
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void UnregisteredEditionStartsMinersUnderItsLimitDisablesAndRefusesOverItAndRefusesARegistration()
        {
            int port = FreePort();
            string dir = Path.Combine(Path.GetTempPath(), "licence-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, Constants.ConfigFilename), TwoMiners);
            var server = Process.Start(new ProcessStartInfo("dotnet", "\"" + Path.Combine(Root(), "stubs", "LicenseServer", "bin", "Debug", "net10.0", "LicenseServer.dll") + "\" " + port) { UseShellExecute = false, RedirectStandardOutput = true });
            server.StandardOutput.ReadLine();
            Environment.SetEnvironmentVariable(CheckRegClient.AddressSetting, "http://127.0.0.1:" + port + "/");
            ObjectContainer.Reset();
            try
            {
                var context = Components.AppContext.Start(new StorageManager(dir, dir));
                context.StartManagers();

                // No licence stored: the unregistered edition and its one miner.
                var registration = ObjectContainer.Get<IRegistrationManager>();
                var licence = ObjectContainer.Get<ILicenseManager>();
                Assert.False(registration.IsRegistered);
                Assert.Equal(SoftwareEdition.Free, registration.Edition);
                Assert.Equal(1, ObjectContainer.Get<ConfigData>().MinerLimit);

                // Under the limit the enabled miner starts.
                var minerCS = ObjectContainer.Get<IMinerCS>();
                var audit = ObjectContainer.Get<ISecurityManager>().AuditSystem;
                var miners = ObjectContainer.Get<IExternalMinerCM>();
                MinerBase rigA = miners.GetById(1), rigB = miners.GetById(2);
                Assert.True(minerCS.ExecuteMinerActionAsync(new List<MinerBase> { rigA }, MinerCommandType.StartCommand, audit).Result);
                Assert.False(licence.ProcessExternalMinerStatus((ExternalMiner)rigA, new StatusUpdate(1)));
                Assert.True(rigA.Enabled);

                // A second one is refused: adding, enabling and starting.
                Assert.False(licence.CanAddMoreExternalMiners());
                Assert.True(licence.CheckMinerLimitExceeded(0, 1, false));
                minerCS.EnableDisableConnectionAsync(new List<MinerBase> { rigB }, MinerCommandType.EnableConnection, audit).Wait();
                Assert.False(rigB.Enabled);

                // Over the limit (enabled in the settings), its next status disables it and starts are refused.
                rigB.Enabled = true;
                Assert.False(minerCS.ExecuteMinerActionAsync(new List<MinerBase> { rigA }, MinerCommandType.StartCommand, audit).Result);
                Assert.True(licence.ProcessExternalMinerStatus((ExternalMiner)rigB, new StatusUpdate(2)));
                Assert.False(rigB.Enabled);
                Assert.True(rigA.Enabled);

                // Registrations: empty code, a throw-away address, then the licence check refuses.
                var reg = new RegistrationSettings { Email = " owner@example.org ", RegistrationCode = "ABCD-1234" };
                Assert.Equal(RegistrationResult.ChecksumError, registration.ValidateRegistrationAsync(new RegistrationSettings { Email = "owner@example.org" }).Result);
                Assert.Equal(RegistrationResult.BLCheckError, registration.ValidateRegistrationAsync(new RegistrationSettings { Email = "a@yopmail.com", RegistrationCode = "ABCD-1234" }).Result);
                Assert.Equal(RegistrationResult.OnlineCheckNotAcceptedError, registration.ValidateRegistrationAsync(reg, true).Result);
                registration.RegisterUser(reg);
                Assert.False(registration.IsRegistered);
                Assert.Null(ObjectContainer.Get<ConfigData>().RegistrationSettings.Email);
                Assert.Equal(1, registration.GetMinerLimitForCurrentEdition());

                // With the check out of reach nothing passes either.
                server.Kill();
                server.WaitForExit();
                Assert.Equal(RegistrationResult.OnlineCheckConnectionPreventedError, registration.ValidateRegistrationAsync(reg).Result);
                Assert.False(registration.RevalidateLicense());
                context.Exit();
            }
            finally
            {
                if (!server.HasExited)
                    server.Kill();
                Environment.SetEnvironmentVariable(CheckRegClient.AddressSetting, null);
                ObjectContainer.Reset();
                Directory.Delete(dir, true);
            }
        }

        /// <summary>
        /// The desktop start with two enabled fake rigs behind the agent: the first status that
        /// comes over the unregistered edition's limit disables its rig, and the other goes on.
        /// </summary>
        [Fact]
        public void TheAgentsStatusOfAnExternalMinerOverTheLimitDisablesIt()
        {
            int agentPort = FreePort(), portA = FreePort(), portB = FreePort();
            string agentDir = AgentFolder(agentPort);
            string dir = Path.Combine(Path.GetTempPath(), "licence-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, Constants.ConfigFilename), TwoMiners.Replace("<Enabled>false</Enabled>", "")
                .Replace("127.0.0.1<", "127.0.0.1:" + portA + "<").Replace("127.0.0.2<", "127.0.0.1:" + portB + "<").Replace("</Hostname>", "</Hostname><RemoteProxyHostId>2</RemoteProxyHostId><EngineType>Cgminer</EngineType>")
                .Replace("</ExternalMinerList>", "</ExternalMinerList><HostList><Host><ID>2</ID><Description>Agent</Description><Hostname>127.0.0.1:" + agentPort + "</Hostname><IsRemoteProxy>true</IsRemoteProxy></Host></HostList>"));
            string fakeMiner = Path.Combine(Root(), "stubs", "FakeMiner", "bin", "Debug", "net10.0", "FakeMiner.dll");
            var rigA = Run(fakeMiner, "--port " + portA);
            var rigB = Run(fakeMiner, "--port " + portB);
            var agent = Run(Path.Combine(agentDir, "CaldeRia.RemoteAgent.dll"), "--console");
            ObjectContainer.Reset();
            try
            {
                var context = Components.AppContext.Start(new StorageManager(dir, dir));
                var config = PersistentConfig<ConfigData>.Data;
                config.MinerSettings.GlobalMinerSettings.StatusQueryInterval = 1;
                var miners = ObjectContainer.Get<IExternalMinerCM>();
                Assert.True(miners.GetById(1).Enabled && miners.GetById(2).Enabled);
                var host = ObjectContainer.Get<IHostCM>().GetById(2);
                host.PlainPassword = "secret";
                var facade = ObjectContainer.Get<IMinerServiceFacade>();
                for (var until = DateTime.UtcNow.AddSeconds(30); facade.TestService(host, "secret").State == ServiceState.ServiceUnavailable && DateTime.UtcNow < until;)
                    Thread.Sleep(500);
                Assert.True(facade.UpdateSettingsAsync(host, config.MinerSettings).Result);
                context.StartManagers();

                for (var until = DateTime.UtcNow.AddSeconds(30); DateTime.UtcNow < until && miners.GetAll().All(m => m.Enabled);)
                    Thread.Sleep(200);
                // Past the licence manager's 10 seconds between checks of a rig, the other still runs.
                Thread.Sleep(11000);
                var running = Assert.Single(miners.GetAll(), m => m.Enabled);
                Assert.True(running.LastStatusUpdateUtc > DateTime.UtcNow.AddSeconds(-5));
                context.Exit();
            }
            finally
            {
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
