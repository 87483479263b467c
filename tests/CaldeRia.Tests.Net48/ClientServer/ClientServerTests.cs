using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using BriraRex.IntelliCom.Channel;
using CaldeRia.App.Shared.Application;
using CaldeRia.App.Shared.Application.Config;
using CaldeRia.App.Shared.Application.Security;
using CaldeRia.App.Shared.Audit;
using CaldeRia.App.Shared.ClientServer;
using CaldeRia.App.Shared.CollectionManagers;
using CaldeRia.App.Shared.Settings;
using CaldeRia.Components;
using CaldeRia.Infrastructure.Components.Currency;
using CaldeRia.Infrastructure.Contracts.Audit;
using CaldeRia.Infrastructure.Contracts.Miner;
using Constants = CaldeRia.App.Shared.Application.Constants;
using CaldeRia.Infrastructure.Entities;
using GARVARO.Infrastructure;
using Xunit;
using static CaldeRia.Tests.TestTree;

namespace CaldeRia.Tests.ClientServer
{
    public class ClientServerTests
    {
        internal const string ServerConfig =
            "<?xml version=\"1.0\" encoding=\"utf-8\"?><ConfigData><MinerSettings><ExternalMinerList>" +
            "<ExternalMiner><ID>1</ID><Description>Rig A</Description><Hostname>127.0.0.1</Hostname></ExternalMiner>" +
            "<ExternalMiner><ID>2</ID><Description>Rig B</Description><Hostname>127.0.0.2</Hostname></ExternalMiner>" +
            "</ExternalMinerList></MinerSettings><CollectionNextIdentifier><ExternalMinerId>3</ExternalMinerId></CollectionNextIdentifier>" +
            "<UserCoinList><UserCoin><ID>1</ID><ShortName>TST</ShortName><Name>Test coin</Name><Algorithm>SHA256</Algorithm></UserCoin></UserCoinList>" +
            "<SecuritySettings><UserAccountList>" +
            "<UserAccount><ID>1</ID><Username>alice</Username><UserGroupID>0</UserGroupID><ApiKey>key-a</ApiKey></UserAccount>" +
            "<UserAccount><ID>2</ID><Username>bob</Username><UserGroupID>7</UserGroupID><ApiKey>key-b</ApiKey></UserAccount>" +
            "</UserAccountList><UserGroupList>" +
            "<UserGroup><ID>7</ID><Name>Operators</Name><Mode>FullMiner</Mode><Set>Specify</Set><SelectedMinerList><int>2</int></SelectedMinerList></UserGroup>" +
            "</UserGroupList></SecuritySettings></ConfigData>";

        /// <summary> The desktop program started as its user starts it, in server mode, with its folders in dir. </summary>
        private static Process StartServer(string dir, int port, string config)
        {
            Directory.CreateDirectory(Path.Combine(dir, "config", "CaldeRia"));
            File.WriteAllText(Path.Combine(dir, "config", "CaldeRia", Constants.ConfigFilename), config);
            File.WriteAllText(Path.Combine(dir, "config", "CaldeRia", Constants.ConfigGlobalFilename), "<ConfigGlobal><ApplicationMode>Server</ApplicationMode></ConfigGlobal>");
            var start = new ProcessStartInfo("mono", "\"" + Path.Combine(Root(), "001_CaldeRia", "bin", "Debug", "net48", "CaldeRia.exe") + "\" /serverport=" + port) { UseShellExecute = false };
            start.EnvironmentVariables["XDG_CONFIG_HOME"] = Path.Combine(dir, "config");
            start.EnvironmentVariables["XDG_DATA_HOME"] = Path.Combine(dir, "data");
            var process = Process.Start(start);
            for (int i = 0; i < 120; i++)
            {
                try
                {
                    using (new TcpClient("127.0.0.1", port))
                        return process;
                }
                catch (SocketException)
                {
                    Thread.Sleep(500);
                }
            }
            return process;
        }

        /// <summary>
        /// The server program in a second process and the client program's start here, which connects to the server its
        /// settings name; test gets the client and the server's folder; the server ends afterwards.
        /// </summary>
        internal static void WithServerAndClient(Action<IDistributedClient, string> test, string config = ServerConfig)
        {
            int port = FreePort();
            string dir = Path.Combine(Path.GetTempPath(), "cs-" + Guid.NewGuid().ToString("N"));
            string clientDir = Path.Combine(dir, "client");
            Directory.CreateDirectory(clientDir);
            File.WriteAllText(Path.Combine(clientDir, Constants.ConfigGlobalFilename),
                "<ConfigGlobal><ApplicationMode>Client</ApplicationMode><LastServer>127.0.0.1:" + port + "</LastServer></ConfigGlobal>");
            ObjectContainer.Reset();
            var server = StartServer(dir, port, config);
            try
            {
                Components.AppContext.Start(new StorageManager(clientDir, clientDir));
                var client = ObjectContainer.Get<IDistributedClient>();
                Assert.Equal(ConnectionState.Connected, client.ConnectionState);
                test(client, dir);
                client.Disconnect();
            }
            finally
            {
                server.Kill();
                server.WaitForExit();
                ObjectContainer.Reset();
                Directory.Delete(dir, true);
            }
        }

        internal static ConfigData ServerFile(string dir)
        {
            return PersistentConfig<ConfigData>.LoadConfig(Path.Combine(dir, "config", "CaldeRia", Constants.ConfigFilename)).Config;
        }

        [Fact]
        public void ClientSignsInReadsTheServersConfigAndTheServerTakesItsMinerCoinAndSettingsChanges()
        {
            WithServerAndClient((client, dir) =>
            {
                Assert.Equal(UserAuthResult.Success, client.ConnectService("alice", "key-a", null).Result.AuthResult);
                Assert.True(client.GetConfig().Result);
                var miners = ObjectContainer.Get<IExternalMinerCM>();
                Assert.Equal(new[] { "Rig A", "Rig B" }, miners.GetAll().OrderBy(m => m.ID).Select(m => m.Description));

                var miner = miners.GetById(1).Clone();
                miner.Description = "Rig A2";
                Assert.Equal(SaveResult.Ok, ConfigSaver.Create().SaveItemAsync(miner, miners, false, null, null).Result);
                Assert.Equal("Rig A2", miners.GetById(1).Description);
                var coin = (UserCoin)ObjectContainer.Get<IUserCoinCM>().GetById(1).Clone();
                coin.Name = "Test coin 2";
                Assert.Equal(SaveResult.Ok, ConfigSaver.Create().SaveCoinAsync(coin, null, null).Result);
                // Change sets: a settings section, and a miner added through the miner change set (the server gives its id).
                var settings = ConfigSaver.Create();
                var global = settings.GlobalMinerSettings;
                global.MinerRestartAttempts = 7;
                settings.SetGlobalMinerSettings(global);
                Assert.Equal(SaveResult.Ok, settings.SaveAsync(null, null, false).Result);
                var added = ConfigSaver.Create();
                added.SetExternalMinerChanges(new CollectionUpdate<ExternalMiner> { Added = { new ExternalMiner { ID = -1, Description = "Rig C" } } });
                Assert.Equal(SaveResult.Ok, added.SaveMinerAsync(null, null, false).Result);

                // The server wrote the changes, and audited them under the signed-in user.
                var saved = ServerFile(dir);
                Assert.Equal(new[] { "Rig A2", "Rig B", "Rig C" }, saved.MinerSettings.ExternalMinerList.OrderBy(m => m.ID).Select(m => m.Description));
                Assert.True(saved.MinerSettings.ExternalMinerList.Max(m => m.ID) > 2);
                Assert.Equal(7, saved.MinerSettings.GlobalMinerSettings.MinerRestartAttempts);
                Assert.Equal("Test coin 2", Assert.Single(saved.UserCoinList).Name);
                var audit = new AuditManager(Path.Combine(dir, "data", "CaldeRia")).GetAudit(new AuditFilter { UserId = 1, Category = AuditCategory.Unknown, Source = AuditSource.Api, Limit = 10 }).Result;
                Assert.Contains(audit, a => a.MinerId == 1 && a.Action == AuditAction.Change && a.Category == AuditCategory.Miner);
                Assert.Contains(audit, a => a.Action == AuditAction.Change && a.Category == AuditCategory.Settings && a.Data == "TST");
            });
        }

        [Fact]
        public void AWrongSignInReadsNothingAndAGroupWithoutTheRightSeesOnlyItsMinersAndChangesNothing()
        {
            WithServerAndClient((client, dir) =>
            {
                Assert.Equal(UserAuthResult.InvalidPassword, client.ConnectService("alice", "wrong", null).Result.AuthResult);
                Assert.Equal(UserAuthResult.InvalidUser, client.ConnectService("carol", "key-a", null).Result.AuthResult);
                Assert.False(client.GetConfig().Result);

                // An operator sees only the miner of the group's set, and may not change it without the miner
                // configuration right, nor a coin or the settings.
                Assert.Equal(UserAuthResult.Success, client.ConnectService("bob", "key-b", null).Result.AuthResult);
                Assert.True(client.GetConfig().Result);
                var miners = ObjectContainer.Get<IExternalMinerCM>();
                var miner = Assert.Single(miners.GetAll()).Clone();
                Assert.Equal(2, miner.ID);
                Assert.All(PersistentConfig<ConfigData>.Data.SecuritySettings.UserAccountList, a => Assert.Null(a.ApiKey));
                miner.Description = "Rig B2";
                Assert.Equal(SaveResult.PermissionError, ConfigSaver.Create().SaveItemAsync(miner, miners, false, null, null).Result);
                var changes = ConfigSaver.Create();
                changes.SetExternalMinerChanges(new CollectionUpdate<ExternalMiner> { Updated = { miner } });
                Assert.Equal(SaveResult.PermissionError, changes.SaveMinerAsync(null, null, false).Result);
                var coin = (UserCoin)ObjectContainer.Get<IUserCoinCM>().GetById(1).Clone();
                coin.Name = "Test coin 2";
                Assert.Equal(SaveResult.PermissionError, ConfigSaver.Create().SaveCoinAsync(coin, null, null).Result);
                var global = changes.GlobalMinerSettings;
                global.MinerRestartAttempts = 7;
                changes.SetGlobalMinerSettings(global);
                Assert.Equal(SaveResult.PermissionError, changes.SaveAsync(null, null, false).Result);

                var saved = ServerFile(dir);
                Assert.Equal(new[] { "Rig A", "Rig B" }, saved.MinerSettings.ExternalMinerList.Select(m => m.Description));
                Assert.Equal("Test coin", Assert.Single(saved.UserCoinList).Name);
                Assert.NotEqual(7, saved.MinerSettings.GlobalMinerSettings.MinerRestartAttempts);
            });
        }
    }
}
