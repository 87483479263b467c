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

        private const string MarkPicked =
            "public class UserScriptAction\n{\n    public bool Execute(List<IMinerBase> minerList)\n    {\n" +
            "        var context = CaldeRia.App.ScriptEngine.Scripting.ScriptManager.Context;\n" +
            "        minerList.ForEach(m => context.Miner.SetMinerVariable(m, \"seen\", \"yes\"));\n" +
            "        context.System.SetGlobalVariable(\"picked\", string.Join(\",\", minerList.Select(m => m.GetDescription()).ToArray()));\n" +
            "        return true;\n    }\n}";

        /// <summary>
        /// A rule whose trigger script picks Rig B from the program's miners and whose action script marks what it got,
        /// through the script context; beside it a rule whose script does not compile, which never fires.
        /// </summary>
        [Fact]
        public void UserScriptTriggerAndActionRunInTheRuleEngine()
        {
            string dir = Path.Combine(Path.GetTempPath(), "scripts-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, Constants.ConfigFilename), TwoMiners);
            ObjectContainer.Reset();
            var context = CaldeRia.Components.AppContext.Start(new CaldeRia.Components.StorageManager(dir, dir));
            try
            {
                var config = ObjectContainer.Get<ConfigData>();
                config.PredefinedRuleList.Clear();
                var rules = ObjectContainer.Get<IUserRuleCM>();
                var rule = rules.CreateNewItem();
                rule.Description = "script rule";
                rule.Enabled = true;
                rule.ApplyAll = true;
                rule.TriggerList = new List<RuleTriggerBase> { new ScriptTrigger { Script = TriggerOnB.Replace("minerList.Where", "CaldeRia.App.ScriptEngine.Scripting.ScriptManager.Context.Miner.GetAll().Where") } };
                rule.ActionList = new List<RuleActionBase> { new ScriptAction { Script = MarkPicked } };
                rules.CommitItem(rule);
                var broken = rules.CreateNewItem();
                broken.Description = "broken script";
                broken.Enabled = true;
                broken.ApplyAll = true;
                broken.TriggerList = new List<RuleTriggerBase> { new ScriptTrigger { Script = TriggerOnB.Replace("return minerList", "return minersList") } };
                broken.ActionList = new List<RuleActionBase> { new ScriptAction { Script = MarkPicked } };
                rules.CommitItem(broken);

                context.StartManagers();

                var sw = Stopwatch.StartNew();
                while (config.GlobalRuleData.GetValue("picked") == null && sw.Elapsed < TimeSpan.FromSeconds(30))
                {
                    Thread.Sleep(200);
                }

                Assert.Equal("Rig B", config.GlobalRuleData.GetValue("picked"));
                var miners = ObjectContainer.Get<IMinerCollection>().GetAllMiners();
                Assert.Equal("yes", miners.Find(m => m.ID == 2).RuleData.GetValue("seen"));
                Assert.Null(miners.Find(m => m.ID == 1).RuleData.GetValue("seen"));
                Assert.All(ObjectContainer.Get<IRuleManager>().GetHistoryList(), item => Assert.Equal("script rule", item.Rule));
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
            ScriptResult result = manager.ExecuteTrigger(broken);
            Assert.Equal(ScriptResultType.ParseError, result.ResultType);
            Assert.Contains("Error CS0103", result.Error);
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
