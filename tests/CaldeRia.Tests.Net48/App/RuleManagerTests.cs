using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using CaldeRia.App.Shared.Application;
using CaldeRia.App.Shared.CollectionManagers;
using CaldeRia.App.Shared.Intelligence;
using CaldeRia.App.Shared.Mining;
using CaldeRia.App.Shared.Rules;
using CaldeRia.App.Shared.Rules.RuleAction;
using CaldeRia.App.Shared.Rules.RuleTrigger;
using CaldeRia.App.Shared.Settings;
using CaldeRia.App.Shared.Settings.Types;
using CaldeRia.Components;
using GARVARO.Infrastructure;
using Xunit;

namespace CaldeRia.Tests.App
{
    public class RuleManagerTests
    {
        private const string OneMiner =
            "<?xml version=\"1.0\" encoding=\"utf-8\"?><ConfigData><MinerSettings><ExternalMinerList>" +
            "<ExternalMiner><ID>1</ID><Description>Rig A</Description><Hostname>127.0.0.1</Hostname></ExternalMiner>" +
            "</ExternalMinerList></MinerSettings><IgnoreRulesOnStartup>0</IgnoreRulesOnStartup></ConfigData>";

        [Fact]
        public void LoopRunsTheRuleWhoseTriggerFiresAndItsAction()
        {
            string dir = Path.Combine(Path.GetTempPath(), "rules-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, Constants.ConfigFilename), OneMiner);
            ObjectContainer.Reset();
            var context = CaldeRia.Components.AppContext.Start(new StorageManager(dir, dir));
            try
            {
                ObjectContainer.AddSingleton<IManagedMinerCM>(new ManagedMinerCollectionManager(), false).Init();
                ObjectContainer.AddSingleton<IMinerCollection>(new MinerCollection(), false);
                var rules = ObjectContainer.AddSingleton<IUserRuleCM>(new UserRuleCollectionManager(), false);
                var config = ObjectContainer.Get<ConfigData>();
                config.PredefinedRuleList.Clear();
                config.GlobalRuleData.SetValue("power", "2");

                var rule = rules.CreateNewItem();
                rule.Description = "power over 1";
                rule.Enabled = true;
                rule.ApplyAll = true;
                rule.TriggerList = new List<RuleTriggerBase> { new CheckVariableTrigger { Name = "power", Value = "1", IsGlobalScope = true, OperationType = CompareOperationType.GreaterThan } };
                rule.ActionList = new List<RuleActionBase> { new SetVariableAction { Name = "mode", Value = "eco", IsGlobalScope = true, RuleVariableAction = RuleVariableAction.SetValue } };
                rules.CommitItem(rule);

                var manager = new RuleManager();
                ObjectContainer.AddSingleton<IRuleManager>(manager, false);
                manager.Run();

                var sw = Stopwatch.StartNew();
                while (config.GlobalRuleData.GetValue("mode") != "eco" && sw.Elapsed < TimeSpan.FromSeconds(20))
                {
                    Thread.Sleep(200);
                }

                Assert.Equal("eco", config.GlobalRuleData.GetValue("mode"));
                Assert.Equal("power over 1", Assert.Single(manager.GetHistoryList()).Rule);
            }
            finally
            {
                context.Exit();
                // The loop sleeps a second at a time on the shutdown token; let it end before the
                // container is emptied for the next test.
                Thread.Sleep(2000);
                ObjectContainer.Reset();
                Directory.Delete(dir, true);
            }
        }
    }
}
