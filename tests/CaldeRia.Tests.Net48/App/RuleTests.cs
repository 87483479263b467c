using System;
using System.Collections.Generic;
using CaldeRia.App.Shared.CollectionManagers;
using CaldeRia.App.Shared.Mining;
using CaldeRia.App.Shared.Rules;
using CaldeRia.App.Shared.Rules.RuleAction;
using CaldeRia.App.Shared.Rules.RuleTrigger;
using CaldeRia.App.Shared.Settings;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.App.Shared.Settings.Types;
using GARVARO.Infrastructure;
using Xunit;

namespace CaldeRia.Tests.App
{
    public class RuleTests : IDisposable
    {
        private readonly ConfigData config = new ConfigData();

        public RuleTests()
        {
            ObjectContainer.Reset();
            config.MinerSettings.ExternalMinerList.Add(new ExternalMiner { ID = 1, Description = "Rig A", Hostname = "127.0.0.1" });
            ObjectContainer.AddSingleton(config);
            var external = ObjectContainer.AddSingleton<IExternalMinerCM>(new ExternalMinerCollectionManager());
            external.Init();
            var managed = ObjectContainer.AddSingleton<IManagedMinerCM>(new ManagedMinerCollectionManager());
            managed.Init();
            ObjectContainer.AddSingleton<IMinerCollection>(new MinerCollection());
            config.GlobalRuleData.SetValue("x", "1");
            config.GlobalRuleData.SetValue("z", "0");
        }

        public void Dispose()
        {
            ObjectContainer.Reset();
        }

        private static CheckVariableTrigger GlobalEquals(string name, string value)
        {
            return new CheckVariableTrigger { Name = name, Value = value, IsGlobalScope = true, OperationType = CompareOperationType.Equals };
        }

        private static UserRule Rule(bool allTrue, params RuleTriggerBase[] triggers)
        {
            return new UserRule { Enabled = true, ApplyAll = true, TriggerIfAllTrue = allTrue, TriggerList = new List<RuleTriggerBase>(triggers) };
        }

        [Fact]
        public void AndNeedsEveryTriggerOrNeedsOne()
        {
            Assert.Empty(Rule(true, GlobalEquals("x", "1"), GlobalEquals("z", "1")).CheckTriggers());
            Assert.Single(Rule(false, GlobalEquals("x", "1"), GlobalEquals("z", "1")).CheckTriggers());
            Assert.Single(Rule(true, GlobalEquals("x", "1"), GlobalEquals("z", "0")).CheckTriggers());
        }

        [Fact]
        public void PerMinuteLimitLetsOneTriggerThrough()
        {
            var rule = Rule(false, GlobalEquals("x", "1"));
            rule.UseLimit = true;
            rule.LimitMinutes = 10;

            Assert.Single(rule.CheckTriggers());
            Assert.Empty(rule.CheckTriggers());

            rule.LimitLastTriggeredUtc = DateTime.UtcNow.AddMinutes(-11);
            Assert.Single(rule.CheckTriggers());
        }

        [Fact]
        public void PerDayLimitCountsTriggersOfTheDay()
        {
            var rule = Rule(false, GlobalEquals("x", "1"));
            rule.UseLimitPerDay = true;
            rule.LimitPerDay = 2;

            Assert.Single(rule.CheckTriggers());
            Assert.Single(rule.CheckTriggers());
            Assert.Empty(rule.CheckTriggers());
            Assert.Equal(2, rule.TriggerCountToday);

            // A new day starts the count again.
            rule.LastTriggerDayIdentifier = "19990101";
            Assert.Single(rule.CheckTriggers());
        }
    }
}
