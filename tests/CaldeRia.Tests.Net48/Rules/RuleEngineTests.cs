using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using CaldeRia.App.Shared.Application;
using CaldeRia.App.Shared.ClientServer.Interfaces;
using CaldeRia.App.Shared.CollectionManagers;
using CaldeRia.App.Shared.Intelligence;
using CaldeRia.App.Shared.Mining;
using CaldeRia.App.Shared.Rules;
using CaldeRia.App.Shared.Rules.RuleAction;
using CaldeRia.App.Shared.Rules.RuleTrigger;
using CaldeRia.App.Shared.Settings;
using CaldeRia.App.Shared.Settings.Types;
using CaldeRia.Components;
using CaldeRia.Infrastructure.Contracts.Miner;
using GARVARO.Infrastructure;
using Xunit;

namespace CaldeRia.Tests.Rules
{
    public class RuleEngineTests
    {
        private const string TwoMiners =
            "<?xml version=\"1.0\" encoding=\"utf-8\"?><ConfigData><MinerSettings><ExternalMinerList>" +
            "<ExternalMiner><ID>1</ID><Description>Rig A</Description><Hostname>127.0.0.1:1</Hostname></ExternalMiner>" +
            "<ExternalMiner><ID>2</ID><Description>Rig B</Description><Hostname>127.0.0.1:2</Hostname></ExternalMiner>" +
            "</ExternalMinerList></MinerSettings><PauseAllRules>true</PauseAllRules><CollectionNextIdentifier><ExternalMinerId>3</ExternalMinerId></CollectionNextIdentifier></ConfigData>";

        private static CheckVariableTrigger Local(string name)
        {
            return new CheckVariableTrigger { ID = name.Length, Name = name, Value = "1", OperationType = CompareOperationType.Equals };
        }

        private static void InContext(Action<Components.AppContext, ConfigData> test)
        {
            string dir = Path.Combine(Path.GetTempPath(), "engine-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, Constants.ConfigFilename), TwoMiners);
            ObjectContainer.Reset();
            var context = Components.AppContext.Start(new StorageManager(dir, dir));
            try
            {
                var config = ObjectContainer.Get<ConfigData>();
                var miners = ObjectContainer.Get<IMinerCollection>();
                miners.GetById(1).RuleData.SetValue("hot", "1");
                miners.GetById(2).RuleData.SetValue("hot", "1");
                miners.GetById(2).RuleData.SetValue("loud", "1");
                test(context, config);
            }
            finally
            {
                context.Exit();
                Thread.Sleep(2000);
                ObjectContainer.Reset();
                Directory.Delete(dir, true);
            }
        }

        /// <summary>
        /// The dry run counts the miners that every trigger matches (AND) or any trigger matches
        /// (OR), each trigger's own count beside, and leaves the rule's limits untouched.
        /// </summary>
        [Fact]
        public void DryRunCountsTheMinersOfAllOrAnyTriggerAndKeepsTheLimits()
        {
            InContext((context, config) =>
            {
                var rule = new UserRule { ApplyAll = true, UseLimit = true, TriggerList = new List<RuleTriggerBase> { Local("hot"), Local("loud") } };

                rule.TriggerIfAllTrue = true;
                var all = rule.TestTriggerAsync().Result;
                rule.TriggerIfAllTrue = false;
                var any = rule.TestTriggerAsync().Result;

                Assert.Equal(1, all.TotalCount);
                Assert.Equal(2, any.TotalCount);
                Assert.Equal(DateTime.MinValue, rule.LimitLastTriggeredUtc);
                Assert.Equal(2, rule.CheckTriggers().Count);
                Assert.NotEqual(DateTime.MinValue, rule.LimitLastTriggeredUtc);
            });
        }

        /// <summary>
        /// A manual rule runs through the started RuleCS on the miners it is given only; the
        /// rules the settings disable become a new checkpoint, and going back to the first one
        /// enables them again.
        /// </summary>
        [Fact]
        public void ManualRuleRunsOnItsMinersAndACheckpointEnablesTheRulesAgain()
        {
            InContext((context, config) =>
            {
                var rules = ObjectContainer.Get<IUserRuleCM>();
                var manual = rules.CreateNewItem();
                manual.Description = "Mark";
                manual.TriggerManual = true;
                manual.ActionList.Add(new SetVariableAction { Name = "marked", Value = "yes", RuleVariableAction = RuleVariableAction.SetValue });
                rules.CommitItem(manual);
                var other = rules.CreateNewItem();
                other.Description = "Other";
                other.TriggerList.Add(Local("hot"));
                rules.CommitItem(other);
                context.StartManagers();

                var ruleCS = ObjectContainer.Get<IRuleCS>();
                var miners = ObjectContainer.Get<IMinerCollection>();
                Assert.Equal("Mark", ruleCS.GetManualTriggerRules().Single(r => r.IsUserDefinied).Description);
                ruleCS.ExecuteRuleManually(manual, new List<MinerBase> { miners.GetById(2) }, null);
                for (var until = DateTime.UtcNow.AddSeconds(10); miners.GetById(2).RuleData.GetValue("marked") != "yes" && DateTime.UtcNow < until;)
                    Thread.Sleep(100);
                Assert.Equal("yes", miners.GetById(2).RuleData.GetValue("marked"));
                Assert.Null(miners.GetById(1).RuleData.GetValue("marked"));
                Assert.Equal(2, ruleCS.GetHistoryList().Result.Single().MinerId);

                var checkpoints = ObjectContainer.Get<RuleStateManager>();
                context.TriggerChangeHint();
                int both = checkpoints.GetCheckpoints().Last().ID;
                var disabled = rules.GetById(other.ID).Clone();
                disabled.Enabled = false;
                rules.CommitItem(disabled);
                context.TriggerChangeHint();
                Assert.Equal(both + 1, checkpoints.GetCheckpoints().Last().ID);
                Assert.False(rules.GetById(other.ID).Enabled);
                checkpoints.RestorePoint(both);
                Assert.True(rules.GetById(other.ID).Enabled);
            });
        }

        /// <summary>
        /// A rule that runs another rule runs it once, even when that one names the first again;
        /// the history keeps the last 200 runs.
        /// </summary>
        [Fact]
        public void LinkedRulesRunOneHopAndTheHistoryKeepsTheLast200Runs()
        {
            InContext((context, config) =>
            {
                var rules = ObjectContainer.Get<IUserRuleCM>();
                var first = rules.CreateNewItem();
                first.Description = "First";
                rules.CommitItem(first);
                var second = rules.CreateNewItem();
                second.Description = "Second";
                second.RunOtherRule = true;
                second.RunOtherRuleId = first.ID;
                rules.CommitItem(second);
                var linked = rules.GetById(first.ID).Clone();
                linked.RunOtherRule = true;
                linked.RunOtherRuleId = second.ID;
                rules.CommitItem(linked);
                var manager = new RuleManager();
                var miners = TriggeredMiner.CreateTriggeredList(ObjectContainer.Get<IMinerCollection>().GetAllMiners().ToList());

                manager.DoAction(rules.GetById(first.ID), miners);
                Assert.Equal(new[] { "First", "Second" }, manager.GetHistoryList().Select(h => h.Rule));

                for (int i = 0; i < 199; i++)
                    manager.DoAction(new UserRule { Description = "Run " + i }, miners);
                var history = manager.GetHistoryList();
                Assert.Equal(200, history.Count);
                Assert.Equal("Second", history[0].Rule);
                Assert.Equal("Run 198", history[199].Rule);
                Assert.Equal(2, history[199].MinerCount);
            });
        }

        /// <summary>
        /// A change recorded after going back to an older checkpoint gets an id of its own, not the
        /// id of the checkpoint that followed the one gone back to.
        /// </summary>
        [Fact]
        public void ACheckpointRecordedAfterGoingBackTakesAnUnusedId()
        {
            InContext((context, config) =>
            {
                var rules = ObjectContainer.Get<IUserRuleCM>();
                var rule = rules.CreateNewItem();
                rule.Description = "Hot";
                rules.CommitItem(rule);
                var checkpoints = ObjectContainer.Get<RuleStateManager>();
                context.TriggerChangeHint();
                int enabled = checkpoints.GetCheckpoints().Last().ID;
                for (int i = 0; i < 2; i++)
                {
                    var disabled = rules.GetById(rule.ID).Clone();
                    disabled.Enabled = false;
                    rules.CommitItem(disabled);
                    context.TriggerChangeHint();
                    checkpoints.RestorePoint(enabled);
                }

                Assert.Equal(new[] { enabled, enabled + 1, enabled + 2 }, checkpoints.GetCheckpoints().Select(c => c.ID).Skip(checkpoints.GetCheckpoints().Count - 3));
            });
        }

        /// <summary>
        /// A global variable watched for changes that goes from unset to a value fires the rule on
        /// the next check.
        /// </summary>
        [Fact]
        public void AGlobalChangeTriggerFiresWhenAnUnsetVariableGetsAValue()
        {
            InContext((context, config) =>
            {
                var rule = new UserRule { ApplyAll = true, TriggerList = new List<RuleTriggerBase> { new CheckVariableTrigger { Name = "mode", IsGlobalScope = true, TriggerOnChange = true } } };

                Assert.Empty(rule.CheckTriggers());
                config.GlobalRuleData.SetValue("mode", "eco");
                Assert.Equal(2, rule.CheckTriggers().Count);
            });
        }
    }
}
