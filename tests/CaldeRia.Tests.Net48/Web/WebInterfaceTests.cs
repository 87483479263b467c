using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using CaldeRia.App.Shared.Application;
using CaldeRia.App.Shared.ClientServer.Interfaces;
using CaldeRia.App.Shared.CollectionManagers;
using CaldeRia.Components;
using GARVARO.Infrastructure;
using GARVARO.Infrastructure.Crypto;
using Newtonsoft.Json.Linq;
using Xunit;
using static CaldeRia.Tests.TestTree;

namespace CaldeRia.Tests.Web
{
    public class WebInterfaceTests
    {
        /// <summary> One request to the program's web server, redirects not followed. </summary>
        private static (int Status, string Body, string Location) Send(string method, string url, CookieContainer cookies, string body = null, string contentType = "application/x-www-form-urlencoded")
        {
            var request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = method;
            request.AllowAutoRedirect = false;
            request.CookieContainer = cookies;
            if (body != null || method != "GET")
            {
                byte[] bytes = Encoding.UTF8.GetBytes(body ?? string.Empty);
                request.ContentType = contentType;
                request.ContentLength = bytes.Length;
                using (var stream = request.GetRequestStream())
                    stream.Write(bytes, 0, bytes.Length);
            }
            HttpWebResponse response;
            try
            {
                response = (HttpWebResponse)request.GetResponse();
            }
            catch (WebException ex) when (ex.Response != null)
            {
                response = (HttpWebResponse)ex.Response;
            }
            using (response)
                return ((int)response.StatusCode, new StreamReader(response.GetResponseStream()).ReadToEnd(), response.Headers["Location"]);
        }

        private static void WithProgram(string config, Action<string> test)
        {
            string dir = Path.Combine(Path.GetTempPath(), "web-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, Constants.ConfigFilename), "<?xml version=\"1.0\" encoding=\"utf-8\"?><ConfigData><CheckUpdates>false</CheckUpdates>" + config + "</ConfigData>");
            ObjectContainer.Reset();
            var context = Components.AppContext.Start(new StorageManager(dir, dir));
            try
            {
                context.StartManagers();
                test(dir);
            }
            finally
            {
                context.Exit();
                ObjectContainer.Reset();
                Directory.Delete(dir, true);
            }
        }

        private static bool IsRunning(string url)
        {
            return (bool)JObject.Parse(Send("GET", url, null).Body)["IsRunning"];
        }

        private static void WaitRunning(string url, bool running)
        {
            for (var until = DateTime.UtcNow.AddSeconds(60); IsRunning(url) != running && DateTime.UtcNow < until;)
                Thread.Sleep(500);
            Assert.Equal(running, IsRunning(url));
        }

        [Fact]
        public void AUserOfTheConfigSignsInAddsPoolsAndDeploysStopsAndStartsAgainAMinerOnTheAgent()
        {
            int agentPort = FreePort(), webPort = FreePort();
            string agentDir = AgentFolder(agentPort);
            string script = Path.Combine(agentDir, "cgminer");
            File.WriteAllText(script, "#!/bin/sh\nexec dotnet \"" + Path.Combine(Root(), "stubs", "FakeMiner", "bin", "Debug", "net10.0", "FakeMiner.dll") + "\" \"$@\"\n");
            Process.Start("chmod", "+x \"" + script + "\"").WaitForExit();
            var agent = Run(Path.Combine(agentDir, "CaldeRia.RemoteAgent.dll"), "--console");
            try
            {
                WithProgram("<MinerSettings><HostList><Host><ID>2</ID><Description>Agent</Description><Hostname>127.0.0.1:" + agentPort + "</Hostname></Host></HostList>" +
                    "<GlobalMinerSettings><AutostartDelay>0</AutostartDelay><StatusQueryInterval>1</StatusQueryInterval></GlobalMinerSettings></MinerSettings>" +
                    "<ManagedTemplateList><ManagedMiner><ID>1</ID><Description>Fake</Description><Autostart>true</Autostart><CommandLineParams>--ghs 700</CommandLineParams><HasTemplateCommandLine>true</HasTemplateCommandLine>" +
                    "<EngineSettings><Type>Cgminer</Type><Algorithm>sha256</Algorithm><AutoDownload>false</AutoDownload><EnginePath>" + script + "</EnginePath></EngineSettings></ManagedMiner></ManagedTemplateList>" +
                    "<CollectionNextIdentifier><ManagedTemplateId>2</ManagedTemplateId><HostId>3</HostId></CollectionNextIdentifier>" +
                    "<SecuritySettings><UserAccountList><UserAccount><ID>1</ID><Username>alice</Username><UserGroupID>0</UserGroupID><ApiKey>wonderland</ApiKey></UserAccount></UserAccountList></SecuritySettings>" +
                    "<InterfaceSettings><WebServerPort>" + webPort + "</WebServerPort><WebServerEnabled>true</WebServerEnabled><WebAuthentication>true</WebAuthentication><WebAuthenticationWithSecurity>true</WebAuthenticationWithSecurity>" +
                    "<ApiEnabled>true</ApiEnabled><ApiKeyEnabled>true</ApiKeyEnabled><ApiKey>k123</ApiKey></InterfaceSettings>", dir =>
                {
                    ObjectContainer.Get<IHostCM>().GetById(2).PlainPassword = "secret";
                    string web = "http://127.0.0.1:" + webPort, api = "?k=k123";
                    var session = new CookieContainer();

                    // Without a session the data goes to the sign-in page; a wrong password is refused.
                    Assert.Equal(303, Send("GET", web + "/api/get_user", session).Status);
                    Assert.Equal("/?status=invalidpassword", Send("POST", web + "/", session, "username=alice&password=rabbit").Location);
                    Assert.Equal("/monitor", Send("POST", web + "/", session, "username=alice&password=wonderland").Location);
                    Assert.True((bool)JObject.Parse(Send("GET", web + "/api/get_user", session).Body)["IsBuiltInAdmin"]);

                    // Two single pools added through the web session, one removed again.
                    Send("POST", web + "/api/get_single_pool_list", session, "{\"Url\":\"stratum+tcp://127.0.0.1:3333\",\"WorkerName\":\"rig.a\"}", "application/json");
                    Send("POST", web + "/api/get_single_pool_list", session, "{\"Url\":\"stratum+tcp://127.0.0.1:3334\",\"WorkerName\":\"rig.b\"}", "application/json");
                    Assert.Equal(2, JArray.Parse(Send("GET", web + "/api/get_single_pool_list", session).Body).Count);
                    Assert.Equal(200, Send("DELETE", web + "/api/get_single_pool?id=1", session).Status);
                    Assert.Equal("stratum+tcp://127.0.0.1:3334", (string)JArray.Parse(Send("GET", web + "/api/get_single_pool_list", session).Body).Single()["Name"]);

                    // The API deploys a miner from the template to the agent, which starts it.
                    var deployed = Send("GET", web + "/api/deploy_miner" + api + "&template=1&host=2", null);
                    Assert.Equal(200, deployed.Status);
                    string miner = web + "/api/get_miner" + api + "&id=" + (int)JObject.Parse(deployed.Body)["ID"];
                    WaitRunning(miner, true);

                    // The web session stops it; a stopped miner offers no restart, the API starts it again.
                    Assert.Equal(200, Send("POST", web + "/api/set_miner_stop?id=" + (int)JObject.Parse(deployed.Body)["ID"], session).Status);
                    WaitRunning(miner, false);
                    Assert.Equal(403, Send("POST", web + "/api/set_miner_restart" + api + "&id=" + (int)JObject.Parse(deployed.Body)["ID"], null).Status);
                    Assert.Equal(200, Send("DELETE", web + "/api/set_miner_stop" + api + "&id=" + (int)JObject.Parse(deployed.Body)["ID"], null).Status);
                    WaitRunning(miner, true);

                    Assert.Equal("/", Send("GET", web + "/logout", session).Location);
                    Assert.Equal(303, Send("GET", web + "/api/get_user", session).Status);
                });
            }
            finally
            {
                // Stopped as its user stops it, the agent stops its miners.
                Process.Start("kill", agent.Id.ToString()).WaitForExit();
                if (!agent.WaitForExit(15000))
                    agent.Kill();
                Directory.Delete(agentDir, true);
            }
        }

        private static (int Status, string Body, string Location) Enable(string web, int id, bool enabled)
        {
            return Send("POST", web + "/api/get_miner?k=k1&u=1&id=" + id, null, "enabled=" + enabled.ToString().ToLowerInvariant());
        }

        private static (int Running, int Total) Counts(string web)
        {
            var summary = JObject.Parse(Send("GET", web + "/api/get_summary?k=k1&u=1", null).Body);
            return ((int)summary["RunningCount"], (int)summary["TotalCount"]);
        }

        /// <summary>
        /// Two rigs under the agent at the unregistered edition's limit of one: the web enables a
        /// miner through the licence manager, the summary counts enabled miners, pool changes and
        /// deploys want their rights.
        /// </summary>
        [Fact]
        public void AtTheLimitTheWebRefusesASecondRigKeepsOneEnabledCountsItAndAppliesTheGroupsRights()
        {
            int agentPort = FreePort(), webPort = FreePort(), portA = FreePort(), portB = FreePort();
            string agentDir = AgentFolder(agentPort), fakeMiner = Path.Combine(Root(), "stubs", "FakeMiner", "bin", "Debug", "net10.0", "FakeMiner.dll");
            var processes = new[] { Run(fakeMiner, "--port " + portA), Run(fakeMiner, "--port " + portB), Run(Path.Combine(agentDir, "CaldeRia.RemoteAgent.dll"), "--console") };
            string rig = "<RemoteProxyHostId>2</RemoteProxyHostId><EngineType>Cgminer</EngineType></ExternalMiner>";
            try
            {
                WithProgram("<MinerSettings><ExternalMinerList><ExternalMiner><ID>1</ID><Description>Rig A</Description><Hostname>127.0.0.1:" + portA + "</Hostname>" + rig +
                    "<ExternalMiner><ID>2</ID><Description>Rig B</Description><Hostname>127.0.0.1:" + portB + "</Hostname><Enabled>false</Enabled>" + rig + "</ExternalMinerList>" +
                    "<HostList><Host><ID>2</ID><Description>Agent</Description><Hostname>127.0.0.1:" + agentPort + "</Hostname><IsRemoteProxy>true</IsRemoteProxy><EncryptedPassword>" + SimpleAES.Encrypt("secret") + "</EncryptedPassword></Host></HostList>" +
                    "<GlobalMinerSettings><StatusQueryInterval>1</StatusQueryInterval></GlobalMinerSettings></MinerSettings><CollectionNextIdentifier><ExternalMinerId>3</ExternalMinerId></CollectionNextIdentifier>" +
                    "<SecuritySettings><UserAccountList><UserAccount><ID>1</ID><Username>alice</Username><UserGroupID>0</UserGroupID></UserAccount><UserAccount><ID>5</ID><Username>bob</Username><UserGroupID>3</UserGroupID></UserAccount></UserAccountList>" +
                    "<UserGroupList><UserGroup><ID>3</ID><Name>Operators</Name><Mode>FullMiner</Mode></UserGroup></UserGroupList></SecuritySettings>" +
                    "<InterfaceSettings><WebServerPort>" + webPort + "</WebServerPort><WebServerEnabled>true</WebServerEnabled><ApiEnabled>true</ApiEnabled><ApiKeyEnabled>true</ApiKeyEnabled><ApiKey>k1</ApiKey></InterfaceSettings>", dir =>
                {
                    string web = "http://127.0.0.1:" + webPort;
                    WaitRunning(web + "/api/get_miner?k=k1&u=1&id=1", true);

                    // The second rig is refused; then one rig freed, the other takes its place at once.
                    Assert.Equal(403, Enable(web, 2, true).Status);
                    Assert.Equal((1, 1), Counts(web));
                    Assert.Equal(200, Enable(web, 1, false).Status);
                    // Rig A still runs on the agent, disabled: it is not counted.
                    Assert.Equal((0, 0), Counts(web));
                    Assert.Equal(200, Enable(web, 2, true).Status);
                    Assert.Equal(403, Enable(web, 1, true).Status);
                    Assert.Equal(new[] { 2 }, JArray.Parse(Send("GET", web + "/api/get_miners?k=k1&u=1", null).Body).Where(m => (bool)m["Enabled"]).Select(m => (int)m["ID"]));
                    // The saved change reaches the agent, which watches Rig B from then on.
                    WaitRunning(web + "/api/get_miner?k=k1&u=1&id=2", true);

                    // Pools and deploys: refused to a group without the rights, done for an administrator.
                    string pool = "{\"Url\":\"stratum+tcp://127.0.0.1:3333\"}";
                    Assert.Equal(403, Send("POST", web + "/api/get_single_pool_list?k=k1&u=5", null, pool, "application/json").Status);
                    Assert.Equal(200, Send("POST", web + "/api/get_single_pool_list?k=k1&u=1", null, pool, "application/json").Status);
                    Assert.Equal(403, Send("DELETE", web + "/api/get_single_pool?k=k1&u=5&id=1", null).Status);
                    Assert.Equal(200, Send("DELETE", web + "/api/get_single_pool?k=k1&u=1&id=1", null).Status);
                    Assert.Equal(403, Send("GET", web + "/api/deploy_miner?k=k1&u=5&template=1&host=2", null).Status);
                });
            }
            finally
            {
                foreach (var process in processes)
                {
                    process.Kill();
                    process.WaitForExit(5000);
                }
                Directory.Delete(agentDir, true);
            }
        }

        [Fact]
        public void SignInsAndKeysTheSettingsRefuseGetNoDataUnknownIdsAreNotFoundAndTheLicenceOrAViewersRightsRefuseAMinerCommand()
        {
            int webPort = FreePort();
            WithProgram("<MinerSettings><ExternalMinerList>" +
                "<ExternalMiner><ID>1</ID><Description>Rig A</Description><Hostname>127.0.0.1:" + FreePort() + "</Hostname></ExternalMiner>" +
                "<ExternalMiner><ID>2</ID><Description>Rig B</Description><Hostname>127.0.0.1:" + FreePort() + "</Hostname></ExternalMiner></ExternalMinerList>" +
                "<ManagedMinerList><ManagedMiner><ID>7</ID><Description>Managed</Description><HostId>4</HostId></ManagedMiner></ManagedMinerList><HostList><Host><ID>4</ID><Enabled>false</Enabled></Host></HostList></MinerSettings>" +
                "<CollectionNextIdentifier><ExternalMinerId>3</ExternalMinerId></CollectionNextIdentifier>" +
                "<SecuritySettings><UserAccountList><UserAccount><ID>5</ID><Username>bob</Username><UserGroupID>3</UserGroupID></UserAccount><UserAccount><ID>6</ID><Username>vic</Username><UserGroupID>4</UserGroupID></UserAccount></UserAccountList>" +
                "<UserGroupList><UserGroup><ID>3</ID><Name>Rig A only</Name><Mode>FullMiner</Mode><Set>Specify</Set><SelectedMinerList><int>1</int></SelectedMinerList></UserGroup>" +
                "<UserGroup><ID>4</ID><Name>Viewers</Name><Mode>ViewOnly</Mode><Set>Specify</Set><SelectedMinerList><int>1</int></SelectedMinerList></UserGroup></UserGroupList></SecuritySettings>" +
                "<InterfaceSettings><WebServerPort>" + webPort + "</WebServerPort><WebServerEnabled>true</WebServerEnabled><WebAuthentication>true</WebAuthentication>" +
                "<WebUsername>op</WebUsername><WebPassword>" + SimpleAES.Encrypt("pw") + "</WebPassword><ApiEnabled>true</ApiEnabled><ApiKeyEnabled>true</ApiKeyEnabled><ApiKey>k1</ApiKey></InterfaceSettings>", dir =>
            {
                string web = "http://127.0.0.1:" + webPort;
                var session = new CookieContainer();

                // The interface's own user and password.
                Assert.Equal("/?status=failure", Send("POST", web + "/", session, "username=op&password=wrong").Location);
                Assert.Equal(303, Send("GET", web + "/api/get_miners", session).Status);
                Assert.Equal("/monitor", Send("POST", web + "/", session, "username=op&password=pw").Location);
                Assert.Equal(3, JArray.Parse(Send("GET", web + "/api/get_miners", session).Body).Count);

                // The API wants its key; a user it names sees the miners of the user's group only.
                Assert.Equal(303, Send("GET", web + "/api/get_miners?k=bad", null).Status);
                Assert.Equal(303, Send("GET", web + "/api/get_miners?k=k1&u=99", null).Status);
                Assert.Equal(1, (int)JArray.Parse(Send("GET", web + "/api/get_miners?k=k1&u=5", null).Body).Single()["ID"]);

                Assert.Equal(404, Send("GET", web + "/api/get_single_pool?id=9", session).Status);
                Assert.Equal(404, Send("DELETE", web + "/api/get_single_pool?id=9", session).Status);
                Assert.Equal(400, Send("POST", web + "/api/get_single_pool_list", session, "{\"WorkerName\":\"rig\"}", "application/json").Status);
                Assert.Equal(404, Send("POST", web + "/api/set_miner_stop?id=9", session).Status);
                // Two miners are over the unregistered edition's limit of one: no miner is started, nor a managed one enabled.
                Assert.Equal(403, Send("DELETE", web + "/api/set_miner_stop?id=1", session).Status);
                Assert.Equal(403, Send("POST", web + "/api/get_miner?id=7", session, "enabled=true").Status);
                // A viewer of Rig A may not disable it: no command is run for it.
                Assert.Equal(403, Send("POST", web + "/api/get_miner?k=k1&u=6&id=1", null, "enabled=false").Status);
                Assert.Empty(ObjectContainer.Get<IAuditCS>().GetAuditByMiner(1).Result);
            });
        }
    }
}
