using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using CaldeRia.App.ScriptEngine.Scripting;
using CaldeRia.App.Shared.Application;
using CaldeRia.App.Shared.CollectionManagers;
using CaldeRia.App.Shared.Intelligence;
using CaldeRia.App.Shared.Intelligence.Scripting;
using CaldeRia.App.Shared.Mining;
using CaldeRia.App.Shared.Rules;
using CaldeRia.App.Shared.Rules.RuleAction;
using CaldeRia.App.Shared.Rules.RuleTrigger;
using CaldeRia.App.Shared.Settings;
using CaldeRia.Infrastructure.Contracts.Miner;
using GARVARO.Infrastructure;
using Xunit;

namespace CaldeRia.Tests.Scripts
{
    public class ScriptRuleTests
    {
        private const string TwoMiners =
            "<?xml version=\"1.0\" encoding=\"utf-8\"?><ConfigData><MinerSettings><ExternalMinerList>" +
            "<ExternalMiner><ID>1</ID><Description>Rig A</Description><Hostname>127.0.0.1</Hostname></ExternalMiner>" +
            "<ExternalMiner><ID>2</ID><Description>Rig B</Description><Hostname>127.0.0.2</Hostname></ExternalMiner>" +
            "</ExternalMinerList></MinerSettings><IgnoreRulesOnStartup>0</IgnoreRulesOnStartup></ConfigData>";

        private const string TriggerOnB =
            "public class UserScriptTrigger\n{\n    public List<IMinerBase> Check(List<IMinerBase> minerList)\n    {\n" +
            "        return minerList.Where(m => m.GetDescription().EndsWith(\"B\")).ToList();\n    }\n}";

        [Fact]
        public void UserScriptTriggerAndActionRunInTheRuleEngine()
        {
            string dir = Path.Combine(Path.GetTempPath(), "scripts-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, Constants.ConfigFilename), TwoMiners);
            string output = Path.Combine(dir, "out.txt");
            ObjectContainer.Reset();
            var context = CaldeRia.Components.AppContext.Start(new CaldeRia.Components.StorageManager(dir, dir));
            try
            {
                ObjectContainer.Get<ConfigData>().PredefinedRuleList.Clear();
                var rules = ObjectContainer.Get<IUserRuleCM>();
                var rule = rules.CreateNewItem();
                rule.Description = "script rule";
                rule.Enabled = true;
                rule.ApplyAll = true;
                rule.TriggerList = new List<RuleTriggerBase> { new ScriptTrigger { Script = TriggerOnB } };
                rule.ActionList = new List<RuleActionBase>
                {
                    new ScriptAction
                    {
                        Script = "public class UserScriptAction\n{\n    public bool Execute(List<IMinerBase> minerList)\n    {\n" +
                                 "        System.IO.File.WriteAllText(@\"" + output + "\", string.Join(\",\", minerList.Select(m => m.GetDescription()).ToArray()));\n" +
                                 "        return true;\n    }\n}"
                    }
                };
                rules.CommitItem(rule);

                var manager = new RuleManager();
                ObjectContainer.AddSingleton<IRuleManager>(manager, false);
                manager.Run();

                var sw = Stopwatch.StartNew();
                while (!File.Exists(output) && sw.Elapsed < TimeSpan.FromSeconds(30))
                {
                    Thread.Sleep(200);
                }

                Assert.Equal("Rig B", File.ReadAllText(output));
            }
            finally
            {
                context.Exit();
                Thread.Sleep(2000);
                ObjectContainer.Reset();
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void CompileErrorIsReportedAndTheTriggerSelectsNoMiner()
        {
            var factory = new ScriptManagerFactory(new CaldeRia.ScriptInterface.ContextProvider());
            var broken = new ScriptTrigger { Script = TriggerOnB.Replace("return minerList", "return minersList") };
            IScriptManager manager = factory.Create(new List<MinerBase>());

            var error = Assert.Throws<ScriptCompilerException>(() => manager.Validate(broken));
            Assert.Contains("Error CS0103", error.GetDisplayError(false));
            Assert.Equal(ScriptResultType.ParseError, manager.ExecuteTrigger(broken).ResultType);
        }

        [Fact]
        public void ATamperedScriptIsDroppedOnLoad()
        {
            var rule = new UserRule { IsUserDefinied = true, TriggerList = new List<RuleTriggerBase> { new ScriptTrigger { Script = TriggerOnB } }, ActionList = new List<RuleActionBase>() };
            rule.OnSaved();
            rule.OnLoaded();
            Assert.Single(rule.TriggerList);

            ((ScriptTrigger)rule.TriggerList[0]).Script = TriggerOnB.Replace("\n", "\r\n");
            rule.OnLoaded();
            Assert.Single(rule.TriggerList);

            ((ScriptTrigger)rule.TriggerList[0]).Script = TriggerOnB.Replace("B", "A");
            rule.OnLoaded();
            Assert.Empty(rule.TriggerList);
        }
    }
}
